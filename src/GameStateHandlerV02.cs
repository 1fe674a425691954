/*
 * Runs one play session of a stage as a state machine over gameState. Start takes the stage type
 * from StaticGameVar.nextStageType, chooses the first start-screen state, the scene to return to
 * and the sector sounds, then runs that state. After that, button handlers, the Escape key and
 * TriggerFinish set gameState and call UpdateStates, which runs the one matching Do method. Some
 * of those methods start coroutines that move to a later state by themselves. Leaving, restarting
 * and moving on all go through LoadingSequ, which closes the transition door and loads the next
 * scene asynchronously.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using UnityEngine.SceneManagement;


using UnityEngine.PostProcessing;

public class GameStateHandlerV02 : MonoBehaviour
{

    /// <summary>
    /// The values gameState can hold. Pause, Resume, Restart, GamePlay and PauseExit are used by
    /// every stage type, not only story stages. UpdateStates decides what each value does.
    /// </summary>
    public enum GameStates
    {
        //storyStuff
        StoryStartScreen,
        StoryStart,
        GamePlay,
        Pause,
        PauseExit,
        StoryFinish,
        Resume,
        Restart,



        //Uploaded stuff
        UploadedStart,
        UploadedStartScreen,
        UploadedPause,
        UploadedExit,
        UploadedFinish,

        //editor stage
        EditorStartScreen,
        EditorStart,
        EditorPause,
        EditorExit,
        EditorFinish,
        EditorFinishScreen,
        EditorUploadStage,
        EditorUploadSuccessfull,
        EditorUploadFailedMoney,
        EditorUploadFailedExists,
        EditorUploadFailedConnection

    }
    /// <summary>
    /// Set in Start from StaticGameVar.nextStageType. It decides the first state, the scene loaded
    /// on exit, and which finish state TriggerFinish enters.
    /// </summary>
    public enum TypesOfStage
    {
        regularStory,
        playUploadedStage,
        playEditorStage


    }

    /// <summary>
    /// Filled once in Start, after the start-screen state has run. Used to count goodies, restore
    /// saved ones and unlock bonus stages.
    /// </summary>
    Goodie[] goodieInGame;
    /// <summary>
    /// Every Pause component found in Start. PauseGamePlayEntities switches all of them at once.
    /// </summary>
    Pause[] objectsToPause;
    /// <summary>
    /// Hidden in Start, then shown one by one in StartSequ and hidden one by one again by the
    /// finish sequences.
    /// </summary>
    AppearSprites[] spritesToAppear;

    /// <summary>
    /// Set by TriggerFinish. Only FinishSequence uses it, to set that character idle and lower it
    /// by 0.2 units.
    /// </summary>
    MainChar charWhoReachedTheButton;

    #region Attributes
    [Header("States")]

    public TypesOfStage typeOfStage;
    public GameStates gameState;
    /// <summary>
    /// The state handled by the previous UpdateStates call. Once it is EditorUploadSuccessfull, the
    /// next UpdateStates call leaves the stage whatever gameState holds. This is how the overlay's
    /// OK button exits after an upload.
    /// </summary>
    GameStates lastState;
    #endregion

    #region cached controlls
    [Header("ContorllComponents")]
    public map mapComponent;
    public CamControllerV03 gameCam;
    /// <summary>
    /// Provides the AddPoints and PostLevel coroutines. Both report their result through a delegate
    /// instead of returning it.
    /// </summary>
    public GetDataFromServer serverData;
    /// <summary>
    /// Rebuilds the level from downloaded XML for uploaded stages, or from the local container for
    /// editor stages.
    /// </summary>
    public ReconstructSavedStage reconstructor;
    public XmlSaver localSaver;
    #endregion


    #region Stage Transition Content
    [Header("UIAssets")]
    public DoorBlende doorBlendePrefab;
    /// <summary>
    /// Instantiated from doorBlendePrefab in Awake. The start-screen states open it; LoadingSequ
    /// closes it and feeds it load progress.
    /// </summary>
    DoorBlende transitionDoor;
    #endregion

    #region Ui Content
    //StartScreen

    public StartScreen contentStartScreen;

    public ButtonTransition contentEndScreen;
    public OkOverlayBox overlayBox;
    public SetMeshText l_endscreenText;
    public SetMeshText l_mudCounter;
    public SetMeshText l_stepCounter;

    public ButtonTransition contentPauseMenu;

    /// <summary>
    /// FinishSequence fills the first heartsEarned entries, which can be up to three, so this array
    /// needs at least three renderers.
    /// </summary>
    public SpriteRenderer[] l_hearts;
    public Sprite fullHeart;

    [Header("UploadEndScreen")]
    public ButtonTransition contentUploadEndscreen;
    public SetMeshText l_endscreenTextUpload;
    public SetMeshText l_mudCounterUpload;
    public SetMeshText l_stepCounterUpload;
    public SetMeshText l_headline1;
    public SetMeshText l_headline2;
    public SetMeshText l_okButton;
    #endregion

    #region Button Assets
    [Header("Buttons")]
    public tk2dUIItem b_StartGame;
    public tk2dUIItem b_FinishExit;
    public tk2dUIItem b_PauseGame;
    public tk2dUIItem b_Resume;
    public tk2dUIItem b_Restart;
    public tk2dUIItem b_PauseExit;

    public tk2dUIItem b_NextStage;
    /// <summary>
    /// Moved out on pause and on every finish, and moved in on resume and in StartSequ.
    /// </summary>
    public ButtonTransition[] ingameButtons;

    public tk2dUIItem b_FinishExitUpload;
    public tk2dUIItem b_Upload;
    public tk2dUIItem b_OverlayOk;
    #endregion

    #region Other Content
    [Header("Other Assets")]
    public GUISkin skin;
    public TextMesh ingameText;
    public ParticleSystem finishParticle;
    /// <summary>
    /// Overwritten in Awake with the main camera's profile. DoPauseEffect switches colour grading
    /// and depth of field on this profile.
    /// </summary>
    public PostProcessingProfile post;
    #endregion

    /// <summary>
    /// Edited through the GUI text field while on EditorFinishScreen. Used as the stage name and as
    /// the source of the stage id on upload.
    /// </summary>
    string uploadedLevelName = "";

    /// <summary>
    /// Replaced in Start according to the stage type. DoPauseExit loads this scene.
    /// </summary>
    string stageToLoadAfterFinish = "WorldMap_02";
    /// <summary>
    /// Start sets themeSong and atmoSound from the level's sector. The theme plays on the start
    /// screen and while paused; the atmosphere sound plays during gameplay.
    /// </summary>
    string themeSong = "";
    string atmoSound = "";
    string ingameMusic = "";


    /// <summary>
    /// Holds the upload and upload-exit buttons so that DoUploadSuccessfull can turn off their
    /// colliders together.
    /// </summary>
    List<tk2dUIItem> uploadButtons;

    /// <summary>
    /// Awake runs before Start, so the door already exists when Start's first UpdateStates opens
    /// it. The main camera must carry a PostProcessingBehaviour, or the profile lookup throws.
    /// </summary>
    void Awake()
    {
        transitionDoor = Instantiate(doorBlendePrefab);
        post = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
    }

    UnlockAchievement achievementUnlocker;
    /// <summary>
    /// The order matters. The sounds are set before UpdateStates because DoStoryStartScreen plays
    /// themeSong. The goodies, pausables and sprites are gathered after it. Buttons are wired last.
    /// </summary>
    void Start()
    {
        achievementUnlocker = FindObjectOfType<UnlockAchievement>();
        typeOfStage = StaticGameVar.nextStageType;

        if (typeOfStage == TypesOfStage.regularStory)
        {
            gameState = GameStates.StoryStartScreen;
            stageToLoadAfterFinish = "WorldMap_02";
        }
        else if (typeOfStage == TypesOfStage.playUploadedStage)
        {
            gameState = GameStates.UploadedStartScreen;
            stageToLoadAfterFinish = "OpenWorld02";
        }
        else if (typeOfStage == TypesOfStage.playEditorStage)
        {
            gameState = GameStates.EditorStartScreen;
            stageToLoadAfterFinish = "Editor02";
        }
        // The sector is looked up from the active scene's name.
        StageList.SectorKeys thisKey = StageList.GetSectorOfLevel(SceneManager.GetActiveScene().name);

		atmoSound = StageList.GetSectorAtmo(thisKey);
		themeSong = StageList.GetSectorThemeSong(thisKey);
		// This one scene replaces the sector's sounds with its own pair.
		if (SceneManager.GetActiveScene().name == "Space_Ende") {
			atmoSound = "soundtrack_credits";
			themeSong = "ambient_walk";
		}

        // The start screen of an editor or uploaded stage builds its level, so what the level holds
        // is collected after it.
        UpdateStates();

        objectsToPause = FindObjectsOfType<Pause>();
        goodieInGame = FindObjectsOfType<Goodie>();

        // Each goodie is initialised before SetupGoddies marks the saved ones as collected.
        foreach (var item in goodieInGame)
        {
            item.Init();
        }
        // The inspector value is replaced with whatever CamControllerV03 is found in the scene.
        gameCam = FindObjectOfType<CamControllerV03>();
        spritesToAppear = FindObjectsOfType<AppearSprites>();

        // Hidden here so that StartSequ can reveal them one after another.
        foreach (var item in spritesToAppear)
        {
            item.Show(false);
        }
        SetupButtons();
        SetupGoddies();

    }
    /// <summary>
    /// Loads the save data and finds the entry whose name equals the active scene. Every goodie
    /// whose savePos matches one of that entry's collected positions is marked collected. If no
    /// entry exists, no goodie changes.
    /// </summary>
    void SetupGoddies()
    {
        StageInfo[] stageInfos = SaveLoadManager.Load().stageInfos;
        foreach (var item in stageInfos)
        {
            if (item.name == SceneManager.GetActiveScene().name)
            {
                foreach (var savedPos in item.collectedItems)
                {
                    foreach (var goodie in goodieInGame)
                    {
                        if (goodie.savePos == savedPos)
                        {
                            goodie.SetCollected();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The start button reacts on click and the others on release. OnDestroy removes exactly these
    /// handlers.
    /// </summary>
    void SetupButtons()
    {
        b_StartGame.OnClick += StartButtonPressed;
        b_FinishExit.OnUp += FinishExitPressed;
        b_PauseGame.OnUp += PauseGamePressed;
        b_Restart.OnUp += RestartPausePressed;
        b_Resume.OnUp += ResumePausePressed;
        b_PauseExit.OnUp += ExitPausePressed;
        b_FinishExitUpload.OnUp += FinishExitPressed;
        b_Upload.OnUp += UploadedPressed;
        b_OverlayOk.OnUp += OverlayOkPressed;
		b_NextStage.OnUp += ContinueToNextPressed;
		// In a bonus level there is no next stage, so its button is hidden and the exit button is
		// moved to x = 0, keeping its y and z.
		if (StageList.IsBonus(SceneManager.GetActiveScene().name))
		{
			b_NextStage.gameObject.SetActive(false);
			b_FinishExit.transform.localPosition = new Vector3(0,b_FinishExit.transform.localPosition.y, b_FinishExit.transform.localPosition.z);
		}


        // These two buttons lose their colliders together when the upload-success overlay opens.
        uploadButtons = new List<tk2dUIItem>();
        uploadButtons.Add(b_Upload);
        uploadButtons.Add(b_FinishExitUpload);

    }
    /// <summary>
    /// Removes each handler added in SetupButtons, so the buttons no longer call into this object
    /// after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        b_StartGame.OnClick -= StartButtonPressed;
        b_FinishExit.OnUp -= FinishExitPressed;
        b_PauseGame.OnUp -= PauseGamePressed;
        b_Restart.OnUp -= RestartPausePressed;
        b_Resume.OnUp -= ResumePausePressed;
        b_PauseExit.OnUp -= ExitPausePressed;
        b_FinishExitUpload.OnUp -= FinishExitPressed;
        b_Upload.OnUp -= UploadedPressed;
        b_OverlayOk.OnUp -= OverlayOkPressed;
        b_NextStage.OnUp -= ContinueToNextPressed;
    }

    /// <summary>
    /// Moves to the finish state that fits the stage type. The state check stops a second call from
    /// restarting the finish sequence. The character is still replaced on every call, so a second
    /// character reaching the button becomes the one FinishSequence moves.
    /// </summary>
    public void TriggerFinish(MainChar _mainChar)
    {
        charWhoReachedTheButton = _mainChar;
        if (typeOfStage == TypesOfStage.regularStory)
        {
            if (gameState != GameStates.StoryFinish)
            {
                gameState = GameStates.StoryFinish;
                UpdateStates();
            }
        }

        else if (typeOfStage == TypesOfStage.playUploadedStage)
        {
            if (gameState != GameStates.UploadedFinish)
            {
                gameState = GameStates.UploadedFinish;
                UpdateStates();
            }
        }
        else if (typeOfStage == TypesOfStage.playEditorStage)
        {
            if (gameState != GameStates.EditorFinish)
            {
                gameState = GameStates.EditorFinish;
                UpdateStates();
            }
        }
    }
    #region OnClick Events
    /// <summary>
    /// Sets StoryStart whatever the stage type is. UpdateStates treats StoryStart as "hide the
    /// start screen and begin play". Escape on the story start screen also ends up here.
    /// </summary>
    void StartButtonPressed()
    {
        gameState = GameStates.StoryStart;
        UpdateStates();
    }
    /// <summary>
    /// Chooses the exit state for the stage type. UpdateStates sends all three exit states to
    /// DoPauseExit, which loads the scene Start chose.
    /// </summary>
    void FinishExitPressed()
    {
        if (typeOfStage == TypesOfStage.regularStory)
        {
            gameState = GameStates.PauseExit;
        }
        else if (typeOfStage == TypesOfStage.playUploadedStage)
        {
            gameState = GameStates.UploadedExit;
        }
        else if (typeOfStage == TypesOfStage.playEditorStage)
        {
            gameState = GameStates.EditorExit;
        }
        UpdateStates();
    }

    /// <summary>
    /// For stage types other than uploaded, gameState stays as it is, and UpdateStates runs the
    /// current state's action again.
    /// </summary>
    void FinishExitUploadPressed()
    {
        if (typeOfStage == TypesOfStage.playUploadedStage)
        {
            gameState = GameStates.UploadedExit;
        }
        UpdateStates();
    }

	/// <summary>
	/// The first existing scene wins: the current level's end cutscene, then the next level's start
	/// cutscene, then the next level itself. A null name means there is no such cutscene. For
	/// example, with no end cutscene but a start cutscene for the next level, that cutscene is
	/// loaded.
	/// </summary>
	void ContinueToNextPressed()
	{
		string endCutscene = StageList.GetEndCutscene(SceneManager.GetActiveScene().name);
		string nextLevelName = StageList.GetNextLevelName(SceneManager.GetActiveScene().name);
		string nextLevelStartCutscene = StageList.GetStartCutscene(nextLevelName);

		if (endCutscene != null) {
			StartCoroutine (LoadingSequ (endCutscene));
		} else if (nextLevelStartCutscene != null) {
			StartCoroutine (LoadingSequ (nextLevelStartCutscene));
		} else {
			StartCoroutine (LoadingSequ (nextLevelName));
		}
	}

    #region PauseButtons
    /// <summary>
    /// DoPause, reached through UpdateStates, turns the post effects back on. So the effects end up
    /// enabled while paused.
    /// </summary>
    void PauseGamePressed()
    {
        gameState = GameStates.Pause;
        DoPauseEffect(false);
        UpdateStates();
    }

    /// <summary>
    /// DoResume sets GamePlay and calls UpdateStates again, and DoGamePlay turns the effects off.
    /// So play resumes without them.
    /// </summary>
    void ResumePausePressed()
    {
        gameState = GameStates.Resume;
        DoPauseEffect(true);
        UpdateStates();
    }
    /// <summary>
    /// true enables colour grading and depth of field, which the start screen, the pause menu and
    /// the end screen use. false disables both during play.
    /// </summary>
    void DoPauseEffect(bool input)
    {
        post.colorGrading.enabled = input;
        post.depthOfField.enabled = input;
    }
    /// <summary>
    /// Reloads the active scene through the normal loading sequence.
    /// </summary>
    void RestartPausePressed()
    {
        gameState = GameStates.Restart;
        UpdateStates();
    }

    void ExitPausePressed()
    {
        gameState = GameStates.PauseExit;
        UpdateStates();
    }
    #endregion
    #region Uploadbuttons

    /// <summary>
    /// The upload button is active only on the editor end screen. FinishSequenceEditor turns it on
    /// and FinishSequenceUploaded turns it off.
    /// </summary>
    void UploadedPressed()
    {
        Debug.Log("UploadPressed");
        gameState = GameStates.EditorUploadStage;
        UpdateStates();
    }
    #endregion

    /// <summary>
    /// Its collider is disabled first so a second press does nothing. After a successful upload,
    /// lastState makes this UpdateStates call leave the stage.
    /// </summary>
    void OverlayOkPressed()
    {
        b_OverlayOk.GetComponent<Collider>().enabled = false;
        UpdateStates();
    }
    #endregion



    /// <summary>
    /// Runs at most one action per call; the first matching branch wins. Story start screen, story
    /// finish and the uploaded states also check typeOfStage, while the editor and shared states do
    /// not. States with no branch, such as EditorFinishScreen, which OnGUI handles instead, only
    /// update lastState.
    /// </summary>
    void UpdateStates()
    {
		if (lastState == GameStates.EditorUploadSuccessfull) {
			DoPauseExit ();
		} else {
			
			#region story stuff
			if (gameState == GameStates.StoryStartScreen && typeOfStage == TypesOfStage.regularStory)
			{
				DoStoryStartScreen();
			}
			else if (gameState == GameStates.StoryStart || gameState == GameStates.UploadedStart )
			{
				DoStart_HideStartscreen();
			}
			else if (gameState == GameStates.StoryFinish && typeOfStage == TypesOfStage.regularStory)
			{
				DoStoryFinish();
			}
			#endregion

			#region downloaded stage stuff
			else if (gameState == GameStates.UploadedStartScreen && typeOfStage == TypesOfStage.playUploadedStage)
			{
				DoUploadedStartScreen();
			}
			else if (gameState == GameStates.UploadedFinish && typeOfStage == TypesOfStage.playUploadedStage)
			{
				DoUploadedFinish();
			}
			#endregion

			#region editor stuff
			else if (gameState == GameStates.EditorFinish)
			{
				DoEditorFinish();
			}
			else if (gameState == GameStates.EditorStartScreen)
			{
				DoEditorStartScreen();
			}
			else if (gameState == GameStates.EditorUploadStage)
			{
				DoEditorUploadStage();
			}
			else if (gameState == GameStates.EditorUploadSuccessfull)
			{
				DoUploadSuccessfull();
			}
			#endregion
			else if (gameState == GameStates.Pause)
			{
				DoPause();
			}
			else if (gameState == GameStates.PauseExit || gameState == GameStates.UploadedExit || gameState == GameStates.EditorExit)
			{
				DoPauseExit();
			}
			else if (gameState == GameStates.Resume)
			{
				DoResume();
			}
			else if (gameState == GameStates.Restart)
			{
				DoRestart();
			}
			else if (gameState == GameStates.GamePlay)
			{
				DoGamePlay();
			}
		}
        // Recorded after the action. Because DoResume calls back into this method, the inner call
        // stores GamePlay first and the outer call stores it again.
        lastState = gameState;
    }

    #region StoryState behavior
    /// <summary>
    /// The description shown is the localized text keyed by the scene name.
    /// </summary>
    void DoStoryStartScreen()
    {
        DoPauseEffect(true);
        transitionDoor.Open();

        string des = StageList.GetLevelDes(StageList.activeSectorKey, SceneManager.GetActiveScene().name);

        des = Localization.Get(SceneManager.GetActiveScene().name);


        contentStartScreen.SetText(des);

        string sceneName = SceneManager.GetActiveScene().name;
        string sectorNameLok = StageList.GetSectorNameLokKey(StageList.activeSectorKey);

        string sectorHeadline = Localization.Get(StageList.activeSectorKey.ToString() + "Headline");


        // The headline is the localized sector headline, a dash, and the level's index plus one.
        // For example, index 4 gives a headline ending in "-5".
        int thisLevel = StageList.GetIndexOfLevel(StageList.activeSectorKey, sceneName);
        thisLevel += 1;


        string headline2Add = string.Concat(sectorHeadline, "-", thisLevel);

        contentStartScreen.SetHeadlineText(headline2Add);


        AudioController.Play(themeSong);

    }
    /// <summary>
    /// Switches from the theme to the atmosphere sound, drops the post effects and starts the
    /// reveal. Both StoryStart and UploadedStart come here.
    /// </summary>
    void DoStart_HideStartscreen()
    {
		AudioController.Stop (themeSong);
		AudioController.Play (atmoSound,Vector3.zero,null);
        DoPauseEffect(false);
        StartCoroutine(StartSequ());
    }
    /// <summary>
    /// Unpauses the map, the camera, the buttons and the entities before the sprites appear, so
    /// play is already running during the reveal. gameState becomes GamePlay only after the last
    /// sprite, and without UpdateStates, so Escape cannot pause until then. For example, 6 sprites
    /// at 0.5 s each take 3 s.
    /// </summary>
    IEnumerator StartSequ()
    {
        contentStartScreen.gameObject.SetActive(false);
        mapComponent.TriggerAwake();
        mapComponent.PauseMe(false);
        gameCam.SetPaused(false);
        IngameButtonsShow( true);

        PauseGamePlayEntities(false);

        for (int i = 0; i < spritesToAppear.Length; i++)
        {
            spritesToAppear[i].Appear();
            yield return new WaitForSeconds(0.5f);
        }
        gameState = GameStates.GamePlay;

    }
    void DoPause()
    {
        foreach (var item in ingameButtons)
        {
            item.GoOut();
        }
        DoPauseEffect(true);
        contentPauseMenu.GoIn();
        PauseGamePlayEntities(true);
		AudioController.Stop (atmoSound);
		AudioController.Play (themeSong);
    }
    /// <summary>
    /// Sets GamePlay and calls UpdateStates so that DoGamePlay runs next.
    /// </summary>
    void DoResume()
    {
        contentPauseMenu.GoOut();
        foreach (var item in ingameButtons)
        {
            item.GoIn();
        }
        gameState = GameStates.GamePlay;
		AudioController.Stop (themeSong);
		AudioController.Play (atmoSound, Vector3.zero, null);
        UpdateStates();
    }
    void DoRestart()
    {
        StartCoroutine(LoadingSequ(SceneManager.GetActiveScene().name));
    }
    /// <summary>
    /// Reached through DoResume; it removes the pause look and unpauses the entities.
    /// </summary>
    void DoGamePlay()
    {
        DoPauseEffect(false);
        PauseGamePlayEntities(false);
    }

    /// <summary>
    /// The target scene depends on the stage type: WorldMap_02 for story, OpenWorld02 for uploaded,
    /// Editor02 for editor.
    /// </summary>
    void DoPauseExit()
    {
        StartCoroutine(LoadingSequ(stageToLoadAfterFinish));
    }

    void DoStoryFinish()
    {
		gameCam.SetPaused (true);
        StartCoroutine(FinishSequence());
    }
    #endregion

    #region uploaded stage behavior

    /// <summary>
    /// This runs inside Start's first UpdateStates, so the rebuilt level exists before Start
    /// gathers goodies and sprites.
    /// </summary>
    void DoUploadedStartScreen()
    {
        transitionDoor.Open();
        contentStartScreen.SetText("LevelStart");
        reconstructor.ReconstructDownloadedXml();
    }
    /// <summary>
    /// Sends the stage id, the player id and the step count. A null reply only logs, so no end
    /// screen appears in that case.
    /// </summary>
    void DoUploadedFinish()
    {
		gameCam.SetPaused (true);
        string stageId = StaticGameVar.GetCurrentWorldInfo().uniqueID;
        string playerId = GameStats.GetPlayerId();
        int steps = mapComponent.GetSteps();
        // The continuation is called with the server's text, or with the error text on failure;
        // either is shown on the end screen.
        StartCoroutine(serverData.AddPoints(delegate (string callBack)
        {
            if (callBack != null)
            {
                Debug.Log(callBack);
                StartCoroutine(FinishSequenceUploaded(callBack));
            }
            else
            {
                Debug.Log("Failed to Login");
            }
        }, stageId, playerId, steps));



    }
    void DoUploadedExit()
    {

    }
    #endregion

    #region Editor stage stuff

    /// <summary>
    /// Like the uploaded start screen, but the level is rebuilt from the local container.
    /// </summary>
    void DoEditorStartScreen()
    {
        transitionDoor.Open();
        contentStartScreen.SetText("LevelStart");
        reconstructor.ReconstructLocalContainer();
    }
    /// <summary>
    /// Pauses the camera, then collects the name, the ids, the steps, the summed entity price and
    /// the locally saved level, and posts them. The delegate runs later, when the server coroutine
    /// reports back.
    /// </summary>
    void DoEditorUploadStage()
    {
        gameCam.SetPaused(true);

        // The stage id comes from the typed level name's stable id plus a trailing space.
        string stageId = StaticGameVar.StableId(uploadedLevelName) + " ";
        string playerId = GameStats.GetPlayerId();
        string creatorName = GameStats.GetPlayerName();
        int steps = mapComponent.GetSteps();
        int priceOfStage = CallculateCostOfStage();

        string jsonStage = localSaver.GetLocalySavedLevel();
        Debug.Log(jsonStage+ priceOfStage+ creatorName);
        Debug.Log(jsonStage);

         StartCoroutine(serverData.PostLevel(delegate (GetDataFromServer.FeedbackEnum callBack)
         {
             Debug.Log(callBack);
             // On success, EditorUploadSuccessfull shows the overlay. The next UpdateStates call,
             // from the overlay's OK button, then leaves the stage.
             if (callBack == GetDataFromServer.FeedbackEnum.successfull)
             {
                 gameState = GameStates.EditorUploadSuccessfull;
                  UpdateStates();
             }
            else if (callBack == GetDataFromServer.FeedbackEnum.noConnection)
            {
                gameState = GameStates.EditorUploadFailedConnection;
                  UpdateStates();
             }
         }, stageId, uploadedLevelName, steps, jsonStage, creatorName, priceOfStage, steps));
    }
    void DoEditorFinish()
    {
		gameCam.SetPaused (true);
		gameCam.SetPaused (true);
        StartCoroutine(FinishSequenceEditor());
    }
    /// <summary>
    /// The upload and exit buttons stop taking input while the overlay is shown, which leaves the
    /// overlay's OK button to continue.
    /// </summary>
    void DoUploadSuccessfull()
    {
         overlayBox.SetOverlayText("Gratulation! Upload Successfull! Eryone can play your stage now.");
        ActivateButtonLayer(uploadButtons, false);
        overlayBox.gameObject.SetActive(true);
    }
    #endregion

    #region Sequ
    /// <summary>
    /// Saves the progress first, then plays the finish animation and shows the hearts.
    /// </summary>
    IEnumerator FinishSequence()
    {

		gameCam.TriggerOverview ();
        Debug.Log(StageList.activeSectorKey + " is current sector");
        #region set progress

        // Only on the sector's last level, and only when neither this sector nor the next is a
        // bonus sector, is the next sector marked cleared and made active. The later GetNextLevel
        // call then receives that new active sector.
        string lastLevelOfSector = StageList.GetLastLevelOfSector(StageList.activeSectorKey);

        if (lastLevelOfSector == SceneManager.GetActiveScene().name)
        {
            StageList.SectorKeys nextsector = StageList.GetNextSector(StageList.activeSectorKey);

            Debug.Log(nextsector+" will be next sector" + StageList.IsBonusSector(nextsector));
            bool thisSectorBonus = StageList.IsBonusSector(StageList.activeSectorKey);
            bool nextSectorIsBonus = StageList.IsBonusSector(nextsector);
            if (!thisSectorBonus && !nextSectorIsBonus)
            {
                GameStats.SetSectorCleared(nextsector);
                StageList.SetActiveSector(nextsector);
            }
        }
        // Every collected bonus unlock item in the level unlocks its stage.
        CheckForUnlockedWorld();

        GameStats.SetIsCleared(SceneManager.GetActiveScene().name);

        //Check for level Unlocks
        GameStats.SetUnlocked(StageList.GetNextLevel(StageList.activeSectorKey, SceneManager.GetActiveScene().name));
        StaticGameVar.IncreaseCurrentStage();
        #endregion

        #region calculate info for endscreen
        // The value is the share of counted goodies collected, from 0 to 100. With 4 goodies, 3
        // collected gives 75, which earns 2 hearts. A level with no goodies keeps 100 and earns 3
        // hearts.
        float percentageOfCollectedGoodies = 100;
        int heartsEarned = 0;
        if (GoodieAmount() != 0)
        {
            // Multiplied before dividing, so all of 9 (or 15, 27...) gives exactly 100. The
            // collected list leaves out bonus unlock items, but GoodieAmount counts every goodie.
            percentageOfCollectedGoodies = GoddieCollected().Length * 100 / GoodieAmount();
        }
        if (percentageOfCollectedGoodies == 100)
        {
            heartsEarned = 3;
        }
        else if (percentageOfCollectedGoodies >= 50)
        {
            heartsEarned = 2;
        }
        else if (percentageOfCollectedGoodies > 0)
        {
            heartsEarned = 1;
        }
        #endregion

        #region other ones are killed

        // Counts the dead LazyOne objects and keeps the larger of that count and the saved one.
        // For example, 1 dead now with 3 saved keeps 3.
        LazyOne[] lazyOnes = FindObjectsOfType<LazyOne>();

        int numberOfCorpes = 0;

        foreach (var item in lazyOnes)
        {
            if (item.state == LazyOne.States.dead)
            {
                numberOfCorpes++;
            }
        }
        StageInfo[] stageInfos = SaveLoadManager.Load().stageInfos;
        foreach (var item in stageInfos)
        {
            if (item.name == SceneManager.GetActiveScene().name)
            {
                if (item.otherOnesKilled > numberOfCorpes)
                {
                    numberOfCorpes = item.otherOnesKilled;
                }
                break;
            }
        }
        #endregion
        #region UndoUsed

        // Stays true only if undo was used this run and the saved entry also records undo. For
        // example, true now with a saved false gives false. With no saved entry, this run's value
        // stands.
        bool undoWasUsed = FindObjectOfType<SaveManager>().GetUndoUsed();

        foreach (var item in stageInfos)
        {
            if (item.name == SceneManager.GetActiveScene().name)
            {
                if (item.undoUsed)
                {
                    break;
                }
                else
                {
                    undoWasUsed = false;
                    break;
                }
            }
        }
        #endregion


        // The record is written before the first wait, so progress is saved before any of the
        // animation plays.
        StageInfo info = new StageInfo();

        info.name = SceneManager.GetActiveScene().name;
        info.collectedItems = GoddieCollected();
        info.heartsEarned = heartsEarned;
        info.otherOnesKilled = numberOfCorpes;

        info.undoUsed = undoWasUsed;

        info.state = 2;
        info.draws = mapComponent.GetSteps();
        // Whole seconds since the level loaded. A fraction of a second is dropped by the cast.
        info.time = (int)Time.timeSinceLevelLoad;
        
        GameStats.RefreshData();
        GameStats.AddHateTalk(mapComponent.GetHateTalk());
        GameStats.AddLoveTalk(mapComponent.GetLoveTalk());
        SaveLoadManager.AddToStageToSaveData(info);

        achievementUnlocker.tryToUnlockAchievments();

        // After 0.9 s the entities are paused, and the character who triggered the finish is set
        // idle and lowered 0.2 units.
        yield return new WaitForSeconds(0.9f);

        PauseGamePlayEntities(true);
		charWhoReachedTheButton.SetState (MainChar.States.idle);
        charWhoReachedTheButton.transform.position -= new Vector3(0, 0.2f, 0);
        AudioController.Play ("buttonpress");
		gameCam.SetFinished ();
        #region setEndTexts
        // The end text stays blank until the hearts have been shown.
        l_stepCounter.SetText(mapComponent.GetSteps() + "", true);
        l_mudCounter.SetText(GoddieCollected().Length + " / " + GoodieAmount(), true);
        l_endscreenText.SetText("", true);
        #endregion
        AudioController.Play("Finish_Particle");
        finishParticle.Play();
        foreach (var item in ingameButtons)
        {
            item.GoOut();
        }
        yield return new WaitForSeconds(0.7f);

        // Sprites leave 0.1 s apart, and the end screen comes in 1 s after the last one.
        for (int i = 0; i < spritesToAppear.Length; i++)
        {
            spritesToAppear[i].DissAppear();
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1f);
        contentEndScreen.GoIn();
        DoPauseEffect(true);
        yield return new WaitForSeconds(1.5f);

        Debug.Log(StageList.GetLastLevelOfSector(StageList.activeSectorKey)+ " " + StageList.activeSectorKey);

        // Fills one heart every 0.5 s. With 2 hearts, l_hearts[0] and l_hearts[1] change and take
        // about 1 s.
        for (int i = 0; i < heartsEarned; i++)
        {
            l_hearts[i].sprite = fullHeart;
            iTween.PunchScale(l_hearts[i].gameObject, new Vector3(1, 1, 1), 0.5f);
            AudioController.Play("kiss");
            yield return new WaitForSeconds(0.5f);
        }
        // The text key depends on the heart count. The count is always 0 to 3, so one of the four
        // keys always replaces the default.
        string endText = "DONE";
        if (heartsEarned == 0)
        {
           endText = Localization.Get("Heart0");

        }
        else if (heartsEarned == 1)
        {
            endText = Localization.Get("Heart1");

        }
        else if (heartsEarned == 2)
        {
            endText = Localization.Get("Heart2");

        }
        else if (heartsEarned == 3)
        {
            endText = Localization.Get("Heart3");

        }
        l_endscreenText.SetText(endText, true);
		AudioController.Play ("perfect");
        iTween.PunchScale(l_endscreenText.gameObject, new Vector3(1, 1, 1),1f);

    }

    /// <summary>
    /// Shows the steps, the collected goodies and the server's text, hides the upload button, then
    /// removes the sprites 0.5 s apart and brings in the upload end screen. gameState does not
    /// change here.
    /// </summary>
    IEnumerator FinishSequenceUploaded(string _finishText)
    {
		gameCam.TriggerOverview ();
        mapComponent.PauseMe(true);
        l_stepCounterUpload.SetText(mapComponent.GetSteps() + "", true);
        l_mudCounterUpload.SetText(GoddieCollected().Length + " / " + GoodieAmount(), true);
        l_okButton.SetText("OK", true);
        b_Upload.gameObject.SetActive(false);


        foreach (var item in ingameButtons)
        {
            item.GoOut();
        }
        l_endscreenTextUpload.SetText(_finishText, true);

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < spritesToAppear.Length; i++)
        {
            spritesToAppear[i].DissAppear();
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.5f);
        contentUploadEndscreen.GoIn();
        yield return new WaitForSeconds(1.5f);

    }
    /// <summary>
    /// On this screen, the counter that usually shows goodies shows the summed stage price, and the
    /// upload button is enabled. After the screen has been shown for 1.5 s, EditorFinishScreen lets
    /// OnGUI draw the name field.
    /// </summary>
    IEnumerator FinishSequenceEditor()
    {
		gameCam.TriggerOverview ();
        mapComponent.PauseMe(true);
        l_stepCounterUpload.SetText(mapComponent.GetSteps() + "", true);
        l_mudCounterUpload.SetText(CallculateCostOfStage() + "  ", true);
        l_okButton.SetText("CHANCEL", true);
        string setEndScreenText = "You did it" ;
        b_Upload.gameObject.SetActive(true);


        foreach (var item in ingameButtons)
        {
            item.GoOut();
        }
        l_endscreenTextUpload.SetText(setEndScreenText, true);

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < spritesToAppear.Length; i++)
        {
            spritesToAppear[i].DissAppear();
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.5f);
        contentUploadEndscreen.GoIn();
        yield return new WaitForSeconds(1.5f);
        gameState = GameStates.EditorFinishScreen;
        UpdateStates();
    }

    IEnumerator FinishAndExit()
    {
        transitionDoor.Close();
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(stageToLoadAfterFinish);
    }

    IEnumerator FinishAndExitOpenWorld()
    {
        transitionDoor.Close();
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("OpenWorld02");
    }

    #endregion

    /// <summary>
    /// Closes the door, resets the bar and stops all audio. It waits 0.5 s and one frame, then
    /// loads with activation held back. Unity's progress stops at 0.9 until activation is allowed,
    /// so dividing by 0.9 maps it to 0–1; a progress of 0.45 shows as 0.5. Once progress reads 0.9,
    /// activation is allowed and the scene switches.
    /// </summary>
    IEnumerator LoadingSequ(string _sceneToLoad)
    {

        transitionDoor.Close();

        transitionDoor.SetLoading(0f);
        AudioController.StopAll();
        yield return new WaitForSeconds(0.5f);
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            float progress = Mathf.Clamp01(ao.progress / .9f);
            transitionDoor.SetLoading(progress);


            if (ao.progress == 0.9f)
            {

                ao.allowSceneActivation = true;

            }


            yield return null;
        }
    }

    #region Misc

    /// <summary>
    /// true pauses and false resumes every Pause component gathered in Start.
    /// </summary>
    void PauseGamePlayEntities(bool _input)
    {

        foreach (var item in objectsToPause)
        {
            item.PauseMe(_input);
        }
    }

    void IngameButtonsShow(bool _input)
    {
        if (_input)
        {
            foreach (var item in ingameButtons)
            {
                item.GoIn();
            }
        }
        else
        {
            foreach (var item in ingameButtons)
            {
                item.GoOut();
            }
        }
    }

    /// <summary>
    /// Returns a float, so the heart percentage is computed with floating division. It returns 0
    /// when the goodies have not been gathered.
    /// </summary>
    float GoodieAmount()
    {
        float goodieAmount = 0;
        if (goodieInGame != null)
        {
            goodieAmount = goodieInGame.Length;
        }
        return goodieAmount;
    }
    /// <summary>
    /// Builds a new array on every call with the savePos of each collected goodie that is not a
    /// bonus unlock item. The result is saved as collectedItems and counted on the end screens.
    /// </summary>
    SaveableVector3[] GoddieCollected()
    {
        List<SaveableVector3> list = new List<SaveableVector3>();
        foreach (var item in goodieInGame)
        {
            if (item.collected)
            {
                if (!item.isBonusUnlockItem)
                {
                    list.Add(item.savePos);
                }
            }
        }

        return list.ToArray();
    }
    void CheckForUnlockedWorld()
    {
        foreach (var item in goodieInGame)
        {
            if (item.isBonusUnlockItem && item.collected)
            {
                Debug.Log("bonusunlocked" + item.bonusStageToUnlock);
                GameStats.SetUnlocked(item.bonusStageToUnlock);
            }
        }
    }

    /// <summary>
    /// Sums price over every GameEntity in the scene at call time. For example, entities priced 10,
    /// 20 and 5 give 35.
    /// </summary>
    int CallculateCostOfStage()
    {

        GameEntity[] allgameEntity = FindObjectsOfType<GameEntity>();
        int callculatedCost = 0;
        foreach (var item in allgameEntity)
        {
            callculatedCost += item.price;
        }

        return callculatedCost;
    }
    /// <summary>
    /// Escape pauses during GamePlay, resumes from Pause and starts from the story start screen. In
    /// any other state, including the StoryStart reveal, it only logs.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Pause" + gameState);
            if (gameState == GameStates.GamePlay)
            {
                PauseGamePressed();
            }
            else if (gameState == GameStates.Pause)
            {
                ResumePausePressed();
            }
            else if (gameState == GameStates.StoryStartScreen)
            {
                StartButtonPressed();
            }
        }
    }

    /// <summary>
    /// The font size uses integer division: a screen 1080 high gives 54. The name field is drawn
    /// only while on EditorFinishScreen.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skin;
        GUI.skin.textField.fontSize = Screen.height / 20;
        if (gameState == GameStates.EditorFinishScreen)
        {
            DoLoginTextField();
        }
    }

    /// <summary>
    /// The size and position are derived from the screen height. For a 1920×1080 screen, 1080 / 14
    /// gives 77, so the field is 77 high and about 560 wide, with y at about 780 and x at 960 − 493
    /// ≈ 467. The field's returned text is stored back on every GUI pass.
    /// </summary>
    void DoLoginTextField()
    {
        float myResolutionFactor = Screen.height / 14;
        float boxWidth = myResolutionFactor * 7.27f;
        float boxY = Screen.height / 1.384f;
        float boxX = Screen.width / 2 - Screen.height / 2.19f;
        uploadedLevelName = GUI.TextField(new Rect(boxX, boxY, boxWidth, myResolutionFactor), uploadedLevelName);
    }


    /// <summary>
    /// Each item must carry a Collider, which is switched on or off.
    /// </summary>
    void ActivateButtonLayer(List<tk2dUIItem> buttonLayer, bool _active)
    {
        foreach (var item in buttonLayer)
        {
            item.GetComponent<Collider>().enabled = _active;
        }
    }
    #endregion
}
