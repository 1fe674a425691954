/*
 * Logs "Left" or "Right" for each horizontal swipe, detected by a gesture checker built from
 * inspector settings and run as a coroutine from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckSwipe : MonoBehaviour
{
    public TouchGesture.GestureSettings GestureSetting;
    private TouchGesture touch;

    private void Start()
    {
        touch = new TouchGesture(GestureSetting);
        StartCoroutine(touch.CheckHorizontalSwipes(() => SwipeLeft(), () => SwipeRight()));

    }
    void SwipeLeft()
    {
        Debug.Log("Left");
    }

    void SwipeRight()
    {
        Debug.Log("Right");
    }
}
