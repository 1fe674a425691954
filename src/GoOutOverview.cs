using UnityEngine;

/// <summary>
/// Marker on in-game buttons that leave the screen while the camera shows the level overview;
/// CamController moves them out and back in through their ButtonTransition.
/// </summary>
[RequireComponent(typeof(ButtonTransition))]
public class GoOutOverview : MonoBehaviour
{
}
