using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// The online world's level browser: loads the uploaded levels from the server, places one
/// WorldMapSelector per level, shows a level's info screen when its selector is clicked and
/// starts the chosen level. OpenWorldMaster waits until worldState leaves none before it fills in
/// the user's stats, which marks the placed selectors solved or created.
/// </summary>
public class OpenWorldManagement : MonoBehaviour
{
    public enum WorldState { none, loaded, noConnection, infoScreen, loadingStage }
    public WorldState worldState = WorldState.none;

    public GetDataFromServer server;

    [Header("Selectors")]
    public WorldMapSelector selectorPrefab;
    public Transform selectorParent;
    public int columns = 5;
    public Vector2 spacing = new Vector2(2.5f, 2.5f);

    [Header("Info Screen")]
    public WorldMapInfoScreen infoScreen;
    public tk2dUIItem b_Play;
    public tk2dUIItem b_CloseInfo;

    // The scene that builds a stage from its XML; GameStateHandlerV02 there reads nextStageType.
    public string playScene = "EditorPlay";

    // display.php answers one record per level, all fields split by ';': the marker "level", then
    // uniqueID, name, score, level XML, creatorId, price, points, creatorName, then the highscore
    // as steps;name pairs up to the next marker. "nothing" stands for no connection.
    private const string levelMarker = "level";
    private const int fixedFields = 8;

    private List<WorldMapSelector> selectors = new List<WorldMapSelector>();
    private WorldInfo selectedWorld;

    void Start()
    {
        infoScreen.ShowScreen(false);
        b_Play.OnClick += PlayPressed;
        b_CloseInfo.OnClick += CloseInfoPressed;
    }

    void OnDestroy()
    {
        b_Play.OnClick -= PlayPressed;
        b_CloseInfo.OnClick -= CloseInfoPressed;
    }

    public void TriggerMe()
    {
        if (server == null)
        {
            server = FindObjectOfType<GetDataFromServer>();
        }
        StartCoroutine(server.GetLevels(LevelsLoaded));
    }

    void LevelsLoaded(string[] _levelInfos)
    {
        if (_levelInfos.Length == 1 && _levelInfos[0] == "nothing")
        {
            worldState = WorldState.noConnection;
            return;
        }

        foreach (WorldInfo info in ReadLevels(_levelInfos))
        {
            PlaceSelector(info);
        }
        Debug.Log(selectors.Count + " online levels loaded");
        worldState = WorldState.loaded;

        // Coming back from an upload, the new stage is shown right away.
        if (StaticGameVar.justCreatedAStage)
        {
            StaticGameVar.justCreatedAStage = false;
            foreach (WorldMapSelector selector in selectors)
            {
                if (selector.GetWorldInfo().uniqueID == StaticGameVar.justCreatedStageId)
                {
                    SelectWorld(selector);
                }
            }
        }
    }

    List<WorldInfo> ReadLevels(string[] _fields)
    {
        List<WorldInfo> worlds = new List<WorldInfo>();
        int i = 0;
        while (i < _fields.Length)
        {
            if (_fields[i].Trim() != levelMarker || i + fixedFields >= _fields.Length)
            {
                i++;
                continue;
            }
            WorldInfo info = new WorldInfo();
            info.uniqueID = _fields[i + 1].Trim();
            info.LevelName = _fields[i + 2].Trim();
            info.score = ReadInt(_fields[i + 3]);
            info.level = _fields[i + 4];
            info.creatorId = _fields[i + 5].Trim();
            info.price = ReadInt(_fields[i + 6]);
            info.points = ReadInt(_fields[i + 7]);
            info.creatorName = _fields[i + 8].Trim();
            i += fixedFields + 1;

            List<string> scores = new List<string>();
            while (i < _fields.Length && _fields[i].Trim() != levelMarker)
            {
                if (_fields[i].Trim() != "")
                {
                    scores.Add(_fields[i].Trim());
                }
                i++;
            }
            info.highscore = string.Join(";", scores);
            worlds.Add(info);
        }
        return worlds;
    }

    int ReadInt(string _text)
    {
        int value;
        int.TryParse(_text.Trim(), out value);
        return value;
    }

    /// <summary>
    /// Selectors fill the rows left to right, top to bottom, in the server's order.
    /// </summary>
    void PlaceSelector(WorldInfo _info)
    {
        WorldMapSelector selector = Instantiate(selectorPrefab, selectorParent);
        int index = selectors.Count;
        selector.transform.localPosition = new Vector3((index % columns) * spacing.x, -(index / columns) * spacing.y, 0);
        selector.name = "Level_" + _info.LevelName;
        selector.SetWorldInfo(_info);
        selector.SetState(WorldMapSelector.SelectorStates.unsolved);

        tk2dUIItem button = selector.GetComponent<tk2dUIItem>();
        if (button != null)
        {
            button.OnClick += delegate { SelectWorld(selector); };
        }
        selectors.Add(selector);
    }

    void SelectWorld(WorldMapSelector _selector)
    {
        // One info screen at a time, and nothing once a stage is loading.
        if (worldState != WorldState.loaded)
        {
            return;
        }
        selectedWorld = _selector.GetWorldInfo();
        infoScreen.info = selectedWorld;
        infoScreen.SetInfoText(selectedWorld.LevelName + "\nby " + selectedWorld.creatorName + "\nprice: " + selectedWorld.price + "\nsteps of the creator: " + selectedWorld.points);
        infoScreen.SetHighscoreText(selectedWorld.highscore);
        infoScreen.ShowScreen(true);
        worldState = WorldState.infoScreen;
    }

    void CloseInfoPressed()
    {
        if (worldState != WorldState.infoScreen)
        {
            return;
        }
        infoScreen.ShowScreen(false);
        worldState = WorldState.loaded;
    }

    void PlayPressed()
    {
        if (worldState != WorldState.infoScreen)
        {
            return;
        }
        worldState = WorldState.loadingStage;
        StaticGameVar.SetCurrentWorldInfo(selectedWorld);
        StaticGameVar.nextStageType = GameStateHandlerV02.TypesOfStage.playUploadedStage;
        SceneManager.LoadScene(playScene);
    }
}
