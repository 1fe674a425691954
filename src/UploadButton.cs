/*
 * Uploads the current level and then loads the open world scene. PushToServer hides the end screen
 * and runs a coroutine that derives a level id from the typed name and current user, posts the
 * level with its price and step count, waits for each ServerData request to finish, posts a news
 * entry, waits two seconds and loads OpenWorld02. The name field is drawn only while Enable(true)
 * holds.
 */
using UnityEngine;
using System.Collections;

public class UploadButton : MonoBehaviour {

		public GameObject endscreen;

		public GameObject _UploadUI;

		public XmlSaver _saver;

		public GUISkin skin;

		bool isEnabled = false;
		float native_width = 1920f;
		float native_height = 1080f;

		string levelName = "";

		ServerData networkCommunicator;

		void Start ()
		{

				networkCommunicator = FindObjectOfType<ServerData> ();
		}


		public void PushToServer ()
		{
				endscreen.SetActive (false);
				StartCoroutine (PushItSequence ());


		}

		IEnumerator PushItSequence ()
		{
				
		
				// The same name and user give the same id in every run. The id may be negative, so the
				// id string can start with "-".
				int levelId = StaticGameVar.StableId (levelName + StaticGameVar.currentUser);
				StaticGameVar.justCreatedStageId = "" + levelId;
				StaticGameVar.justCreatedAStage = true;
		
				int price = FindObjectOfType<LevelEditor> ().GetPrice ();
				int highscore = FindObjectOfType<map> ().GetSteps ();
				networkCommunicator.startPostLevels ("" + levelId, levelName, 200, _saver.GetLocalySavedLevel (), GameStats.GetPlayerName (), price, highscore);
				// Polls coroutineRunning once per frame, so the news post starts only after the
				// level post reports done.
				while (networkCommunicator.coroutineRunning) {
						yield return null;
				}

				networkCommunicator.StartAddNews ("A new stage was created by " + GameStats.GetPlayerName ());
				
				while (networkCommunicator.coroutineRunning) {
						yield return null;
				}

				yield return new WaitForSeconds (2);

				Application.LoadLevel ("OpenWorld02");
		}

		void OnGUI ()
		{
			
				if (!isEnabled) {
						return; 
				}
				
				GUI.skin = skin;

				// Scales the GUI from a 1920x1080 layout; on 1280x720 both factors are about
				// 0.667, so the 680-wide field is drawn about 453 pixels wide.
				float rx = (Screen.width / native_width);
				float ry = (Screen.height / native_height);

				Matrix4x4 TRS = Matrix4x4.identity;
				TRS.SetTRS (new Vector3 (0, 0, 0), Quaternion.identity,
						new Vector3 (rx, ry, 1f));
				GUI.matrix = TRS;


				// Layout-space offset: the name field's top-left sits at (410,400) before scaling.
				GUI.BeginGroup (new Rect (410, 400, 1600, 1000));
		

				levelName = GUI.TextField (new Rect (0, 0, 680, 110), levelName);
		
		
		
				GUI.EndGroup ();
			
		
		}

		/// <summary>
		/// Also shows or hides the upload UI object together with the name field.
		/// </summary>
		public void Enable (bool _input)
		{
				isEnabled = _input;
				this._UploadUI.SetActive (_input);
		}
}
