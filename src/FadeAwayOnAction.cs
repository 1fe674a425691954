/*
 * Fades a hint object to transparent black once the camera controller has been in a chosen state
 * for a set delay. The fade happens once per object, and only while unpaused.
 */
using UnityEngine;

public class FadeAwayOnAction : MonoBehaviour
{
    public CamControllerV03.camStates statesToDisappear;
    CamControllerV03 cameraObject;

    public float timeBeforeDisapear;
    public GameObject hint;
    float actionStarted;
    bool actionTriggered;
    bool done;

    bool paused = true;

    // Start is called before the first frame update
    void Start()
    {
        cameraObject = FindObjectOfType<CamControllerV03>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the fade has started, `done` stops every later update.
        if (paused || done) { return; }

        // The start time is taken the first time the state matches. Leaving the state afterwards
        // doesn't reset the timer.
        if (cameraObject.GetCamStates() == statesToDisappear && !actionTriggered)
        {
            actionTriggered = true;
            actionStarted = Time.time;
        }

        if (actionTriggered && (Time.time - actionStarted) >= timeBeforeDisapear)
        {
            iTween.ColorTo(hint, new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.5f);
            done = true;
        }
    }

    public void SetPaused(bool _input)
    {
        paused = _input;
    }
}
