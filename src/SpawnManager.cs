/*
 * Spawns a chosen entity in front of the editor camera and hands it to the move tool in initPlace,
 * so the next click positions it.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {

		public GameEntity currentEntityInSlot;
		public Camera editorCam;
		LevelEditorMoveTool moveTool;

		void Start ()
		{
				moveTool = FindObjectOfType<LevelEditorMoveTool> ();
		}

		public void SpawnIntoSlot (GameEntity newEntity)
		{
				if (currentEntityInSlot != null) {
						Destroy (currentEntityInSlot.gameObject);
				}

				// Screen point (50,50) near the lower-left corner, 30 world units in front of the
				// camera.
				Vector3 worldPos = editorCam.ScreenToWorldPoint (new Vector3 (50, 50, 30));

				GameEntity connectedObject = GameObject.Instantiate (newEntity, worldPos, Quaternion.identity);

				moveTool.TriggerSetConnectedObject (connectedObject);
				moveTool.TriggerState (LevelEditorMoveTool.moveStates.initPlace);
		}

		public void ResetSlot ()
		{
				currentEntityInSlot = null;
		}

	
}
