/*
 * One-shot explosion effect. Explode turns it to a random angle, emits 50 particles and fades a
 * child light from 0.5 to 0 over about a second, then destroys the whole object.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {

	ParticleSystem mSystem;
	Light mLight;

	void Awake()
	{
		// Cached in Awake, so Explode works right after Instantiate, which is how Ship.TargetHit
		// calls it.
		mSystem = transform.Find("Particles").GetComponent<ParticleSystem>();
		mLight = transform.Find("Light").GetComponent<Light>();
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void Explode()
	{

		transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360f), Vector3.back);
		StartCoroutine(LightFlash());
		mSystem.Emit(50);
	}

	IEnumerator LightFlash()
	{
		float progress = 0f;
		while(progress < 1f)
		{
			progress += Time.deltaTime;

			if(progress > 1f)
			{
				progress = 1f;
			}

			mLight.intensity = Mathf.SmoothStep(1f, 0f, progress) * 0.5f;
			yield return 0;
		}
		Destroy(gameObject);
	}
}
