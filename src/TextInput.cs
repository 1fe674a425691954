/*
 * Makes a TextMesh editable by clicking it: a click opens or closes a TouchScreenKeyboard seeded
 * with the label text, and while it is open the label mirrors the keyboard text each frame. Off
 * Android and iPhone, characters from Input.inputString are applied by hand, with backspace
 * deleting and Enter closing.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(TextMesh))]
public class TextInput : MonoBehaviour {

		TextMesh label;
		TouchScreenKeyboard keyboard;
	    
		/// <summary>
		/// Editing is exactly when a keyboard exists; setting true opens one, setting false
		/// deactivates and drops it.
		/// </summary>
		bool isEditing {
				get { return keyboard != null; }
				set {
						if (value) {
								keyboard = TouchScreenKeyboard.Open (label.text);
								return;
						}
            
						keyboard.active = false;
						keyboard = null;
				}
		}
    
		bool isMobileRuntime {
				get { return Application.platform == RuntimePlatform.Android
								|| Application.platform == RuntimePlatform.IPhonePlayer; }
		}
    
		void Start ()
		{
				label = GetComponent<TextMesh> ();
		}
    
		void Update ()
		{
				if (isEditing) {
						if (!isMobileRuntime) {
								foreach (var ch in Input.inputString) {
										if (ch == '\b') { // Backspace
												if (keyboard.text.Length != 0)
														keyboard.text = keyboard.text.Substring (0, keyboard.text.Length - 1);
										} else if (ch == '\n' || ch == '\r') { // Enter
												// Returning at once is needed because keyboard is
												// now null, so the label copy below would fail.
												isEditing = false;
												return;
										} else {
												keyboard.text += ch.ToString ();
										}
								}
						}
            
						label.text = keyboard.text;
				}
		}
    
		void OnMouseUpAsButton ()
		{
				isEditing = !isEditing;
		}

}
