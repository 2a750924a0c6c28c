/*
 * Cycles this object's UI Image through the frames sprites every 0.1 seconds in an endless
 * coroutine, and plays a sound when Clicked is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TribblerAnim : MonoBehaviour {
	public Sprite[] frames;

	void Start() {
		StartCoroutine(Animate());
	}
	void Update () {
	
	}

	public void Clicked() {
		SoundManager.instance.PlayTribbler();
	}

	IEnumerator Animate () {
		int frameCount = frames.Length;
		int frame = 0;
		while (true) {
			// The index advances before the first sprite is set, so the loop starts at frames[1],
			// wrapping to 0 once it reaches the frame count.
			frame++;
			if (frame >= frameCount) {
				frame = 0;
			}
			GetComponent<Image>().sprite = frames [frame];
			yield return new WaitForSeconds(0.1f);
		}
	}
}
