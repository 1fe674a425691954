/*
 * Runs the open-world screen's start-up order and its exit, builder and help buttons. Start hooks
 * each button's OnDown to a handler. Each handler sets a state and acts on it at once, so nothing
 * polls the state per frame. The InitAll coroutine makes the open world initialise before user
 * stats.
 */
using UnityEngine;
using System.Collections;

public class OpenWorldMaster : MonoBehaviour {

    enum MainStates{start,exit,builder,help}
    private MainStates mainState = MainStates.start;

    private string exitScene = "StartScreen";
    private string builderScene = "Editor02";

    [Header("Components To Manage")]
    public UserStatsManagement _userStats = null;
    public OpenWorldManagement _openWorld = null;

    [Header("Buttons")]
    public tk2dUIItem b_Exit;
    public tk2dUIItem b_Builder;
    public tk2dUIItem b_HelpOverlay;

	void Start () 
    {
        b_Exit.OnDown += b_ExitPressed;
        b_Builder.OnDown += b_BuilderPressed;
        b_HelpOverlay.OnDown += b_HelpOverlayPressed;

        // Runs as a coroutine so Start can return while the open world is still getting ready.
        StartCoroutine(InitAll());
  
	}

    IEnumerator InitAll()
    {
        _openWorld.TriggerMe();
        // Waits frame by frame until the world leaves state none, so user stats are triggered only
        // after the world has set itself up.
        while (_openWorld.worldState == OpenWorldManagement.WorldState.none)
        {
            yield return null;
        }
        
        _userStats.TriggerMe();
    }

    /// <summary>
    /// Exit and builder load their scenes by name, help does nothing, and start falls to the
    /// default case.
    /// </summary>
    void UpdateStates()
    {
        switch (mainState)
        {
            case MainStates.exit: DoExit(); break;
            case MainStates.builder: DoBuilder(); break;
            case MainStates.help: DoHelp(); break;

            default: break;
        }
    }

    void b_ExitPressed()
    {
        SetAndUpdateState(MainStates.exit);
    }

    void b_BuilderPressed()
    {
        SetAndUpdateState(MainStates.builder);
    }

    void b_HelpOverlayPressed()
    {
        SetAndUpdateState(MainStates.help);
    }

    void DoExit()
    {
        Application.LoadLevel(exitScene);
    }

    void DoBuilder()
    {
        Application.LoadLevel(builderScene);
    }

    void DoHelp()
    {

    }

    /// <summary>
    /// The state is stored before UpdateStates reads it, so the chosen action runs in the same call
    /// as the button press.
    /// </summary>
    void SetAndUpdateState(MainStates _state)
    {
        mainState = _state;
        UpdateStates();
    }

}
