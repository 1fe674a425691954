/*
 * Orbits this transform around target while Fire2 is held, turning with the mouse and zooming with
 * the scroll wheel. It pulls in when geometry lies between target and its last position.
 */
using UnityEngine;
public class Spin : MonoBehaviour {
    public Transform target;
    public float distance = 5;
    public float xSpeed = 120;
    public float ySpeed = 120;


    public float yMinLimit = -20;
    public float yMaxLimit = 80;

    public float distanceMin = .5f;
    public float distanceMax = 15f;

    private Rigidbody testrigidbody;
    private float x = 0f;
    private float y = 0f;
    // Use this for initialization

    void Start ()
    {
        // Seeding from the current Euler angles keeps the first orbit step from snapping to a
        // default rotation.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        testrigidbody = GetComponent<Rigidbody>();
        // Make the rigid body not change rotation
        if (testrigidbody != null)
        {
            // Freezing rotation stops physics from fighting the rotation set each frame.
            testrigidbody.freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        if (target && Input.GetButton("Fire2"))
        {
            // Yaw speed scales with distance, so the same mouse motion turns faster farther out;
            // pitch does not.
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
            y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);



            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);

            RaycastHit hit;
            // This casts toward last frame's camera position. Anything in between pulls the camera
            // in to the hit distance.
            if (Physics.Linecast(target.position, transform.position, out hit))
            {
                // A hit replaces the clamped distance, so the result can fall below distanceMin.
                distance = hit.distance;
            }
            Vector3 negDistance = new Vector3(0, 0, -distance);
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    /// <summary>
    /// Wraps by at most one turn before clamping: -370 becomes -10, which lies inside -20..80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
