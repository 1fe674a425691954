/*
 * Localizes one UI element when the scene starts. Localization.Get(key) is written into the first
 * assigned component, checked in this order: TextMesh, Text, TextMeshPro, TextMeshProUGUI. Only if
 * none of those is set are the Dropdown's option texts and caption used as keys and replaced by
 * their translations.
 */
using UnityEngine;

using UnityEngine.UI;



public class MenuLocalize : MonoBehaviour

{
    public TextMesh textMesh;

    public Text _uiText;

    public TMPro.TextMeshPro _tmpro;

    public TMPro.TextMeshProUGUI _tmproUI;

    public Dropdown _dropDown;

    public string key;

    void Start()

    {
        string text = Localization.Get(key);

        if (textMesh)

        {

            textMesh.text = text;

            Debug.Log("WARNING OLDT TEXTCOMP");


        }

        else if (_uiText)

        {

            _uiText.text = text;

            Debug.Log("WARNING OLDT TEXTCOMP");

        }

        else if (_tmpro)

        {

            _tmpro.text = text;

        }

        else if (_tmproUI)

        {

            _tmproUI.text = text;

        }

        else if (_dropDown)

        {

            LocalizeDropdown();

        }

    }

    void LocalizeDropdown()

    {

        // Each option's current text is used as the lookup key, so running this a second time
        // would look up already translated text.
        foreach (Dropdown.OptionData opt in _dropDown.options)

        {

            string newText = Localization.Get(opt.text);

            opt.text = newText;

        }

        string caption = _dropDown.captionText.text;

        Debug.Log(caption);

        _dropDown.captionText.text = Localization.Get(caption);

    }

}
