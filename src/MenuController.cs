/*
 * Main menu buttons. Each one plays the click sound on this object's AudioSource, then loads scene
 * 1, swaps the MainMenu and Credits panels, or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {

	public AudioClip clickSound;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartGame()
	{
		GetComponent<AudioSource>().PlayOneShot(clickSound);
		SceneManager.LoadScene(1);
	}

	public void ShowCredits()
	{
		GetComponent<AudioSource>().PlayOneShot(clickSound);

		// ShowCredits and HideCredits toggle the same two children in opposite ways, so exactly
		// one panel is active after either call.
		transform.Find("MainMenu").gameObject.SetActive(false);
		transform.Find("Credits").gameObject.SetActive(true);
	}

	public void HideCredits()
	{
		GetComponent<AudioSource>().PlayOneShot(clickSound);

		transform.Find("MainMenu").gameObject.SetActive(true);
		transform.Find("Credits").gameObject.SetActive(false);
	}

	public void Exit()
	{
		GetComponent<AudioSource>().PlayOneShot(clickSound);
		
		Application.Quit();
	}
}
