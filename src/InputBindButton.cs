using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One key binding on the settings screen's controls page. Its label shows the key bound to
/// buttonName; clicking it makes SettingsController wait for the next key, which is bound through
/// InputManager.SetButtonForKey before UpdateLabel refreshes the label.
/// </summary>
[RequireComponent(typeof(Button))]
public class InputBindButton : MonoBehaviour
{
    // InputManager button this control rebinds: Switch, Undo, RotateLeft, RotateRight, ZoomIn...
    public string buttonName;
    // Key bound right now; SettingsController compares it to refuse keys that are taken.
    public KeyCode keyCode;
    public TextMeshProUGUI label;

    InputManager inputManager;

    public void SetUp(InputManager _inputManager)
    {
        inputManager = _inputManager;
        if (label == null)
        {
            label = GetComponentInChildren<TextMeshProUGUI>();
        }
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        if (inputManager == null)
        {
            return;
        }
        keyCode = inputManager.GetKeyForButton(buttonName);
        if (label)
        {
            label.text = keyCode.ToString();
        }
    }
}
