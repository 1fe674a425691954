/*
 * Runs a settings menu with a video and audio page and a key-binding page. Start fills the
 * resolution list and hooks each control to a handler that applies its change at once and records
 * it in a GameSettings or InputSettings object. It then loads the saved values from JSON files in
 * the directory given by OSspecificVars. Changes stay unsaved until the matching Apply button
 * writes the file: each handler re-enables that button and each save disables it again. Binding a
 * key takes two steps, where BindKey arms a button and OnGUI takes the next unbound key press.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SettingsController : MonoBehaviour {

    public enum MenuStates { Video, Controlls }
    public MenuStates menuState;
    public Slider volumeSlider;
    public Slider fxVolumeSlider;
    public Toggle fullscreenToggle;
    public Toggle vSyncToggle;
    public Toggle audioToggle;
    public Dropdown qualityDropDown;
    public Dropdown resDropdown;
    /// <summary>
    /// Filled once in Start, so dropdown option i always describes resolutions[i], which
    /// OnResolutionChange relies on.
    /// </summary>
    Resolution[] resolutions;
    /// <summary>
    /// Index of the last listed resolution whose size matches the current screen; it stays 0 if
    /// none matches.
    /// </summary>
    int currentResolutionIndex;

    /// <summary>
    /// True while a bind button waits for a key; BindKey sets it, and OnGUI or DoVideo clears it.
    /// </summary>
    private bool waitForInput;
    private Event keyEvent;
    public Button applyDisplayButton;
    public TextMeshProUGUI applyDisplayText;

    public Button applyControllsButton;
    public TextMeshProUGUI applyControllsText;

    /// <summary>
    /// The armed bind button; BindKey re-enables the previous one, so at most one is disabled and
    /// waiting.
    /// </summary>
    InputBindButton activeBindButton;
    public InputBindButton[] bindButtons;

    InputManager _inputManager;

    KeyCode[] keyCodes;

    public GameObject videoSettingsDisplay;
    public GameObject controllerSettingsDisplay;
    GameSettings gameSettings;
    InputSettings inputSettings;

    public DoorBlende door;

    /// <summary>
    /// Creates the settings directory before Start reads or writes its JSON files there.
    /// </summary>
    void Awake () {
        if (!Directory.Exists(OSspecificVars.GetDirectoryFilePath ())) {
            Debug.Log ("DIR DOES NOT EXIST");
            Directory.CreateDirectory (OSspecificVars.GetDirectoryFilePath ());
            Debug.Log ("directory created "+OSspecificVars.GetDirectoryFilePath());
        }
    }

    void Start() {
        door.Open ();
        _inputManager = FindObjectOfType<InputManager>();
        gameSettings = new GameSettings ();
        inputSettings = new InputSettings ();
        resolutions = Screen.resolutions;
        resDropdown.options.Clear ();
        List<string> options = new List<string> ();
        for(int i = 0; i < resolutions.Length; i ++) {
            string option = resolutions [i].width + " x " + resolutions [i].height;
            options.Add (option);
            if (resolutions [i].width == Screen.currentResolution.width) {
                if (resolutions [i].height == Screen.currentResolution.height) {
                    currentResolutionIndex = i;
                }
            }
        }
        resDropdown.AddOptions (options);
        resDropdown.value = currentResolutionIndex;
        resDropdown.RefreshShownValue ();
            
        // Listeners are attached before LoadSettings, so each loaded value that differs from a
        // control's current value fires its handler, which applies it to the screen, quality or
        // audio settings and also enables Apply.
        volumeSlider.onValueChanged.AddListener((float a) => { OnMusicVolumeChange (); });
        fxVolumeSlider.onValueChanged.AddListener((float a) => { OnFxVolumeChange (); });
        fullscreenToggle.onValueChanged.AddListener((bool a) => { OnFullscreenChange (); });
        vSyncToggle.onValueChanged.AddListener((bool a) => { OnVsyncChange (); });
        audioToggle.onValueChanged.AddListener((bool a) => { OnAudioChange (); });
        qualityDropDown.onValueChanged.AddListener((int a) => { OnQualityChange(); } );
        resDropdown.onValueChanged.AddListener((int a) => { OnResolutionChange(); });

        LoadSettings();
        // SetUp hands each button the InputManager before LoadControlls refreshes the labels; each
        // click listener captures its own loop variable, so it arms the button it was added to.
        foreach(InputBindButton b in bindButtons) {
           
            b.SetUp(_inputManager);
            b.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { BindKey(b); });
        }
        LoadControlls();

        applyDisplayButton.onClick.AddListener(() => { SaveSettings(); });
        applyControllsButton.onClick.AddListener(() => { SaveControlls(); });

        SetVideo();
    }

	void OnDestroy () {
        volumeSlider.onValueChanged.RemoveListener((float a) => { OnMusicVolumeChange(); });
        fxVolumeSlider.onValueChanged.RemoveListener((float a) => { OnFxVolumeChange(); });
        fullscreenToggle.onValueChanged.RemoveListener((bool a) => { OnFullscreenChange(); });
        qualityDropDown.onValueChanged.RemoveListener((int a) => { OnQualityChange(); });
        resDropdown.onValueChanged.RemoveListener((int a) => { OnResolutionChange(); });
        vSyncToggle.onValueChanged.RemoveListener((bool a) => { OnVsyncChange(); });
        audioToggle.onValueChanged.RemoveListener((bool a) => { OnAudioChange(); });
        applyDisplayButton.onClick.RemoveListener(() => { SaveSettings(); });
        applyControllsButton.onClick.RemoveListener(() => { SaveControlls(); });
    }

    /// <summary>
    /// The armed button stays disabled until a key is taken or the wait is cancelled.
    /// </summary>
    void BindKey(InputBindButton _b) {
        if(activeBindButton) {
            activeBindButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
        activeBindButton = _b;
        waitForInput = true;
        _b.GetComponent<UnityEngine.UI.Button>().interactable = false;
    }

    /// <summary>
    /// Scans every bind button and reports whether any already holds the key, logging once per
    /// match.
    /// </summary>
    bool isKeyAssigned(KeyCode _key) {
        bool assigned = false;
        foreach(InputBindButton bindButton in bindButtons) {
            if (bindButton.keyCode == _key) {
                assigned = true;
                Debug.Log("KEY ALLREADY DEFINED!");
            }
        }
        return assigned;
    }

    /// <summary>
    /// OnGUI runs for every GUI event, not only key presses; non-key events report KeyCode.None and
    /// are dropped by the isKey check below as long as no button holds None.
    /// </summary>
    void OnGUI() {
       
        keyEvent = Event.current;
        if (waitForInput) {
           
            // Pressing a key that is already bound anywhere, including on the armed button itself,
            // cancels the wait without changing any binding.
            if (isKeyAssigned(keyEvent.keyCode)) {
                waitForInput = false;
                if (activeBindButton) {
                    activeBindButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                }
            } else {
                if (keyEvent.isKey && !isKeyAssigned(keyEvent.keyCode)) {
                    _inputManager.SetButtonForKey(activeBindButton.buttonName, keyEvent.keyCode);
                    activeBindButton.UpdateLabel();
                    // Mirrors the new key into the matching InputSettings field so SaveControlls
                    // can persist it; a name not listed here changes the InputManager binding but
                    // is not saved.
                    switch (activeBindButton.buttonName) {
                        case "Switch": inputSettings.SwitchId = (int)keyEvent.keyCode; break;
                        case "Undo": inputSettings.UndoId = (int)keyEvent.keyCode; break;
                        case "RotateRight": inputSettings.RotateRightId = (int)keyEvent.keyCode; break;
                        case "RotateLeft": inputSettings.RotateLeftId = (int)keyEvent.keyCode; break;
                        case "ZoomIn": inputSettings.ZoomIn = (int)keyEvent.keyCode; break;
                        case "ZoomOut": inputSettings.ZoomOut = (int)keyEvent.keyCode; break;
                        default: break;
                    }
                    applyControllsButton.interactable = true;
                    applyControllsText.text = Localization.Get("Apply");

                    activeBindButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    waitForInput = false;
                }
            }
        }
    }

    public void SetVideo () {
        menuState = MenuStates.Video;
        UpdateStates();
    }

    public void SetControlls () {
        menuState = MenuStates.Controlls;
        UpdateStates ();
    }

    void UpdateStates () {
        switch (menuState) {
            case MenuStates.Video: DoVideo(); break;
            case MenuStates.Controlls: DoControlls(); break;
            default: break;
        }
    }

    /// <summary>
    /// Leaving for the video page cancels any pending key capture, so a later key press is not
    /// bound while the controls page is hidden.
    /// </summary>
    void DoVideo () {
        videoSettingsDisplay.SetActive (true);
        controllerSettingsDisplay.SetActive (false);
        if (activeBindButton) {
            activeBindButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
        waitForInput = false;
    }

    void DoControlls () {
        videoSettingsDisplay.SetActive (false);
        controllerSettingsDisplay.SetActive (true);
    }

    public void OnResolutionChange () {
        // The dropdown index maps straight into the resolutions array built in Start, and the
        // current fullscreen mode is kept.
        Resolution res = resolutions [resDropdown.value];
        gameSettings.resolutionIndex = resDropdown.value;
        Screen.SetResolution (res.width, res.height, Screen.fullScreen);
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    void OnQualityChange () {
        // masterTextureLimit drops that many mip levels from every texture: 0 is full size, 1 half
        // size, 2 quarter size.
        QualitySettings.masterTextureLimit = qualityDropDown.value;
        gameSettings.textureQuality = qualityDropDown.value;
        Debug.Log (qualityDropDown.value);
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    void OnFullscreenChange () {
        Screen.fullScreen = gameSettings.fullscreen = fullscreenToggle.isOn;
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    void OnVsyncChange () {
        gameSettings.vSync = vSyncToggle.isOn;
        if(vSyncToggle.isOn) {
            // 1 waits for every vertical blank; 0 turns syncing off.
            QualitySettings.vSyncCount = 1;
        } else {
            QualitySettings.vSyncCount = 0;
        }
        Debug.Log (QualitySettings.vSyncCount + "vSync");
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    void OnAudioChange () {
        gameSettings.soundOn = audioToggle.isOn;
        gameSettings.fullscreen = fullscreenToggle.isOn;
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
        if (audioToggle.isOn) {
            // The global listener volume mutes or restores all sound without touching the
            // per-category volumes.
            AudioListener.volume = 1;
        } else {
            AudioListener.volume = 0;
            Debug.Log ("off");
        }
    }

    void OnMusicVolumeChange () {
        gameSettings.musicVolume = volumeSlider.value;
        // The slider value is divided by 100 for the audio category, so 75 becomes 0.75; the click
        // sound plays at the new level.
        AudioController.SetCategoryVolume("music", volumeSlider.value / 100.0f);
        AudioController.Play ("click");
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    void OnFxVolumeChange () {
        gameSettings.fxVolume = fxVolumeSlider.value;
        AudioController.SetCategoryVolume("fx", fxVolumeSlider.value / 100.0f);
        AudioController.Play ("click");
        applyDisplayButton.interactable = true;
        applyDisplayText.text = Localization.Get ("Apply");
    }

    public void ApplyControlls () {
        SaveControlls ();
    }

    public void LoadStartScreen () {
        StartCoroutine("LoadSequ");
    }

   
    /// <summary>
    /// Closes the door overlay, waits half a second, then loads StartScreen in the background while
    /// driving the door's loading bar.
    /// </summary>
    IEnumerator LoadSequ()
    {
        door.Close();
        door.SetLoading(0);
        yield return new WaitForSeconds(0.5f);
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync("StartScreen");
        // Activation is held back, so the scene does not switch until loading reaches the stage
        // checked below.
        ao.allowSceneActivation = false;
        while (!ao.isDone) {
            // Unity reports at most 0.9 while activation is held, so dividing by 0.9 maps loading
            // onto 0 to 1; progress 0.45 shows as 0.5.
            float progress = Mathf.Clamp01 (ao.progress/0.9f);
            door.SetLoading (progress);
            // At 0.9 loading is done and only waiting, so activation is released and isDone turns
            // true once the scene switches.
            if (ao.progress == 0.9f) {
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    void SaveSettings () {
        // Pretty-printed JSON overwrites the previous file; the Apply button is then disabled and
        // labelled as saved until the next change.
        string json = JsonUtility.ToJson (gameSettings, true);
        File.WriteAllText (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json", json);
        applyDisplayButton.interactable = false;
        applyDisplayText.text = Localization.Get ("Saved");
    }

    void SaveControlls () {
        string json = JsonUtility.ToJson (inputSettings, true);
        File.WriteAllText (OSspecificVars.GetDirectoryFilePath () + "/controllerSettings.json", json);

        applyControllsButton.interactable = false;
        applyControllsText.text = Localization.Get ("Saved");
    }

    /// <summary>
    /// Without a saved file the InputManager keeps its current bindings; the labels are refreshed
    /// either way, so they show whatever is bound.
    /// </summary>
    void LoadControlls () {
        if (File.Exists (OSspecificVars.GetDirectoryFilePath () + "/controllerSettings.json")) {
            // Stored integers are cast back to KeyCode, matching the int casts made in OnGUI.
            inputSettings = JsonUtility.FromJson<InputSettings> (File.ReadAllText (OSspecificVars.GetDirectoryFilePath () + "/controllerSettings.json"));
            _inputManager.SetButtonForKey("Switch", (KeyCode)inputSettings.SwitchId);
            _inputManager.SetButtonForKey("Undo", (KeyCode)inputSettings.UndoId);
            _inputManager.SetButtonForKey("RotateLeft", (KeyCode)inputSettings.RotateLeftId);
            _inputManager.SetButtonForKey("RotateRight", (KeyCode)inputSettings.RotateRightId);
            _inputManager.SetButtonForKey("ZoomIn", (KeyCode)inputSettings.ZoomIn);
            _inputManager.SetButtonForKey("ZoomOut", (KeyCode)inputSettings.ZoomOut);
        }
        foreach (InputBindButton bindButton in bindButtons) {
            bindButton.UpdateLabel();
        }
    }

    /// <summary>
    /// Without a saved file, the values come from a fresh GameSettings and the last entry of
    /// Screen.resolutions is chosen.
    /// </summary>
    void LoadSettings () {
        gameSettings = new GameSettings ();
        int index = 0;
        int qIndex = 0;
        if (File.Exists (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json")) {
            gameSettings = JsonUtility.FromJson<GameSettings> (File.ReadAllText (OSspecificVars.GetDirectoryFilePath () + "/gamesettings.json"));
            index = gameSettings.resolutionIndex;
        } else {
            index = Screen.resolutions.Length - 1;
        }
        qIndex = gameSettings.textureQuality;

        volumeSlider.value = gameSettings.musicVolume;
        fxVolumeSlider.value = gameSettings.fxVolume;
        qualityDropDown.value = qIndex;
        // Setting the dropdown fires OnResolutionChange when the value differs, which applies that
        // resolution.
        resDropdown.value = index;
        // Reads the index back from the dropdown so the stored value matches what it shows.
        gameSettings.resolutionIndex = resDropdown.value;
        fullscreenToggle.isOn = gameSettings.fullscreen;
        vSyncToggle.isOn = gameSettings.vSync;
        audioToggle.isOn = gameSettings.soundOn;
    }
}
