/*
 * Moves a selection between linked UiControllerNavigation buttons with the Horizontal and Vertical
 * axes, and clicks the selected button on Submit. Each frame it picks one direction, checking
 * horizontal before vertical, with 0.5 as the dead zone.
 */
using UnityEngine;
using System.Collections;

public class UiController : MonoBehaviour {

    #region ENUMS
    enum moveDir
    {
        left, right, top, bottom, none
    }
    #endregion

    public UiControllerNavigation activeButton;

    float lastMovement;
    float moveIntervall = 0.2f;

    moveDir currentDir = moveDir.none;

    // Use this for initialization
    // Selects a frame later, once each button's own Start has looked up its HoverScale.
    IEnumerator Start () {
        yield return null;
        activeButton.SelectButton();

    }

    // Update is called once per frame
    void Update () {
        if (Input.GetAxis("Horizontal") > 0.5f)
        {
            currentDir = moveDir.right;
        } else if(Input.GetAxis("Horizontal") < -0.5f)
        {
            currentDir = moveDir.left;
        } else if (Input.GetAxis("Vertical") > 0.5f)
        {
            currentDir = moveDir.top;
        } else if (Input.GetAxis("Vertical") < -0.5f)
        {
            currentDir = moveDir.bottom;
        } else
        {
            currentDir = moveDir.none;
        }

        // While a direction is held the selection steps at most once every 0.2 seconds, so holding
        // right moves about five buttons per second. The timer is not reset on release, so a
        // re-press within 0.2 s of the last step waits.
        if (Time.time - lastMovement >=  moveIntervall && currentDir != moveDir.none)
        {
            UiControllerNavigation nextButton = activeButton;

            if (currentDir == moveDir.right)
            {
                nextButton = activeButton.rightButton;

            } else if (currentDir == moveDir.left)
            {
                nextButton = activeButton.leftButton;

            } else if (currentDir == moveDir.top)
            {
                nextButton = activeButton.topButton;

            } else if (currentDir == moveDir.bottom)
            {
                nextButton = activeButton.bottomButton;
            }

            // A direction with no linked neighbour keeps the current button, but the timer below
            // still restarts.
            if (nextButton)

            {
                activeButton.DeSelectButton();
                activeButton = nextButton;
                activeButton.SelectButton();
            }

            lastMovement = Time.time;
            
        }

        if (Input.GetButtonDown("Submit"))
        {
            activeButton.Click();
        }

    }
}
