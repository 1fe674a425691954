/*
 * Holds a linked transform, camera controller and modifier; its physics update is empty.
 */
using UnityEngine;

public class LinkUvToCam : MonoBehaviour {
	public Transform linkedObj;
	public CamController Contr;
    public float modifier = 0.1f;
    void FixedUpdate () {
	}
}
