/*
 * Runs the world map scene. At start it puts the characters on the button or bonus of the active
 * sector; a bonus match wins because it is checked last. It also shows the money, gathers Pause
 * components and opens the door. LoadStage pauses, stores the sector as active and starts a
 * sequence that closes the door, loads the scene in the background and fills a bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldManager : MonoBehaviour {



	public DoorBlende door;
	public tk2dUIItem exitButton;
	public GameObject characters;
	public TextMeshPro l_money;
	public Image loadingBar;
	private Pause[] pauseable;
	private string levelToLoad;

	void Start () {
		
		WorldSelectButton[] worlds = FindObjectsOfType<WorldSelectButton> ();
		WorldSelectBonus[] bonusWorlds = FindObjectsOfType<WorldSelectBonus> ();
		StageList.SectorKeys activeSector = StageList.GetActiveSector ();
		foreach (WorldSelectButton item in worlds) {
			if (item.worldKey == activeSector) {
				characters.transform.position = item.transform.position;
			}
		}

		foreach (WorldSelectBonus item in bonusWorlds) {
			if (item.worldKey == activeSector) {
				characters.transform.position = item.transform.position;
			}
		}
		UpdateMoneyLabel ();


		pauseable = FindObjectsOfType<Pause> ();
		door.Open ();

	}

	/// <summary>
	/// Subscribes on each enable; OnDisable unsubscribes from the static GameStats event so a
	/// disabled manager is not called on money changes.
	/// </summary>
	void OnEnable()
	{
		exitButton.OnClick += BackToStart;
		GameStats.OnMoneyRemoved += UpdateMoneyLabel;
	}

	void OnDisable()
	{
		GameStats.OnMoneyRemoved -= UpdateMoneyLabel;
		exitButton.OnClick -= BackToStart;
	}

void UpdateMoneyLabel () {
		l_money.text = GameStats.GetMoneyAvailable () + " <sprite=0>";	
	}



	public void LoadStage(string _template, StageList.SectorKeys _worldKey)
	{
		
		Pause (true);
		StageList.SetActiveSector (_worldKey);
		levelToLoad = _template;
		StartCoroutine (LoadingSequ (levelToLoad));

	}

	IEnumerator LoadingSequ(string _sceneToLoad)
	{
		door.Close ();
		loadingBar.fillAmount = 0;
		yield return new WaitForSeconds (0.5f);
		yield return null;
		AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);
		// With activation held back, Unity stops progress at 0.9 until activation is allowed.
		ao.allowSceneActivation = false;


		while (!ao.isDone)
		{
			// Dividing by 0.9 maps 0 to 0.9 onto the whole bar; a progress of 0.45 fills half.
			loadingBar.fillAmount = Mathf.Clamp01(ao.progress / 0.9f);
			if (ao.progress == 0.9f)
			{
				// Allowing activation at the 0.9 hold lets isDone become true and the new scene
				// replace this one.
				ao.allowSceneActivation = true;
			}
			yield return null;
		}
	}

	public void BackToStart()
	{
		// Unlike LoadStage, this neither pauses nor changes the active sector.
		StartCoroutine (LoadingSequ ("StartScreen"));
	}

	void Pause(bool _input)
	{
		foreach (Pause item in pauseable) {
			item.PauseMe (_input);
		}
	}


}
