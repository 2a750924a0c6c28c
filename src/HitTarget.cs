/*
 * A ship system with health from 0 to 100 that lasers damage and droids repair. Hit removes 15 to
 * 30 health, a damaged system that is not being repaired loses 1 health per second, and
 * StartRepair restores 20 per second until full. DamageUpdate plays a cue when health first
 * crosses into the damaged, critical or destroyed band, by comparing with lastHealth. UpdateSprite
 * picks the sprite and frame from the current health band, and cues are chosen by GameObject name.
 */
using UnityEngine;

public class HitTarget : MonoBehaviour, ITarget {

	public float hitChance;
	public float health;
	public Ship parentShip;
	public Sprite empty;
	public Sprite patch;
	public Sprite[] idleAnim;
	public Sprite[] damagedAnim;
	public Sprite criticalSprite;
	public Sprite[] holeSprites;

	float spriteTime;
	int animFrame;
	bool mRepairing;
	bool mWasDamaged;
	float lastHealth;

	bool ITarget.Damaged()
	{
		// Any health below 100, including 0, counts as repairable for a right click.
		return health < 100;
	}

	// Use this for initialization
	void Start () {
		health = 100f;
		mWasDamaged = false;
		mRepairing = false;
	}
	
	// Update is called once per frame
	void Update () {

		if(mRepairing) 
		{
			// At this rate a system goes from 0 to full in 5 s.
			health += 20f * Time.deltaTime;
			if(health > 100f)
			{
				health = 100f;

				// Restores layer 10, the same layer HullTarget sets on a full repair.
				gameObject.layer = 10;
				mRepairing = false;

				if(name == "WarpDrive1" || name == "WarpDrive2") {
					SoundManager.instance.PlayEngineRepaired();
				}
				if(name == "PowerCore") {
					SoundManager.instance.PlayPowerCoreRepaired();
				}
				if(name == "ShieldGenerator") {
					SoundManager.instance.PlayShieldGeneratorRepaired();
				}
				if(name == "GravityGenerator") {
					SoundManager.instance.PlayGravityGeneratorRepaired();
				}
			}
		}
		else
		{
			if(health == 100f)
			{

			}
			else if(health < 100f && health > 0f && !parentShip.finished)
			{
				health -= Time.deltaTime;
				if(health < 0f)
				{
					health = 0f;
				}
			}

			DamageUpdate(false);
		}

		UpdateSprite();
	}

	public void Hit()
	{
		if(health > 0f)
		{
			health -= Random.Range(15f, 30f);
			if(health < 0f)
			{
				health = 0f;
			}
		}

		// mWasDamaged makes a fully repaired system show the patch sprite instead of the empty
		// one.
		mWasDamaged = true;
		// A hit cancels any repair in progress, so a new StartRepair is needed.
		mRepairing = false;
		parentShip.TargetHit(gameObject);

		DamageUpdate(true);
	}

	void DamageUpdate(bool hit)
	{
		if(hit) {
			SoundManager.instance.PlayHullHit();
		}

		// Only the most severe crossing plays. A hit that takes health from 35 to 0 plays the
		// destroyed cue and not the critical one.
		if(health == 0f && lastHealth > 0f) {
			if(name == "WarpDrive1" || name == "WarpDrive2") {
				SoundManager.instance.PlayEngineDestroyed();
			}
			if(name == "PowerCore") {
				SoundManager.instance.PlayPowerCoreDestroyed();
			}
			if(name == "ShieldGenerator") {
				SoundManager.instance.PlayShieldGeneratorDestroyed();
			}
			if(name == "GravityGenerator") {
				SoundManager.instance.PlayGravityGeneratorDestroyed();
			}
		}
		else if(health < 30f && lastHealth >= 30f) {
			if(name == "WarpDrive1" || name == "WarpDrive2") {
				SoundManager.instance.PlayEngineCritical();
			}
			if(name == "PowerCore") {
				SoundManager.instance.PlayPowerCoreCritical();
			}
			if(name == "ShieldGenerator") {
				SoundManager.instance.PlayShieldGeneratorCritical();
			}
			if(name == "GravityGenerator") {
				SoundManager.instance.PlayGravityGeneratorCritical();
			}
		}
		else if(health < 100f && lastHealth == 100) {
			if(name == "WarpDrive1" || name == "WarpDrive2") {
				SoundManager.instance.PlayEngineDamaged();
			}
			if(name == "PowerCore") {
				SoundManager.instance.PlayPowerCoreDamaged();
			}
			if(name == "ShieldGenerator") {
				SoundManager.instance.PlayShieldGeneratorDamaged();
			}
			if(name == "GravityGenerator") {
				SoundManager.instance.PlayGravityGeneratorDamaged();
			}
		}

		lastHealth = health;
	}

	public void StartRepair()
	{
		mRepairing = true;
	}

	void UpdateSprite()
	{
		// Frames advance every 0.25 s, because spriteTime grows by 4 per second and wraps at 1.
		spriteTime += Time.deltaTime * 4f;
		int numFrames = 1;

		if(health == 100f)
		{
			numFrames = 1;
		}
		else if(health > 60f)
		{
			numFrames = idleAnim.Length;
		}
		else if(health > 0f)
		{
			numFrames = damagedAnim.Length;
		}
		else
		{
			numFrames = 1;
		}

		if(spriteTime > 1f)
		{
			spriteTime -= 1f;
			animFrame++;
		}
		// Resets the frame when a new band has fewer frames, so the array index below stays in
		// range.
		if(animFrame >= numFrames)
		{
			animFrame = 0;
		}

		// The bands are: 100 shows patch or empty, above 60 idleAnim, above 30 damagedAnim, above
		// 0 criticalSprite, and 0 the first hole sprite.
		if(health == 100f)
		{
			if(mWasDamaged)
			{
				GetComponent<SpriteRenderer>().sprite = patch;
			}
			else 
			{
				GetComponent<SpriteRenderer>().sprite = empty;
			}
		}
		else if(health > 60)
		{
			GetComponent<SpriteRenderer>().sprite = idleAnim[animFrame];
		}
		else if(health > 30)
		{
			GetComponent<SpriteRenderer>().sprite = damagedAnim[animFrame];
		}
		else if(health > 0)
		{
			GetComponent<SpriteRenderer>().sprite = criticalSprite;
		}
		else 
		{
			GetComponent<SpriteRenderer>().sprite = holeSprites[0];
		}
	}
}
