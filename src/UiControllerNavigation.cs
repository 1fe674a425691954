/*
 * Holds one button's links to its neighbours in four directions, which UiController follows.
 * Selecting scales the button through a HoverScale when one is present, and Click simulates a
 * click on the assigned tk2dUIItem.
 */
using UnityEngine;

public class UiControllerNavigation : MonoBehaviour {

    public UiControllerNavigation leftButton;
    public UiControllerNavigation rightButton;
    public UiControllerNavigation topButton;
    public UiControllerNavigation bottomButton;

    HoverScale hoverScale;

    public tk2dUIItem uiItem;

    // Use this for initialization
    void Start() {
        hoverScale = GetComponent<HoverScale>();
    }

    public void ExecuteButton() {

    }

    public void SelectButton()
    {
        if (hoverScale)
        {
            hoverScale.ScaleUp();
        }
    }

    public void DeSelectButton()
    {
        if (hoverScale)
        {
            hoverScale.ScaleDown();
        }
    }

    public void Click()
    {
        uiItem.SimulateClick();

    }
}
