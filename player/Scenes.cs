// The scene stand-ins: scene files are not written, so the player holds the build's scene list in
// order and, for each scene, a method that creates the objects that the scene's scripts look up or
// are handed in the inspector, and nothing else. Art is a blank placeholder. The scenes of a job have
// a file of their own beside this one (MenuScenes.cs, ...).
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The build's scenes in order. The trade-fair build shows MesseIdle after the boot
    /// instead of the menu, and its Hill_01 goes back there when nobody plays.</summary>
    public static void Register(bool tradeFair = false)
    {
        EngineLoop.RegisterScene("Boot", Boot);
        if (tradeFair) EngineLoop.RegisterScene("MesseIdle", MesseIdle);
        EngineLoop.RegisterScene("StartScreen", StartScreen);
        EngineLoop.RegisterScene("Settings", Settings);
        EngineLoop.RegisterScene("About", About);
        EngineLoop.RegisterScene("WorldMap_02", WorldMap);
        EngineLoop.RegisterScene("OpenWorld02", OpenWorld);
        EngineLoop.RegisterScene("HillSelect", HillSelect);
        EngineLoop.RegisterScene("LevelSelect", NodeMap);
        foreach (string stage in StageList.GetAllLevels())
            EngineLoop.RegisterScene(stage, () => Stage(tradeFair && stage == "Hill_01"));
        EngineLoop.RegisterScene("Intro", Intro);
        EngineLoop.RegisterScene("Outro", Outro);
        EngineLoop.RegisterScene("Editor02", Editor);
        EngineLoop.RegisterScene("EditorPlay", EditorPlay);
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Camera Camera(string name)
    {
        Camera cam = Make<Camera>(name);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>Builds an asset (a prefab): the objects that build makes are never awake, never found,
    /// and Instantiate copies them. Components added to an asset later stay asleep too.</summary>
    static T Asset<T>(Func<T> build)
    {
        EngineLoop.CreatingAssets = true;
        try
        {
            return build();
        }
        finally
        {
            EngineLoop.CreatingAssets = false;
        }
    }

    /// <summary>An asset with one component.</summary>
    static T Prefab<T>(string name) where T : Component
    {
        return Asset(() => Make<T>(name));
    }

    /// <summary>The door that closes over every scene change, as each scene holds it.</summary>
    static DoorBlende Door(Transform canvas)
    {
        DoorBlende door = Make<DoorBlende>("DoorBlende", canvas);
        door._animatonComp = door.gameObject.AddComponent<Animation>();
        door._loadingLabel = Make("LoadingLabel", door.transform);
        door._loadingLabel.SetActive(false);
        door.loadingBar = Make<Image>("LoadingBar", door.transform);
        return door;
    }

    /// <summary>Build index 0: the intro with the title, the language and settings, then the door.</summary>
    static void Boot()
    {
        Camera("Main Camera");
        Make<SteamDummy>("SteamDummy");
        Make<AudioController>("AudioController");
        Transform canvas = Make("Canvas").transform;

        DoorBlende door = Door(canvas);

        CanvasGroup titleFade = Make<CanvasGroup>("Title", canvas);
        Animator titleAnimation = Make<Animator>("TitleAnimation", titleFade.transform);

        AppEntry entry = Make<AppEntry>("AppEntry");
        entry.audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        entry.backButtonHandler = Make("BackButtonHandler");
        entry.door = door;
        entry.titleAnimation = titleAnimation;
        entry.titleFade = titleFade;

        DevTools devTools = Prefab<DevTools>("DevTools");
        devTools.gameObject.AddComponent<TakeScreenshot>();
        Make<DevToolsDummy>("DevToolsDummy").devToolsPrefab = devTools;
    }

    /// <summary>The trade-fair build's idle screen: a press of Fire1 starts Hill_01.</summary>
    static void MesseIdle()
    {
        Camera("Main Camera");
        Make<MesseScreen>("MesseScreen");
        Label<TMPro.TextMeshPro>("PressToPlay", Make("Canvas").transform, Fonts());
    }
}
