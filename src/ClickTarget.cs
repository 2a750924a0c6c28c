/*
 * Turns mouse clicks into orders for one selected T90. A left click on a T90 selects it, and any
 * other left click sends the selected one to the clicked world point. A right click asks it to
 * repair a damaged target and then clears the selection. Disable stops all input for good, since
 * nothing sets mEnabled back to true.
 */
using UnityEngine;

public class ClickTarget : MonoBehaviour {

	public T90 activeBot;
	public float gridSize;
	bool mEnabled;

	// Use this for initialization
	void Start () {
		mEnabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!mEnabled) {
			return;
		}

		// Only x and y of this point are used, both for the point raycasts and for the move
		// destination.
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition); 

		if(Input.GetMouseButtonDown(0)) {
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(pos.x, pos.y), Vector2.zero);
			if(hit) 
			{
				GameObject targetGO = hit.transform.gameObject;
				if(targetGO.GetComponent<T90>())
				{
					// Clicking the bot that is already selected skips Deactivate, but still calls
					// Activate and plays the switch sound again.
					if(activeBot != null && targetGO.GetComponent<T90>() != activeBot)
					{
						activeBot.Deactivate();
					}
					activeBot = targetGO.GetComponent<T90>();

					activeBot.Activate();

					SoundManager.instance.PlayDroidSwitched();
				}
				else if(activeBot != null) 
				{
					activeBot.MoveTo(new Vector2(pos.x, pos.y));
				}
			}
			else if(activeBot != null)
			{
				activeBot.MoveTo(new Vector2(pos.x, pos.y));
			}
		}

		if(Input.GetMouseButtonDown(1)  && activeBot != null) {
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(pos.x, pos.y), Vector2.zero);
			if(hit) 
			{
				GameObject targetGO = hit.transform.gameObject;

				bool isRepairable = false;
				HullTarget hullTarget = targetGO.GetComponent<HullTarget>();
				HitTarget hitTarget = targetGO.GetComponent<HitTarget>();

				if(hullTarget) {
					isRepairable = ((ITarget)hullTarget).Damaged();
				}
				// HitTarget is checked after HullTarget, so if an object has both, its answer
				// wins.
				if(hitTarget) {
					isRepairable = ((ITarget)hitTarget).Damaged();
				}

				if(isRepairable)
				{
					activeBot.Repair(hit.transform.gameObject);

					//Play sound if it's a ship hull
					if(hullTarget) {
						SoundManager.instance.PlayHoleClicked();
					}
				}
			}
			// The selection is cleared after every right click, even on a miss or an undamaged
			// target.
			activeBot.Deactivate();
			activeBot = null;
		}
	}

	/// <summary>
	/// Sets the selection directly, without calling Activate or Deactivate on either bot.
	/// </summary>
	public void SwitchBot(T90 bot)
	{
		activeBot = bot;
	}

	public void Disable()
	{
		mEnabled = false;
	}
}
