/*
 * Loops random wind animations at random spots in front of the main camera. Each time a clip
 * finishes, the object moves and a new random clip starts.
 */
using UnityEngine;

public class PlaceAirStream : MonoBehaviour 
{
    private tk2dSpriteAnimator animator = null;
    private int numberOfAnimations = 5;
    public Vector2 minMaxX = new Vector2(-20, 20);
    public Vector2 minMaxY = new Vector2(-2, 20);


    void Start()
    {
        animator = GetComponent<tk2dSpriteAnimator>();
        // Assignment replaces any completion handler already on the animator instead of adding to
        // it.
        animator.AnimationCompleted = AnimationFinished;

    }

    void PlayRandomClip()
    {
        // The integer Random.Range excludes its upper bound, so it returns 0 to 4 and every case
        // has a clip.
        switch (Random.Range(0, numberOfAnimations))
        {
            case 0: animator.Play("Wind01"); break;
            case 1: animator.Play("Wind02"); break; 
            case 2: animator.Play("Wind03"); break;
            case 3: animator.Play("Wind04"); break;
            case 4: animator.Play("Wind05"); break;

            default: break;
        }
    }

    void RandomPlaceNearCamera()
    {
        float _x = Random.Range(minMaxX.x, minMaxX.y);
        float _y = Random.Range(minMaxY.x,minMaxY.y);
        Vector3 _camPosition = Camera.main.transform.position;
        Vector3 _randomOffset = new Vector3(_x, _y, 0);
        // The random offset is in world X and Y, then pushed 25 units along the camera's forward,
        // e.g. a camera at (0,0,-10) facing +Z with offset (5,3) gives (5,3,15).
        Vector3 _newPosition = _randomOffset + _camPosition + (Camera.main.transform.TransformDirection(Vector3.forward) * 25);
        transform.position = _newPosition;
    }

    void AnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        RandomPlaceNearCamera();
        PlayRandomClip();
    }
}
