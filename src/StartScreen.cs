/*
 * Passes text to two SetMeshText fields, one for the start line and one for the headline, with
 * true as the second argument.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    public SetMeshText starttext;
    public SetMeshText headline;

    public void SetText(string _text)
    {
        starttext.SetText(_text, true);
    }

    public void SetHeadlineText(string _text)
    {
        headline.SetText(_text, true);
    }
}
