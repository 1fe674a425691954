using UnityEngine;

/// <summary>
/// Scrolls the world map sideways: drag with the mouse held (Fire1) or use the Horizontal axis.
/// Sits on the map's camera rig; Pause.PauseMe stops it while news, unlock windows or loading
/// screens are shown.
/// </summary>
public class WorldMap : MonoBehaviour
{
    public float minX = -20f;
    public float maxX = 20f;
    // World units per pixel of mouse drag, and per second at full axis input.
    public float dragSpeed = 0.02f;
    public float axisSpeed = 15f;

    private bool isPaused = false;
    private bool isDragging = false;
    private Vector3 lastMousePos;

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        float move = Input.GetAxis("Horizontal") * axisSpeed * Time.deltaTime;

        if (Input.GetButtonDown("Fire1"))
        {
            isDragging = true;
            lastMousePos = Input.mousePosition;
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            isDragging = false;
        }
        if (isDragging)
        {
            // Dragging pulls the map along with the mouse, so the view moves the other way.
            move -= (Input.mousePosition.x - lastMousePos.x) * dragSpeed;
            lastMousePos = Input.mousePosition;
        }

        if (move != 0)
        {
            Vector3 pos = transform.position;
            pos.x = Mathf.Clamp(pos.x + move, minX, maxX);
            transform.position = pos;
        }
    }

    /// <summary>
    /// A drag in progress is dropped, so releasing the mouse over a window does not move the map
    /// when it comes back.
    /// </summary>
    public void SetPaused(bool _input)
    {
        isPaused = _input;
        isDragging = false;
    }
}
