using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's own named buttons (Switch, Undo, RotateLeft, RotateRight, Zoom, ZoomIn, ZoomOut),
/// each bound to one key that the settings screen can rebind. InputInstance spawns one per game;
/// it survives scene loads, so a rebinding holds for the whole session, and on start it applies the
/// bindings saved by the settings screen (controllerSettings.json).
/// </summary>
public class InputManager : MonoBehaviour
{
    Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>
    {
        { "Switch", KeyCode.Tab },
        { "Undo", KeyCode.U },
        { "RotateLeft", KeyCode.Q },
        { "RotateRight", KeyCode.E },
        { "Zoom", KeyCode.Z },
        { "ZoomIn", KeyCode.R },
        { "ZoomOut", KeyCode.F },
    };

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Applies the same six bindings the settings screen applies when it opens. Start rather than
    /// Awake, because the save folder depends on the Steam user, which the boot scene sets up.
    /// </summary>
    void Start()
    {
        string path = OSspecificVars.GetDirectoryFilePath() + "/controllerSettings.json";
        if (!File.Exists(path))
        {
            return;
        }
        InputSettings saved = JsonUtility.FromJson<InputSettings>(File.ReadAllText(path));
        SetButtonForKey("Switch", (KeyCode)saved.SwitchId);
        SetButtonForKey("Undo", (KeyCode)saved.UndoId);
        SetButtonForKey("RotateLeft", (KeyCode)saved.RotateLeftId);
        SetButtonForKey("RotateRight", (KeyCode)saved.RotateRightId);
        SetButtonForKey("ZoomIn", (KeyCode)saved.ZoomIn);
        SetButtonForKey("ZoomOut", (KeyCode)saved.ZoomOut);
    }

    /// <summary>
    /// True while the button's key is held.
    /// </summary>
    public bool GetButton(string _button)
    {
        KeyCode key;
        return TryGetKey(_button, out key) && Input.GetKey(key);
    }

    /// <summary>
    /// True only in the frame the button's key goes down.
    /// </summary>
    public bool GetButtonDown(string _button)
    {
        KeyCode key;
        return TryGetKey(_button, out key) && Input.GetKeyDown(key);
    }

    /// <summary>
    /// Binds a button to a key. KeyCode.None (an unset value of a settings file) leaves the binding
    /// as it is, so a button never ends up without a key.
    /// </summary>
    public void SetButtonForKey(string _button, KeyCode _key)
    {
        if (_key == KeyCode.None)
        {
            return;
        }
        buttons[_button] = _key;
    }

    public KeyCode GetKeyForButton(string _button)
    {
        KeyCode key;
        TryGetKey(_button, out key);
        return key;
    }

    bool TryGetKey(string _button, out KeyCode _key)
    {
        if (buttons.TryGetValue(_button, out _key))
        {
            return true;
        }
        Debug.LogWarning("InputManager: no button named " + _button);
        return false;
    }
}
