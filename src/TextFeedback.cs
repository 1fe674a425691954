/*
 * Shows a message on a SetMeshText, hiding the background object when the message is empty and
 * showing it otherwise.
 */
using UnityEngine;

public class TextFeedback : MonoBehaviour {

		public SetMeshText textMesh;
		public GameObject bg;

		public void ShowText (string _text)
		{
				if (_text == "") {
						bg.SetActive (false);				
				} else {
						bg.SetActive (true);
				}
				textMesh.SetText (_text);
		}
}
