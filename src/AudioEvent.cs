/*
 * Plays the given sound ID through AudioController at this object's position.
 */
using UnityEngine;

public class AudioEvent : MonoBehaviour
{
    public void PlaySound(string soundID)
    {
        AudioController.Play(soundID, transform.position);
    }
}
