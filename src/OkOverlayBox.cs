/*
 * Passes a message to a mesh label so an OK overlay can show it.
 */
using UnityEngine;

public class OkOverlayBox : MonoBehaviour 
{

    public SetMeshText infoText;

    public void SetOverlayText( string _text)
    {
        infoText.SetText( _text,true);
    }
}
