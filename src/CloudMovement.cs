/*
 * Moves a cloud along world x at a random speed. Once it reaches minMaxX.y, it is sent back to
 * minMaxX.x with a new random height and speed, keeping its starting z.
 */
using UnityEngine;


public class CloudMovement : MonoBehaviour
{
    public Vector2 minMaxY = new Vector2(2,7);
    public Vector2 minMaxX = new Vector2(-10, 30);
    /// <summary>
    /// With the defaults, a speed of 2 crosses the 40-unit span from -10 to 30 in 20 seconds.
    /// </summary>
    public Vector2 minMaxSpeed = new Vector2(1,3);

    private float currentSpeed;
    private float initZ;

    // Start is called before the first frame update
    void Start()
    {
        initZ = transform.position.z;

        float x = Random.Range(minMaxX.x, minMaxX.y);
        float y = Random.Range(minMaxY.x, minMaxY.y);

        currentSpeed = Random.Range(minMaxSpeed.x, minMaxSpeed.y);
    }

    // Update is called once per frame
    void Update()
    {
        // currentSpeed is in units per second.
        transform.position += new Vector3(currentSpeed, 0, 0) * Time.deltaTime;

        // The check is >=, so a cloud that starts at or beyond minMaxX.y wraps back on its first
        // frame.
        if(transform.position.x >= minMaxX.y)
        {
            Reset();
        }
    }

    void Reset()
    {
        float y = Random.Range(minMaxY.x, minMaxY.y);
        transform.position = new Vector3(minMaxX.x, y, initZ);
        currentSpeed = Random.Range(minMaxSpeed.x, minMaxSpeed.y);
    }

}
