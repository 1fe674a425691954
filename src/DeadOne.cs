/*
 * Drives one grid entity through a state machine. Each DeadUpdate call first picks a state in
 * RefreshState from the map's grounded and free checks, then runs that state's action in Execute,
 * which moves the transform toward target and updates the map once a tile is reached. TriggerAwake
 * must run before the first DeadUpdate, since it caches the map, save manager, Blowing objects and
 * animation controller and writes the entity id into its starting tile. MoveMe and BeamMe set the
 * target from outside. A state change seen while the entity rests on its target triggers an
 * upcoming save and a StateChanged message.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(GameEntity))]
public class DeadOne : MonoBehaviour {
	// ==============
	//  Settings
	// ==============
	private float walkSpeed = 2;
	/// <summary>
	/// Units per second while dropping, so a one-tile fall lasts roughly a fifteenth of a second.
	/// </summary>
	private float fallSpeed = 15;
	/// <summary>
	/// Seconds the doingHit state is held after DoHitStart records hitStart.
	/// </summary>
	private float hitDur = 0.2f;

	/*=============
	  States
	=============*/
	public enum States {
		idle,
		walk,
		fall,
		hit,
		doingHit,
		turnBack,
		deny,
		dead,
	};

	/// <summary>
	/// Written each frame by RefreshState, and by BeamMe from outside.
	/// </summary>
	public States state;
	/// <summary>
	/// State from the previous DeadUpdate; several RefreshState rules and the dead and idle actions
	/// compare against it.
	/// </summary>
	private States lastState;

	// =====
	// Move
	// =====
	private Vector3 target, nextStep;

	/// <summary>
	/// Logical tile of the entity; it changes only when a walk or fall step completes, while
	/// transform.position moves smoothly between tiles.
	/// </summary>
	private Vector3 currentTilePos;

	private map tileMap;
	private float hitStart;
	private SaveManager sm;
	private Blowing[] allBlowingOnes;
	public GameEntity entityComp;

	// General
	public bool paused = false;

	// Animation
	private AnimationController animController;
	private SpriteRenderer cachedSprite;

	/*===========================================================================
	  Awake
	===========================================================================*/
	public void TriggerAwake() {
		tileMap = FindObjectOfType<map>();
		entityComp = GetComponent<GameEntity>();
		// The int casts truncate toward zero, so a position of (2.7, 3.2, 0) starts on tile (2, 3,
		// 0); entityComp is fetched first because SetCurrentTilePos writes into it.
		SetCurrentTilePos(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
		sm = FindObjectOfType<SaveManager>();
		allBlowingOnes = FindObjectsOfType<Blowing>();
		animController = GetComponentInChildren<AnimationController>();
		cachedSprite = animController.GetComponent<SpriteRenderer>();

		// Write ID of this entity to map
		tileMap.SetId(currentTilePos, entityComp.entityId);

		// A target equal to the current tile means no move is pending, which MoveMe requires
		// before it accepts a direction.
		target = currentTilePos;
	}

	/*===========================================================================
	  Update
	===========================================================================*/
	public void DeadUpdate() {
		if (paused) {
			return;
		}

		// RefreshState runs before Execute so the action matches this frame's map state.
		RefreshState();
		Execute();

		// State changed!
		if (lastState != state && transform.position == target) {
			sm.TriggerUpcomingSave();
			SendMessage("StateChanged", SendMessageOptions.DontRequireReceiver);
		}

		// Stored after Execute so the next RefreshState sees this frame's state.
		lastState = state;
	}

	/*===========================================================================
	  RefreshState
	===========================================================================*/
	private void RefreshState() {
		// FIRST the HITTING
		if (state == States.doingHit && Time.time - hitStart < hitDur) {
			// Holds doingHit until hitDur has passed; e.g. hitStart 5.0 keeps it for frames before
			// 5.2, after which the later checks decide.
			state = States.doingHit;
			return;
		}

		// HITTING (last state is hit)
		if (lastState == States.hit) {
			// hit lasts a single frame: the frame after DoHitStart switches to doingHit.
			state = States.doingHit;
			return;
		}

		// HIT (last state is falling)
		if (lastState == States.fall && tileMap.isGrounded(currentTilePos)) {
			// A landing is a frame that follows a falling frame on a tile that is now grounded.
			state = States.hit;
			return;
		}

		// DEAD
		if (IsInDeadPos()) {
			// Checked before falling, so an entity at height 0 stays dead whether or not it is
			// grounded.
			state = States.dead;
			return;
		}

		// FALLING
		if (!tileMap.isGrounded(currentTilePos)) {
			// Falling goes tile by tile: DoFall drops one tile and the next frame checks the
			// ground again.
			state = States.fall;
			return;
		}

		// IDLE
		if (currentTilePos == target && tileMap.isGrounded(currentTilePos)) {
			state = States.idle;
			return;
		}

		// WALKING
		if (currentTilePos != target && tileMap.isGrounded(currentTilePos) && tileMap.isFree(target)) {
			state = States.walk;
			return;
		}

		// TURNBACK
		if (!tileMap.isFree(target) && state == States.fall) {
			state = States.turnBack;
			return;
		}

		// DENY
		if (!tileMap.isFree(target) || tileMap.FallToDeath(target)) {
			Debug.Log("DENY");
			// Deny also covers a free target that FallToDeath reports; DoDeny then cancels the
			// move.
			state = States.deny;
			return;
		}

		// default
		state = States.idle;
	}

	/*===========================================================================
	  Execute
	===========================================================================*/
	private void Execute() {
		switch (state) {
			case States.idle:
				DoIdle();
				break;
			case States.walk:
				DoWalk();

				break;
			case States.fall:
				DoFall();
				break;
			case States.hit:

				DoHitStart();

				break;
			case States.doingHit:
				DoingHit();
				break;
			case States.turnBack:
				DoTurnBack();
				break;
			case States.deny:
				DoDeny();
				break;
			case States.dead:
				// DoDead runs only on the first dead frame, so the fade and tile clearing are not
				// repeated.
				if (lastState != States.dead) {
					DoDead();
				}
				break;
			default:
				break;
		}
	}

	/*===========================================================================
	  Execute_States
	===========================================================================*/
	private void DoIdle() {
		transform.position = currentTilePos;

		// start new idle animation
		animController.DoIdle();

		// if you are coming back from dead, make yourself visible, activate collider
		if (lastState == States.dead || cachedSprite.color.a < 1) {
			GetComponent<Collider>().enabled = true;
			var c = cachedSprite.color;
			cachedSprite.color = new Color(c.r, c.g, c.b, 1);
		}
	}

	private void DoDeny() {
		target = currentTilePos;
	}

	private void DoDead() {
		// make yourself invisible and deactivate collider
		GetComponent<Collider>().enabled = false;
		// DOTween fades alpha to 0 over 0.3 seconds; DoIdle later sets it back to 1.
		cachedSprite.DOFade(0, 0.3f);

		// take away tile id
		tileMap.SetId(currentTilePos, map.FieldNode.entityIds.Free);

		// get rid of walk boxes
		tileMap.RefreshWalkBoxes();
	}

	private void DoTurnBack() {
		Debug.Log("Turn");
		transform.position = currentTilePos;
		target = currentTilePos;

		// target was just set to currentTilePos, so old and new tile here are the same.
		tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3);
	}

	private void DoWalk() {
		// The heading is taken from the logical tile, not the transform, so it stays fixed during
		// the step.
		Vector3 dir = (target - GetCurrentTilePos()).normalized;
		transform.position += dir * walkSpeed * Time.deltaTime;
		// Snaps once within 0.1 units; with walkSpeed 2 a one-tile step takes about 0.45 seconds
		// before the snap.
		if (Vector3.Distance(transform.position, target) <= 0.1f) {
			transform.position = target;
			// The map entry moves before currentTilePos changes, since MoveEntityInTiles needs
			// both the old and new tile.
			tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3);
			SetCurrentTilePos(target);
			UpdateAllBlowings();
		}

		animController.DoWalk();
		animController.SetTarget(target);
	}

	private void DoFall() {
		target = currentTilePos - Vector3.up;
		transform.position -= Vector3.up * fallSpeed * Time.deltaTime;
		// Snaps as soon as the transform reaches or passes the tile below, even if a frame
		// overshoots it.
		if (transform.position.y <= target.y) {
			transform.position = target;
			tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3);
			SetCurrentTilePos(target);
			UpdateAllBlowings();
		}

		animController.DoFall();
	}

	private void DoHitStart() {
		// play collission sound
		AudioController.Play("landing");

		// tell the time
		hitStart = Time.time;

		// start anim
		animController.DoHit();
	}

	private void DoingHit() {
		animController.DoHitting();
	}

	private void CallculateNextStep() {
	}

	/*===========================================================================
	  Methods
	===========================================================================*/
	// =std: Move Me Here

	public void MoveMe(Vector3 moveDir) {
		// A direction is accepted only when no move is pending; e.g. at (2,1,0) MoveMe(right) sets
		// target (3,1,0), and further calls do nothing until the step completes or a deny resets
		// target.
		if (target == GetCurrentTilePos()) {
			target += moveDir;
		}
	}

	public Vector3 GetCurrentTilePos() {
		return currentTilePos;
	}

	/// <summary>
	/// Teleports without touching map ids; the next RefreshState recomputes the state from the new
	/// tile.
	/// </summary>
	public void BeamMe(Vector3 _pos) {
		state = States.idle;
		transform.position = _pos;
		SetCurrentTilePos(_pos);
		target = _pos;
	}

	public void UpdateAllBlowings() {
		foreach (Blowing item in allBlowingOnes) {
			item.StateChanged();
		}
	}

	/// <summary>
	/// Keeps the local field and the GameEntity copy of the tile in step.
	/// </summary>
	private void SetCurrentTilePos(Vector3 pos) {
		currentTilePos = pos;
		entityComp.currentTilePos = pos;
	}

	public void WriteMeToMap() {
		// Writes the Lazy id straight into the map's field array at the truncated coordinates.
		tileMap.field[(int)currentTilePos.x, (int)currentTilePos.y, (int)currentTilePos.z].entityId = map.FieldNode.entityIds.Lazy;
	}

	/*===========================================================================
	  Methods_State
	===========================================================================*/

	private bool IsInDeadPos() {
		// Only height matters: any tile with y 0 counts as dead.
		if (GetCurrentTilePos().y == 0) {
			return true;
		}

		return false;
	}
}
