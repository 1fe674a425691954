/*
 * Runs an orbit-style camera around the center transform. Each frame Update turns mouse and
 * InputManager buttons into one camStates value, and ExecuteStates runs the matching drag, rotate
 * or zoom step. DoLock then clamps the position to a box around center. Drag points and zoom
 * distance are measured on a vertical plane through center that faces the camera horizontally. The
 * finish spin and the overview glide take priority over input and run even while paused. Start
 * must fill inputManager and pointer, which every later input step uses, and places center at the
 * middle of all GameEntity positions.
 */
using UnityEngine;

public class CamControllerV03 : MonoBehaviour
{
    public bool is2D = false;
    /// <summary>
    /// Compared with lastCamState to tell the first rotate frame (RotateStarted) from continued
    /// rotation; both start as Zoom.
    /// </summary>
    private camStates currCamState = camStates.Zoom;

    private camStates lastCamState = camStates.Zoom;

    /// <summary>
    /// Added to both vertical limits in DoLock; e.g. center.y 0, maxY 20 and yOffset 5 give an
    /// allowed height band from -15 to 25.
    /// </summary>
    public float yOffset = 5;
    private Vector3 dragStart;
    public Transform center;

    public float maxY = 20;
    public float minY = 20;

    /// <summary>
    /// Half-width of the sideways band DoLock allows, measured from center along the camera's left
    /// axis.
    /// </summary>
    public float maxX = 20;

    /// <summary>
    /// Distance from the camera to its forward hit on the center plane, recomputed after each
    /// active frame and when the overview glide ends.
    /// </summary>
    private float zoomDist;

    /// <summary>
    /// Scales wheel input, and fixes the ZoomIn/ZoomOut button speed at half of it, 50 units per
    /// second.
    /// </summary>
    private float zoomSensivity = 100;

    /// <summary>
    /// Zoom limits on the distance to the center-plane hit; maxDist is also the distance the
    /// overview glide backs out to.
    /// </summary>
    public float maxDist = 30;
    public float minDist = 10;

    private float storedRotationAmount;
    /// <summary>
    /// Previous frame's smoothed rotation speed in degrees per second; DoRotateStart zeroes it so
    /// each rotation eases in from rest.
    /// </summary>
    private float lastRotationAmount;
    private float finshRotationAmount;
    private bool roationJustStarted = false;

    /// <summary>
    /// Time the current Fire1 press began; once it has been held for clickTime (0.4 s), the pointer
    /// is switched to drag.
    /// </summary>
    private float clickStarted;
    private float clickTime = 0.4f;

    // state stuff
    private enum States
    {
        Finish,
        Normal,
        Paused,
        GotoOverview
    }

    public enum camStates
    {
        RotateStarted,
        Rotate,
        Drag,
        DragStarted,
        Zoom
    }

    /// <summary>
    /// Starts true, so input is ignored until SetPaused(false) is called.
    /// </summary>
    private bool isPaused = true;

    private InputManager inputManager;
    private Pointer pointer;

    void Start()
    {
        inputManager = FindObjectOfType<InputManager>();
        pointer = FindObjectOfType<Pointer>();

        // In 2D mode center is never computed and Update returns at once.
        if (is2D == true)
            return;

        SetCenter();
    }

    // Update is called once per frame
    void Update()
    {
        if (is2D == true)
            return;

        // Finishing outranks everything, and nothing here clears isFinished, so input handling
        // stops for good once SetFinished is called.
        if (isFinished == true)
        {
            DoFinish();
            return;
        }

        // Checked before the pause test; toOverview starts true, so the camera glides out on the
        // first frames even while paused.
        if (toOverview == true)
        {
            GotoOverview();
            return;
        }


        if (isPaused == true)
        {
            return;
        }

        // Fire1 is tested first, so a held Fire1 drags even when a rotate input is also held.
        if (Input.GetButtonDown("Fire1"))
        {
            currCamState =  camStates.DragStarted;

        }

        else if (Input.GetButton("Fire1"))
        {
            currCamState = camStates.Drag;

            if (Time.time - clickStarted >= clickTime)
                pointer.SetDrag();

        }

        else if (RotateButtonPressed()) 
        {
            // Rotate input after any non-rotate frame yields RotateStarted, which only resets the
            // smoothing; turning begins on the next frame.
            if (lastCamState != camStates.Rotate && lastCamState != camStates.RotateStarted)
                currCamState = camStates.RotateStarted;
            else
                currCamState = camStates.Rotate;
        }

        else
            currCamState = camStates.Zoom;

        ExecuteStates();

        zoomDist = Vector3.Distance(GetCamCenterHit(), transform.position);


        // Clamping comes after the input step, so any move made this frame is pulled back inside
        // the box before the frame ends.
        DoLock();

        lastCamState = currCamState;
    }

    // true while any rotate input is held
    private bool RotateButtonPressed()
    {
        if( Input.GetButton("Fire2") || inputManager.GetButton("RotateRight") || inputManager.GetButton("RotateLeft"))
        {
            return true;
        }
        return false;
    }

    void ExecuteStates()
    {
        // DragStarted records the grab point on the center plane; later Drag frames move the
        // camera so that the point under the cursor slides back to it.
        if (currCamState == camStates.DragStarted)
        {
            dragStart = GetDragVerticalPlanePos();
            clickStarted = Time.time;
        }
        else if(currCamState == camStates.Drag)
        {
            DoDrag();
            if (Time.time - clickStarted >= clickTime)
            {
                pointer.SetDrag();
            }
        }

        else if (currCamState == camStates.Rotate)
        {
            DoRotate();
            pointer.SetRotate();

        }
        else if (currCamState == camStates.RotateStarted)
        {
            DoRotateStart();

        }
        else if (currCamState == camStates.Zoom)
        {
            // Zoom is the fallback state, so the wheel and zoom buttons work only while no drag or
            // rotate input is held.
            DoZoom();
            pointer.SetIdle();
        }
    }

    public void TriggerOverview()
    {
        toOverview = true;
    }
    public bool toOverview = true;

    private void GotoOverview()
    {
        float speed = 2;
        // The target lies maxDist behind center along the camera's current facing, so the glide
        // keeps the orientation and only moves the position.
        Vector3 overviewPos = center.position + transform.TransformDirection(Vector3.back) * maxDist;
        // A fixed Lerp factor closes about 2*deltaTime of the gap each frame (about 3.3% at 60
        // fps), an ease-out that needs the 0.1 threshold below to end.
        transform.position = Vector3.Lerp(transform.position, overviewPos, Time.deltaTime * speed);

        if (Vector3.Distance(overviewPos, transform.position) < 0.1f)
        {
            // On arrival it clamps, refreshes zoomDist and reseeds dragStart from the current
            // cursor.
            toOverview = false;
            DoLock();

            zoomDist = Vector3.Distance(GetCamCenterHit(), transform.position);

            dragStart = GetDragVerticalPlanePos();
        }
    }

    void DoDrag()
    {
        // dif is how far the plane point under the cursor has moved from the grab point; moving
        // the camera by -dif makes the scene follow the cursor, eased at 10*deltaTime per frame.
        Vector3 dif = GetDragVerticalPlanePos() - dragStart;
        Vector3 goal = transform.position - dif;
        transform.position = Vector3.Lerp(transform.position, goal, Time.deltaTime * 10);
    }

    void DoZoom()
    {
        // The axis is scaled by 100 and then by deltaTime; e.g. a wheel value of 0.1 at 60 fps
        // moves about 0.17 units.
        float scrollAmount = Input.GetAxis("Mouse ScrollWheel") * zoomSensivity;

        // The buttons replace the wheel value; if both are held, ZoomOut wins because it is
        // checked last.
        if(inputManager.GetButton("ZoomIn"))
            scrollAmount = 0.5f * zoomSensivity;
        if (inputManager.GetButton("ZoomOut"))
            scrollAmount = -0.5f * zoomSensivity;

        scrollAmount *= Time.deltaTime;

        Vector3 goalPos = transform.position + transform.TransformDirection(Vector3.forward) * scrollAmount;
        float goalDist = Vector3.Distance(GetCamCenterHit(), goalPos);
        float currDist = Vector3.Distance(GetCamCenterHit(), transform.position);

        // Outside the range the camera creeps back at 1 unit per second instead of zooming:
        // forward when past maxDist, backward when under minDist.
        if (currDist > maxDist)
        {
            transform.position -= transform.TransformDirection(Vector3.back) * Time.deltaTime;
            return;
        }
        if (currDist < minDist)
        {
            transform.position += transform.TransformDirection(Vector3.back) * Time.deltaTime;
            return;
        }

        // A step that would land outside the open range (minDist, maxDist) is dropped whole, not
        // shortened.
        if (goalDist > minDist && goalDist < maxDist)
        {
            transform.position = goalPos;
        }
    }

    /// <summary>
    /// The sideways limits are found on the line through the camera along its left axis; if the
    /// camera lies beyond either end, it snaps to that end.
    /// </summary>
    void DoLock()
    {
        Vector3 left = transform.TransformDirection(Vector3.left);
        Vector3 leftHit = Math3d.ProjectPointOnLine(transform.position, left, center.position + left*maxX);
        Vector3 rightHit = Math3d.ProjectPointOnLine(transform.position, -left, center.position - left * maxX);

        Vector3 dirToLeftHit = leftHit - transform.position;
        Vector3 dirToRightHit = rightHit - transform.position;
        Vector3 dirR2L = rightHit - leftHit;

        // Past the left limit, the vector to leftHit points the same way as left-to-right, so the
        // dot is positive and the camera snaps to leftHit; between the limits both dots are
        // negative.
        if (Vector3.Dot(dirToLeftHit.normalized, dirR2L.normalized) > 0 )
            transform.position = leftHit;
        if (Vector3.Dot(dirToRightHit.normalized, -dirR2L.normalized) > 0)
            transform.position = rightHit;

        // Vertical limits use world up, not the camera's, and both are raised by yOffset.
        Vector3 bottomHit = Math3d.ProjectPointOnLine(transform.position, Vector3.up, center.position - Vector3.up * maxY) + new Vector3(0,yOffset,0);
        Vector3 topHit = Math3d.ProjectPointOnLine(transform.position, Vector3.up, center.position + Vector3.up * maxY) + new Vector3(0, yOffset, 0);

        Vector3 dirToTopHit = topHit - transform.position;
        Vector3 dirToBottomHit = bottomHit - transform.position;
        Vector3 dirT2B = bottomHit - topHit;

        if (Vector3.Dot(dirT2B.normalized, dirToTopHit.normalized) > 0)
            transform.position = topHit;
        if (Vector3.Dot(-dirT2B.normalized, dirToBottomHit.normalized) > 0)
            transform.position = bottomHit;
    }
    bool isFinished = false;
    public void SetFinished()
    {
        isFinished = true;
    }

    void DoFinish()
    {
        // Eased toward 30 by 0.3*deltaTime per frame, so the speed builds over several seconds;
        // with the deltaTime below, the orbit runs in degrees per second.
        finshRotationAmount = Mathf.Lerp(finshRotationAmount, 30, Time.deltaTime * 0.3f);
        transform.RotateAround(center.position, Vector3.up, finshRotationAmount * Time.deltaTime);
    }

    Vector3 GetCenter()
    {

        // Cursor ray hit on the horizontal plane at center's height.
        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        Vector3 ret = Vector3.zero;
        Math3d.LinePlaneIntersection(out ret, mouseRay.origin, mouseRay.direction, Vector3.up, center.position);

        return ret;
    }

    Vector3 GetDragVerticalPlanePos()
    {
        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        Vector3 ret = Vector3.zero;

        Vector3 planeNormal = transform.TransformDirection(Vector3.back);
        // Dropping y keeps the plane vertical whatever the camera's pitch, so drag offsets stay
        // sideways and up-down.
        planeNormal = new Vector3(planeNormal.x, 0, planeNormal.z);

        Math3d.LinePlaneIntersection(out ret, mouseRay.origin, mouseRay.direction, (planeNormal), center.position);

        return ret;
    }

    /// <summary>
    /// Same vertical plane as the drag, hit by the camera's own forward ray; the zoom limits
    /// measure distance to this point.
    /// </summary>
    Vector3 GetCamCenterHit()
    {
        Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.forward));

        Vector3 ret = Vector3.zero;

        Vector3 planeNormal = transform.TransformDirection(Vector3.back);
        planeNormal = new Vector3(planeNormal.x, 0, planeNormal.z);

        Math3d.LinePlaneIntersection(out ret, ray.origin, ray.direction, (planeNormal), center.position);

        return ret;
    }

    void DoRotateStart()
    {
        lastRotationAmount = 0;
    }

    void DoRotate()
    {
        float rotationMouseAmount = 10;
        float rotationButtonAmount = 60;

        // Mouse X is scaled by 10 and Rad2Deg (about 57.3), giving roughly 573 degrees per second
        // per unit of axis before smoothing.
        float rotationAmount = Input.GetAxis("Mouse X") * rotationMouseAmount * Mathf.Rad2Deg;

        // The buttons replace mouse input with a fixed 60 degrees per second; if both are held,
        // left wins because it is checked last.
        if (inputManager.GetButton("RotateRight"))
            rotationAmount = rotationButtonAmount;

        if (inputManager.GetButton("RotateLeft"))
            rotationAmount = -rotationButtonAmount;

        // Each frame closes 6*deltaTime of the gap to the new speed, about 10% at 60 fps.
        rotationAmount = Mathf.Lerp(lastRotationAmount, rotationAmount, Time.deltaTime * 6);

        transform.RotateAround(center.position, Vector3.up, rotationAmount * Time.deltaTime);

        lastRotationAmount = rotationAmount;
    }

    void SetCenter()
    {
        // Center becomes the midpoint of the axis-aligned bounds of all GameEntity positions; the
        // local maxX and maxY hide the fields of the same name, which this method leaves
        // unchanged.
        GameEntity[] entitys = FindObjectsOfType<GameEntity>();

        // The starting values are fixed, not taken from the first entity. Every entity lies in the
        // map's 20-unit field, so each bound ends at the entities' own. With no entities at all,
        // the centre becomes (10,10,10).
        float maxX = 0;
        float minX = 20;

        float maxY = 0;
        float minY = 20;

        float maxZ = 0;
        float minZ = 20;

        foreach (GameEntity ent in entitys)
        {
            Vector3 pos = ent.transform.position;

            if( pos.x > maxX) maxX = pos.x;
            if (pos.x < minX) minX = pos.x;

            if (pos.y > maxY) maxY = pos.y;
            if (pos.y < minY) minY = pos.y;

            if (pos.z > maxZ) maxZ = pos.z;
            if (pos.z < minZ) minZ = pos.z;
        }

        // Midpoint per axis; e.g. entities at x 2 and 8 give (8 - 2) / 2 + 2 = 5.
        float centerX = (maxX - minX) / 2 + minX;
        float centerY = (maxY - minY) / 2 + minY;
        float centerZ = (maxZ - minZ) / 2 + minZ;


        center.position = new Vector3(centerX,centerY,centerZ);
    }

    void OnDrawGizmos()
    {

    }

    public void SetPaused(bool _input)
    {
        // Pausing resets the pointer to idle; unpausing leaves it, and the next Update sets it
        // again.
        if(_input == true)
            pointer.SetIdle();

        isPaused = _input;
    }

    /// <summary>
    /// Returns the state from the last active Update; it is not updated while paused, finishing or
    /// gliding.
    /// </summary>
    public camStates GetCamStates()
    {
        return currCamState;
    }
}
