using UnityEngine;
using System.Collections;

/// <summary>
/// Slides a UI element (button, menu panel, blende) between its placed position ("in") and that
/// position plus outOffset ("out"). The element is placed in the scene where it shows when in.
/// </summary>
public class ButtonTransition : MonoBehaviour
{
    public Vector3 outOffset = new Vector3(0, -3, 0);
    public float duration = 0.4f;
    // Delay before the slide starts, so a row of buttons can come in one after the other.
    public float delay = 0f;
    // Most elements wait out of view for their first GoIn; a blende that covers the screen at start
    // sets this false and is sent out with GoOut.
    public bool startOut = true;
    // When set, the element is deactivated while out, so it takes no clicks. Off by default: an
    // inactive element is not seen by FindObjectsOfType (StartMenu's UI_Hover, GoOutOverview).
    public bool hideWhenOut = false;

    private Vector3 inPosition;
    private bool isIn;
    private bool initialized;
    private Coroutine running;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        inPosition = transform.localPosition;
        isIn = !startOut;
        if (startOut)
        {
            transform.localPosition = inPosition + outOffset;
            if (hideWhenOut)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void GoIn()
    {
        Init();
        isIn = true;
        gameObject.SetActive(true);
        StartSlide(inPosition);
    }

    public void GoOut()
    {
        Init();
        isIn = false;
        // An inactive element is already out of view.
        if (!gameObject.activeInHierarchy)
        {
            transform.localPosition = inPosition + outOffset;
            return;
        }
        StartSlide(inPosition + outOffset);
    }

    void StartSlide(Vector3 _target)
    {
        if (running != null)
        {
            StopCoroutine(running);
        }
        if (!gameObject.activeInHierarchy)
        {
            // A parent is hidden: no frames run here, so the element jumps to its target.
            transform.localPosition = _target;
            return;
        }
        running = StartCoroutine(Slide(_target));
    }

    /// <summary>
    /// Eases out (fast start, slow end) from the current position, so a reversed slide started
    /// halfway continues smoothly from where it is.
    /// </summary>
    IEnumerator Slide(Vector3 _target)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        Vector3 start = transform.localPosition;
        float t = 0;
        while (t < 1)
        {
            t = duration > 0 ? Mathf.Clamp01(t + Time.deltaTime / duration) : 1;
            float eased = 1 - (1 - t) * (1 - t);
            transform.localPosition = Vector3.Lerp(start, _target, eased);
            yield return null;
        }
        running = null;
        if (!isIn && hideWhenOut)
        {
            gameObject.SetActive(false);
        }
    }
}
