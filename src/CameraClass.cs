/*
 * Aims at the target's position once in Start, then orbits that fixed point around world up at 45
 * degrees per second.
 */
using UnityEngine;

public class CameraClass : MonoBehaviour
{
    public Transform target;

    private Vector3 point;

    private float speedMod = 1;


    void Start()
    {
        point = target.position;
        transform.LookAt(point);
    }

    void Update()
    {

        transform.RotateAround(point, Vector3.up, 45 * Time.deltaTime * speedMod);
    }
}
