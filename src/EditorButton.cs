using UnityEngine;

/// <summary>
/// One entry of the level editor's item palette. LevelEditor instantiates it per buildable entity,
/// sets icon, price label, itemToSpawn and editorCam, and puts its toggle into the tool group.
/// Toggling it on makes its entity the one the editor builds.
/// </summary>
public class EditorButton : MonoBehaviour
{
    public tk2dSprite icon;
    public TextMesh label;

    public GameEntity itemToSpawn;
    // The camera the editor builds through; handed in by LevelEditor with the entity.
    public Camera editorCam;

    private tk2dUIToggleButton toggleButton;
    private LevelEditor editor;

    void Start()
    {
        editor = FindObjectOfType<LevelEditor>();
        toggleButton = GetComponent<tk2dUIToggleButton>();
        toggleButton.OnToggle += Toggled;
    }

    void OnDestroy()
    {
        // Unsubscribe so the toggle does not call into this destroyed button.
        if (toggleButton != null)
        {
            toggleButton.OnToggle -= Toggled;
        }
    }

    /// <summary>
    /// Only switching on selects; the group switches the previous toggle off, which is ignored.
    /// </summary>
    void Toggled(tk2dUIToggleButton _toggle)
    {
        if (_toggle.IsOn && editor != null)
        {
            editor.SetEntityToBuild(itemToSpawn);
        }
    }

    public void SetIcon(string _spriteName)
    {
        icon.SetSprite(_spriteName);
    }

    public void SetLabelText(string _text)
    {
        label.text = _text;
    }
}
