/*
 * Holds the game's audio clips and plays them on its own AudioSource. Awake keeps the first
 * instance in the static field and across scene loads, so other code in any scene can call
 * SoundManager.instance. Each public Play method passes one clip to PlayNormal, which uses
 * PlayOneShot so that overlapping cues do not cut each other off. PlayDelayed waits the given
 * number of seconds in a coroutine before playing.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake and kept after that. Callers use it without a null check, so an
	/// instance has to exist before any cue plays.
	/// </summary>
	public static SoundManager instance;

	public AudioClip HoleClickedSound;
	public AudioClip ShieldsDown; 
	public AudioClip DroidSwitched;
	public AudioClip HullHit;
	public AudioClip ShieldsHit;
	public AudioClip S10ParsecsLeft;
	public AudioClip S20ParsecsLeft;
	public AudioClip WarpEngineDamaged;
	public AudioClip WarpEngineCritical;
	public AudioClip WarpEngineDestroyed;
	public AudioClip WarpEngineRepaired;
	public AudioClip PowerCoreDamaged;
	public AudioClip PowerCoreCritical;
	public AudioClip PowerCoreDestroyed;
	public AudioClip PowerCoreRepaired;
	public AudioClip ShieldGeneratorDamaged;
	public AudioClip ShieldGeneratorCritical;
	public AudioClip ShieldGeneratorDestroyed;
	public AudioClip ShieldGeneratorRepaired;
	public AudioClip GravityGeneratorDamaged;
	public AudioClip GravityGeneratorCritical;
	public AudioClip GravityGeneratorDestroyed;
	public AudioClip GravityGeneratorRepaired;
	public AudioClip LowHealth;
	public AudioClip ShipDestroyed;
	public AudioClip Tribbler;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			// Keeps the object and its AudioSource alive when the menus load another scene.
			DontDestroyOnLoad(gameObject);
		} 
		else
		{
			// Only this component is removed from a later duplicate. The rest of that GameObject,
			// including its AudioSource, stays.
			Destroy(this);
		}
	}

	public void PlayHoleClicked()
	{
		PlayNormal(HoleClickedSound);
	}

	public void PlayShieldsDown()
	{
		PlayNormal(ShieldsDown);
	}

	public void PlayDroidSwitched()
	{
		PlayNormal(DroidSwitched);
	}

	public void PlayHullHit()
	{
		PlayNormal(HullHit);
	}

	public void PlayShieldsHit()
	{
		PlayNormal(ShieldsHit);
	}

	/// <summary>
	/// The S10 and S20 clips are played only through these two methods, which Ship calls at 10 and
	/// 20 distance left.
	/// </summary>
	public void Play10ParsecsLeft()
	{
		PlayNormal(S10ParsecsLeft);
	}

	public void Play20ParsecsLeft()
	{
		PlayNormal(S20ParsecsLeft);
	}

	/// <summary>
	/// These engine methods serve both WarpDrive1 and WarpDrive2 in HitTarget.
	/// </summary>
	public void PlayEngineDamaged()
	{
		PlayNormal(WarpEngineDamaged);
	}
	public void PlayEngineCritical()
	{
		PlayNormal(WarpEngineCritical);
	}

	public void PlayEngineDestroyed()
	{
		PlayNormal(WarpEngineDestroyed);
	}

	public void PlayEngineRepaired()
	{
		PlayNormal(WarpEngineRepaired);
	}

	public void PlayPowerCoreDamaged()
	{
		PlayNormal(PowerCoreDamaged);
	}

	public void PlayPowerCoreCritical()
	{
		PlayNormal(PowerCoreCritical);
	}

	public void PlayPowerCoreDestroyed()
	{
		PlayNormal(PowerCoreDestroyed);
	}

	public void PlayPowerCoreRepaired()
	{
		PlayNormal(PowerCoreRepaired);
	}

	public void PlayShieldGeneratorDamaged()
	{
		PlayNormal(ShieldGeneratorDamaged);
	}

	public void PlayShieldGeneratorCritical()
	{
		PlayNormal(ShieldGeneratorCritical);
	}

	public void PlayShieldGeneratorDestroyed()
	{
		PlayNormal(ShieldGeneratorDestroyed);
	}

	public void PlayShieldGeneratorRepaired()
	{
		PlayNormal(ShieldGeneratorRepaired);
	}

	public void PlayGravityGeneratorDamaged()
	{
		PlayNormal(GravityGeneratorDamaged);
	}

	public void PlayGravityGeneratorCritical()
	{
		PlayNormal(GravityGeneratorCritical);
	}

	public void PlayGravityGeneratorDestroyed()
	{
		PlayNormal(GravityGeneratorDestroyed);
	}

	public void PlayGravityGeneratorRepaired()
	{
		PlayNormal(GravityGeneratorRepaired);
	}

	public void PlayLowHealth()
	{
		PlayNormal(LowHealth);
	}

	public void PlayShipDestroyed()
	{
		PlayNormal(ShipDestroyed);
	}

	public void PlayTribbler()
	{
		PlayNormal(Tribbler);
	}

	void PlayNormal(AudioClip clip)
	{
		// Looks up the AudioSource on every call, so this GameObject must carry one.
		GetComponent<AudioSource>().PlayOneShot(clip);
	}

	void PlayDelayed(AudioClip clip, float delay)
	{
		StartCoroutine(WaitAndPlay(clip, delay));
	}

	IEnumerator WaitAndPlay(AudioClip clip, float delay)
	{
		// Runs on this component, so the clip still plays if the caller is destroyed during the
		// wait.
		yield return new WaitForSeconds(delay);

		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
