/*
 * Keeps a sound toggle button, the global AudioListener volume and a JSON settings file in step.
 * Start loads gamesettings.json from the platform directory when it exists, sets the button from
 * it, then subscribes; each toggle sets volume to 1 or 0 and rewrites the file.
 */
using UnityEngine;
using System.IO;

public class ToggleSound : MonoBehaviour {

		public tk2dUIToggleButton _toggleButton;
		GameSettings gameSettings;

		void Start ()
		{
				LoadSettings ();

				_toggleButton.OnToggle += Toggle;				
		}

		void OnDestroy ()
		{
				// Unsubscribing keeps the button from calling back into this destroyed component.
				_toggleButton.OnToggle -= Toggle;
		}

		void Toggle (tk2dUIToggleButton _toggle)
		{
				Debug.Log ("HERE");
				gameSettings.soundOn = _toggle.IsOn;
				if (_toggle.IsOn) {
						AudioListener.volume = 1;
				} else {
						AudioListener.volume = 0;
				}

				SaveSettings ();
		}

		void LoadSettings ()
		{
				// A fresh GameSettings supplies the defaults when no file exists.
				gameSettings = new GameSettings ();

				if (File.Exists (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json")) {					
						gameSettings = JsonUtility.FromJson<GameSettings> (File.ReadAllText (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json"));
				}

				_toggleButton.IsOn = gameSettings.soundOn;
		}

		void SaveSettings ()
		{
				string json = JsonUtility.ToJson (gameSettings, true);
				File.WriteAllText (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json", json);
		}

}
