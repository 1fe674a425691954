/*
 * Turns mouse or touch input into a gesture each frame (pinch, click, drag or none), and a drag
 * gesture into the drag state. While dragging, it eases the object toward a point derived from the
 * cursor's world position. Cursor speed comes from comparison with the previous frame, so
 * lastMousePosition and lastTouchCount are saved after all checks. mouseClickDuration is set to
 * 100 at the end of each frame, so a click can only register on the frame Fire1 is released.
 */
using UnityEngine;

public class CameraControllerV02 : MonoBehaviour
{
    public Gestures gesture;
    public CamStates camState;

    public Transform target;
    public Camera connectedCam;
    private float dragFriction = 0.5f;

    private Vector3 lastMousePosition;
    private Vector3 startOffset;

    private float mouseSpeed;
    private float mouseDownHappendTime;
    private float mouseClickDuration;

    private int lastTouchCount;

    public bool isDesktop = true;

    public enum Gestures
    {
        click,
        drag,
        pinch,
        none
    }

    public enum CamStates
    {
        idle,
        rotate,
        drag,
        zoomIn,
        zoomOut,
        follow
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        UpdateGestures();
        UpdateStates();

        if (camState == CamStates.drag)
            DoDrag();

        lastMousePosition = Input.mousePosition;
        lastTouchCount = Input.touchCount;

        // Without this reset, a short press would keep reporting clicks on every later frame.
        mouseClickDuration = 100;
    }

    void UpdateGestures()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            mouseDownHappendTime = Time.time;
            // Resetting the last position on press keeps the first frame's speed at zero instead
            // of counting the cursor jump since the last release.
            lastMousePosition = Input.mousePosition;
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            mouseClickDuration = Time.time - mouseDownHappendTime;
            Debug.Log("UP");
        }

        

        Vector3 mouseSpeedVec = new Vector3();

        // && binds before ||, so on desktop speed is always measured; on touch, only with one
        // finger and no multi-finger frame just before, so lifting a pinch finger isn't read as a
        // fast move.
        if (Input.touchCount == 1 && lastTouchCount < 2 || isDesktop == true)
        {
            // The speed is in screen heights per second so that the thresholds mean the same on any
            // resolution and frame rate.
            mouseSpeedVec = (lastMousePosition - Input.mousePosition) / Screen.height / Time.deltaTime;
        }

        mouseSpeed = mouseSpeedVec.magnitude;


        float pinch = 0;

        if (Input.touchCount == 2 && lastTouchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move together, negative when they spread apart.
            pinch = prevTouchDeltaMag - touchDeltaMag;
        }

        if (pinch != 0)
        {
            Debug.Log("Pinch " + pinch);
            gesture = Gestures.pinch;
        }

        else if (mouseClickDuration < 0.2f && mouseSpeed < 0.1f)
        {
            Debug.Log("Click");
            gesture = Gestures.click;
        }

        else if ((mouseSpeed > 0.1 && Input.touchCount == 1)||
            (Time.time - mouseDownHappendTime > 0.5f && Input.touchCount == 1))
        {
            Debug.Log("Drag");
            gesture = Gestures.drag; 
        }
        else
            gesture = Gestures.none;

    }

    void UpdateStates()
    {
        // The drag state ends as soon as the gesture stops being a drag; other states are left as
        // they are.
        if (gesture == Gestures.drag)
            camState = CamStates.drag;
        else if (camState == CamStates.drag)
            camState = CamStates.idle;
    }

    void DoDrag()
    {
        Vector3 mousePos = Input.mousePosition;
        Vector3 mouseVectorWorld = connectedCam.ScreenToWorldPoint(mousePos);

        Vector3 targetDirection = transform.TransformDirection(Vector3.forward);
        // The flattened forward is the plane normal, so the projection removes the cursor point's
        // component along the horizontal view direction.
        targetDirection = new Vector3(targetDirection.x, 0, targetDirection.z);

        Vector3 projXZ = ProjectVectorOnPlane(mouseVectorWorld, targetDirection) + transform.position;

        Vector3 move = transform.position - projXZ - startOffset;

        Vector3 posGoal = transform.position + move;

        // With dragFriction 0.5, each frame closes 0.5*deltaTime of the gap, under 1% at 60 fps.
        transform.position = Vector3.Lerp(transform.position, posGoal, Time.deltaTime * dragFriction);
    }

    /// <summary>
    /// Subtracts v's component along the unit normal; e.g. v (1,2,3) with normal (0,0,5) gives
    /// (1,2,0).
    /// </summary>
    Vector3 ProjectVectorOnPlane(Vector3 v, Vector3 planeNormal)
    {
        planeNormal.Normalize();
        float distance = -Vector3.Dot(planeNormal.normalized, v);
        return v + planeNormal * distance;
    }
}
