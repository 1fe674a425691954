/*
 * Plays a cutscene, then loads the next scene once the clip's length has elapsed or Escape is
 * pressed. Awake opens the door and records the start time. Update starts the loading coroutine
 * only once, guarded by isSkipped. The coroutine closes the door, stops all audio and drives the
 * door's loading bar from the async load progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;


public class CutsceneVideo : MonoBehaviour
{
    public DoorBlende door;
    public string levelToLoadAfter;

    public VideoPlayer player;

    private float lengthOfClip, timeStarted;
    private bool isSkipped;

    void Awake()
    {
        door.Open();
        lengthOfClip = (float)player.clip.length;
        timeStarted = Time.time;
        Debug.Log(lengthOfClip);
    }
	
    void Update()
    {
	    if ((Time.time - timeStarted >= lengthOfClip && !isSkipped) || (Input.GetKeyDown (KeyCode.Escape) && !isSkipped))
	    {
		    isSkipped = true;
            StartCoroutine(LoadingSequ(levelToLoadAfter));
	    }
    }

    private IEnumerator LoadingSequ(string _sceneToLoad)
    {
        door.Close();
        door.SetLoading(0);

        yield return new WaitForSeconds(.5f);
       
        AudioController.StopAll();

        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            // [0, 0.9] > [0, 1]
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            door.SetLoading(progress);
            // While activation is held back, progress stops at 0.9. Allowing activation then lets
            // the load finish, so isDone turns true and the loop ends.
            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
