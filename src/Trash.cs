/*
 * Each frame places this object at its parent's screen position shifted up and right by an eighth
 * of the screen, keeping the parent's screen depth; on 1920x1080 that is 240 by 135 pixels.
 */
using UnityEngine;

public class Trash : MonoBehaviour {

		public Camera editorCam;

		void Start ()
		{
	
		}

		void Update ()
		{
				Vector3 screenPos = editorCam.WorldToScreenPoint (transform.parent.position);
				transform.position = editorCam.ScreenToWorldPoint (screenPos + new Vector3 (Screen.width / 8, Screen.height / 8, 0));
		}
}
