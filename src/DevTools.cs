/*
 * Persists across scene loads and checks the number keys 1 to 9 each frame, setting
 * Localization.language to one language per key and then reloading the current scene.
 */
using UnityEngine;

public class DevTools : MonoBehaviour {
	// Use this for initialization
	void Start() {
		DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update() {
		LanguageSwitch();
	}

	void LanguageSwitch() {
		// Each key is checked separately, so several keys pressed in one frame each set the
		// language and request a reload, the last one set winning.
		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			Localization.language = "Chinese";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha2)) {
			Localization.language = "German";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha3)) {
			Localization.language = "Russian";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha4)) {
			Localization.language = "Korean";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha5)) {
			Localization.language = "Japanese";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha6)) {
			Localization.language = "French";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha7)) {
			Localization.language = "Spanish";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha8)) {
			Localization.language = "Italian";
			Reload();
		}
		if (Input.GetKeyDown(KeyCode.Alpha9)) {
			Localization.language = "Portuguese";
			Reload();
		}
	}

	void Reload() {
		// Reloads the active scene by its build index.
		Application.LoadLevel(Application.loadedLevel);
	}
}
