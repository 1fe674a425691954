using System.Collections.Generic;
using UnityEngine;

public class CamController : MonoBehaviour
{
    #region Enumerators

    // GESTURES TO CHECK FROM CONTROLL SCHEME
    private enum Gestures
    {
        none,
        swipeRight,
        swipeLeft
    }

    // CAMERAS STATES, SELECTED FROM FUNCTION UpdateState();
    public enum States
    {
        follow,
        rotateStart,
        rotating,
        idle,
        drag,
        dragReleased,
        stopRelease,
        zoom,
        doingZoom,
        gotoOverview,
        idleOverview,
        orbit,
        orbitRelease,
        finish
    }

    public enum ZoomStates
    {
        gotoOverview,
        overview,
        gotoPlayView,
        playView
    }

    #endregion

    private Gestures gesture;

    public States camState = States.follow;

    public Transform cameraDummy;



    // CAM CONTROLER STUFF
    [Header("Set This For Bonus Stages")]
    public bool is2D = false;

    public ZoomStates zoomstate = ZoomStates.playView;

    public Transform overviewCenter;


    [Header("Go Out OverviewButtons")]
    public GoOutOverview[] goOutOverview;

    //GAMEOBJECTS THAT THE CAM NEEDS TO FOCUS
    public Transform mainGRP;

    private float nearDistance = 45; // STARTING DISTANCE FROM CAMERA SHOT
    private float overviewDistance = 60; // CAMERA SHOT DISTANCE WHEN FORCING OVERVIEW
    private float ortoNearDistance = 3.5f; // STARTING DISTANCE FROM CAMERA SHOT
    private float ortoOverviewDistance = 10.5f; // CAMERA SHOT DISTANCE WHEN FORCING OVERVIEW
    private float ortoZoomSpeed = 5f;
    private float zoomFriction = 0.2f;
    private float zoomOutDistance = 20; // MODIFIER FOR PINCH ZOOMING
    private float zoomInDistance = -20; // MODIFIER FOR PINCH ZOOMING
    private float zoomMin = 2.5f; // MODIFIER FOR PINCH ZOOMING
    private float zoomMax = 7; // MODIFIER FOR PINCH ZOOMING

    // MODIFIERS FOR THE DIRECTIONS AND VALUES THE CAMERA WILL ROTATE
    private float rotAngleMinimum = 45;
    private float angleStep = 45;

    private float lastDownTime = -10;
    private float clickTollerance = 0.4f; // CALCULATE THE TIME NEEDED TO RECOGNIZE A CLIP OR DRAG

    private float dragFriction = 180; // MODIFIER FOR DRAG FRICTION 

    // LOCAL VARIABLES
    private float finishRotationSpeed;
    private Vector3 leftRightAxis;

    private States lastCamState; // TRACK THE CAMERA PREVIOUS STATE

    private float pinchValue;
    private Vector3 camDir;


    private Vector3 startOffset = Vector3.zero;

    private bool dragAllowedAfterRotate = true;

    private Vector3 zoomStartPos;

    private float rotateOverTime;

    private bool isPaused = true;

    private float maxDistanceFromCenter = 30;
    private Vector3 lastPosInside;
    private int rotationValue;

    private bool rotating = false;
    private const float rotationSpeed = 50;

    public GameObject targetObject;
    private float nextYAngle;
    private float aimRotation;
    private List<float> cachedRotation;
    private Transform dummy;
    private float tempAngle = 0;


    private Vector3 camAnchor = Vector3.zero;
    private float followValue = 2.2f;
    public Vector3 center = new Vector3(10, 10, 10);
    private bool isClick;
    private bool isDrag;

    private bool dragResetet = false;

    private int lastTouchCount;



    private Vector3 touchDownPos;
    private Vector3 fingerOffset;
    private Vector3 difference;





    private bool smoothAllowed;
    private bool rotateTriggered;
    private bool dragAllowedAfterStart;
    public Camera connectedCam;
    public Camera guiCam;

    public LevelEditorMoveTool moveTool;

    private bool cameFromGui;

    private Vector3 downMouseScreenPos;
    private Vector3 upMouseScreenPos;
    private Vector3 moveDragOrigin;
    private bool doFollow = false;
    public float testPreRotate;
    private bool isFinished;
    private InputManager _inputManager;

    // Use this for initialization
    void Start()
    {
        _inputManager = FindObjectOfType<InputManager>();

        if (connectedCam == null)
            connectedCam = GetComponent<Camera>();

        goOutOverview = FindObjectsOfType<GoOutOverview>();
        // Drag limit radius around camAnchor, derived from the overview distance: 60 / 1.45 is
        // about 41.4.
        maxDistanceFromCenter = overviewDistance / 1.45f;

        UpdateCamDir();
        zoomStartPos = transform.position;
        guiCam = FindObjectOfType<UiCam>().GetComponent<Camera>();

        cachedRotation = new List<float>();
        // Helper transform that holds the end pose of a step rotation. DoRotate snaps to it on the
        // last frame so the per-frame steps leave no drift.
        dummy = new GameObject().transform;

        dummy.position = transform.position;
        dummy.rotation = transform.rotation;



        SetCenter();
        if (is2D)
            return;
        // Backs the camera off from the level centre along its own forward axis by the drag
        // radius, so it starts out looking straight at the centre.
        transform.position = center - transform.TransformDirection(Vector3.forward * maxDistanceFromCenter);
        camAnchor = center;
    }





    /// <summary>
    /// Centre of the box bounding every GameEntity. The bounds start at max 0 and min 20 on each
    /// axis; every entity lies in the 20-unit field, so each bound ends at the entities' own. An
    /// empty scene gives (10, 10, 10).
    /// </summary>
    private void SetCenter()
    {
        GameEntity[] list = FindObjectsOfType<GameEntity>();

        float xMax = 0;
        float xMin = 20;
        float yMax = 0;
        float yMin = 20;
        float zMax = 0;
        float zMin = 20;
        foreach (GameEntity go in list)
        {
            Vector3 pos = go.transform.position;
            if (pos.x > xMax)
                xMax = pos.x;
            if (pos.x < xMin)
                xMin = pos.x;
            if (pos.y > yMax)
                yMax = pos.y;
            if (pos.y < yMin)
                yMin = pos.y;
            if (pos.z > zMax)
                zMax = pos.z;
            if (pos.z < zMin)
                zMin = pos.z;

        }
        // Midpoint of each axis. For xMin 2 and xMax 18 this gives (18 - 2) / 2 + 2 = 10.
        float centerX = (xMax - xMin) / 2 + xMin;
        float centerY = (yMax - yMin) / 2 + yMin;
        float centerZ = (zMax - zMin) / 2 + zMin;
        center = new Vector3(centerX, centerY, centerZ);

        // Orthographic cameras ignore the measured bounds and always use the fixed centre.
        if (connectedCam.orthographic)
            center = new Vector3(10, 10, 10);
    }

    // ROTATE THE CAMERA
    public void RotateLeft()
    {
        if (camState == States.rotating)
            return;
        rotateTriggered = true;
        gesture = Gestures.swipeLeft;
        cachedRotation.Add(angleStep);
        Debug.Log("ROTATE");
        rotationValue = -1;
    }

    // ROTATE THE CAMERA
    public void RotateRight()
    {
        if (camState == States.rotating)
            return;
        rotateTriggered = true;
        gesture = Gestures.swipeRight;
        cachedRotation.Add(angleStep);
        rotationValue = 1;
    }

    void Update()
    {
        // IF YOU JUST FINISHED THE LEVEL JUST ROTATE THE CAMERA SLOWLY AS A CUTSCENE :)
        if (isFinished) {
            finishRotationSpeed = Mathf.Lerp(finishRotationSpeed, rotationSpeed, Time.deltaTime);
            mainGRP.transform.RotateAround(center, Vector3.up, finishRotationSpeed * Time.deltaTime);
        }

        // WHILE NOT PAUSED CHECK INPUTS
        if (is2D)
            return;

        // Runs every frame, even while paused. Any non-zero testPreRotate keeps spinning the
        // camera around the centre by that many degrees per frame.
        PreRotate(testPreRotate);
        // Runs before the pause check, so the drag start point stays current when input resumes.
        SetStartPoint();

        // GET OUT OF ALL CONTROLLS IF THE GAME IS PAUSED!
        if (isPaused)
            return;

        //INPUT COLLECTION
        if(_inputManager.GetButtonDown("RotateLeft"))
            RotateLeft();
        else if(_inputManager.GetButtonDown("RotateRight"))
            RotateRight();

        // PUT CAMERA IN IDLE STATE IF DRAGGING IS HAPPENING ON GUI OBJECT
        if (moveTool && moveTool.moveState != LevelEditorMoveTool.moveStates.idle && !moveTool.getIsPaused())
            return;

        // Once a press starts over the GUI, it stays flagged until every touch and Fire1 are
        // released, so sliding off a button never turns into a drag. A drag that is already
        // running is not cut off.
        if (IsAboveGUI() && camState != States.drag)
            cameFromGui = true;
        else if(lastTouchCount == 0 && !Input.GetButton("Fire1"))
            cameFromGui = false;


        // THIS BOOLEAN CHECKS IF YOU CAN DRAG RIGHT AFTER THE CAM ROTATED, CAUSE THEN YOU WOULD ROTATE AND HAVE A DRAG,
        // SLOW DOWN MOVEMENT A LITTLE BIT SO YOUDON'T MISS THE ROTATION BUTTON FOR THE LEFT OR RIGHT.
        SetDragAllowedAfterRotate();

        // GET GLOBAL INPUTS
        pinchValue = GetPinch();
        SetClickDrag();
        // Must be stored after GetPinch and SetClickDrag and before the next frame. SetStartPoint
        // compares it with the new touch count to catch the change from a pinch to one finger.
        lastTouchCount = Input.touchCount;

        // SET ALL STATES
        UpdateState();
        // Zoom states are set after camState because the overview and play conditions read the
        // camState of this frame.
        UpdateZoomStates();

        // THIS IS JUST FOR DEBUG IN THE EDITOR SO YOU CAN SIMULATE CAMERA ACTIONS LIKE ORBIT
        if (camState == States.finish)
        {
            DoFinish();
        }
        else if (camState == States.orbit)
        {
            DoOrbit();
        }
        // GO TO OVERVIEW IF YOU ARE IN MIDDLE OF A ZOOM AND YOU GO OVER THE ZOOM THRESHHOLD, AND CAM STATES IS IDLE
        else if (zoomstate == ZoomStates.gotoOverview && camState == States.idle)
        {
            smoothAllowed = false;
            DoGoToOverView();
        }
        // SAME BUT FOR PLAYVIEW
        else if (zoomstate == ZoomStates.gotoPlayView && camState == States.idle)
        {
            smoothAllowed = false;
            DoGotoPlay();
        }

        // CHECK BY PRIORITY WHAT TO DO WITH THE CAM FROM HERE

        // DRAG MOVEMENT
        if (camState == States.drag && dragAllowedAfterRotate && !cameFromGui)
        {
            DoDrag();
            smoothAllowed = true;

        }
        // NEEDED TO CHECK IF ZOMMING AGAIN :)
        else if (camState == States.zoom)
        {
            dragResetet = false;
            smoothAllowed = false;
            DoZooming();
        }
        // ROTATE START
        else if (camState == States.rotateStart)
        {
            smoothAllowed = false;
            dragResetet = false;
            DoRotateStart();
        }
        // ROTATING
        else if (camState == States.rotating)
        {

            smoothAllowed = false;
            dragResetet = false;
            DoRotate();
        }
        // NOTHING SPECIAL IS HAPPENING BUT YOU ARE IN GPLAY VIEW, JUST FOLLOW YOUR TARGET
        else if (camState == States.follow && zoomstate == ZoomStates.playView ||
                 camState == States.follow && zoomstate == ZoomStates.gotoPlayView)
        {
            smoothAllowed = false;
            LerpNearDistanceFollow(nearDistance);
        }
        // IM MOVING FAST, CHOOSE THE SELECTED FRICTION BEHAVIOUR
        else if (camState == States.idle && zoomstate != ZoomStates.gotoOverview &&
                 zoomstate != ZoomStates.gotoPlayView)
        {
            DoIdle();
        }
        // DO ZOOM
        else if (camState == States.doingZoom)
        {
            DoZooming();
        }
        // AFTER YOU RELEASED THE DRAG
        else if (camState == States.dragReleased)
        {
            DoDragRelease();
        }
        // GO TO OVERVIEW
        else if (camState == States.gotoOverview)
        {
            DoGoToOverView();
        }
        // RELEASE DRAG
        else if (camState == States.stopRelease)
        {
            StopRelease();
        }

        lastCamState = camState;
    }

    private void SetDragAllowedAfterRotate()
    {
        // A drag is blocked for the first frame after a rotation, and stays blocked until Fire1 is
        // released. A press held through the rotation cannot carry over as a drag.
        if (lastCamState == States.rotating)
            dragAllowedAfterRotate = false;

        if (dragAllowedAfterRotate == false && !Input.GetButton("Fire1")) // NEEDED TO NOT MAKE A DRAG DURING ROTATION
            dragAllowedAfterRotate = true;
    }

    /// <summary>
    /// This is a priority chain, so the first matching branch wins. Finish and orbit come before
    /// everything else. A drag beats starting a rotation, and anything unmatched falls to idle.
    /// </summary>
    private void UpdateState()
    {
        // THIS IS JUST FOR TESTING
        if (isFinished)
        {
            camState = States.finish;
        }
        // THIS IS JUST FOR TESTING
        else if (Input.GetMouseButton(1))
        {
            camState = States.orbit;
        }
        // WAS DOING A DRAG AND NOT CHECKING FOR ROTATIONS, GUI OR ZOOMING OR GOING FOR OVERVIEW OR PLAYVIEW
        else if (isDrag &&
                 camState != States.rotating &&
                 camState != States.rotateStart &&
                 lastCamState != States.rotating &&
                 !IsAboveGUI() &&
                 pinchValue == 0 &&
                 zoomstate != ZoomStates.gotoOverview &&
                 zoomstate != ZoomStates.gotoPlayView)
        {
            camState = States.drag;
        }
        // NEEDED TO CHECK IF YOU START ROTATING THE CAM
        else if (rotationValue != 0 &&
                 aimRotation == 0 && camState != States.rotating &&
                 zoomstate != ZoomStates.gotoOverview &&
                 zoomstate != ZoomStates.gotoPlayView)
        {
            camState = States.rotateStart;
        }
        // CONFIRMING THAT YOU ARE ROTATING
        else if (camState == States.rotating)
        {
            camState = States.rotating;
        }
        // IF CAM STATE ISN'T DOING ANYTHING JUST FOLLOW RIP
        else if (camState == States.follow &&
                 camState != States.rotating)
        {
            camState = States.follow;
        }
        // IF CAM WAS DRAGGING AND NOW DRAG ISN'T TRIGGERED, THEN SET THE CAM STATE TO DRAG RELEASE
        else if (lastCamState == States.drag && !isDrag)
        {
            camState = States.dragReleased;
        }
        // IF I CLICKED OF CAM WHEN DRAG IS STOPPING OR PINCHVALUE NOT RETURNIG 0
        else if (camState == States.dragReleased && Input.GetButtonDown("Fire1") ||
                 camState == States.dragReleased && pinchValue != 0)
        { 
            camState = States.stopRelease;
        }
        // CHECK IF THE DIFFERENCE IS SO SMALL LIKE 0.0001 YOU CAN CALL THAT IDLE
        else if (camState == States.dragReleased && difference.magnitude < 0.01f)
        {
            camState = States.idle;
        }
        // RESET THE DRAG PART AND SET THE STATE TO IDLE
        else if (camState == States.stopRelease)
        {
            camState = States.idle;
        }
        // RESET STATE TO IDLE
        else if (lastCamState == States.orbit)
        {
            camState = States.orbitRelease;
        }
        // GET OUT FROM THE CONTROLLS AND SET EVERYTHING BACK TO A IDLE STATE
        else
        {
            camState = States.idle;
        }
    }

    private void UpdateZoomStates()
    {
        // A positive pinch or scroll value means zooming out. The Zoom button toggles between the
        // two settled states only, so pressing it mid-transition does nothing.
        if ((ConditionToOverviewMobile() || _inputManager.GetButtonDown("Zoom") && zoomstate == ZoomStates.playView || isFinished && zoomstate == ZoomStates.playView))
            zoomstate = ZoomStates.gotoOverview;
        else if (ConditionToPlayMobile() || _inputManager.GetButtonDown("Zoom") && zoomstate == ZoomStates.overview)
            zoomstate = ZoomStates.gotoPlayView;
    }

    private bool ConditionToOverviewMobile()
    {
        return pinchValue > 0 && camState == States.idle && PinchAllowedAfterRotate() && zoomstate == ZoomStates.playView;
    }

    private bool ConditionToPlayMobile()
    {
        return pinchValue < 0 && camState != States.rotating && camState != States.rotateStart && PinchAllowedAfterRotate() && zoomstate == ZoomStates.overview;
    }

    private bool PinchAllowedAfterRotate()
    {
        // Pinch zoom is ignored for 0.5 s after rotateOverTime, the time DoRotate finished the
        // last rotation.
        float pinchDelay = 0.5f;
        if (Time.time - rotateOverTime > pinchDelay)
            return true;
        return false;
    }

    // SETS A DRAG START POINT TO CALCULATE THE MOVEMENT
    private void SetStartPoint()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            ReCalculateDragStartPoint();
        }
        // NEEDED TO CATCH A NEW DRAG START POINT BECAUSE YOU CAN CLICK BUT ARCTUALLY YOU ARE JUST ZOOMING OUT :)
        // AND AFTER YOU LIFT YOUR PINCH YOU ARE DOING A 1 FINGER DRAG FROM THE LAST POSITION :)
        else if (lastTouchCount == 2 && Input.touchCount == 1)
        {
            ReCalculateDragStartPoint();
        }
    }

    // I CHECK A NORMAL VECTOR SO I CAN MAKE A PROPER DRAG ON THE GROUND TAKING IN CONSIDERATION MOUSE POSITION
    // UPDATES THE DRAG POSITION
    private void ReCalculateDragStartPoint()
    {
        Vector3 temp = GetMousePos();
        Vector3 MouseToWorldPos = connectedCam.ScreenToWorldPoint(temp);
        Vector3 camForward = transform.TransformDirection(Vector3.forward);
        // Flattening forward onto the XZ plane keeps the projection normal horizontal, so dragging
        // never moves the camera along the horizontal view axis.
        camForward = new Vector3(camForward.x, 0, camForward.z);
        // The screen point is projected onto the plane through the origin with that normal, then
        // shifted by the camera position. startOffset stores where the pointer sits relative to
        // the camera, so the first drag frame has zero difference.
        Vector3 projectMouse = ProjectVectorOnPlane(MouseToWorldPos, camForward) + transform.position;
        startOffset = transform.position - projectMouse;

        if (lastTouchCount == 2 && Input.touchCount == 1)
        {
            Debug.Log("just released");
        }
    }

    // DEBUG ONLY
    void DoOrbit()
    {
        float x = Input.GetAxis("Mouse X") * Screen.width / 100;
        transform.RotateAround(center, Vector3.up, 1f * x);
    }

    /// <summary>
    /// YOU JUST COME TO THIS FUNCTION WHEN YOU FINISH THE LEVEL
    /// </summary>
    void DoFinish()
    {
        Debug.Log(Time.time);
        transform.RotateAround(center, Vector3.up, 5 * Time.deltaTime);
    }

    /// <summary>
    /// DO A DRAG TAKING IN CONSIDERATION :)
    /// CALCULATION -> DIFFERENCE = CAM POS - MOUSE POS - STARTOFFSED
    /// </summary>
    void DoDrag()
    {
        Vector3 targetPos = transform.position;

        // IF HAVE CAM CONTROLLS USE THEM FOR MATRIX SYSTEM
        if (CamControllerInput().magnitude > 0)
        {
            // Stick input takes priority over the pointer and moves in camera space at 5 units per
            // second at full deflection.
            Vector3 controllerInput = transform.TransformDirection(CamControllerInput());
            targetPos += controllerInput * Time.deltaTime * 5f;
        }
        // JUST A DRAG
        else
        {
            Vector3 temp = GetMousePos();
            Vector3 MouseToWorldPos = connectedCam.ScreenToWorldPoint(temp);
            Vector3 camForward = transform.TransformDirection(Vector3.forward);
            camForward = new Vector3(camForward.x, 0, camForward.z);
            Vector3 projectMouse = ProjectVectorOnPlane(MouseToWorldPos, camForward) + transform.position;
            // difference is kept because DoDragRelease reuses it as momentum after the finger
            // lifts.
            difference = transform.position - projectMouse - startOffset;
            targetPos = transform.position + difference;
        }
        // ISN' POSSIBLE TO DRAG OUTSIDE OF THE DESIRED LEVEL WIDTH
        if (camIsOut(targetPos))
            targetPos = transform.position;

        transform.position = targetPos;
    }

    private bool camIsOut(Vector3 camPos)
    {
        if (zoomstate == ZoomStates.playView)
        {
            // USED THIS HEIGHT FIX TO STOP CAM GRANDMA SHAKING WHEN YOU ARE TRYING THINGS OUT
            if ((Vector3.Distance(camPos, camAnchor) > maxDistanceFromCenter / 1.7f && camPos.y > 40) || camPos.y < 10)
            {
                return true;
            }
        }

        if (Vector3.Distance(camPos, camAnchor) > maxDistanceFromCenter || camPos.y > 40)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// NOTHING HAPPENS, BUT I DO USE THIS TO TRACK STUFF 
    /// </summary>
    void DoIdle()
    {
    }

    /// <summary>
    /// BASED ON DRAG DIFFERENCE THIS WILL MOVE THE CAM CONSIDERING THE LAST STATES AND CALCULATE A NEW FRICTION BASED ON IT
    /// </summary>
    void DoDragRelease()
    {

        // Converts drag momentum into a speed that scales with screen height and pixel density,
        // against a 129 dpi reference. Screen.height / 40 is integer division, so 1080 gives 27.
        // If dpi reports 0, the factor becomes infinite.
        float screenToDel = Screen.height / 40 * (129 / Screen.dpi);

        Vector3 targetPos = transform.position + difference * screenToDel * Time.deltaTime;

        if (camIsOut(targetPos))
        {
            targetPos = transform.position;
            difference = Vector3.zero;
        }

        transform.position = targetPos;
        // Momentum eases toward zero. UpdateState switches to idle once its magnitude drops below
        // 0.01.
        difference = Vector3.Slerp(difference, Vector3.zero, Time.deltaTime * 2);
    }

    /// <summary>
    /// JUST RELEASE THE DRAG TO NOT HAVE WEIRD BEHAVIOURS
    /// </summary>
    void StopRelease()
    {
        difference = Vector3.zero;
    }


    /// <summary>
    /// LERPS TO OVERVIEW, DO I NEED IT TO BE A LERP? IT FEELS BETTER
    /// </summary>
    void DoGoToOverView()
    {
        if (LerpToOverview(overviewDistance))
        {
            // The drag origin is reset after each zoom transition because the camera moved under
            // the pointer.
            ReCalculateDragStartPoint();
            zoomstate = ZoomStates.overview;
        }
    }

    /// <summary>
    /// LERPS BACK TO PLAYVIEW, DO I NEED IT TO BE A LERP? IT FEELS BETTER
    /// </summary>
    void DoGotoPlay()
    {
        if (LerpNearDistanceFollow(nearDistance))
        {
            ReCalculateDragStartPoint();
            zoomstate = ZoomStates.playView;
        }
    }

    void UpdateCamDir()
    {
        camDir = transform.rotation * Vector3.forward;
    }


    /// <summary>
    /// I DIDN'T WANT TO SUMMON A OBJECT ON THE SCENE :) SO I USE THIS ROTATION AND CHECK IF THE CACHED VALUE
    /// BECAUSE I NEED ONE ARCTUAL INSTANCE TO LERP
    /// WHEN YOU ROTATE A LEFT DO A -45 ROTATION AND WHEN YOU ROTATE A RIGHT DO A 45
    /// </summary>
    void DoRotateStart()
    {



        // Counts down the degrees left to turn this step, starting at 45.
        tempAngle += angleStep;

        dummy.position = transform.position;
        dummy.rotation = transform.rotation;


        // rotationValue of -1 or 1 picks the direction. The dummy gets the exact final pose at
        // once, and the camera eases toward it in DoRotate.
        dummy.RotateAround(center, Vector3.up, angleStep * rotationValue);


        camState = States.rotating;
    }

    public void PreRotate(float _value)
    {
        transform.RotateAround(center, Vector3.up, _value);
    }

    /// <summary>
    /// FINALLY WE ROTATION THE CAMERA TO SAVE THE NEW ANGLE
    /// </summary>
    protected void DoRotate()
    {
        // SMOOTH THE ROTATION FOR THE PLAYERS :)
        float rot = Time.deltaTime * 160;
        Debug.Log("ROTATE");
        if (tempAngle > rot)
        {
            transform.RotateAround(center, Vector3.up, rot * rotationValue);
            tempAngle -= rot;
        }
        // ON THE LAST FRAME SAVE THE DUMMY POSITION AND ROTATION
        else
        {
            // The final step is skipped in favour of a snap to the dummy pose. This removes
            // rounding from the per-frame steps, and a frame bigger than the remaining angle
            // cannot overshoot.
            transform.rotation = dummy.rotation;
            transform.position = dummy.position;
            rotationValue = 0;
            tempAngle = 0;
            rotateOverTime = Time.time;
            ReCalculateDragStartPoint();
            camState = States.idle;
        }
    }

    /// <summary>
    /// THIS LERPS TO MY NEAR DISTANCE AND MODIFIES TO CHASE MY CENTER FOCUS POINT
    /// </summary>
    private bool LerpNearDistanceFollow(float _distance)
    {
        // Returning true here reports the follow as finished, so DoGotoPlay also treats the
        // transition as done.
        if (camIsOut(transform.position) && zoomstate == ZoomStates.playView)
        {
            doFollow = false;
            camState = States.idle;
            return true;
        }

        if (!targetObject)
            return true;

        if (!connectedCam.orthographic)
        {
            // The goal is nearDistance back along the view direction from the target. The
            // _distance argument is not read.
            Vector3 dif = transform.TransformDirection(Vector3.forward) * Mathf.Abs(nearDistance);
            dif = targetObject.transform.position - dif;
            // Lerp never reaches the goal exactly, so the camera counts as arrived within 1 unit.
            if (Vector3.Distance(transform.position, dif) < 1)
            {
                doFollow = false;
                camState = States.idle;
                return true;
            }

            // Exponential approach: about 2.2 × deltaTime of the remaining gap each frame, which
            // is roughly 3.7 percent at 60 fps.
            transform.position = Vector3.Lerp(transform.position, dif, followValue * Time.deltaTime);
            return false;
        }
        else
        {
            // In orthographic mode, zooming shrinks orthographicSize at a fixed rate until it
            // reaches ortoNearDistance. It can undershoot by up to one frame's step.
            if (connectedCam.orthographicSize <= ortoNearDistance)
            {
                doFollow = false;
                camState = States.idle;
                return true;
            }
            connectedCam.orthographicSize -= ortoZoomSpeed * Time.deltaTime;
            return false;
        }
    }

    /// <summary>
    /// THIS LERPS TO MY OVERVIEW POSITION IN THE CURRENT CENTER FOCUS POINT
    /// </summary>
    private bool LerpToOverview(float _distance)
    {
        if (!connectedCam.orthographic)
        {
            Vector3 dif = transform.TransformDirection(Vector3.forward) * Mathf.Abs(overviewDistance);
            dif = center - dif;
            if (Vector3.Distance(transform.position, dif) < 1)
            {
                doFollow = false;
                camState = States.idle;
                return true;
            }

            transform.position = Vector3.Lerp(transform.position, dif, followValue * Time.deltaTime);
            return false;
        }
        else
        {
            if (connectedCam.orthographicSize >= ortoOverviewDistance)
            {
                doFollow = false;
                camState = States.idle;
                return true;
            }
            connectedCam.orthographicSize += ortoZoomSpeed * Time.deltaTime;
            return false;
        }
    }

    /// <summary>
    /// JUST A DEBUG FUNCTION I USED
    /// </summary>
    void FollowSnap(Transform _object, float _distance)
    {
        Vector3 dif = _object.TransformDirection(Vector3.forward) * Mathf.Abs(_distance);
        dif = targetObject.transform.position - dif;
        _object.position = dif;
    }

    /// <summary>
    /// DO ZOOM -> UPDATE THE CAM POSITION IF YOU ARE PINCHING IN OR OUT
    /// </summary>
    void DoZooming()
    {
        if (connectedCam.orthographic)
        {
            // In orthographic mode, pinching changes the play-view size target instead of the
            // current size. The new value applies on the next return to play view.
            ortoNearDistance += pinchValue * Time.deltaTime;
        }
        else
        {
            // Moves along the view axis, with a positive pinch moving backward.
            transform.position += transform.TransformDirection(Vector3.forward) * -pinchValue * Time.deltaTime;
        }



    }
    /// <summary>
    /// DEBUG STUFF
    /// </summary>
    void MoveCam(Vector3 dir)
    {
        Vector3 movement = new Vector3(leftRightAxis.x * dir.x, 1 * dir.y, leftRightAxis.y * dir.y);
        transform.position += movement;
    }

    /// <summary>
    /// MOBILE PINCH INFO, THIS JUST A PINCH NO TOUCH SOHULD BE DONE
    /// </summary>
    float GetPinch()
    {
        float pinch = 0;
        float rawPinch = 0;
        if (Input.touchCount == 2)
        {
            Debug.Log(Input.touches[0].deltaTime);
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer together, which reads as a zoom out. The value
            // is scaled per 1 percent of screen height. Screen.height / 100 is integer division
            // and becomes 0 on screens under 100 px tall.
            pinch = prevTouchDeltaMag - touchDeltaMag;


            pinch /= Screen.height / 100;
            // A dead zone of ±4 units, so small finger jitter does not count as a pinch. For
            // example, on a 1000 px screen the fingers must close or spread by at least 40 px in
            // one frame.
            if (pinch < 4 && pinch > -4)
                pinch = 0;

            pinch = Mathf.Round(pinch);
        }

        if (IsMobile() || Application.platform == RuntimePlatform.OSXEditor)
            rawPinch = pinch;

        if (Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            // When the scroll wheel is active it overrides touch pinch. One notch, usually 0.1,
            // becomes 1.
            rawPinch = Input.GetAxis("Mouse ScrollWheel") * 10;
        }
        return rawPinch;
    }

    /// <summary>
    /// USED TO CHECK THE TOUCH SPEED IS THE USER DRAGGING OR CLICKING
    /// </summary>
    private float TouchSpeed()
    {
        float speed = 0;
        if (IsMobile() && Input.touchCount > 0)
        {
            // Finger speed as a fraction of screen width per second. On other platforms, or with no
            // touch, the value is always 0, so a press counts as a click by timing alone.
            speed = Input.GetTouch(0).deltaPosition.magnitude / Time.deltaTime;
            speed /= Screen.width;
        }
        else
        {
            speed /= Screen.width;
        }
        return speed;
    }



    /// <summary>
    /// IF I ALMOST DON'T MOVE MY FINGER IS A CLICK OTHERWISE IS A DRAG
    /// </summary>
    void SetClickDrag()
    {
        if (CamControllerInput().magnitude > 0)
        {
            isDrag = true;
        }
        else
        {
            if (Input.touchCount > 1)
            {
                isDrag = false;
                isClick = false;
                return;
            }

            bool pressDown = Input.GetButtonDown("Fire1");
            bool pressUp = Input.GetButtonUp("Fire1");
            bool pressHold = Input.GetButton("Fire1");





            if (pressDown)
            {
                lastDownTime = Time.time;
                touchDownPos = Input.mousePosition;
            }

            // Scaled by deltaTime, so the 0.1 threshold below depends on frame rate as well as on
            // distance.
            Vector3 dragDir = (touchDownPos - Input.mousePosition) * Time.deltaTime;
            float dragMag = dragDir.magnitude;




            // A click is a release within 0.4 s of the press. Otherwise a hold past 0.4 s, or
            // enough movement while held, starts a drag.
            if (Time.time - lastDownTime < clickTollerance & pressUp && TouchSpeed() < 0.1f)
            {
                isDrag = false;
                isClick = true;
            }
            else if ((Time.time - lastDownTime > clickTollerance & pressHold) || (pressHold && dragMag > 0.1f))
            {
                isDrag = true;
                isClick = false;
            }
            else
            {

                isDrag = false;
                isClick = false;
            }
        }
    }

    /// <summary>
    /// GET THE CAM CONTROLLS
    /// </summary>
    Vector3 CamControllerInput()
    {
        return new Vector3(Input.GetAxis("CamHorizontal"), Input.GetAxis("CamVertical"), 0);
    }

    public void SetZoom(float _value)
    {
        ortoNearDistance = _value;
    }

    public void SetFinished()
    {
        isFinished = true;
    }

    public void SetTarget(GameObject _target)
    {
        targetObject = _target;
    }

    bool IsOutside()
    {
        return (Vector3.Distance(transform.position, targetObject.transform.position) > rotationSpeed ||
        transform.position.y > rotationSpeed ||
        transform.position.y < 10);
    }

    /// <summary>
    /// USEFUL MATH FUNCTION I FOUND SOMEWHERE
    /// http://mathworld.wolfram.com/ProjectionofVectoronaPlane.html
    /// </summary>
    Vector3 ProjectVectorOnPlane(Vector3 v, Vector3 planeNormal)
    {
        planeNormal.Normalize();
        // Removes the component of v along the normal. Normalising first makes the result correct
        // for a normal of any length.
        var distance = -Vector3.Dot(planeNormal.normalized, v);
        return v + planeNormal * distance;
    }

    bool IsMobile()
    {
        //Checks if the platform is mobile
        if (Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// SET MOUSE POSITION IN WORLD GAME SPACE
    /// </summary>
    Vector3 GetMousePos()
    {
        // Fixed depth for ScreenToWorldPoint, so every drag point lies 20 units in front of the
        // camera.
        float dist = 20f;
        return new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist);
    }


    public void TriggerRotate()
    {
        rotateTriggered = true;
    }


    bool IsAboveGUI()
    {
        if (guiCam == null)
            return false;

        RaycastHit hit;
        Ray ray = guiCam.ScreenPointToRay(Input.mousePosition);
        // Any physics collider within 100 units of the GUI camera counts as GUI, whatever its
        // layer.
        if (Physics.Raycast(ray, out hit, 100f))
        {
            return true;
        }
        return false;
    }

    public void SetPaused(bool _input)
    {
        isPaused = _input;
        // Unpausing also clears dragAllowedAfterStart.
        if (_input == false)
            dragAllowedAfterStart = false;
    }

    public void InitStart()
    {

    }


    public void TriggerFollow()
    {
        if (camState != States.rotating)
            camState = States.follow;
    }

    void OverviewButtonsGoOut(bool _input)
    {
        foreach (GoOutOverview button in goOutOverview)
        {
            if (_input)
                button.GetComponent<ButtonTransition>().GoOut();
            else
                button.GetComponent<ButtonTransition>().GoIn();
        }
    }

    void OnDrawGizmos()
    {
        if (dummy)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(dummy.position, 0.2f);
            Gizmos.DrawRay(dummy.position, dummy.TransformDirection(Vector3.forward) * 20);
        }
    }
}
