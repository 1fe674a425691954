/*
 * Plays a sound by its id at this object's position.
 */
using UnityEngine;

public class SoundEvent: MonoBehaviour {
	public void PlaySound (string soundId) {
		AudioController.Play (soundId, transform.position);
	}
}
