using UnityEngine;

/// <summary>
/// What has to survive a scene load during one session: which stage and world are played, the
/// kind of stage the next scene starts, the online user and level, and the level editor's last
/// work. Nothing here is written to disk; progress lives in GameStats.
/// </summary>
public static class StaticGameVar
{
    // Level select node of the stage played last; the level select map puts the characters there.
    public static int currentStage;

    // Read by GameStateHandlerV02 when a stage scene starts.
    public static GameStateHandlerV02.TypesOfStage nextStageType = GameStateHandlerV02.TypesOfStage.regularStory;

    // The user of the online world's login form.
    public static user currentUser;

    // Set by UploadButton so the online world can show the stage just uploaded.
    public static string justCreatedStageId = "";
    public static bool justCreatedAStage;

    // The game server runs on this machine (http://localhost); false uses the public host.
    public static bool isLocal = true;
    // The host (and port) of the game server on this machine; the player's --server option sets it.
    public static string localHost = "localhost";

    private static WorldInfo currentWorldInfo;
    private static LevelEditorContainer lastContainer;
    private static GetDataFromServer.UserInfos currentUserInfo;
    private static bool currentLevelCanBeFinished;

    private static bool noConnection;

    #region story

    public static int GetCurrentStage()
    {
        return currentStage;
    }

    public static void SetCurrentStage(int _stage)
    {
        currentStage = _stage;
    }

    /// <summary>
    /// After finishing a stage the level select starts at the next one.
    /// </summary>
    public static void IncreaseCurrentStage()
    {
        currentStage++;
    }

    /// <summary>
    /// The level list holds the worlds in the order of StageList.SectorKeys, so the active sector
    /// is also the world's index.
    /// </summary>
    public static int GetCurrentWorldIndex()
    {
        return (int)StageList.GetActiveSector();
    }

    #endregion

    #region online world

    public static WorldInfo GetCurrentWorldInfo()
    {
        if (currentWorldInfo == null)
        {
            currentWorldInfo = new WorldInfo();
        }
        return currentWorldInfo;
    }

    public static void SetCurrentWorldInfo(WorldInfo _info)
    {
        currentWorldInfo = _info;
    }

    /// <summary>
    /// The account the server last reported; before any report it is built from the locally saved
    /// player.
    /// </summary>
    public static GetDataFromServer.UserInfos GetCurrentUserInfo()
    {
        if (currentUserInfo == null)
        {
            currentUserInfo = new GetDataFromServer.UserInfos();
            currentUserInfo.userId = GameStats.GetPlayerId();
            currentUserInfo.userName = GameStats.GetPlayerName();
            currentUserInfo.avatarId = GameStats.GetAvatarId();
            currentUserInfo.money = GameStats.GetPlayerMoney();
            currentUserInfo.levelsSolved = new System.Collections.Generic.List<string>();
            currentUserInfo.levelsCreatedInfoStream = new System.Collections.Generic.List<string>();
        }
        return currentUserInfo;
    }

    public static void SetCurrentUserInfo(GetDataFromServer.UserInfos _info)
    {
        currentUserInfo = _info;
    }

    /// <summary>
    /// An id for a name that is the same in every run (string.GetHashCode differs from run to run):
    /// the first four bytes of the name's SHA-256, so it may be negative.
    /// </summary>
    public static int StableId(string _name)
    {
        return System.BitConverter.ToInt32(System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(_name)), 0);
    }

    /// <summary>
    /// Shows a server message: logged, and put on the scene's overlay box if one is active.
    /// </summary>
    public static void ShowText(string _text)
    {
        Debug.Log("[message] " + _text);
        OkOverlayBox box = Object.FindObjectOfType<OkOverlayBox>();
        if (box != null && !string.IsNullOrEmpty(_text))
        {
            box.SetOverlayText(_text);
        }
    }

    public static void ShowNoConnection(bool _input)
    {
        if (_input != noConnection)
        {
            Debug.Log(_input ? "[message] no connection to the server" : "[message] connected to the server");
        }
        noConnection = _input;
    }

    #endregion

    #region level editor

    /// <summary>
    /// The editor's level when leaving for a test play, so the editor can rebuild it afterwards.
    /// </summary>
    public static LevelEditorContainer GetLastContainer()
    {
        return lastContainer;
    }

    public static void SetLastConainer(LevelEditorContainer _container)
    {
        lastContainer = _container;
    }

    /// <summary>
    /// An editor level may only be uploaded after it has been finished in a test play.
    /// </summary>
    public static void SetCurrentLevelCanBeFinished(bool _input)
    {
        currentLevelCanBeFinished = _input;
    }

    #endregion
}
