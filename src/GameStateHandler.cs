/*
 * Drives one level's flow through a States value: SetState, PauseGame, StartGame and Resume set
 * gameState, and UpdateState dispatches to the handler for that state, while states without a
 * branch do nothing. Start caches scene objects, the level description and the intro sprite, then
 * runs UpdateState once for the initial state. Entering start freezes the Pause components, zooms
 * the camera out and runs a coroutine that reveals the AppearSprites one by one, zooms in, shows
 * the in-game buttons and enters gameplay. Pause and resume swap the pause menu with the in-game
 * buttons and toggle the same Pause components, while scene changes wait a fixed delay in
 * coroutines before loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
/// <summary>
/// Game state handler.
/// </summary>
public class GameStateHandler : MonoBehaviour
{
	/// <summary>
	/// Only gotoPause, gameplay, start, finish and resume have branches in UpdateState, so
	/// doingPaused, backToGamePlay and startscreen, the default, trigger no handler.
	/// </summary>
	public enum States
	{
		gotoPause,
		doingPaused,
		backToGamePlay,
		gameplay,
		start,
		finish,
		resume,
		startscreen
	}
	// -------------------------------------------
	private States lastState;
	// -------------------------------------------
	public States gameState = States.startscreen;
	AppearSprites[] spritesToAppear;
	public GameObject appearEffect;
	public ButtonTransition[] pauseMenu;
	public ButtonTransition blende;
	public GameObject  endScreen;
	public TextMesh startScreenText,
	endScreenWellDone,
	mudCounter,
	stepsCounter;
	public bool backToEditor;
	public TextMesh ingameText;
	public ButtonTransition[] ingameButtons;
	public tk2dSprite introSprite;
	public GameObject  BlendeContinueButton;
	public  string stageToLoadAfterFinish = "LevelSelect";
	public Animation Door;
	Pause[] objectsToPause;
	CamController camHandler;
	float startZoom = 10;
	float gameZoom = 2.5f;
	map tileMap;
	ButtonTransition endBlendAnimation;
	LevelDescription levelDescription;
	Goodie[] goodieInGame;
	void Start ()
	{
		Door.Play ("DoorOpen");
		// The Find calls run once here, so objects created later are neither paused nor counted as
		// goodies.
		goodieInGame = FindObjectsOfType<Goodie> ();
		objectsToPause = FindObjectsOfType<Pause> ();
		camHandler = FindObjectOfType<CamController> ();
		spritesToAppear = FindObjectsOfType<AppearSprites> ();
		tileMap = FindObjectOfType<map> ();
		endBlendAnimation = endScreen.GetComponent<ButtonTransition> ();
		UpdateState ();
		LevelDescription[] levelDescriptions = StageList.getLevelDescriptions ();
		// The description is picked by the loaded scene's build index, so getLevelDescriptions
		// must hold one entry per build scene in build order.
		levelDescription = levelDescriptions [Application.loadedLevel];
		string text = StageList.GetLevelDes (StageList.activeSectorKey, Application.loadedLevelName);
		string sprite = StageList.GetLevelIntroSprite (StaticGameVar.GetCurrentWorldIndex (), StaticGameVar.GetCurrentStage () - 2);
		// An empty sprite name becomes "none", which also moves the start text to a local y of 1.5
		// below.
		if(sprite == "")
			sprite = "none";
		introSprite.SetSprite (sprite);
		startScreenText.GetComponent<SetMeshText> ().SetText (text, true);
		if(sprite == "none"){
			startScreenText.transform.localPosition = new Vector3(startScreenText.transform.localPosition.x,1.5f, startScreenText.transform.localPosition.z);
		}
	}
	
	void UpdateState ()
	{
		if (gameState == States.finish) {
			DoFinish ();
			gameState = States.finish;
		} else if (gameState == States.gameplay) {
			DoGamePlay ();
		} else if (gameState == States.gotoPause) {
			GotoPaused ();
		} else if (gameState == States.start) {
			DoStart ();
		}else if(gameState == States.resume){
			DoResume();
		}
	}
	/// <summary>
	/// Gotoes the pause.
	/// </summary>
	void GotoPaused ()
	{
		foreach (ButtonTransition button in ingameButtons) {
			button.GoOut ();
		}
		foreach (ButtonTransition button in pauseMenu) {
			button.GoIn ();
		}
		PauseGamePlayEntities (true);
	}
	/// <summary>
	/// Dos the doing pause.
	/// </summary>
	void DoDoingPause ()
	{

	}
	/// <summary>
	/// Dos the resume.
	/// </summary>
	void DoResume(){
		foreach (ButtonTransition button in pauseMenu) {
			button.GoOut ();
		}
		foreach (ButtonTransition button in ingameButtons) {
			button.GoIn ();
		}
		SetState(States.gameplay);
		UpdateState ();
	}
	/// <summary>
	/// Dos the game play.
	/// </summary>
	void DoGamePlay ()
	{
		PauseGamePlayEntities (false);
	}
	/// <summary>
	/// Dos the start.
	/// </summary>
	void DoStart ()
	{		
		PauseGamePlayEntities (true);
		camHandler.SetZoom (startZoom);
		SetIngameText (levelDescription.name);
		AudioController.Play (levelDescription.music);
		foreach (AppearSprites sprite in spritesToAppear) {
			sprite.GetComponent<Renderer>().enabled = false;
		}
		StartCoroutine (StartSequence ());
		
	}
	/// <summary>
	/// Dos the finish.
	/// </summary>
	void DoFinish ()
	{		
		Debug.Log ("finish Triggerd Old");
	}
	/// <summary>
	/// Sets the state Safe
	/// </summary>
	/// <param name="_state">_state.</param>
	public void SetState (States _state)
	{
		// A repeated request for finish while already finished returns early, so DoFinish runs
		// once per entry into finish; any other state, including the current one, is re-applied
		// and dispatched again.
		if (_state == States.finish && 
		    gameState == States.finish) {
			return;
		}
		gameState = _state;
		UpdateState ();
	}
	/// <summary>
	/// Timing example with 4 sprites: the first appears at 1.0 s and each later one 0.3 s after the
	/// previous, then 0.3 s and 0.6 s pass, so gameplay begins 1.0 + 4×0.3 + 0.6 = 2.8 s after
	/// start.
	/// </summary>
	IEnumerator StartSequence ()
	{
		endScreen.SetActive (false);
		blende.GoOut ();
		yield return new WaitForSeconds (1.0f);
		for (int i = 0; i < spritesToAppear.Length; i++) {
			spritesToAppear[i].GetComponent<Renderer>().enabled = true;
			Instantiate (appearEffect, spritesToAppear [i].transform.position, Quaternion.identity);
			yield return new WaitForSeconds (0.3f);
		}
		yield return new WaitForSeconds (0.6f);
		//appear your UI
		SetIngameText ("");
		//show effects
		camHandler.SetZoom (gameZoom);
		foreach (ButtonTransition button in ingameButtons) {
			button.GoIn ();
		}
		SetState (States.gameplay);
		UpdateState ();
	}
	/// <summary>
	/// Ho to Pause state
	/// </summary>
	public void PauseGame ()
	{
		// Writes the field directly instead of going through SetState; the dispatch to GotoPaused
		// is the same.
		gameState = States.gotoPause;
		UpdateState ();
	}

	public void Restart ()
	{		
		StartCoroutine (ReloadStage ());
	}

	IEnumerator ReloadStage ()
	{
		// The blende transition comes in first and gets 1.5 s to play before the current scene
		// reloads by build index.
		blende.GoIn ();
		yield return new WaitForSeconds (1.5f);
		Application.LoadLevel (Application.loadedLevel);
	}

	public void LoadNextStage ()
	{
		Door.Play ("DoorClose");
		// With backToEditor, the level is marked finishable and the target becomes the active
		// scene's own name, so the same scene reloads.
		if (backToEditor) {
			StaticGameVar.SetCurrentLevelCanBeFinished (true);
			stageToLoadAfterFinish = SceneManager.GetActiveScene().name;
		} 
		StartCoroutine (LoadStageWithYield ());
	}

	IEnumerator LoadStageWithYield ()
	{		
		yield return new WaitForSeconds (1f);
		Application.LoadLevel (stageToLoadAfterFinish);
	}

	public void Quit ()
	{
		Door.Play ("DoorClose");
		// Shows loading text, clears the intro sprite and hides the continue button, then after 1
		// s the scene at build index 0 loads.
		startScreenText.text = "Loading...";
		introSprite.SetSprite("none");
		BlendeContinueButton.SetActive(false);
		StartCoroutine (LoadLevelSelect ());
	}

	IEnumerator LoadLevelSelect ()
	{
		yield return new WaitForSeconds (1.0f);
		SceneManager.LoadScene(0);
	}

	public void StartGame ()
	{
		SetState (States.start);
	}

	public void SetIngameText (string textToSet)
	{
		ingameText.text = textToSet;
	}

	public void Resume ()
	{
		SetState (States.resume);
		UpdateState ();
	}

	/// <summary>
	/// Pauses the game play entities.
	/// </summary>
	/// <param name="_input">If set to <c>true</c> input.</param>
	void PauseGamePlayEntities (bool _input)
	{
		// PauseMe receives true to freeze and false to release; the start, pause, resume and
		// gameplay paths all toggle entities through here.
		foreach (Pause pauseObject in objectsToPause) {
			pauseObject.PauseMe (_input);
		}
	}

	/// <summary>
	/// Counts are floats so the division is not integer division. Example: 3 of 7 collected gives 3
	/// / 7 × 100 = 42.86, truncated to 42; zero goodies return 100.
	/// </summary>
	int PercentDone ()
	{
		float collected = 0;
		foreach (Goodie goodie in goodieInGame) {
			if (goodie.collected) {
				collected++;
			}
		}
		if (GoodieAmount () == 0){
			return 100;
		}
		return (int)((collected / GoodieAmount ()) * 100);
	}

	float GoodieAmount ()
	{
		float amount = 0;
		if (goodieInGame != null) {
			amount = goodieInGame.Length;
		}
		return amount;
	}

	int GoddieCollected ()
	{
		int collected = 0;
		foreach (Goodie goodie in goodieInGame) {
			if (goodie.collected) {
				collected++;
			}
		}
		return collected;
	}

	string GetFeedBack (int percentDone)
	{		
		// Bands: 100 gives PERFECT, 71–99 SUPER, 51–70 NOT BAD, 1–50 O.K., and 0 or below YOU DID
		// IT; for example 42 gives "O.K.".
		if (percentDone == 100){
			return "PERFECT!";
		}else if(percentDone > 70){
			return "SUPER!";
		}else if(percentDone > 50){
			return "NOT BAD!";
		}else if(percentDone > 0){
			return "O.K.";
		}
		return "YOU DID IT!";
	}
}
