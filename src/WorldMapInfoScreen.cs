/*
 * Fills the labels of an info screen and shows or hides it.
 */
using UnityEngine;

public class WorldMapInfoScreen : MonoBehaviour {

	public WorldInfo info;
	public SetMeshText infoText;
	public SetMeshText highscoreText;
	public tk2dButton playButton;


	public void SetInfoText(string _text)
	{
		infoText.SetText(_text, true);

	}

	public void SetHighscoreText(string _text)
	{
		if (_text == "" || _text == null) {
			highscoreText.SetText("NO HIGHSCORE YET", true);
			return;
		}

		// Entries alternate score then name: "12;A;15;B" gives "0.  A steps: 12" and "1.  B steps:
		// 15". A trailing odd entry is skipped by the Length-1 bound.
		string[] entries = _text.Split (";" [0]);
		string labelString = "Highscore \n";

		int counter = 0;
		for (int i = 0; i < entries.Length-1; i+=2) {
			labelString += counter + ".  " + entries[i+1] + " steps: " + entries [i] + "\n";
			counter++;
		}

		highscoreText.SetText(labelString, false);

	}

	public void ShowScreen(bool _input)
	{
		gameObject.SetActive (_input);
	}

}
