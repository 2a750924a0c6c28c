/*
 * End-of-run screen. ShowSummary writes the result text and shows the two Tribbler objects only on
 * success. The buttons reload the current scene or load scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IngameMenuController : MonoBehaviour {

	public Text summaryText;

	public void ShowSummary(bool success)
	{
		if(success)
		{
			summaryText.text = "SUCCESS";
			// Loops forever, playing the Tribbler sound every 5 to 15 s, until this object's
			// coroutines stop.
			StartCoroutine(TribblerSoundPlayer());
		}
		else 
		{
			summaryText.text = "GAME OVER";
		}

		transform.Find("Tribbler").gameObject.SetActive(success);
		transform.Find("Tribbler2").gameObject.SetActive(success);
	}

	public void OnRestartClicked()
	{
		int index = SceneManager.GetActiveScene().buildIndex;
		SceneManager.LoadScene(index);
	}

	public void OnReturnClicked()
	{
		SceneManager.LoadScene(0);
	}

	IEnumerator TribblerSoundPlayer()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(5f, 15f));
			SoundManager.instance.PlayTribbler();
		}
	}
}
