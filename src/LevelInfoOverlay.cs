/*
 * Passes overlay text to the SetMeshText component with its flag set to true.
 */
using UnityEngine;

public class LevelInfoOverlay : MonoBehaviour
{
    public SetMeshText infoText;

    public void SetOverlayText(string _text)
    {
        infoText.SetText(_text, true);
    }


}
