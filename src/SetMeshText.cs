/*
 * Writes strings to a TextMeshPro, which Awake looks up on the same object when none is assigned.
 * Private helpers word-wrap text to a line length and pad lines for centring.
 */
using UnityEngine;
using TMPro;

public class SetMeshText : MonoBehaviour {

		public TextMeshPro _textMesh;
		public int lineLength = 50;


		void Awake ()
		{

				if (!_textMesh) {
						_textMesh = this.GetComponent<TextMeshPro> ();
						Debug.Log (" connected textmesh " + transform.name);
				}

		}

		public void SetText (string _text, bool _formated = true)
		{
				_textMesh.text = _text;
		}

		/// <summary>
		/// Greedily packs space-separated words into lines of at most _lineLength characters; each
		/// line starts with a joining space, and the final Substring drops only the first one.
		/// Example: "aa bb cc" at length 6 gives " aa bb", then "cc", returned as "aa bb\ncc".
		/// </summary>
		string ResolveTextSize (string input, int _lineLength)
		{
				string[] split = input.Split (new char[]{(' ')});
				string output = "";
				string line = "";

	
				foreach (string s in split) {
			
						string temp = line + " " + s;

						//if long reset line 
						if (temp.Length > _lineLength) {
								output += line + "\n";
								line = s;
						} else {
								line = temp;
						}
				}

				output += line;

				return output.Substring (1, output.Length - 1);
		}



		/// <summary>
		/// Pads each line on both sides with underscores, by half the gap to the longest line using
		/// integer division. Example: lines "abcd" and "ab" give "_ab_".
		/// </summary>
		string CenterText (string _input)
		{
				string[] input = _input.Split (new char[]{('\n')});

				int maxSize = 0;

				string result = "";

				foreach (string s in input) {
						if (s.Length > maxSize) {
								maxSize = s.Length;
						}				
				}

				foreach (string s in input) {

						int addSpaceAtBeginning = Mathf.RoundToInt ((maxSize - s.Length) / 2);
						result += createSpaces (addSpaceAtBeginning) + s + createSpaces (addSpaceAtBeginning) + "\n";

				}

				Debug.Log (result);

				return result;

		}

		string createSpaces (int _numberOfSpaces)
		{
				string result = "";
				for (int i = 0; i < _numberOfSpaces; i++) {
						result += "_";				
				}
				return result;
		}

}
