using UnityEngine;

/// <summary>
/// The TextMeshPro font for each supported language, kept in one asset shared by every
/// LocalizationResponder; latin languages use fontEn.
/// </summary>
[CreateAssetMenu(fileName = "LokaAssets", menuName = "Localization/LokaAssets")]
public class LokaAssets : ScriptableObject
{
    public TMPro.TMP_FontAsset fontEn;
    public TMPro.TMP_FontAsset fontChinese;
    public TMPro.TMP_FontAsset fontJap;
    public TMPro.TMP_FontAsset fontRus;
    public TMPro.TMP_FontAsset fontKor;
}
