/*
 * Drives a mouse-based editor tool that selects a grid entity, drags it along a handle axis, snaps
 * it back onto a 20-cell grid, rotates it, or positions a newly spawned one. Each frame Update
 * refreshes the clicked handle, drag entity and selected entity from raycasts, then SetState picks
 * a state from the button phase and the previous frame's state, and the switch runs that state's
 * action. Grid occupancy is read and written through the LevelEditor found in Start. The tool's
 * own transform follows the selected entity.
 */
using UnityEngine;

public class LevelEditorMoveTool : MonoBehaviour {
		/// <summary>
		/// SetState picks one of these each frame; toHandleMove and toRotation hold for a single
		/// frame before another state follows.
		/// </summary>
		public enum moveStates
		{
				toHandleMove,
				handleMove,
				toSnapMove,
				snapMove,
				snapRelease,
				resetHandler,
				idle,
				toIdle,
				toRotation,
				rotation,
				initPlace
		}

		public moveStates moveState = moveStates.idle;
		/// <summary>
		/// State of the previous Update; SetState compares against it to detect the first frame of
		/// a state, so the one-shot actions run once.
		/// </summary>
		moveStates lastState = moveStates.idle;

		public GameEntity connectedObject;

		public Camera editorCam;

		/// <summary>
		/// Grid extent used by SnapInsideMap; each axis is clamped to 0..19.
		/// </summary>
		private Vector3 mapsize = new Vector3 (20, 20, 20);

		public MoveHandler activeMoveHandler;
		GameEntity dragableEnity;


		public Vector3 startDrag;

		public LineRenderer movementAxis;

		public GameObject trashPart;

		public ParticleSystem EditorPuff;

		AudioSource audio;
		AudioSource partaudio;

		public MoveHandler[] connectedHandler;

		public RotationHandler rotateHandler;

		bool roationMode;

		/// <summary>
		/// While true, Update returns at once, so no raycasts, state changes or moves happen.
		/// </summary>
		bool isPaused = false;

		void Start ()
		{
				audio = this.GetComponent<AudioSource> ();
				partaudio = EditorPuff.GetComponent<AudioSource> ();
				levelEditor = FindObjectOfType<LevelEditor> ();
		}

		/// <summary>
		/// Rounded cell the entity occupied when a handle drag began; DoResetHandler moves the id
		/// from here, or returns the entity here.
		/// </summary>
		Vector3 startMoveTilePos;

		LevelEditor levelEditor;

		void Update ()
		{
				if (isPaused) {
						return;
				}



				// The three raycast setters must run before SetState, which reads the
				// activeMoveHandler and connectedObject chosen by this same click.
				SetHandler ();		
				SetDragObject ();
				SetConnectedObject ();		
				SetState ();


				switch (moveState) {
				case moveStates.handleMove:
						DoHandleMove ();
						break;
				case moveStates.resetHandler:
						DoResetHandler ();
						break;
				case moveStates.toHandleMove:
						ToHandleMove ();
						break;
				case moveStates.snapMove:
						break;
				case moveStates.toSnapMove:
						break;
				case moveStates.idle:
						DoIdle ();
						break;
				case moveStates.initPlace:
						DoInitPlace ();
						break;
				case moveStates.toRotation:
						ToRotate ();
						break;
				case moveStates.rotation:
						DoRotate ();
						break;
				case moveStates.toIdle:
						break;
				}
		
								
				// Saved after the action so next frame's SetState knows which state just ran.
				lastState = moveState;
		}

		/// <summary>
		/// Acts only on the frame Fire1 goes down and the ray hits a collider within 100 units; a
		/// hit without a MoveHandler keeps the previous handler, and startDrag is reset either way.
		/// </summary>
		void SetHandler ()
		{
				RaycastHit hit;
				Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (raycast, out hit, 100) && Input.GetButtonDown ("Fire1")) {

						if (Input.GetButtonDown ("Fire1")) {
								if (hit.transform.GetComponent<MoveHandler> ()) {
										activeMoveHandler = hit.transform.GetComponent<MoveHandler> ();
								}		
								startDrag = editorCam.ScreenToWorldPoint (Input.mousePosition);
						}
				}
		}

		/// <summary>
		/// True only on the press frame, when the hit collider carries a RotationHandler.
		/// </summary>
		bool ClickedOnRotate ()
		{
				RaycastHit hit;
				Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (raycast, out hit, 100) && Input.GetButtonDown ("Fire1")) {

						if (Input.GetButtonDown ("Fire1")) {
								if (hit.transform.GetComponent<RotationHandler> ()) {
										return true;
								}

						}
				}
				return false;
		}

		/// <summary>
		/// Same raycast rule as SetHandler: records the clicked GameEntity and resets startDrag.
		/// </summary>
		void SetDragObject ()
		{
				RaycastHit hit;
				Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (raycast, out hit, 100) && Input.GetButtonDown ("Fire1")) {
						if (Input.GetButtonDown ("Fire1")) {
								if (hit.transform.GetComponent<GameEntity> ()) {
										dragableEnity = hit.transform.GetComponent<GameEntity> ();
										Debug.Log (dragableEnity.transform.position);
								}		
								startDrag = editorCam.ScreenToWorldPoint (Input.mousePosition);
						}
				}
		}

		/// <summary>
		/// Moves the selected entity along the handle's local forward axis by how far the mouse's
		/// world point moved since last frame; the sign comes from which side of the handle the
		/// pointer lies on along that axis.
		/// </summary>
		void DoHandleMove ()
		{
				var difference = startDrag - editorCam.ScreenToWorldPoint (Input.mousePosition);

				var axis = activeMoveHandler.transform.TransformDirection (Vector3.forward);


				Vector3 point = Math3d.ProjectPointOnPlane (-editorCam.transform.TransformDirection (Vector3.forward), activeMoveHandler.transform.position, editorCam.ScreenToWorldPoint (Input.mousePosition));
				Debug.DrawLine (point, point + Vector3.up, Color.red, 4);
		
				Vector3 result = point - activeMoveHandler.transform.position;

				int direction = 1;

				// Example: axis (1,0,0) and result (-2,0,0) give dot -2, so direction is -1 and a
				// mouse shift of 0.3 moves the entity 0.3 toward -x; a dot of exactly zero counts
				// as forward.
				var dot = Vector3.Dot (axis, result);

				if (dot < 0) {
						direction = -1;
				}
		

				ShowMovementAxis (activeMoveHandler.transform.position, axis);
		
				connectedObject.transform.position += axis * difference.magnitude * direction;

				this.transform.position = connectedObject.transform.position;

				// Resetting startDrag makes the next frame's difference only that frame's mouse
				// change, so the movement is incremental.
				startDrag = editorCam.ScreenToWorldPoint (Input.mousePosition);
		}

		/// <summary>
		/// Runs on the first frame of a handle drag and reports the entity to LevelEditor as last
		/// modified.
		/// </summary>
		void ToHandleMove ()
		{
				this.transform.position = connectedObject.transform.position;
				// Runs once per drag. This cell is the source passed to MoveId, and the fallback
				// if the target cell is taken. Rounding, as in SnapInsideMap, makes 3.9999 the cell 4.
				startMoveTilePos = new Vector3 (Mathf.RoundToInt (connectedObject.transform.position.x), Mathf.RoundToInt (connectedObject.transform.position.y), Mathf.RoundToInt (connectedObject.transform.position.z));

				Debug.Log ("startDrag at" + connectedObject.transform.position);
				SyncConnectedObjectWithEditor ();



		}

		void SyncConnectedObjectWithEditor ()
		{
				levelEditor.SetLastModifiedEntity (connectedObject);
		}

		/// <summary>
		/// Runs on release after a handle drag. Snaps to the nearest in-map cell; if LevelEditor
		/// reports it free, the entity is committed there and its id moved from the start cell,
		/// otherwise it goes back to the start cell. Example: (3.6, 0.2, 25) snaps to (4, 0, 19).
		/// </summary>
		void DoResetHandler ()
		{
				Vector3 snapPos = SnapInsideMap (connectedObject.transform.position);

				Debug.Log ("snapPos" + snapPos);

				if (levelEditor.isFree (snapPos)) {

						connectedObject.transform.position = snapPos;
						this.transform.position = snapPos;
						Debug.Log ("placed at" + snapPos);

						levelEditor.MoveId (startMoveTilePos, snapPos, connectedObject.entityId);

				} else {
						Debug.Log ("blocked at" + snapPos + " placed at" + startMoveTilePos);
						// The tool's own transform is not moved here; DoIdle realigns it on an
						// idle frame.
						connectedObject.transform.position = startMoveTilePos;
				}

				// The sound plays only when a handle was active; clearing the handler afterwards
				// stops SetState from choosing handle states.
				if (activeMoveHandler != null) {
						audio.Play ();
				}

				startDrag = editorCam.ScreenToWorldPoint (Input.mousePosition);
				activeMoveHandler = null;		
				HideMovementAxis ();
		
		}

		/// <summary>
		/// Keeps the tool positioned on the selected entity when nothing else moves it.
		/// </summary>
		void DoIdle ()
		{
				if (connectedObject) {
						this.transform.position = connectedObject.transform.position;
				}
		}

		/// <summary>
		/// On a click, an entity hit puts connectedObject one normal step out from that entity, on
		/// the clicked face; a miss puts it at (5,5,5); a hit with no GameEntity leaves it in
		/// place. Example: top face of an entity at (2,0,3) gives normal (0,1,0) and position
		/// (2,1,3).
		/// </summary>
		void DoInitPlace ()
		{
				if (Input.GetButtonDown ("Fire1")) {
						RaycastHit hit;
						Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
						if (Physics.Raycast (raycast, out hit, 100)) {
								GameEntity g = hit.transform.GetComponent<GameEntity> ();
								if (g) {
										connectedObject.transform.position = hit.normal + g.transform.position;
								
								}
						} else {
								connectedObject.transform.position = new Vector3 (5, 5, 5);
						}
				}
		}

		void ToRotate ()
		{
				ActivateRotateHandler (true);
		}

		/// <summary>
		/// Adds a quarter turn about Y and reports it to LevelEditor at the entity's cell; SetState
		/// chooses rotation only on the press frame of a click on a RotationHandler.
		/// </summary>
		void DoRotate ()
		{
				Vector3 turn = new Vector3 (0, 90, 0);
				connectedObject.transform.eulerAngles += turn;

				levelEditor.RotateEntity (connectedObject.transform.position, turn);

				SyncConnectedObjectWithEditor ();				
		}

		bool IsAboveEntity ()
		{
				RaycastHit hit;
				Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (raycast, out hit, 100)) {
						if (hit.transform.GetComponent<GameEntity> ()) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Rules are tested in priority order and the first match returns. A toRotation set through
		/// TriggerState lasts one frame; a rotate-handle click beats everything else; initPlace
		/// persists until Fire1 is released; a press on a handle with a selection starts
		/// toHandleMove, holding gives handleMove, releasing from handleMove gives resetHandler; a
		/// press on an entity with no handle starts the snap states; all other cases fall to idle.
		/// </summary>
		void SetState ()
		{		
				if (moveState == moveStates.toRotation && lastState != moveStates.toRotation) {
						moveState = moveStates.toRotation;
						return;
				}
	
				else if (ClickedOnRotate ()) {
						moveState = moveStates.rotation;
						return;
				}
				else if (lastState == moveStates.initPlace && Input.GetButtonUp ("Fire1")) {
						moveState = moveStates.idle;
						return;
				} else if (moveState == moveStates.initPlace) {
						moveState = moveStates.initPlace;
						return;
				} else if (Input.GetButtonDown ("Fire1") && activeMoveHandler != null && connectedObject != null && lastState != moveStates.toHandleMove && lastState != moveStates.handleMove) {
						moveState = moveStates.toHandleMove;
						return;
				} else if (activeMoveHandler != null && connectedObject != null && Input.GetButton ("Fire1")) {
						moveState = moveStates.handleMove;
						return;				
				} else if (Input.GetButtonUp ("Fire1") && moveState == moveStates.handleMove) {
						moveState = moveStates.resetHandler;
						return;
				} else if (Input.GetButtonDown ("Fire1") && connectedObject != null && activeMoveHandler == null && IsAboveEntity ()) {
						moveState = moveStates.toSnapMove;
						return;
				} else if (Input.GetButtonUp ("Fire1") && lastState == moveStates.snapMove) {
						moveState = moveStates.snapRelease;
						return;
				} else if (lastState == moveStates.snapRelease) {
						moveState = moveStates.idle;
						return;
				} else if (Input.GetButton ("Fire1") && connectedObject != null && activeMoveHandler == null && lastState == moveStates.toSnapMove) {
						moveState = moveStates.snapMove;
						return;
				} else if (moveState == moveStates.snapMove) {
						moveState = moveStates.snapMove;
						return;
				}

				else {		
						moveState = moveStates.idle;
				}
		}

		/// <summary>
		/// On the press frame, selects the hit GameEntity; clicking empty space or a non-entity
		/// keeps the current selection.
		/// </summary>
		void SetConnectedObject ()
		{
				RaycastHit hit;
				Ray raycast = editorCam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (raycast, out hit, 100) && Input.GetButtonDown ("Fire1")) {
						GameEntity g = hit.transform.GetComponent<GameEntity> ();
						if (g) {
								connectedObject = g;
								this.transform.position = connectedObject.transform.position;
						}
				}
		}

		public void DeleteObject ()
		{
				if (connectedObject == null) {
						return;
				}

				// Clearing the handler keeps SetState from picking handle states for the entity
				// being removed.
				activeMoveHandler = null;


				// The trash effect spawns at the entity's position before the reference is
				// cleared, and the entity's field cell is freed.
				Instantiate (trashPart, connectedObject.transform.position, Quaternion.identity);
				levelEditor.SetId (connectedObject.transform.position, map.FieldNode.entityIds.Free);

				Destroy (connectedObject.gameObject);


				// Destroy completes only at the end of the frame, so the reference is cleared here
				// explicitly.
				connectedObject = null;
		}

		/// <summary>
		/// Rounds each axis to the nearest integer, then clamps it into 0..mapsize-1. Example:
		/// (-0.4, 7.5, 19.6) becomes (0, 8, 19).
		/// </summary>
		Vector3 SnapInsideMap (Vector3 value)
		{
			value = new Vector3 (Mathf.RoundToInt (value.x), Mathf.RoundToInt (value.y), Mathf.RoundToInt (value.z));
				int x = Mathf.Clamp ((int)value.x, 0, (int)mapsize.x - 1);
				int y = Mathf.Clamp ((int)value.y, 0, (int)mapsize.y - 1);
				int z = Mathf.Clamp ((int)value.z, 0, (int)mapsize.z - 1);
				return new Vector3 (x, y, z);				

		}

		/// <summary>
		/// Draws a 40-unit line centred on the handle along its axis.
		/// </summary>
		void ShowMovementAxis (Vector3 point, Vector3 dir)
		{
				Vector3 p1 = point - (dir * 20);
				Vector3 p2 = point + (dir * 20);
				movementAxis.SetPosition (0, p1);
				movementAxis.SetPosition (1, p2);
		}

		/// <summary>
		/// Collapses both ends to the origin so the line has no length.
		/// </summary>
		void HideMovementAxis ()
		{
				movementAxis.SetPosition (0, Vector3.zero);
				movementAxis.SetPosition (1, Vector3.zero);
		}

		/// <summary>
		/// Shows or hides every MoveHandler in connectedHandler.
		/// </summary>
		public void ActivateHandler (bool _value)
		{
				foreach (MoveHandler m in connectedHandler) {
						m.gameObject.SetActive (_value);
				}
		}

		public void ActivateRotateHandler (bool _value)
		{
				rotateHandler.gameObject.SetActive (_value);
		}

		/// <summary>
		/// Sets the selection directly, without a raycast.
		/// </summary>
		public void TriggerSetConnectedObject (GameEntity _object)
		{
				connectedObject = _object;
		}

		/// <summary>
		/// SetState still runs on the next Update, so only states it keeps, initPlace and
		/// toRotation, survive into that frame's action.
		/// </summary>
		public void TriggerState (moveStates _state)
		{
				moveState = _state;
				Debug.Log (_state);
		}

		/// <summary>
		/// Pausing hides the move and rotate handles; unpausing does not show them again.
		/// </summary>
		public void SetIsPaused (bool _input)
		{
				isPaused = _input;
				if (_input) {
						ActivateHandler (false);
						ActivateRotateHandler (false);
				
				}
		}

		public bool getIsPaused ()
		{
				return isPaused;
		}

}
