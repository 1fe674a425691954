using UnityEngine;

/// <summary>
/// Neighbour links are set in the inspector, and a null link blocks movement that way. HoverScale
/// is optional.
/// </summary>
public class UiControllerNavigation : MonoBehaviour {

    public UiControllerNavigation leftButton;
    public UiControllerNavigation rightButton;
    public UiControllerNavigation topButton;
    public UiControllerNavigation bottomButton;

    HoverScale hasHover;

    public tk2dUIItem uiItem;

    // Use this for initialization
    void Start() {
        hasHover = GetComponent<HoverScale>();
    }

    public void ExecuteButton() {

    }

    public void SelectButton()
    {
        if (hasHover)
        {
            hasHover.ScaleUp();
        }
    }

    public void DeSelectButton()
    {
        if (hasHover)
        {
            hasHover.ScaleDown();
        }
    }

    /// <summary>
    /// Routes through the tk2d UI item, so the same handlers run as for a pointer click. uiItem
    /// must be assigned.
    /// </summary>
    public void Click()
    {
        uiItem.SimulateClick();

    }
}
