// Stand-in for TouchGesture, the widely copied community swipe-detection script (a plain class, run as a
// coroutine by CheckSwipe). Watches the first touch, or the left mouse button when no finger is down, and
// reports a horizontal swipe when the press is released far enough sideways within the allowed time.
using System;
using System.Collections;
using UnityEngine;

public class TouchGesture
{
    [Serializable]
    public class GestureSettings
    {
        /// <summary>Shortest sideways travel, in screen pixels, that counts as a swipe.</summary>
        public float minSwipeDist = 50f;
        /// <summary>Longest press, in seconds, that still counts as a swipe.</summary>
        public float maxSwipeTime = 0.5f;
    }

    readonly GestureSettings settings;

    public TouchGesture(GestureSettings settings)
    {
        // A MonoBehaviour field that the inspector never filled falls back to the defaults.
        this.settings = settings ?? new GestureSettings();
    }

    /// <summary>
    /// Runs for as long as its owner keeps the coroutine: one check per frame. A swipe is a press and release
    /// that moved at least minSwipeDist, more sideways than up or down, within maxSwipeTime.
    /// </summary>
    public IEnumerator CheckHorizontalSwipes(Action onLeftSwipe, Action onRightSwipe)
    {
        bool pressed = false;
        Vector2 startPos = Vector2.zero;
        float startTime = 0f;

        while (true)
        {
            bool began = false, ended = false;
            Vector2 pos = Vector2.zero;

            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                pos = t.position;
                began = t.phase == TouchPhase.Began;
                ended = t.phase == TouchPhase.Ended;
                if (t.phase == TouchPhase.Canceled) pressed = false;
            }
            else
            {
                pos = Input.mousePosition;
                began = Input.GetMouseButtonDown(0);
                ended = Input.GetMouseButtonUp(0);
            }

            if (began)
            {
                pressed = true;
                startPos = pos;
                startTime = Time.time;
            }
            else if (ended && pressed)
            {
                pressed = false;
                Vector2 delta = pos - startPos;
                bool quick = Time.time - startTime <= settings.maxSwipeTime;
                if (quick && Mathf.Abs(delta.x) >= settings.minSwipeDist && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    if (delta.x < 0)
                    {
                        if (onLeftSwipe != null) onLeftSwipe();
                    }
                    else if (onRightSwipe != null)
                    {
                        onRightSwipe();
                    }
                }
            }
            yield return null;
        }
    }
}
