/*
 * Starts the named track at scene start unless the audio controller reports it already playing.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {

    public string music;

	void Start () 
    {
        if (!AudioController.IsPlaying(music))
        {
            AudioController.Play(music);
        }
	}
	
	
}
