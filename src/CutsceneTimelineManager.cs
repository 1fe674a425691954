using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class CutsceneTimelineManager : MonoBehaviour {
	// Reference to game objects
	public DoorBlende _door;

	// Reference to the played timeline
	public PlayableDirector _director;
	float lastTime = -1;

	// Is it skippen
	bool isSkipped = false;
	public string levelToLoadAfterCutscene;

	void Start() {
		_door.Open();
	}

	void Update() {
		// The handover starts one second before the timeline ends. isSkipped makes sure the loading
		// sequence starts only once, whether it is triggered here or by Escape.
		if (_director.time >= _director.duration - 1 && !isSkipped) {
			isSkipped = true;
			StartCoroutine(LoadingSequ(levelToLoadAfterCutscene));
		}
	}

	bool isEqual(float a, float b) {
		if (a >= b - Mathf.Epsilon && a <= b + Mathf.Epsilon) {
			return true;
		}

		return false;
	}

	void OnPlayableDirectorStopped(PlayableDirector aDirector) {
		if (_director == aDirector) {
			StartCoroutine(LoadingSequ(levelToLoadAfterCutscene));
		}
	}

	IEnumerator LoadingSequ(string _sceneToLoad) {
		// Do Door animation
		_door.Close();

		_door.SetLoading(0);
		// Gives the door-close animation half a second before the audio stops and loading begins.
		yield return new WaitForSeconds(0.5f);
		AudioController.StopAll();

		// Wait until animation has finished
		yield return null;

		AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);
		// While activation is held back, the door stays closed over the old scene. Unity pauses
		// loading at 0.9 until activation is allowed.
		ao.allowSceneActivation = false;
		while (!ao.isDone) {
			// Loading progress, 0.9 considered fully loaded
			float progress = Mathf.Clamp01(ao.progress / 0.9f);
			// For example, an ao.progress of 0.45 logs 50%.
			Debug.Log("Loading progress: " + (progress * 100) + "%");

			// update door blende bar
			_door.SetLoading(progress);

			if (ao.progress == 0.9f) {
				ao.allowSceneActivation = true;
			}

			yield return null;
		}
	}

	void OnGUI() {
		if (Event.current.Equals(Event.KeyboardEvent("escape"))) {
			if (!isSkipped) {
				isSkipped = true;
				// Unsubscribe before calling Stop, so that stopping does not start a second
				// loading sequence.
				_director.stopped -= OnPlayableDirectorStopped;
				_director.Stop();
				StartCoroutine(LoadingSequ(levelToLoadAfterCutscene));
			}
		}
	}
}
