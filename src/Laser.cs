/*
 * Projectile that resolves its own collisions. If flagged to be absorbed, it reports a shield hit
 * through its parent Enemy. Otherwise it hits only the collider named targetName. It is destroyed
 * on any of these or on the border.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

	public bool shieldHit;
	public string targetName;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Lasers without the flag pass through shields, and targets with other names are ignored.
		if(other.tag == "shield" && shieldHit)
		{
			transform.parent.GetComponent<Enemy>().ShieldHit();
			Destroy(gameObject);
		}
		else if(other.tag == "target" && targetName == other.name)
		{
			other.GetComponent<HitTarget>().Hit();
			Destroy(gameObject);
		}
		else if(other.tag == "hullTarget" && targetName == other.name)
		{
			other.GetComponent<HullTarget>().Hit();
			Destroy(gameObject);
		}
		else if(other.tag == "border")
		{
			Destroy(gameObject);
		}
	}
}
