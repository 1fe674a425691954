/*
 * Enlarges the object while the tk2d button is hovered and plays a hover sound. On hover out it
 * restores the scale recorded in Start.
 */
using UnityEngine;

public class HoverScale : MonoBehaviour
{
    public Vector3 scaleUpValue = new Vector3(1.1f, 1.1f, 1.1f);
    public tk2dUIItem uiButton;
    private Vector3 initScale;
    // Start is called before the first frame update
    void Start()
    { 
        // These handlers are removed again in OnDestroy.
        uiButton.OnHoverOver += ScaleUp;
        uiButton.OnHoverOut += ScaleDown;

        initScale = transform.localScale;
    }

    private void OnDestroy()
    {
        uiButton.OnHoverOver -= ScaleUp;
        uiButton.OnHoverOut -= ScaleDown;
    }

    public void ScaleUp()
    {
        // This is an absolute scale, not a multiple of initScale.
        transform.localScale = scaleUpValue;
        AudioController.Play("button_hover");
    }
    public void ScaleDown()
    {
        transform.localScale= initScale;
    }

    
}
