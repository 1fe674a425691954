/*
 * Instantiates the AudioController prefab on Awake only if none exists yet.
 */
using UnityEngine;

public class AudiocontrollerInstance : MonoBehaviour
{
    public AudioController _controller;
    private void Awake()
    {
        if (FindObjectOfType<AudioController>() == null)
        {
            Instantiate(_controller);
        }
    }
}
