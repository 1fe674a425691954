// Stand-in only (not a Unity API): what the player's `dump` and `click` commands look for on a
// component. Text components of the stand-ins (Text, TextMesh, tk2dTextMesh, TextMeshPro...) show
// their text through IShowsText; UI controls (tk2dUIItem, Button, Toggle...) are pressed through
// IClickable, as a player's click on them would be.
namespace UnityEngine.StandIn
{
    public interface IShowsText
    {
        string ShownText { get; }
    }

    public interface IClickable
    {
        /// <summary>Presses the control as a click of the player would (down, up, click).</summary>
        void Click();
    }
}
