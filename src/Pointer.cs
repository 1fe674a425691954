using UnityEngine;

/// <summary>
/// Cursor sign that follows the mouse and shows what the camera is doing: idle, dragging or
/// rotating. CamControllerV03 sets the state every frame; the visuals change only when it changes.
/// </summary>
public class Pointer : MonoBehaviour
{
    public enum States { idle, drag, rotate }
    public States state = States.idle;

    public GameObject idleVis;
    public GameObject dragVis;
    public GameObject rotateVis;
    // Distance in front of the camera the sign is drawn at.
    public float depth = 10f;
    public Camera cam;

    void Start()
    {
        if (cam == null)
        {
            UiCam uiCam = FindObjectOfType<UiCam>();
            cam = uiCam ? uiCam.GetComponent<Camera>() : Camera.main;
        }
        ShowState();
    }

    void LateUpdate()
    {
        if (cam == null)
        {
            return;
        }
        Vector3 mouse = Input.mousePosition;
        transform.position = cam.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, depth));
    }

    public void SetIdle()
    {
        SetState(States.idle);
    }

    public void SetDrag()
    {
        SetState(States.drag);
    }

    public void SetRotate()
    {
        SetState(States.rotate);
    }

    void SetState(States _state)
    {
        if (_state == state)
        {
            return;
        }
        state = _state;
        ShowState();
    }

    void ShowState()
    {
        if (idleVis) idleVis.SetActive(state == States.idle);
        if (dragVis) dragVis.SetActive(state == States.drag);
        if (rotateVis) rotateVis.SetActive(state == States.rotate);
    }
}
