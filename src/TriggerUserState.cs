/*
 * Sends a preset UserGui state when triggered, ignoring triggers while paused is set.
 */
using UnityEngine;

public class TriggerUserState : MonoBehaviour {

		public UserGui _userGui;
		public UserGui.state _stateToTrigger;
		public bool paused;

		public void TriggerState ()
		{
				if (paused) {
						return;
				}

				_userGui.TriggerState (_stateToTrigger);
		}

		public void SetPaused (bool _input)
		{
				paused = _input;
		}
}
