// The menu scenes: the main menu (StartScreen), the settings screen (Settings) and the credits (About).
// The main menu's tk2d buttons send their click to StartMenu through tk2d's message target; the uGUI
// buttons of the other two call their scripts as the scene's onClick entries do.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Build index 1: the main menu.</summary>
    static void StartScreen()
    {
        // The door is built on the canvas, but Door's result is not kept: in this scene it lives
        // only as a child of "Canvas".
        Camera("Main Camera");
        Door(Make("Canvas").transform);
        // A single LokaAssets is made per scene and passed to every label, so all of this scene's
        // LocalizationResponders share one font set.
        LokaAssets fonts = Fonts();
        GameObject menuObject = Make("StartMenu");
        StartMenu menu = menuObject.AddComponent<StartMenu>();
        // Each row holds the button's object name, the localization key for its label, and the
        // StartMenu method that its click sends.
        string[,] actions =
        {
            { "SettingsButton", "Settings", "LoadSettings" }, { "PlayButton", "Play", "LoadLevelSelect" },
            { "OnlineButton", "Online", "LoadOpenWorld" }, { "CreditsButton", "Credits", "LoadCredits" },
            { "WebsiteButton", "Website", "OpenSite" }, { "QuitButton", "Quit", "ExitApp" },
        };
        // The array is sized from the table's row count (six here), so adding a row to the table
        // adds a button slot with no other edit.
        menu.buttons = new ButtonTransition[actions.GetLength(0)];
        for (int i = 0; i < actions.GetLength(0); i++)
        {
            // The rows stack one unit apart from y = 2.5 downward, so i = 0 gives 2.5 and i = 5
            // gives -2.5, centring the column on y = 0.
            tk2dUIItem item = MenuItem(actions[i, 0], actions[i, 1], new Vector3(0, 2.5f - i, 0), fonts);
            // The message goes to the GameObject that holds StartMenu, and the method is looked up
            // by name, so the third column must match a StartMenu method exactly.
            item.sendMessageTarget = menuObject;
            item.SendMessageOnClickMethodName = actions[i, 2];
            item.gameObject.AddComponent<UI_Hover>();
            // The transitions are added in row order, so menu.buttons[i] is always the button of
            // row i.
            menu.buttons[i] = item.gameObject.AddComponent<ButtonTransition>();
        }
        // The sound toggle sits at the lower right, apart from the column, and is kept out of
        // menu.buttons. Its ToggleSound is given the toggle button on the same object.
        tk2dUIItem sound = MenuItem("SoundToggle", "Sound", new Vector3(4, -3, 0), fonts);
        sound.gameObject.AddComponent<ToggleSound>()._toggleButton = sound.gameObject.AddComponent<tk2dUIToggleButton>();
        Make<InputInstance>("InputInstance")._inputManager = Prefab<InputManager>("InputManager");
    }

    /// <summary>Display, audio and key settings, each control on the page (tab) it belongs to.</summary>
    static void Settings()
    {
        Camera("Main Camera");
        // The root is a RectTransform so that the uGUI controls below it can be laid out. The
        // door, both pages and the tab buttons are all its children.
        Transform canvas = Make<RectTransform>("Canvas").transform;
        LokaAssets fonts = Fonts();
        SettingsController settings = Make<SettingsController>("SettingsController");
        settings.door = Door(canvas);

        // The display page also holds the audio controls: both sliders and the sound toggle are
        // parented to it, so they show and hide with it.
        Transform video = Make<RectTransform>("VideoSettings", canvas).transform;
        settings.videoSettingsDisplay = video.gameObject;
        settings.volumeSlider = VolumeSlider("MusicSlider", "Music", video, fonts);
        settings.fxVolumeSlider = VolumeSlider("FxSlider", "Effects", video, fonts);
        settings.fullscreenToggle = Control<Toggle>("FullscreenToggle", "Fullscreen", video, fonts);
        settings.vSyncToggle = Control<Toggle>("VSyncToggle", "VSync", video, fonts);
        settings.audioToggle = Control<Toggle>("SoundToggle", "Sound", video, fonts);
        settings.qualityDropDown = Control<Dropdown>("QualityDropdown", "Quality", video, fonts);
        // A Dropdown shows its chosen option in captionText, so each dropdown gets a uGUI Text
        // child for that.
        settings.qualityDropDown.captionText = Make<Text>("Caption", settings.qualityDropDown.transform);
        // The three options are entered as keys, like the label keys. The dropdown's own
        // MenuLocalize is given the dropdown itself.
        settings.qualityDropDown.AddOptions(new System.Collections.Generic.List<string> { "QualityHigh", "QualityMedium", "QualityLow" });
        settings.qualityDropDown.gameObject.AddComponent<MenuLocalize>()._dropDown = settings.qualityDropDown;
        // The resolution dropdown gets only a caption and no options here.
        settings.resDropdown = Control<Dropdown>("ResolutionDropdown", "Resolution", video, fonts);
        settings.resDropdown.captionText = Make<Text>("Caption", settings.resDropdown.transform);
        // Both Apply buttons start non-interactable.
        settings.applyDisplayButton = Control<Button>("ApplyDisplay", "Apply", video, fonts);
        settings.applyDisplayButton.interactable = false;
        // The only TextMeshProUGUI under this button is the label that Control made, so
        // GetComponentInChildren returns that label.
        settings.applyDisplayText = settings.applyDisplayButton.GetComponentInChildren<TextMeshProUGUI>();

        Transform controls = Make<RectTransform>("ControlSettings", canvas).transform;
        settings.controllerSettingsDisplay = controls.gameObject;
        // One bind button is made per name, and this array's order fixes the index of each button
        // in bindButtons.
        string[] bindings = { "Switch", "Undo", "RotateLeft", "RotateRight", "ZoomIn", "ZoomOut" };
        settings.bindButtons = new InputBindButton[bindings.Length];
        for (int i = 0; i < bindings.Length; i++)
        {
            Button bind = Make<Button>("Bind" + bindings[i], controls);
            // Each bind button has two TextMeshProUGUI children: "Key" is made first, then the
            // localized label.
            Make<TextMeshProUGUI>("Key", bind.transform);
            Label<TextMeshProUGUI>(bindings[i], bind.transform, fonts);
            settings.bindButtons[i] = bind.gameObject.AddComponent<InputBindButton>();
            // buttonName is the same string that serves as the label's key.
            settings.bindButtons[i].buttonName = bindings[i];
        }
        settings.applyControllsButton = Control<Button>("ApplyControls", "Apply", controls, fonts);
        settings.applyControllsButton.interactable = false;
        settings.applyControllsText = settings.applyControllsButton.GetComponentInChildren<TextMeshProUGUI>();

        // The tab and back buttons get their listeners in code, on the SettingsController made
        // above.
        Control<Button>("VideoTab", "Video", canvas, fonts).onClick.AddListener(settings.SetVideo);
        Control<Button>("ControlsTab", "Controls", canvas, fonts).onClick.AddListener(settings.SetControlls);
        Control<Button>("BackButton", "Back", canvas, fonts).onClick.AddListener(settings.LoadStartScreen);
        Make<InputInstance>("InputInstance")._inputManager = Prefab<InputManager>("InputManager");
    }

    /// <summary>The credits, the studio's website and the way back, through a StartMenu without buttons.</summary>
    static void About()
    {
        Camera("Main Camera");
        Transform canvas = Make<RectTransform>("Canvas").transform;
        Door(canvas);
        LokaAssets fonts = Fonts();
        StartMenu menu = Make<StartMenu>("StartMenu");
        // StartMenu is given an empty array rather than none, because this scene has no tk2d menu
        // buttons.
        menu.buttons = new ButtonTransition[0];
        Control<Button>("BackButton", "Back", canvas, fonts).onClick.AddListener(menu.LoadStartScreen);
        Credit credit = Make<Credit>("Credit", canvas);
        credit.text = new TextAsset("Credits\n\n(the credits text is not in the repository)") { name = "Credits" };
        credit.label = Make<TextMeshProUGUI>("CreditsText", credit.transform);
        // WebSiteButton is added to the button itself, and its OpenSite becomes the click
        // listener.
        Button site = Control<Button>("WebsiteButton", "Website", canvas, fonts);
        site.onClick.AddListener(site.gameObject.AddComponent<WebSiteButton>().OpenSite);
    }

    /// <summary>The font of each language: blank placeholders.</summary>
    static LokaAssets Fonts()
    {
        // The five fonts are new, empty TMP_FontAssets that carry only a name.
        return new LokaAssets
        {
            name = "LokaAssets",
            fontEn = new TMP_FontAsset { name = "fontEn" },
            fontChinese = new TMP_FontAsset { name = "fontChinese" },
            fontJap = new TMP_FontAsset { name = "fontJap" },
            fontRus = new TMP_FontAsset { name = "fontRus" },
            fontKor = new TMP_FontAsset { name = "fontKor" },
        };
    }

    /// <summary>A text child that MenuLocalize fills with the key's text, in the font LocalizationResponder picks.</summary>
    static T Label<T>(string key, Transform parent, LokaAssets fonts) where T : TMP_Text
    {
        // T is either TextMeshPro, the 3D text under tk2d items, or TextMeshProUGUI, the canvas
        // text. The two as-casts leave exactly one of _tmpro and _tmproUI set, and any other
        // TMP_Text leaves both null.
        T text = Make<T>("Label", parent);
        MenuLocalize localize = text.gameObject.AddComponent<MenuLocalize>();
        localize.key = key;
        localize._tmpro = text as TextMeshPro;
        localize._tmproUI = text as TextMeshProUGUI;
        text.gameObject.AddComponent<LocalizationResponder>().lokaAssets = fonts;
        return text;
    }

    /// <summary>A tk2d button: its collider takes the pointer; a child label shows the key's text.</summary>
    static tk2dUIItem MenuItem(string name, string key, Vector3 position, LokaAssets fonts)
    {
        GameObject go = Make(name);
        go.transform.position = position;
        // The 3 × 0.8 × 0.2 box is what tk2dUIItem detects the pointer on. The label is a
        // world-space TextMeshPro because these items are not under a canvas.
        go.AddComponent<BoxCollider>().size = new Vector3(3f, 0.8f, 0.2f);
        Label<TextMeshPro>(key, go.transform, fonts);
        return go.AddComponent<tk2dUIItem>();
    }

    /// <summary>A uGUI control with a label showing the key's text.</summary>
    static T Control<T>(string name, string key, Transform parent, LokaAssets fonts) where T : Selectable
    {
        T control = Make<T>(name, parent);
        Label<TextMeshProUGUI>(key, control.transform, fonts);
        return control;
    }

    /// <summary>A volume slider from 0 to 100, standing at the default of 80.</summary>
    static Slider VolumeSlider(string name, string key, Transform parent, LokaAssets fonts)
    {
        // maxValue is set before value because a Slider clamps value to its range, and the default
        // maximum is 1. Set the other way round, 80 would clamp to 1.
        Slider slider = Control<Slider>(name, key, parent, fonts);
        slider.maxValue = 100f;
        slider.value = 80f;
        return slider;
    }
}
