/*
 * Starts the object's default Animation clip part way through, at offsetTime or, with
 * randomOffset, at a random time up to 200 seconds and a random speed from 0.1 to 1.
 */
using UnityEngine;

public class StartAnimationWithOffset : MonoBehaviour
{
    public float offsetTime = 0;

    public bool randomOffset = false;

    // Use this for initialization
    void Start()
    {
        // Does nothing when the object has no Animation component.
        if (GetComponent<Animation>())
        {
            if (randomOffset)
            {
                float _offset = Random.Range(0, 200f);
                GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = _offset;
                GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = Random.Range(0.1f, 1f);
            }
            else
            {
                GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = offsetTime;
            }
        }
    }
}
