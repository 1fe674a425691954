/*
 * Showing the news hides the world UI buttons and pauses every Pause component found in Start;
 * hiding it reverses both. Pause components created after Start are not reached.
 */
using UnityEngine;

public class NewsManager : MonoBehaviour {

	public GameObject newsObject;
	public GameObject[] worldUiButtons;
	private Pause[] pauseableObjects;

	public void Start()
	{
		pauseableObjects = FindObjectsOfType<Pause> ();

	}

	public void ShowNews()
	{
		newsObject.SetActive (true);
		ShowWorldUiButtons (false);
		Pause (true);

	}
	public void HideNews()
	{
		newsObject.SetActive (false);
		ShowWorldUiButtons (true);
		Pause (false);
	}

	void ShowWorldUiButtons(bool _input)
	{
		foreach (GameObject item in worldUiButtons) {
			item.SetActive (_input);
		}
	}


	void Pause(bool _input)
	{
		foreach (Pause item in pauseableObjects) {
			item.PauseMe (_input);
		}
	}
}
