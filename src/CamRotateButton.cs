/*
 * Connects a tk2d UI button to the scene's CamController, calling its RotateLeft or RotateRight on
 * each click, chosen by _rotateDir. The handler is added in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class CamRotateButton : MonoBehaviour
{
    public rotateDir _rotateDir;
    public enum rotateDir
    {
        left,
        right
    }

    private CamController _cam;
    public tk2dUIItem b_Rotate;


    // Start is called before the first frame update
    void Start()
    {
        _cam = FindObjectOfType<CamController>();
        
    }

    void DoRotate()
    {
        if (_rotateDir == rotateDir.left)
        {
            _cam.RotateLeft();
        }
        else if (_rotateDir == rotateDir.right)
        {
            _cam.RotateRight();
        }
    }

    private void OnEnable()
    {
        b_Rotate.OnClick += DoRotate;
    }

    private void OnDisable()
    {
        b_Rotate.OnClick -= DoRotate;
    }


}
