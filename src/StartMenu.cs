/*
 * Drives the start menu. Awake finds the door overlay and every UI_Hover in the scene and sets the
 * door's loading display to full. Start opens the door and brings the buttons in, and one second
 * later the menu accepts input; settings are loaded from SaveLoadManager at the same time. Each
 * public Load method works only while isActive is true and clears it at once, so a second click
 * cannot start another load. The chosen scene then loads through LoadingSequ behind the closing
 * door.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class StartMenu : MonoBehaviour
{
    public ButtonTransition[] buttons;
    public GUISkin skin;
    public DoorBlende door;
    public ButtonTransition blende;
    private UI_Hover[] allButtons;

    private bool isActive = false;

    #region Unity_Framework



    void Awake()
    {
        // Replaces whatever was assigned to door in the Inspector with the scene's DoorBlende.
        door = FindObjectOfType<DoorBlende>();
        allButtons = FindObjectsOfType<UI_Hover>();
        door.SetLoading(1);
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(StartSequ());
        SaveLoadManager.LoadSettings();
    }



    #endregion Unity_Framework




    private IEnumerator StartSequ()
    {
        door.Open();
        ButtonsIn();
        yield return new WaitForSeconds(1f);
        isActive = true;
    }

    private IEnumerator Levelslect()
    {
        PauseButtons();
        door.Close();
        ButtonsOut();
        yield return new WaitForSeconds(1f);
        Debug.Log("Any other platform");
        Application.LoadLevel("WorldMap_02");
    }

    private IEnumerator LoadingSequ(string _sceneToLoad)
    {
        // Hover effects are switched off first, so no button reacts while the door closes.
        PauseButtons();
        door.Close();
        ButtonsOut();
        door.SetLoading(0);
        yield return new WaitForSeconds(0.5f);

        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);

        // Unity holds an async load at progress 0.9 while activation is off, so dividing by 0.9
        // maps that point to a full bar: 0.45 shows as 0.5. Activation is allowed once progress
        // reaches 0.9, and the scene then switches.
        ao.allowSceneActivation = false;

        while (ao.isDone == false)
        {
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            door.SetLoading(progress);
            if (ao.progress == 0.9f)
                ao.allowSceneActivation = true;
            yield return null;
        }

    }

    public void LoadStartScreen()
    {
        if (!isActive)
        {
            return;
        }
        isActive = false;
        StartCoroutine(LoadingSequ("StartScreen"));
    }

    public void LoadSettings()
    {
        if (!isActive)
        {
            return;
        }

        isActive = false;
        StartCoroutine(LoadingSequ("Settings"));
    }


    public void LoadLevelSelect()
    {
        if (!isActive)
        {
            return;
        }

        isActive = false;
        StartCoroutine(LoadingSequ("WorldMap_02"));

    }


    public void LoadOpenWorld()
    {
        if (!isActive)
        {
            return;
        }

        isActive = false;
        StartCoroutine(LoadingSequ("OpenWorld02"));
    }

    private void LoadNextLevel()
    {
        Debug.Log("LOADED");
    }

    private void ButtonsIn()
    {
        foreach (ButtonTransition t in buttons)
        {
            t.GoIn();
        }
    }

    private void ButtonsOut()
    {
        foreach (ButtonTransition t in buttons)
        {
            t.GoOut();
        }
    }

    public void LoadCredits()
    {
        if (!isActive)
        {
            return;
        }

        isActive = false;
        StartCoroutine(LoadingSequ("About"));
    }

    public void OpenSite()
    {

        Application.OpenURL("http://studio.example/game-page");

    }

    public void ExitApp()
    {
        Application.Quit();
    }

    private void PauseButtons()
    {
        foreach (UI_Hover hover in allButtons)
        {
            hover.enabledHover = false;
        }
    }
}
