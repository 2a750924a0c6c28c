/*
 * A hull spot that is either intact or holed. Any laser hit drops health straight to 0 and shows a
 * random damaged sprite. StartRepair refills it at 20 per second while stepping through
 * repairedSprite.
 */
using UnityEngine;

public class HullTarget : MonoBehaviour, ITarget {

	public float health;
	public Ship parentShip;
	public Sprite normalSprite;
	public Sprite[] damagedSprite;
	public Sprite[] repairedSprite;
	bool repairing;

	bool ITarget.Damaged()
	{
		// Unlike HitTarget, any value other than exactly 100 counts as damaged.
		return health != 100f;
	}

	// Use this for initialization
	void Start () {
		GetComponent<SpriteRenderer>().sprite = normalSprite;
	}
	
	// Update is called once per frame
	void Update () {

		if(repairing)
		{
			health += 20f * Time.deltaTime;
			if(health > 100)
			{
				health = 100f;
				gameObject.layer = 10;
				repairing = false;
			}
			// Maps health onto the array. With 5 sprites, health 50 gives (int)(0.5 * 4) = 2, and
			// full health gives the last one.
			int index = (int)((health / 100f) * (repairedSprite.Length - 1));
			GetComponent<SpriteRenderer>().sprite = repairedSprite[index];
		}
	}

	public void Hit()
	{
		if(health > 0)
		{
			health = 0;
			gameObject.layer = 0;
			setDamagedSprite();
			repairing = false;
		}

		// The rotation changes on every hit, even when health is already 0.
		transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360f), Vector3.forward);
		parentShip.TargetHit(gameObject);

		SoundManager.instance.PlayHullHit();
	}

	void setDamagedSprite()
	{
		int spriteIndex = Random.Range(0, damagedSprite.Length);
		GetComponent<SpriteRenderer>().sprite = damagedSprite[spriteIndex];
	}

	public void StartRepair()
	{
		repairing = true;
	}
}
