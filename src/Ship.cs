/*
 * Central game state. Start collects the HitTargets under Targets and the HullTargets under
 * mHullTargets, links each back to this ship and builds cumulative hit chances. Update counts the
 * distance down and regenerates shields, and HealthCheck sums all target health once a second to
 * detect low health and loss. Enemy calls GetTarget and ShieldsAbsorbed for each shot, and Laser
 * reports through Enemy to ShieldHit. ShowSummary sets finished, which also stops system decay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Ship : MonoBehaviour {

	GameObject mTargets; 
	GameObject mShields;
	/// <summary>
	/// Absorb chance by shield level: level 3 absorbs a shot with chance 0.9 and level 1 with 0.3.
	/// Index 0 is never read, because level 0 fails the first check.
	/// </summary>
	float[] shieldBreak = new float[] { 0f, 0.3f, 0.6f, 0.9f };

	public GameObject enemy;
	public GameObject clickTarget;
	public GameObject mHullTargets;
	public GameObject mSummaryScreen;

	List<GameObject> mTargetList;
	List<GameObject> mHullTargetList;
	List<float> mHitChances;
	int mShieldLevel;
	float mShieldRegenTimer;
	public GameObject explosionPrefab;

	public Text mDistanceText;
	float mDistanceLeft = 90f;
	float mTotalHealth;
	float mMaxHealth;
	float mLastHealth;
	bool mFinished;

	public List<GameObject> hullTargets
	{
		get { return mHullTargetList; }
	}

	public float distanceLeft
	{
		get { return mDistanceLeft; }
	}

	public bool finished
	{
		get { return mFinished; }
	}

	// Use this for initialization
	void Start () {
		mTargets = transform.Find("Targets").gameObject;
		mTargetList = new List<GameObject>();
		mHullTargetList = new List<GameObject>();
		mHitChances = new List<float>();
		mShieldLevel = 3;
		mTotalHealth = 0f;
		mMaxHealth = 0f;
		mLastHealth = 0f;
		mFinished = false;

		float total = 0f;
		for(int x = 0; x < mTargets.transform.childCount; x++) 
		{
			mTargetList.Add(mTargets.transform.GetChild(x).gameObject);
			// Stores running sums: hitChance values 0.2, 0.3 and 0.1 give 0.2, 0.5 and 0.6, which
			// GetTarget uses as thresholds.
			mHitChances.Add(total + mTargetList[x].GetComponent<HitTarget>().hitChance);
			total += mTargetList[x].GetComponent<HitTarget>().hitChance;
			mTargetList[x].GetComponent<HitTarget>().parentShip = this;
			mTotalHealth += mTargetList[x].GetComponent<HitTarget>().health;
		}
		for(int x = 0; x < mHullTargets.transform.childCount; x++)
		{
			mHullTargetList.Add(mHullTargets.transform.GetChild(x).gameObject);
			mHullTargetList[x].GetComponent<HullTarget>().parentShip = this;
			mTotalHealth += mHullTargetList[x].GetComponent<HullTarget>().health;
		}

		mMaxHealth = mTotalHealth;
		mShields = transform.Find("Shields").gameObject;

		StartCoroutine(HealthCheck());
	}

	IEnumerator HealthCheck()
	{
		// The loop stops after the check that finds total health 0, so loss is reported only once.
		while(mTotalHealth > 0)
		{
			yield return new WaitForSeconds(1f);
			mTotalHealth = 0f;
			foreach(GameObject target in mTargetList)
			{
				mTotalHealth += target.GetComponent<HitTarget>().health;
			}
			foreach(GameObject target in mHullTargetList)
			{
				mTotalHealth += target.GetComponent<HullTarget>().health;
			}

			// Plays only on the check that drops below 30% of the starting total.
			if(mLastHealth >= 0.3f * mMaxHealth && mTotalHealth < 0.3f * mMaxHealth) {
				SoundManager.instance.PlayLowHealth();
			}
			if(mTotalHealth == 0)
			{
				StartCoroutine(ShowSummary(false));
				SoundManager.instance.PlayShipDestroyed();
			}

			mLastHealth = mTotalHealth;
		}
	}

	// Update is called once per frame
	void Update () {

		// The fourth child under Targets is read as the shield generator, and its health drives
		// regeneration.
		float shieldGen = mTargetList[3].GetComponent<HitTarget>().health;
		if(mShieldLevel < 3 && shieldGen > 0)
		{
			mShieldRegenTimer += Time.deltaTime;
			// The wait falls as that health rises: 100 gives 10 s per level, 50 gives 25 s, and at
			// 0 regeneration stops.
			float waitTime = Mathf.Lerp(40, 10, shieldGen / 100f);

			if(mShieldRegenTimer > waitTime)
			{
				mShieldRegenTimer = 0;
				mShieldLevel += 1;

				ShieldUpdate();
			}
		}

		float before = mDistanceLeft;
		if(mDistanceLeft > 0 && !mFinished)
		{
			// Reaching zero stops shooting and input and starts the success summary; the block
			// then never runs again, nor after game over.
			mDistanceLeft -= 0.3f * Time.deltaTime;
			if(mDistanceLeft < 0f)
			{
				mDistanceLeft = 0;
				enemy.GetComponent<Enemy>().StopShooting();
				clickTarget.GetComponent<ClickTarget>().Disable();

				StartCoroutine(ShowSummary(true));
			}

			// Rounded up, so 89.2 reads T-90. At 0.3 per second, the starting 90 takes 300 s.
			mDistanceText.text = "T-" + ((int)Mathf.Ceil(mDistanceLeft)).ToString();

			if(before > 20f && mDistanceLeft <= 20f) {
				SoundManager.instance.Play20ParsecsLeft();
			}
			else if(before > 10f && mDistanceLeft <= 10f) {
				SoundManager.instance.Play10ParsecsLeft();
			}
		}
	}

	public GameObject GetTarget()
	{
		// Each of up to 100 tries draws rand and picks the first system whose threshold exceeds
		// it. With thresholds 0.2 and 0.5, a rand of 0.4 picks the second. If that system is at 0,
		// or rand is above the total, it tries a random hull target instead. Returns null if every
		// try lands on a destroyed target.
		for(int x = 0; x < 100; x++) 
		{
			float rand = Random.Range(0f, 1f);

			for(int y = 0; y < mTargetList.Count; y++)
			{
				if(rand < mHitChances[y])
				{
					if(mTargetList[y].GetComponent<HitTarget>().health > 0)
					{
						return mTargetList[y];
					}
					break;
				}
			}

			int index = Random.Range(0, mHullTargetList.Count);
			if(mHullTargetList[index].GetComponent<HullTarget>().health > 0) {
				return mHullTargetList[index];
			}
		}

		return null;
	}

	public bool ShieldsAbsorbed()
	{
		float hit = Random.Range(0f, 1f);

		if(mShieldLevel > 0 && hit < shieldBreak[mShieldLevel])
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called for each absorbed shot. The level never goes below 0, and the shields-down cue plays
	/// whenever the level is 0 after the hit.
	/// </summary>
	public void ShieldHit()
	{
		if(mShieldLevel > 0)
		{
			mShieldLevel--;
		}

		if(mShieldLevel == 0)
		{
			SoundManager.instance.PlayShieldsDown();
		}

		SoundManager.instance.PlayShieldsHit();
		ShieldUpdate();
	}

	public void TargetHit(GameObject target)
	{
		GameObject explosion = Instantiate<GameObject>(explosionPrefab);
		explosion.transform.position = target.transform.position;
		explosion.GetComponent<Explosion>().Explode();
	}

	void ShieldUpdate()
	{
		// Child 0 shows only at level 3, child 1 at level 2 or more, and child 2 at level 1 or
		// more.
		mShields.transform.GetChild (0).gameObject.SetActive(mShieldLevel > 2);
		mShields.transform.GetChild (1).gameObject.SetActive(mShieldLevel > 1);
		mShields.transform.GetChild (2).gameObject.SetActive(mShieldLevel > 0);

	}

	public float GetDroidSpeed()
	{
		// The third child's health sets the speed: 100 gives 3, and 0 gives 0.5.
		return mTargetList[2].GetComponent<HitTarget>().health * 0.025f + 0.5f;
	}

	IEnumerator ShowSummary(bool success)
	{
		// Set before the wait, so the countdown and decay stop at once while the screen appears 5
		// s later.
		mFinished = true;
		yield return new WaitForSeconds(5f);
		mSummaryScreen.SetActive(true);
		mSummaryScreen.GetComponent<IngameMenuController>().ShowSummary(success);
	}
}
