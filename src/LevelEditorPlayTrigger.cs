/*
 * Switches between editing and play: Play enables the gameplay camera rig and map, hides the
 * editor cameras, calls the map's TriggerAwake and points every CameraFacing at the gameplay
 * camera; Stop reverses the activation and points them back at the editor camera.
 */
using UnityEngine;

public class LevelEditorPlayTrigger : MonoBehaviour {

		public map _map;
		public GameObject _cameraRig;
		public Camera GamePlayCam;
		public Camera EditorCam;
		public tk2dCamera EditorGuiCam;
	
		public void Play ()
		{
				_cameraRig.gameObject.SetActive (true);
				EditorCam.gameObject.SetActive (false);
				EditorGuiCam.gameObject.SetActive (false);
				_map.gameObject.SetActive (true);
				_map.TriggerAwake ();

				// Searched on each call, so objects added during editing are included.
				CameraFacing[] allSprites = FindObjectsOfType<CameraFacing> ();		
				foreach (CameraFacing c in allSprites) {
						c.SetCam (GamePlayCam);		
				}
		}

		public void Stop ()
		{
				_cameraRig.gameObject.SetActive (false);
				EditorCam.gameObject.SetActive (true);
				EditorGuiCam.gameObject.SetActive (true);
				_map.gameObject.SetActive (false);

				CameraFacing[] allSprites = FindObjectsOfType<CameraFacing> ();		
				foreach (CameraFacing c in allSprites) {
						c.SetCam (EditorCam);		
				}
		}

}
