using UnityEngine;

public class FadeAwayAfterClick : MonoBehaviour
{
    public int clicksBeforeFadeAway = 2;
    int clicks = 0;

    /// <summary>
    /// Starts paused. No clicks are counted until SetPaused(false).
    /// </summary>
    bool paused = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (paused) { return; }

        if (Input.GetButtonDown("Fire1")) { clicks++; }

        // On the click that reaches the count, this fades to fully transparent black over half a
        // second.
        if (Input.GetButtonDown("Fire1") && clicks == clicksBeforeFadeAway)
        {
            iTween.ColorTo(gameObject, new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.5f);
        }
    }

    public void SetPaused(bool _input)
    {
        paused = _input;
    }
}
