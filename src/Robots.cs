/*
 * Spawns the droids. Start collects every child of Spawners and puts one active T90 at each,
 * parented under T90s. SpawnT90 with active false creates a hidden bot, marks its spawner busy and
 * shows the bot 10 s later. GetDroidSpeed forwards to Ship.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Robots : MonoBehaviour {

	//Robot state variables
	GameObject mActiveBot;
	GameObject mT90s;

	//Controller game object
	public GameObject ClickTargetGO;
	public GameObject T90Prefab;
	public GameObject ship;
	List<GameObject> mSpawnersList;
	List<float> mRespawnTimers;

	//Sprites
	public Sprite emptySprite;

	// Use this for initialization
	void Start () {
		mActiveBot = null;
		mSpawnersList = new List<GameObject>();
		mT90s = transform.Find("T90s").gameObject;

		//Add the spawn locations
		GameObject spawners = transform.Find("Spawners").gameObject;
		for(int x = 0; x < spawners.transform.childCount; x++)
		{
			mSpawnersList.Add(spawners.transform.GetChild(x).gameObject);
			SpawnT90(true, mSpawnersList[x]);
		}
	}
	
	// Update is called once per frame
	void Update () {

		
	}

	public void SpawnT90(bool active, GameObject spawner)
	{
		GameObject bot = Instantiate<GameObject>(T90Prefab);
		bot.transform.SetParent(mT90s.transform, false);
		// z is fixed at -1, whatever the spawner's depth.
		bot.transform.position = new Vector3(spawner.transform.position.x, spawner.transform.position.y, -1);
		bot.GetComponent<T90>().mySpawner = spawner;
		bot.SetActive(active);

		if(!active)
		{
			// Busy is cleared again only when ActivateT90 finishes.
			spawner.GetComponent<Spawner>().SetBusy(true);
			StartCoroutine(ActivateT90(bot, spawner));
		} 
		else 
		{
			spawner.GetComponent<Spawner>().SetBusy(false);
		}
	}

	IEnumerator ActivateT90(GameObject t90, GameObject spawner)
	{
		// This runs on this component rather than on the bot, so the delay keeps going while the
		// bot itself is inactive.
		yield return new WaitForSeconds(10f);
		spawner.GetComponent<Spawner>().SetBusy(false);
		t90.SetActive(true);
	}

	public float GetDroidSpeed()
	{
		return ship.GetComponent<Ship>().GetDroidSpeed();
	}
}
