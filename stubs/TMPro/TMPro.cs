// Stand-in for TextMesh Pro (TMPro): text components that keep their text, font asset and font
// material; nothing is drawn. The text a label shows reaches the player through IShowsText.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A font asset: a named placeholder with the material its atlas is drawn with.</summary>
    public class TMP_FontAsset : Object
    {
        public Material material { get; set; }
    }

    public abstract class TMP_Text : Graphic, IShowsText
    {
        TMP_FontAsset fontAsset;
        public string text { get; set; } = "";
        /// <summary>Setting the font also takes the font's material, as TMP does.</summary>
        public TMP_FontAsset font
        {
            get { return fontAsset; }
            set { fontAsset = value; if (value != null && value.material != null) fontMaterial = value.material; }
        }
        public Material fontMaterial { get; set; }
        public virtual string ShownText { get { return isActiveAndEnabled ? text : null; } }
    }

    /// <summary>TMP text in the 3D world, drawn by the MeshRenderer beside it.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        public override string ShownText
        {
            get
            {
                MeshRenderer r = GetComponent<MeshRenderer>();
                return r == null || r.enabled ? base.ShownText : null;
            }
        }
    }

    /// <summary>TMP text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
