/*
 * Subscribes to the video player's loop-point event on start and prints a console message when the
 * video reaches its end.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class CutsceneManager : MonoBehaviour {
	public VideoPlayer vid;

	void Update() {
		Input.GetButtonDown("Fire1");
	}

	void Start() {
		vid.loopPointReached += CheckOver;
	}

	void CheckOver(UnityEngine.Video.VideoPlayer vp) {
		print("Video Is Over");
	}
}
