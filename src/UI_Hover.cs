using UnityEngine;

/// <summary>
/// Menu button feedback: grows while the mouse is over its collider and plays the hover sound.
/// StartMenu clears enabledHover on every button before a scene change, so nothing reacts while the
/// door closes.
/// </summary>
public class UI_Hover : MonoBehaviour
{
    public bool enabledHover = true;
    public float hoverScale = 1.1f;
    public string hoverSound = "button_hover";

    private Vector3 initScale;
    private bool isHovered;

    void Awake()
    {
        initScale = transform.localScale;
    }

    void Update()
    {
        // Hover switched off while the button is still grown: it shrinks back straight away.
        if (!enabledHover && isHovered)
        {
            SetHovered(false);
        }
    }

    void OnMouseEnter()
    {
        if (!enabledHover)
        {
            return;
        }
        SetHovered(true);
        AudioController.Play(hoverSound);
    }

    void OnMouseExit()
    {
        SetHovered(false);
    }

    void SetHovered(bool _input)
    {
        isHovered = _input;
        transform.localScale = _input ? initScale * hoverScale : initScale;
    }
}
