/*
 * Runs the game's opening: Awake initialises Steam, Start prepares the title, screen,
 * localization, first-sector progress and saved settings, then starts a coroutine. The coroutine
 * plays ambient sound, shows and fades the title, closes the door and loads the next build-order
 * scene while filling the door's loading bar. A private settings reader and a Steam language-name
 * converter sit alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


using System;
using System.IO;

public class AppEntry : MonoBehaviour
{
    public AudioController audioController;
    public GameObject backButtonHandler;

    public DoorBlende door;
    public Animator titleAnimation;
    public CanvasGroup titleFade;
    private float fadeValue = 1f;

    private string[] supportedLanguages = new string[]{ "English", "German", "Portuguese", "Italian", "Spanish", "French", "Japanese","Korean","Chinese","Russian"};

    void Awake()
    {
        // Awake runs before Start, so Steam is set up before localization and settings are read; a
        // SteamDummy must exist in the scene.
        FindObjectOfType<SteamDummy>().InitSteam();
    }

    void Start()
    {
        titleAnimation.gameObject.SetActive(false);

        Screen.sleepTimeout = -1;

        Localization.LoadCSV(Resources.Load("Localization", typeof(TextAsset)) as TextAsset, false);
        Localization.language = OSspecificVars.GetLanguage();
        Localization.systemLanguage = OSspecificVars.GetLanguage();

        GameStats.SetSectorCleared(StageList.SectorKeys.Hills_01);


        Destroy(backButtonHandler);

        SaveLoadManager.LoadSettings();

        StartCoroutine(ToStartSequ());
    }

    IEnumerator ToStartSequ()
    {
        AudioController.Play("ambient_walk");
        yield return new WaitForSeconds(1f);

        titleAnimation.gameObject.SetActive(true);
        titleAnimation.Play("Title_Entry");
       
        yield return new WaitForSeconds(4.5f);
        
        for (int i = 0; i < 10; i++)
        {
            // Ten steps of 0.1 over the 0.1s waits fade the title out in one second.
            fadeValue -= 0.1f;
            titleFade.alpha = fadeValue;
            yield return new WaitForSeconds(0.1f);
        }
        

        door.Close();
        door.SetLoading(0f);

        yield return new WaitForSeconds(0.5f);


        yield return null;

        // The scene after this one in build order is loaded, so this scene must not be the last
        // one in the build.
        AsyncOperation ao = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // Loading halts at 0.9 while activation is off, so dividing by 0.9 spreads 0–0.9 over
            // the full bar, e.g. 0.45 shows 0.5.
            float progress = Mathf.Clamp01(ao.progress / .9f);
            door.SetLoading(progress);
            if (ao.progress == 0.9f)
            {
                // Only after activation is allowed can the load finish and isDone turn true,
                // ending the loop.
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }


    private void LoadSettings()
    {
        GameSettings settings = new GameSettings();
        int resIndex = 0;
        if (File.Exists(Application.persistentDataPath + "/gamesettings.json"))
        {
            settings = JsonUtility.FromJson<GameSettings>(File.ReadAllText(Application.persistentDataPath + "/gamesettings.json"));
            resIndex = settings.resolutionIndex;
        }
        else
        {
            // Without a saved file the last entry of Screen.resolutions is used.
            resIndex = Screen.resolutions.Length - 1;
        }
        // Volumes are kept as 0–100 and scaled to 0–1, so 80 becomes 0.8.
        AudioController.SetCategoryVolume("music", settings.musicVolume / 100f);
        AudioController.SetCategoryVolume("fx", settings.fxVolume / 100f);
        if (settings.soundOn)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0;
        }
        QualitySettings.masterTextureLimit = settings.textureQuality;

        Screen.SetResolution(Screen.resolutions[resIndex].width, Screen.resolutions[resIndex].height, Screen.fullScreen);

        Screen.fullScreen = settings.fullscreen;
        Debug.Log(QualitySettings.vSyncCount);

        if (settings.vSync)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }

        Debug.Log(QualitySettings.vSyncCount);
    }

    /// <summary>
    /// Steam codes like "koreana" map to fixed keys; others get their first letter uppercased, e.g.
    /// "german" to "German", and one-letter strings are uppercased whole.
    /// </summary>
    public string ConvertSteamToLokaTableKey(string str)
    {
        Debug.Log("convert" + str);
        if (str == null) { return null; }
        else if (str == "koreana") { return "Korean"; }
        else if (str == "schinese") { return "Chinese"; }
        else if (str == "brazilian") { Debug.Log("converted bra" + str); return "Portuguese"; }
        else if (str.Length > 1) { return str[0].ToString().ToUpper() + str.Substring(1); }
        else { return str.ToUpper(); }
    }
}
