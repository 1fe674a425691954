using UnityEngine;

/// <summary>
/// Marker on the camera that draws the GUI. CamController finds it to tell clicks on buttons from
/// clicks into the level.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UiCam : MonoBehaviour
{
}
