/*
 * Marker component that ClickedOnRotate detects to start a quarter turn.
 */
using UnityEngine;

public class RotationHandler : MonoBehaviour {

		public Camera editorCam;
		public Transform moveCenter;
	
		void Start ()
		{
	
		}

		void Update ()
		{
	
		}


}
