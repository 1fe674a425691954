/*
 * Runs the level-select screen. It fills the level nodes from the stage list, hides a grid of dark
 * tiles around reachable nodes, and drives a frame-by-frame state machine. That machine goes from
 * the intro beam-in, through waiting for a click on an unlocked node, to the exit sequence and the
 * scene load. Update runs the current state's action, then SetState advances at most one step per
 * frame, using timestamps stored by the trigger actions. Clicks reach ChooseStage through
 * tk2dUIItem events that are subscribed in SetupLevelButtons and removed in TriggerFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using System;
using UnityEngine.SceneManagement;

public class LevelSelectManager : MonoBehaviour {
    /// <summary>
    /// Trigger states run their action for one frame and are left on that frame's SetState. doStart
    /// and select wait on a timer or a click. Nothing leaves idle, because neither Update nor
    /// SetState has a branch for it. With no initializer, currentState starts at triggerStart
    /// unless the inspector sets another value.
    /// </summary>
    public enum State { triggerStart, doStart, select, triggerFinish, doFinish, triggerLoad, idle }
    public State currentState;
    /// <summary>
    /// Copied from currentState at the end of every SetState, so the later transitions that test it
    /// see the state whose action ran this frame.
    /// </summary>
    public State lastState = State.idle;
    public ButtonTransition blende;
    public Animation Door;
    public LevelSelectNode[] allLevelNodes;
    public GameObject caracters;
    /// <summary>
    /// Added on every placement: a node at (10, 4, 0) puts the characters at (9, 3.5, 0).
    /// </summary>
    Vector3 caractersPlaceOffset = new Vector3(-1f, -0.5f, 0f);
    public tk2dSpriteAnimator appearEffect;
    public GameObject BlackArea;
    List<GameObject> blackAreas;
    /// <summary>
    /// Spacing of the dark tile grid; doubled, it is the radius cleared around each unlocked node.
    /// </summary>
    float blackDistance = 7f;
    Vector3 blackOffset = new Vector3(-30f, -20f, 0f);
    /// <summary>
    /// 50 by 20 gives 1000 tiles. With spacing 7 and the offset above they span x from -30 to 313
    /// and y from -20 to 113.
    /// </summary>
    int blackX = 50;
    int blackY = 20;

    float startDuration = 2f;
    /// <summary>
    /// FinishSequence's waits add up to 1.2 seconds, so with 1.5 seconds here it has reached its
    /// last step before TriggerLoad runs.
    /// </summary>
    float finishDuration = 1.5f;
    float startTime = 0f;
    float finishTime = 0f;

    LevelSelectNode selectedNode;

    CardCam cam;

    /// <summary>
    /// SetupLevelButtons must run before UpdateBlackAreas, which reads the node states it sets, and
    /// SetupBlackAreas must build the grid before it is filtered.
    /// </summary>
    void Start () {
        SetupLevelButtons();
        cam = FindObjectOfType<CardCam>();

        SetupBlackAreas();
        UpdateBlackAreas();
        Door.Play("DoorOpen");
	}

    bool isPaused = false;
    void Update () {
        // While paused, no action or transition runs, but the waits are measured with Time.time,
        // so a pause longer than the current wait lets it pass on the first unpaused frame.
        if (isPaused)
        {
            return;
        }

        if (currentState == State.triggerStart)
        {
            TriggerStart();
        }
        else if (currentState == State.doStart)
        {
            DoStart();
        }
        else if (currentState == State.select)
        {
            DoSelect();
        }
        else if (currentState == State.triggerFinish)
        {
            TriggerFinish();
        }
        else if (currentState == State.doFinish)
        {
            DoFinish();
        }
        else if (currentState == State.triggerLoad)
        {
            TriggerLoad();
        }

        SetState();
	}

    /// <summary>
    /// One transition per call. Trace: triggerStart → doStart; doStart → select after 2 s; select →
    /// triggerFinish once a node is chosen; triggerFinish → doFinish; doFinish → triggerLoad after
    /// 1.5 s; triggerLoad → idle.
    /// </summary>
    void SetState () {
        if (currentState == State.triggerStart)
        {
            currentState = State.doStart;
        }
        else if (currentState == State.doStart && Time.time - startTime >= startDuration)
        {
            currentState = State.select;
        }
        else if (currentState == State.select && selectedNode != null)
        {
            currentState = State.triggerFinish;
        }
        else if (lastState == State.triggerFinish)
        {
            currentState = State.doFinish;
        }
        else if (lastState == State.doFinish && Time.time - finishTime >= finishDuration)
        {
            currentState = State.triggerLoad;
        }
        else if (lastState == State.triggerLoad)
        {
            currentState = State.idle;
        }

        lastState = currentState;
    }

    void DoSelect () {
    }

    /// <summary>
    /// Clicks from items without a LevelSelectNode, or on a locked one, are ignored.
    /// </summary>
    void ChooseStage(tk2dUIItem source) {
        Debug.Log("pressed");
        LevelSelectNode node = source.GetComponent<LevelSelectNode>();
        if(node && node.levelState != LevelSelectNode.State.locked) {

            selectedNode = node;
        }
    }

    void DoFinish () { }
    void DoIdle () { }
    void DoStart () { }

    void TriggerStart () {
        Debug.Log(StaticGameVar.currentStage);
        // Starts at the node whose levelNumber equals the stored current stage; startTime begins
        // the doStart wait.
        PlaceCharacters(StaticGameVar.currentStage);
        PlaceBeamEffect(caracters.transform.position);
        startTime = Time.time;
        cam.SetState(CardCam.States.follow);
    }
    void TriggerFinish () {
        foreach (LevelSelectNode node in allLevelNodes)
        {
            // Unsubscribing stops later clicks from replacing selectedNode while the exit sequence
            // and load use it.
            node.GetComponent<tk2dUIItem>().OnClickUIItem -= ChooseStage;
        }
        finishTime = Time.time;
        StartCoroutine(FinishSequence());
    }

    void TriggerLoad () {

        StaticGameVar.nextStageType = GameStateHandlerV02.TypesOfStage.regularStory;
        // The sector is chosen from the selected level's name before any scene is loaded.
        StageList.SetActiveSector(StageList.GetSectorOfLevel(selectedNode.GetLevelName()));

        if(selectedNode.GetStartCutscene() != "")
        {
            // With a start cutscene, that scene is loaded instead, and the level name is kept in
            // the static field so it is still there after the scene change.
            SceneManager.LoadScene(selectedNode.GetStartCutscene());
            levelToLoadAfterCs = selectedNode.GetLevelName();
        }
        else {
            SceneManager.LoadScene(selectedNode.GetLevelName());
        }
    }

    /// <summary>
    /// Timeline: hide the characters with a beam at the old spot, then after 0.2 s move them to the
    /// chosen node with a second beam, then after 0.5 s close the door, then wait 0.5 s.
    /// </summary>
    IEnumerator FinishSequence() {
        caracters.SetActive(false);
        PlaceBeamEffect(caracters.transform.position);
        yield return new WaitForSeconds(0.2f);

        // Stored so the next TriggerStart on this screen places the characters at this node.
        StaticGameVar.SetCurrentStage(selectedNode.GetLevelIndex());

        PlaceCharacters(selectedNode.transform.position);
        PlaceBeamEffect(caracters.transform.position);
        caracters.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        Door.Play("DoorClose");
        yield return new WaitForSeconds(0.5f);
    }

    public void BackToMain () {
        if (isPaused)
        {
            return;
        }
        StartCoroutine(BackToMainSequence());
    }

    /// <summary>
    /// Runs outside the state machine; it only closes the door and loads the start screen 0.5 s
    /// later.
    /// </summary>
    IEnumerator BackToMainSequence () {
        Door.Play("DoorClose");
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("StartScreen");
    }


    /// <summary>
    /// Pairs nodes with level descriptions by array index and sets levelNumber to that index. Nodes
    /// past the end of the list keep their own name and state but still get the click handler.
    /// </summary>
    void SetupLevelButtons () {
        LevelDescription[] levels = StageList.getLevelDescriptions();
        for (int i = 0; i < allLevelNodes.Length; i++)
        {
            if (i < levels.Length)
            {
                allLevelNodes[i].SetLevelName(levels[i].name, i);
                allLevelNodes[i].SetStartCutscene(levels[i].cutsceneStart);
                // Only promotes a node to cleared; locked and not-finished come from each node's
                // own serialized state.
                if (GameStats.isCleared(levels[i].name))
                {
                    allLevelNodes[i].SetState(LevelSelectNode.State.cleared);
                }
            }
            allLevelNodes[i].GetComponent<tk2dUIItem>().OnClickUIItem += ChooseStage;
        }
    }

    void SetupBlackAreas () {
        blackAreas = new List<GameObject>();
        for (int i = 0; i < blackX; i++)
        {
            for (int j = 0; j < blackY; j++)
            {
                Vector3 pos = new Vector3(i * blackDistance, j * blackDistance, 0f);
                GameObject newArea = Instantiate<GameObject>(BlackArea, pos + blackOffset, Quaternion.identity);
                // Each tile gets a random whole-degree rotation from 0 to 359.
                int random = UnityEngine.Random.Range(0, 360);
                newArea.transform.eulerAngles = new Vector3(0f, 0f, random);
                blackAreas.Add(newArea);
            }
        }
    }

    /// <summary>
    /// Hides every tile whose 2D distance to an unlocked node is under 14. A node at (0, 0) hides a
    /// tile at (7, 7), about 9.9 away, but not one at (14, 0).
    /// </summary>
    void UpdateBlackAreas () {
        List<LevelSelectNode> relNodes = new List<LevelSelectNode>();
        foreach (LevelSelectNode node in allLevelNodes)
        {
            if (node.levelState != LevelSelectNode.State.locked)
            {
                relNodes.Add(node);
            }
        }

        foreach (GameObject area in blackAreas)
        {
            foreach (LevelSelectNode node in relNodes)
            {
                if (Vector2.Distance(node.transform.position, area.transform.position) < blackDistance * 2f)
                {
                    area.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// If several nodes match, the last one wins. If none match, the offset is added to the
    /// characters' current position.
    /// </summary>
    void PlaceCharacters (int levelIndex) {
        Vector3 place = caracters.transform.position;
        foreach (LevelSelectNode node in allLevelNodes)
        {
            if (node.levelNumber == levelIndex)
            {
                place = node.transform.position;
            }
        }
        caracters.transform.position = place + caractersPlaceOffset;
    }
    void PlaceCharacters (Vector3 pos) {
        caracters.transform.position = pos + caractersPlaceOffset;
    }


    void PlaceBeamEffect (Vector3 _pos) {
        // Each call spawns a new copy of the effect.
        Instantiate<tk2dSpriteAnimator>(appearEffect, _pos, Quaternion.identity);
    }


    public void SetPaused (bool _input) {
        isPaused = _input;
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads.
    /// </summary>
    public static string levelToLoadAfterCs;

    
}
