/*
 * Forwards button presses to UserGui to step the avatar id down or up.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {

		public UserGui _userGui;

		public void TriggerDecreaseAvatarID ()
		{
				_userGui.DecreaseAvatarId ();
		}

		public void TriggerIncreaseAvatarID ()
		{
				_userGui.IncreaseAvatarId ();
		}
}
