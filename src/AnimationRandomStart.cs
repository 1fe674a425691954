/*
 * Advances the child Animator by a random zero-to-one-second step at start.
 */
using UnityEngine;

public class AnimationRandomStart : MonoBehaviour
{
    void Start()
    {
        GetComponentInChildren<Animator>().Update(UnityEngine.Random.value);
    }
}
