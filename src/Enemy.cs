/*
 * Fires lasers at the ship on a random timer. AttackRoutine waits, then asks Ship for a target and
 * whether the shields absorb the shot. FireLaser spawns a laser under this object at that target's
 * height. StopShooting ends the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {

	public GameObject laserPrefab;
	public GameObject ship;
	bool mShooting;

	// Use this for initialization
	void Start () {
		mShooting = true;
		StartCoroutine(AttackRoutine());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator AttackRoutine()
	{
		while(mShooting)
		{
			// The delay shrinks as the ship nears the goal. At distanceLeft 90 the factor is 0.45
			// + 0.55 = 1, giving 2 to 5 s. At 0 it is 0.55, giving 1.1 to 2.75 s.
			yield return new WaitForSeconds(Random.Range(2f, 5f) * (ship.GetComponent<Ship>().distanceLeft / 200f + .55f));
			// Checked again after the wait, so a StopShooting call during the delay cancels the
			// pending shot.
			if(!mShooting)
			{
				yield break;
			}
			GameObject target = ship.GetComponent<Ship>().GetTarget();
			bool absorbed = ship.GetComponent<Ship>().ShieldsAbsorbed();
			FireLaser(absorbed, target);
		}
	}

	void FireLaser(bool absorbed, GameObject target)
	{
		if(target == null)
		{
			return;
		}

		GameObject laser = Instantiate(laserPrefab);
		// The laser has to be a child of this object, because Laser reports shield hits through
		// its parent's Enemy component.
		laser.transform.SetParent(transform, false);
		float yTarget = 0;
		if(target)
		{
			yTarget = target.transform.position.y;
			laser.GetComponent<Laser>().targetName = target.name;
		}
		Vector3 currentPos = laser.transform.position;
		currentPos.y = yTarget;
		laser.transform.position = currentPos;
		laser.GetComponent<Rigidbody2D>().velocity = new Vector2(30f, 0f);
		laser.GetComponent<Laser>().shieldHit = absorbed;
	}

	public void ShieldHit()
	{
		ship.GetComponent<Ship>().ShieldHit();
	}

	public void Test()
	{
		FireLaser(true, null);
	}

	public void StopShooting()
	{
		mShooting = false;
	}
}
