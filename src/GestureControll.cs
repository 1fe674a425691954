/*
 * Classifies touch input each frame into a coarse phase and logs it. Update walks every active
 * touch, and because each touch overwrites currentInput, only the last touch's phase is kept and
 * logged.
 */
using UnityEngine;

public class GestureControll : MonoBehaviour
{
    enum inputTypes
    {
        none,
        tap,
        drag,
        swipeRight,
        swipeLeft
    }

    enum  touchInputs
    {
        none,
        began,
        ended,
        moves,
        stationary
    }

    private inputTypes gestureInput;
    private touchInputs currentInput;
    /// <summary>
    /// Movement threshold in screen pixels. A Moved touch whose per-frame delta is shorter than
    /// this counts as stationary.
    /// </summary>
    private float stationaryDelta = 10f;

    [SerializeField] private float lastDown;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Update()
    {
        foreach (Touch theTouch in Input.touches)
        {
            // Checked first so that small jitter, such as a delta of 4 pixels, is treated as
            // stationary rather than as moves.
            if (theTouch.phase == TouchPhase.Stationary || (theTouch.phase == TouchPhase.Moved && theTouch.deltaPosition.magnitude < stationaryDelta))
            {
                currentInput = touchInputs.stationary;
            }
            else if (theTouch.phase == TouchPhase.Canceled || theTouch.phase == TouchPhase.Ended)
            {
                currentInput = touchInputs.ended;
            }
            else if (theTouch.phase == TouchPhase.Began)
            {
                currentInput = touchInputs.began;
            }
            else if (theTouch.phase == TouchPhase.Moved)
            {
                currentInput = touchInputs.moves;
            }
            else
            {
                currentInput = touchInputs.none;
            }
         

        }

        // Runs even when there are no touches, and then logs whatever value the previous frame
        // left.
        Debug.Log(currentInput);

    }


}
