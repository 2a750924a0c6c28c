using UnityEngine;

/// <summary>
/// Pulses the sprite alpha between 0.5 and 1.0 once per second.
/// </summary>
public class EngineGlow : MonoBehaviour {

	float progress;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		progress += Time.deltaTime;
		// Wrapping progress into 0-1 keeps the sine argument small during a long session.
		if (progress > 1f)
			progress--;

		Color glowColor = GetComponent<SpriteRenderer>().color;
		glowColor.a = 0.75f + Mathf.Sin(progress * 2 * Mathf.PI) * 0.25f;
		GetComponent<SpriteRenderer>().color = glowColor;
	}
}
