/*
 * Toggle flips a flag that starts off and applies it to all listed objects, so the first call
 * turns them on. SetActive applies _setActive without changing that flag.
 */
using UnityEngine;

public class ToggleScreen : MonoBehaviour {

	private bool isOn;
	public GameObject[] objectsToToggle;
	public bool _setActive;

	public void Toggle()
	{
		isOn = !isOn;
		foreach (GameObject obj in objectsToToggle) {
			obj.SetActive (isOn);
		}
	}

	public void SetActive()
	{
		foreach (GameObject obj in objectsToToggle) {
			obj.SetActive (_setActive);
		}
	}



}
