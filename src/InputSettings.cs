using System;
using UnityEngine;

/// <summary>
/// Key bindings, written with JsonUtility to controllerSettings.json. Keys are stored as int KeyCode
/// values; the defaults are the game's standard keys, so a file written after rebinding a single
/// key still holds sensible values for the others.
/// </summary>
[Serializable]
public class InputSettings
{
    public int SwitchId = (int)KeyCode.Tab;
    public int UndoId = (int)KeyCode.U;
    public int RotateRightId = (int)KeyCode.E;
    public int RotateLeftId = (int)KeyCode.Q;
    public int ZoomIn = (int)KeyCode.R;
    public int ZoomOut = (int)KeyCode.F;
}
