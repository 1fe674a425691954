// The story stages. Every stage named in LevelList.json is a scene holding the level scene's objects
// (cameras, map, GameStateHandlerV02 with its screens and buttons, undo, selector, pointer...) and one
// placeholder layout, the same for every stage: StageLayout.xml beside this file, in the level
// editor's XML format, built by the game's own ReconstructSavedStage with the entity prefabs made
// here. The XML can't hold a Switch with its HiddenObject, so the stage adds one. Art is blank.
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;

public static partial class Scenes
{
    /// <summary>A story stage: the level objects and the placeholder layout, its pieces named by kind and
    /// tile; in the trade-fair build Hill_01 also holds the MesseController.</summary>
    static void Stage(bool tradeFair)
    {
        if (tradeFair) Make<MesseController>("MesseController");
        GameStateHandlerV02 handler = LevelObjects();
        using (Stream layout = typeof(Scenes).Assembly.GetManifestResourceStream("StageLayout.xml"))
        using (StreamReader reader = new StreamReader(layout))
            handler.reconstructor.ReconstructXml(reader.ReadToEnd());
        foreach (GameEntity entity in handler.reconstructor.stageParent.GetComponentsInChildren<GameEntity>())
        {
            Vector3 p = entity.transform.position;
            entity.name = entity.name.Replace("(Clone)", "");
            if (entity.GetComponent<MainChar>() == null && entity.GetComponent<Talkable>() == null)
                entity.name += "_" + p.x + "_" + p.y + "_" + p.z;
        }

        // A switch in the corner of the floor; stepping on it shows a block beside the floor.
        Switch button = Make<Switch>("Switch");
        button.transform.position = new Vector3(2f, 2f, 8f);
        button.triggerVis = new Renderer[] { Make<MeshRenderer>("SwitchPlate", button.transform) };
        HiddenObject hidden = Make<HiddenObject>("HiddenBlock");
        hidden.transform.position = new Vector3(1f, 1f, 8f);
        hidden._renderer = new Renderer[] { hidden.gameObject.AddComponent<MeshRenderer>() };
        hidden._collider = new Collider[] { hidden.gameObject.AddComponent<BoxCollider>() };
        hidden.gameObject.AddComponent<GameEntity>().entityId = map.FieldNode.entityIds.Block;
        hidden.effect = Prefab<Animator>("AppearEffect");
        button.hiddenObjects = new[] { hidden };
    }

    /// <summary>What a level scene holds besides its layout; the entities are built into Stage's parent.</summary>
    static GameStateHandlerV02 LevelObjects()
    {
        Camera cam = Camera("Main Camera");
        cam.transform.position = new Vector3(-4f, 14f, -8f);
        cam.transform.rotation = Quaternion.Euler(35f, 45f, 0f);
        cam.gameObject.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile { name = "LevelProfile" };
        cam.gameObject.AddComponent<CamControllerV03>().center = Make("CamCenter").transform;
        cam.gameObject.AddComponent<CamController>().enabled = false;
        cam.gameObject.AddComponent<Pause>();

        // The UI camera looks at the menus, far below the level, so it sees none of the level's pieces.
        Camera ui = Make<Camera>("UiCamera");
        ui.orthographic = true;
        ui.transform.position = new Vector3(0f, -100f, -10f);
        ui.gameObject.AddComponent<UiCam>();

        SpeakBubble bubble = Bubble();
        map level = Make<map>("Map");
        level.gameObject.AddComponent<Pause>();
        level.menuCam = ui;
        level.speakBubble = bubble;
        // The walk box is the flat top of the piece below the cell it marks.
        BoxCollider walkTop = Prefab<BoxCollider>("WalkBox");
        walkTop.center = new Vector3(0f, -0.45f, 0f);
        walkTop.size = new Vector3(1f, 0.1f, 1f);
        level.walkBox = walkTop.gameObject.AddComponent<WalkBox>();
        level.walkBox.gameObject.AddComponent<MeshRenderer>();
        level.clickedFieldFeedbackPrefab = Prefab<MeshRenderer>("ClickedField").gameObject;
        level.feedback = Make<ParticleSystem>("Feedback", level.transform);
        level.touch = Make<tk2dSpriteAnimator>("Touch", level.transform);

        Make<SaveManager>("SaveManager");
        Make<Selector>("Selector");
        Pointer pointer = Make<Pointer>("Pointer");
        pointer.idleVis = Make("Idle", pointer.transform);
        pointer.dragVis = Make("Drag", pointer.transform);
        pointer.rotateVis = Make("Rotate", pointer.transform);
        Make<UnlockAchievement>("UnlockAchievement");
        GamePlayArrow arrow = Make<GamePlayArrow>("GamePlayArrow");
        arrow._renderer = arrow.gameObject.AddComponent<SpriteRenderer>();
        arrow._anim = arrow.gameObject.AddComponent<Animator>();
        Make<InputInstance>("InputInstance")._inputManager = Prefab<InputManager>("InputManager");

        GameStateHandlerV02 handler = Make<GameStateHandlerV02>("GameStateHandler");
        handler.mapComponent = level;
        handler.reconstructor = Make<ReconstructSavedStage>("Reconstructor");
        handler.reconstructor.stageParent = Make("Stage").transform;
        handler.reconstructor.possibleEntities = EntityPrefabs(bubble);
        handler.localSaver = Make<XmlSaver>("XmlSaver");
        handler.localSaver.possibleEntities = handler.reconstructor.possibleEntities;
        handler.serverData = Make<GetDataFromServer>("ServerData");
        handler.doorBlendePrefab = Asset(() => Door(null));
        handler.finishParticle = Make<ParticleSystem>("FinishParticle");
        handler.fullHeart = Art("fullHeart");
        Menus(handler);
        return handler;
    }

    /// <summary>The start, pause and end screens, seen by the UI camera; a screen that is out moves out of its view.</summary>
    static void Menus(GameStateHandlerV02 handler)
    {
        Transform start = Make("StartScreen").transform;
        start.position = new Vector3(0f, -100f, 0f);
        handler.contentStartScreen = start.gameObject.AddComponent<StartScreen>();
        handler.contentStartScreen.headline = MeshText("Headline", start, 2f);
        handler.contentStartScreen.starttext = MeshText("Description", start, 0.5f);
        handler.b_StartGame = Item("StartButton", new Vector3(0f, -102f, 0f), start);

        ButtonTransition pauseButton = Panel("IngameButtons", new Vector3(8f, -96f, 0f), new Vector3(0f, 10f, 0f));
        handler.b_PauseGame = Item("PauseButton", pauseButton.transform.position, pauseButton.transform);
        handler.ingameButtons = new[] { pauseButton };

        handler.contentPauseMenu = Panel("PauseMenu", new Vector3(0f, -100f, 0f), new Vector3(0f, -20f, 0f));
        handler.b_Resume = Item("ResumeButton", new Vector3(0f, -98f, 0f), handler.contentPauseMenu.transform);
        handler.b_Restart = Item("RestartButton", new Vector3(0f, -100f, 0f), handler.contentPauseMenu.transform);
        handler.b_PauseExit = Item("PauseExitButton", new Vector3(0f, -102f, 0f), handler.contentPauseMenu.transform);

        handler.contentEndScreen = Panel("EndScreen", new Vector3(0f, -100f, 0f), new Vector3(0f, -20f, 0f));
        Transform end = handler.contentEndScreen.transform;
        handler.l_endscreenText = MeshText("EndText", end, 2f);
        handler.l_stepCounter = MeshText("Steps", end, 1f);
        handler.l_mudCounter = MeshText("Goodies", end, 0.5f);
        handler.l_hearts = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            handler.l_hearts[i] = Make<SpriteRenderer>("Heart" + i, end);
            handler.l_hearts[i].transform.position = new Vector3(i - 1f, -101f, 0f);
            handler.l_hearts[i].sprite = Art("emptyHeart");
        }
        handler.b_NextStage = Item("NextStage", new Vector3(2f, -103f, 0f), end);
        handler.b_FinishExit = Item("FinishExit", new Vector3(-2f, -103f, 0f), end);

        handler.contentUploadEndscreen = Panel("UploadEndScreen", new Vector3(0f, -100f, 0f), new Vector3(0f, -20f, 0f));
        Transform upload = handler.contentUploadEndscreen.transform;
        handler.l_headline1 = MeshText("Headline1", upload, 3f);
        handler.l_headline2 = MeshText("Headline2", upload, 2.5f);
        handler.l_endscreenTextUpload = MeshText("EndText", upload, 2f);
        handler.l_stepCounterUpload = MeshText("Steps", upload, 1f);
        handler.l_mudCounterUpload = MeshText("Price", upload, 0.5f);
        handler.b_Upload = Item("UploadButton", new Vector3(2f, -103f, 0f), upload);
        handler.b_Upload.gameObject.SetActive(false);
        handler.b_FinishExitUpload = Item("FinishExitUpload", new Vector3(-2f, -103f, 0f), upload);
        handler.overlayBox = Make<OkOverlayBox>("OverlayBox", upload);
        handler.overlayBox.infoText = MeshText("Info", handler.overlayBox.transform, 0f);
        handler.b_OverlayOk = Item("OverlayOk", new Vector3(0f, -102f, -1f), handler.overlayBox.transform);
        handler.l_okButton = MeshText("Label", handler.b_OverlayOk.transform, 0f);
        handler.overlayBox.gameObject.SetActive(false);
    }

    /// <summary>A panel that ButtonTransition slides between its place and out of the UI camera's view.</summary>
    static ButtonTransition Panel(string name, Vector3 position, Vector3 outOffset)
    {
        GameObject go = Make(name);
        go.transform.position = position;
        ButtonTransition transition = go.AddComponent<ButtonTransition>();
        transition.outOffset = outOffset;
        return transition;
    }

    /// <summary>A TextMeshPro label with the SetMeshText that the game writes through.</summary>
    static SetMeshText MeshText(string name, Transform parent, float y)
    {
        TextMeshPro text = Make<TextMeshPro>(name, parent);
        text.transform.localPosition = new Vector3(0f, y, 0f);
        SetMeshText set = text.gameObject.AddComponent<SetMeshText>();
        set._textMesh = text;
        return set;
    }

    /// <summary>The talk bubble: a tiny trigger that flies, with its heart or bolt animation.</summary>
    static SpeakBubble Bubble()
    {
        return Asset(() =>
        {
            SpeakBubble bubble = Make<SpeakBubble>("SpeakBubble");
            bubble.gameObject.AddComponent<Rigidbody>().useGravity = false;
            SphereCollider trigger = bubble.gameObject.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.03f;
            bubble.animatedSprite = Make<Animator>("Sprite", bubble.transform);
            bubble.hitParticle = Make<ParticleSystem>("HitParticle", bubble.transform);
            return bubble;
        });
    }

    /// <summary>One prefab for each kind of piece, with what map, MainChar and the creatures read.</summary>
    static GameEntity[] EntityPrefabs(SpeakBubble bubble)
    {
        return Asset(() =>
        {
            GameEntity block = Entity("Block", map.FieldNode.entityIds.Block, 1);
            GameEntity buzzer = Entity("Buzzer", map.FieldNode.entityIds.Buzzer, 0);
            GameEntity love = Hero("Love", map.FieldNode.entityIds.Love);
            GameEntity hate = Hero("Hate", map.FieldNode.entityIds.Hate);
            GameEntity lazy = Creature<LazyOne>("LazyOne", map.FieldNode.entityIds.Lazy).gameObject.GetComponent<GameEntity>();
            LazyOne blowingOne = Creature<LazyOne>("BlowingOne", map.FieldNode.entityIds.BlowingOne);
            AirStream air = Make<AirStream>("AirStream");
            air.gameObject.AddComponent<BoxCollider>();
            blowingOne.gameObject.AddComponent<Blowing>().airStreamPart = air;
            ColdOne cold = Creature<ColdOne>("ColdOne", map.FieldNode.entityIds.ColdOne);
            cold.animObj = cold.GetComponentInChildren<AnimationController>();
            cold.beamStream = Make("BeamStream");
            cold.beamEffect = Make("BeamEffect");
            FlyingOne flying = Creature<FlyingOne>("FlyingOne", map.FieldNode.entityIds.FlyingOne);
            LyingOne lying = Creature<LyingOne>("LyingOne", map.FieldNode.entityIds.LyingOne);
            lying.speakBubble = bubble;
            DeadOne dead = Creature<DeadOne>("DeadOne", map.FieldNode.entityIds.DeadOne);

            // A goodie is not hit by a tap (Ignore Raycast), so a tap on it walks to the box on top.
            GameEntity goodieEntity = Entity("Goodie", map.FieldNode.entityIds.Goodie, 1);
            goodieEntity.gameObject.layer = 2;
            Goodie goodie = goodieEntity.gameObject.AddComponent<Goodie>();
            goodie.spriteRenderer = Make<SpriteRenderer>("Sprite", goodie.transform);
            goodie.blobShadow = Make("Shadow", goodie.transform);
            goodie.explode = Make<ParticleSystem>("Explode", goodie.transform);
            goodie._animatedText = goodie.gameObject.AddComponent<Animation>();

            // The red button finishes a level like the Buzzer; the tubes are the factory's parts, open on their sides.
            GameEntity redButton = Entity("RedButtonOne", map.FieldNode.entityIds.RedButtonOne, 2);
            GameEntity tubeVertical = Tube("TubeVertical", map.FieldNode.entityIds.TubeVertical, Vector3.up, Vector3.down);
            GameEntity tubeHorizontal = Tube("TubeHorizontal", map.FieldNode.entityIds.TubeHorizontal, Vector3.left, Vector3.right);
            GameEntity tubeCross = Tube("TubeCross", map.FieldNode.entityIds.TubeCross, Vector3.left, Vector3.right, Vector3.forward, Vector3.back);

            return new[]
            {
                block, buzzer, love, hate, lazy, blowingOne.GetComponent<GameEntity>(), cold.GetComponent<GameEntity>(),
                flying.GetComponent<GameEntity>(), lying.GetComponent<GameEntity>(), dead.GetComponent<GameEntity>(), goodieEntity,
                redButton, tubeVertical, tubeHorizontal, tubeCross,
            };
        });
    }

    /// <summary>A piece of the grid: its entity and the collider a tap hits.</summary>
    static GameEntity Entity(string name, map.FieldNode.entityIds id, int price)
    {
        GameEntity entity = Make<GameEntity>(name);
        entity.entityId = id;
        entity.price = price;
        entity.editorSpriteName = name;
        entity.gameObject.AddComponent<BoxCollider>();
        return entity;
    }

    static GameEntity Tube(string name, map.FieldNode.entityIds id, params Vector3[] openSides)
    {
        GameEntity tube = Entity(name, id, 1);
        tube.gameObject.AddComponent<factoryPart>().openSides = openSides;
        return tube;
    }

    /// <summary>The sprite child that AnimationController plays, with its dust.</summary>
    static AnimationController Sprite(Transform parent)
    {
        AnimationController anim = Make<AnimationController>("Sprite", parent);
        anim.gameObject.AddComponent<Animator>();
        anim.gameObject.AddComponent<SpriteRenderer>();
        anim.hitDust = Make<ParticleSystem>("HitDust", anim.transform);
        return anim;
    }

    static GameEntity Hero(string name, map.FieldNode.entityIds id)
    {
        GameEntity entity = Entity(name, id, 0);
        MainChar hero = entity.gameObject.AddComponent<MainChar>();
        hero.entityComp = entity;
        hero.animObj = Sprite(entity.transform);
        hero.highlight = Make("Highlight", entity.transform);
        hero.pathVisPoint = Make("PathPoint");
        hero._lineMat = new Material(Shader.Find("Sprites/Default")) { name = "PathLine" };
        return entity;
    }

    static T Creature<T>(string name, map.FieldNode.entityIds id) where T : Component
    {
        GameEntity entity = Entity(name, id, 3);
        Sprite(entity.transform);
        entity.gameObject.AddComponent<Talkable>().highlight = Make("Highlight", entity.transform);
        return entity.gameObject.AddComponent<T>();
    }
}
