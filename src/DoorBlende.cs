/*
 * Door transition screen: Open and Close play the matching animation clip and hide or show the
 * loading label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoorBlende : MonoBehaviour
{
    public Animation _animatonComp;
    public GameObject _loadingLabel;
    public Image loadingBar;

    public void Open()
    {
        _animatonComp.Play("UI_DoorOpen");
        _loadingLabel.SetActive(false);
    }

    public void Close()
    {
        _animatonComp.Play("UI_DoorClose");
        _loadingLabel.SetActive(true);
    }

    public void SetLoading(float amount)
    {
        // Fill runs from 0 for empty to 1 for full.
        loadingBar.fillAmount = amount;
    }
}
