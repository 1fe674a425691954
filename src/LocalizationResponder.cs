/*
 * Sets the TextMeshPro font on this object to match the current localization language, at start
 * and whenever OnLanguageChanged is called again.
 */
using UnityEngine;

public class LocalizationResponder : MonoBehaviour
{     
    [SerializeField]
    private Material fontMaterial;

    private TMPro.TMP_Text tmpText;

    public LokaAssets lokaAssets;

    void Start ()
    {
        tmpText = GetComponent<TMPro.TMP_Text>();

        if(lokaAssets == null) {
            Debug.Log("WaRNING no text asset" + transform.name);
        }

        // English is set only when no other code has set a language yet.
        if(!Localization.localizationHasBeenSet) {
            Localization.language = "English";
        }

        OnLanguageChanged();
    }

    public void OnLanguageChanged ()
    {
        // Chinese, Japanese, Russian and Korean get their own fonts; any other value uses fontEn.
        switch(Localization.language) {
            case "Chinese":
                tmpText.font = lokaAssets.fontChinese; 
                break;
            case "Japanese":
                tmpText.font = lokaAssets.fontJap;
                break;
            case "Russian":
                tmpText.font = lokaAssets.fontRus;
                break;
            case "Korean":
                tmpText.font = lokaAssets.fontKor;
                break;
            default:
                tmpText.font = lokaAssets.fontEn;
                break;
        }


        // Puts the chosen font's atlas texture into the assigned material and applies it. The
        // Material object is changed in place, so other texts holding it see the new texture too.
        if (fontMaterial != null)
        {
            fontMaterial.SetTexture("_MainTex", tmpText.font.material.mainTexture);
            tmpText.fontMaterial = fontMaterial;
        }

    }
}
