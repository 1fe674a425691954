/*
 * Billboard: each LateUpdate turns this object so its forward is opposite the reference camera's
 * forward, facing the camera, or along it when reverseFace is set. The chosen axis of the camera
 * serves as up. OnDrawGizmos does the same in the editor while not playing, so the facing shows in
 * the Scene view.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour
{

    Camera referenceCamera;
    public bool reverseFace = false;
    public enum Axis { up, down, left, right, forward, back };
    public Axis axis;

    public Vector3 GetAxis(Axis refAxis)
    {
        switch (refAxis)
        {
            // Every case except up is listed; up falls through to the default below.
            case Axis.down: return Vector3.down;
            case Axis.forward: return Vector3.forward;
            case Axis.back: return Vector3.back;
            case Axis.left: return Vector3.left;
            case Axis.right: return Vector3.right;
        }
        // default is Vector3.up
        return Vector3.up;
    }

    void Awake()
    {
        if (!referenceCamera)
            referenceCamera = Camera.main;
    }

    void FaceToCamera()
    {
        // Falls back to a camera on an object named EditorCam when no reference camera has been
        // set.
        if (!referenceCamera)
            referenceCamera = GameObject.Find("EditorCam").GetComponent<Camera>();
        Vector3 targetPos = transform.position + referenceCamera.transform.rotation * (reverseFace ? Vector3.forward : Vector3.back);
        Vector3 targetUp = referenceCamera.transform.rotation * GetAxis(axis);
        transform.LookAt(targetPos, targetUp);
    }

    /// <summary>
    /// LateUpdate runs after the Update calls, so the facing uses this frame's final camera
    /// rotation.
    /// </summary>
    void LateUpdate()
    {
        FaceToCamera();
    }

    void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;
        if (!referenceCamera)
            referenceCamera = Camera.main;
        FaceToCamera();
    }

    public void SetCam(Camera _cam)
    {
        referenceCamera = _cam;
    }
}
