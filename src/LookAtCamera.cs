/*
 * Turns this object each frame so its forward axis points at the main camera found at start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

    private Camera cameraToLookAt;
  
    void Start () {
        cameraToLookAt = Camera.main;
    }
    

    void Update () {
        transform.LookAt(cameraToLookAt.transform);
    }
}
