using UnityEngine;

public class AnimationSoundTrigger : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Assignment replaces any handler already set on the child animator instead of adding to
        // it.
        GetComponentInChildren<tk2dSpriteAnimator>().AnimationEventTriggered = HandleAnimationTrigger;
    }

    void HandleAnimationTrigger(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
    {
        // Only frames whose eventInt is 1 play a sound, and the frame's eventInfo names that
        // sound.
        if (clip.frames[frame].eventInt == 1)
        {
            // Only the x distance counts here. Sounds from 50 units or more away along x are not
            // played.
            float xDistance = Mathf.Abs(transform.position.x - Camera.main.transform.position.x);
            float maxDistance = 50;
            if (xDistance < maxDistance)
            {
                // Play a sound that is stored in the event info
                AudioController.Play(clip.frames[frame].eventInfo);
            }
            
        }
    }
}
