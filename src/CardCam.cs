/*
 * Moves an orthographic camera from mouse or touch input. Each frame, Update reads pinch or
 * scroll, sorts the press into click or drag, and records where a press began. UpdateState then
 * picks a state, and the matching method moves the camera; Lock clamps x and y to border
 * afterwards. Fields such as isDrag, lastCamState, startOffset and newDragPos carry data from one
 * step or frame to the next. While paused, state and the drag indicator still update, but
 * movement, lastCamState and the clamp are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardCam : MonoBehaviour {

	public enum States {follow, idle, dragStart, drag, dragRelease, zoom };
	public States camState = States.idle;

	private float zoomDistance = 3.5f;
	private float zoomFriction = 0.2f;
	private float zoomSpeed = 1f;
	private float distance = 10f;
	private float zoomMin = 6;
	public GameObject dragIndicator;
	private Vector3 leftRightAxis;
	private States lastCamState;
	private float pinchValue;
	private float zoomMax = 20;
	private Vector3 camDir;
	/// <summary>
	/// Starts far in the past, so no click is reported before the first press.
	/// </summary>
	private float lastDownTime = -10f;
	/// <summary>
	/// Seconds a press may last and still count as a click; anything held longer becomes a drag.
	/// </summary>
	private float clickTollerance = 0.05f;
	private float releaseDamper = 3f;
	private float rotateOverTime;
	public Rect border;
	public GameObject targetObject;
	/// <summary>
	/// Cleared by zoom and restored only when every finger lifts, so a pinch cannot turn into a
	/// one-finger drag mid-gesture.
	/// </summary>
	private bool dragResetet = true;
	private float dragFriction = 5f;
	private float lastOffTime;
	private bool isClick;
	private bool isDrag;
	private int lastTouchCount = 0;
	private Vector2 touchDownPos;
	private Vector3 newDragPos;
	private Vector3 fingerOffset;
	private Vector3 startOffset;
	private Vector3 difference;
	private Vector3 lastDragPos;
	private Vector3 moveDragOrigin;
	private bool paused;


	void Start()
	{
		
		UpdateCamDir();
		zoomDistance = zoomMin;
		newDragPos = transform.position;
	}

	void Update()
	{
		pinchValue = GetPich();
		// SetClickDrag compares the current touch count with lastTouchCount, so lastTouchCount
		// must only be updated after it.
		SetClickDrag();
		SetStartPoint();
		lastTouchCount = Input.touchCount;
		UpdateState();
		ViszualizeDrag();
		if (paused == true) {
			return;
		}

		if (camState == States.drag) {
			DoDrag ();
		}
		else if (camState == States.zoom)
		{

			dragResetet = false;
			SetZoom();
		}
		else if (camState == States.follow) {
			DoFollow ();
		}
		else if (camState == States.dragRelease) {
			DoDragRelease ();
		}   else if (camState == States.dragStart) {
			DoDragStart ();
		}


		// UpdateState reads this on the next frame to choose between dragStart, drag and
		// dragRelease.
		lastCamState = camState;
		Lock ();
	}

	/// <summary>
	/// Only x and y are clamped to the Rect; z is left untouched.
	/// </summary>
	void Lock()
	{
		float xMax = border.xMax;
		float yMax = border.yMax;
		float xMin = border.xMin;
		float yMin = border.yMin;

		float x = Mathf.Clamp (transform.position.x, xMin, xMax);
		float y = Mathf.Clamp (transform.position.y, yMin, yMax);
		transform.position = new Vector3 (x, y, transform.position.z);

	}

	void ViszualizeDrag()
	{
		if (isDrag == true) {
			dragIndicator.SetActive (true);
			if (IsMobile () ) {
				// The screen point has z of 0, so the world point lies on the camera's plane;
				// adding the forward direction puts the indicator one unit in front of it.
				dragIndicator.transform.position = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position) +  transform.TransformDirection(Vector3.forward);
			} else {
				dragIndicator.transform.position = Camera.main.ScreenToWorldPoint (Input.mousePosition) +  transform.TransformDirection(Vector3.forward);
			}
		} else {

			dragIndicator.SetActive (false);
		}
	}

	/// <summary>
	/// Pinch zoom beats drag; dragStart goes on to drag on the next frame that still drags, unless a
	/// pinch takes over; leaving drag or zoom goes to dragRelease; follow persists until DoFollow ends it.
	/// </summary>
	void UpdateState()
	{
		//zoom
		if (pinchValue != 0 && PinchAllowedAfterRotate ()) {
			camState = States.zoom;
		} 
		//drag
		else if (isDrag == true && lastCamState != States.drag && lastCamState != States.dragStart) {
			camState = States.dragStart;
		}
		else if (lastCamState == States.dragStart && isDrag == true)
		{
			camState = States.drag;
		}
		else if (isDrag == true && lastCamState == States.drag)
		{
			camState = States.drag;
		}

		//want to release
		else if (lastCamState == States.drag && isDrag == false)
		{
			camState = States.dragRelease;
		}
		else if (camState == States.follow)
		{
			camState = States.follow;
		} else if (lastCamState == States.zoom) {
			// When no branch matches, the state stays as it was, so dragRelease keeps easing and
			// idle stays idle.
			camState = States.dragRelease;
		}



	}

	/// <summary>
	/// Allows a pinch to zoom only once more than half a second has passed since rotateOverTime.
	/// </summary>
	bool PinchAllowedAfterRotate()
	{
		float allowedTime = 0.5f;
		if (Time.time - rotateOverTime > allowedTime) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// On a press, the point is projected onto a plane whose normal is the camera's forward with y
	/// removed. startOffset stores camera minus that point, so DoDrag's difference is zero at the
	/// moment of the press.
	/// </summary>
	void SetStartPoint()
	{
		if(Input.GetButtonDown("Fire1"))
		{
			Vector2 pos = Input.mousePosition;
			if (IsMobile () && Input.touchCount > 0) {
				pos = Input.GetTouch (0).position;
			}

			Vector3 realWorldPos = Camera.main.ScreenToWorldPoint(pos);
			Vector3 normal = transform.TransformDirection(Vector3.forward);
			normal = new Vector3 (normal.x, 0, normal.z);
			Vector3 projectedPoint = ProjectVectorOnPlane(realWorldPos, normal) + transform.position;

			startOffset = transform.position - projectedPoint;
		}
	}


	/// <summary>
	/// The camera moves Time.deltaTime times 5 of the way toward its target; at 0.02 seconds a
	/// frame that is 10% per frame. newDragPos keeps the full target, so DoDragRelease finishes the
	/// move after release.
	/// </summary>
	void DoDrag()
	{
		Vector2 pos = Input.mousePosition;
		if (IsMobile ()) {
			pos = Input.GetTouch (0).position;
		}
		Vector3 realWorldPos = Camera.main.ScreenToWorldPoint(pos);

		Vector3 normal = transform.TransformDirection(Vector3.forward);
		normal = new Vector3 (normal.x, 0, normal.z);
		Vector3 projectedPoint = ProjectVectorOnPlane(realWorldPos, normal) + transform.position;

		difference =  transform.position - projectedPoint - startOffset ;
		transform.position = Vector3.Lerp (transform.position, transform.position + difference, Time.deltaTime * dragFriction);

		newDragPos = transform.position + difference;

		lastDragPos = Input.mousePosition;




	}

	void DoDragStart()
	{
		lastDragPos = Input.mousePosition;


	}

	/// <summary>
	/// Uses the same easing as DoDrag, so the camera glides on to the last drag target without a
	/// jump.
	/// </summary>
	void DoDragRelease()
	{
		transform.position = Vector3.Lerp (transform.position,newDragPos, Time.deltaTime * dragFriction);
	}



	void UpdateDragPos()
	{

		// Lerp clamps its factor to 1, so a factor of 5 puts the camera straight onto newDragPos.
		transform.position = Vector3.Lerp (transform.position, newDragPos, dragFriction);
	}

	void UpdateCamDir()
	{
		camDir = transform.rotation * Vector3.forward;
	}

	/// <summary>
	/// A positive pinch (fingers closing) raises orthographicSize and zooms out. For example,
	/// fingers going from 200 to 190 pixels apart give 10, which adds 0.2 at 0.02 seconds a frame,
	/// within 6 to 20.
	/// </summary>
	void SetZoom()
	{

		zoomDistance += pinchValue * Time.deltaTime;
		zoomDistance = Mathf.Clamp (zoomDistance, zoomMin, zoomMax);
		Camera.main.orthographicSize = zoomDistance;

	}



	/// <summary>
	/// Aims for a point 10 units back along the view from the target and moves 5% of the way each
	/// frame. It switches to idle once within one unit.
	/// </summary>
	void DoFollow()
	{
		Vector3 dir = transform.TransformDirection (Vector3.forward) * distance;
		Vector3 targetPos = targetObject.transform.position - dir;

		transform.position = Vector3.Lerp (transform.position, targetPos, 0.05f);
		// DoDragRelease eases toward newDragPos after a zoom, so it must be where the follow got to.
		newDragPos = transform.position;

		if (Vector3.Distance (transform.position, targetPos) < 1f) {
			camState = States.idle;
		}




	}



	void MoveCam(Vector3 dir)
	{

		// The y input drives both y and z, with z scaled by leftRightAxis.y.
		Vector3 moveDir = new Vector3(leftRightAxis.x * dir.x, 1 * dir.y, leftRightAxis.y * dir.y);
		transform.position += moveDir;
	}

	/// <summary>
	/// On touch platforms only exactly two touches give a value: previous finger distance minus
	/// current, in pixels. On desktop the scroll wheel axis is scaled by 10.
	/// </summary>
	float GetPich()
	{
		float pinchValue = 0;
		float returnValue = 0;
		if (Input.touchCount == 2) {
			// Store both touches.
			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			pinchValue = prevTouchDeltaMag - touchDeltaMag;


		}
		if (IsMobile ()) {
			returnValue = pinchValue;
		} else {

			returnValue = Input.GetAxis("Mouse ScrollWheel") * 10;
		}

		return returnValue;

	}

	/// <summary>
	/// On release, a press shorter than clickTollerance is a click, and lastDownTime is reset so
	/// later frames without a press don't repeat the click. On mobile, one held finger becomes a
	/// drag after moving more than 20 pixels or after the tolerance, but only while dragResetet is
	/// set.
	/// </summary>
	void SetClickDrag()
	{

		if (!IsMobile ()) 
		{
			if (Input.GetButtonDown ("Fire1")) 
			{
				lastDownTime = Time.time;
				touchDownPos = Input.mousePosition;
				isDrag = false;
				isClick = false;
			}
			if (!Input.GetButton("Fire1")) 
			{
				if (Time.time - lastDownTime < clickTollerance) 
				{
					isClick = true;
					lastDownTime = -10;
				}  else {
					isClick = false;
				}
				isDrag = false;
			}
			//if screen has been held down longer than clicktollerance time it is a drag
			if (Input.GetButton("Fire1") && Time.time - lastDownTime >clickTollerance) 
			{
				isDrag = true;
				isClick = false;
			}
		}

		if (IsMobile ()) {
			//Started Touching Down
			if (Input.touchCount == 1 && lastTouchCount == 0) {
				lastDownTime = Time.time;
				touchDownPos = Input.GetTouch (0).position;
				isDrag = false;
				isClick = false;

			} 
			//if touching is released set clicked or raleased ans set time to optimize next one
			else if (Input.touchCount == 0) {

				
				if (Time.time - lastDownTime < clickTollerance) 
				{
					isClick = true;
					lastDownTime = -10;
				}  else {
					
					isClick = false;
				}
				isDrag = false;
					
			

			} else if (Input.touchCount == 1 && lastTouchCount == 1) {
				//Check if finger has moved.. set isDrag to true;

				if ((touchDownPos - Input.GetTouch (0).position).magnitude > 20f && dragResetet == true) {
					isDrag = true;
					isClick = false;

				} else if (Time.time - lastDownTime > clickTollerance && dragResetet == true) {
					isDrag = true;
					isClick = false;
				} else {
					isDrag = false;
					isClick = false;

				}

			}


			//Reset Drag and click for Outdoor
			if (Input.touchCount == 0) {
				// Returns early, since every flag is already cleared when no finger is down.
				dragResetet = true;
				return;
			}

			//if more than onetouch.. stop dragging
			if (Input.touchCount != 1) {
				isDrag = false;
				isClick = false;
			}

		
	}
	}

	bool GetDrag()
	{
		bool isDrag = false;
		if (Input.touchCount == 1 && isClick== false) 
		{
			isDrag = true;
		}
		return isDrag;
	}

	/// <summary>
	/// Only stores the value; the camera size changes when a later pinch runs SetZoom(), and the
	/// clamp is applied there.
	/// </summary>
	public void SetZoom(float _value)
	{
		zoomDistance = _value;
	}



	/// <summary>
	/// Follow is kept by UpdateState until a pinch or drag overrides it or DoFollow arrives.
	/// </summary>
	public void SetTarget(GameObject _target)
	{
		camState = States.follow;
		targetObject = _target;

	}




	/// <summary>
	/// Spreads the angle evenly over the time around the vertical axis through point. The last step
	/// is cut so the total is exact: 90 degrees in 1 second with currentTime reaching 1.01 at 0.02
	/// seconds a frame rotates only 0.01 seconds' worth, 0.9 degrees. With zero time only the state
	/// changes.
	/// </summary>
	IEnumerator RotateAround(Vector3 point, float angle, float inTimeSecs)
	{

		float currentTime = 0;
		float angleDelta = angle / inTimeSecs;
		float dtCopy = 0f;

			while (currentTime < inTimeSecs)
				{
				currentTime += Time.deltaTime;
				dtCopy = Time.deltaTime;

				if (currentTime > inTimeSecs) 
				{
					dtCopy -= currentTime - inTimeSecs;
				}
				transform.RotateAround (point, Vector3.up, angleDelta*dtCopy);
				yield return null;
			}
		Debug.Log ("FINISHED");
		camState = States.idle;
	}

	Vector3 CalcRotateCenter()
	{
		Vector3 camDir = transform.TransformDirection (Vector3.forward) * distance;

		// Screen centre at z 0 lies on the camera plane; adding forward times distance gives the
		// point 10 units ahead.
		return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2,Screen.height/2,0)) + camDir;

	}

	/// <summary>
	/// Removes the part of v along the normal. A zero normal, as when the camera looks straight
	/// down, stays zero after Normalize, so v comes back unchanged.
	/// </summary>
	Vector3 ProjectVectorOnPlane(Vector3 v, Vector3 planeNormal)
	{
		planeNormal.Normalize();
		float distance = -Vector3.Dot(planeNormal.normalized,v);
		return v + planeNormal * distance;
	}



	/// <summary>
	/// Any platform other than the Windows and macOS editor or player, including Linux and WebGL,
	/// is treated as touch input.
	/// </summary>
	bool IsMobile()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXEditor) {

			return false;
		} else {
			return true;
		}
	}

	private void OnDrawGizmos() {
		Gizmos.DrawWireCube(border.center, border.size);
	}


	public void SetState(States _state)
	{

		camState = _state;
	}

	/// <summary>
	/// Pausing stops movement and clamping, but Update keeps updating state and the drag indicator.
	/// </summary>
	public void SetPaused(bool _input)
	{
		paused = _input;
	}
}
