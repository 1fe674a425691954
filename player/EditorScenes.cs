// The level editor (Editor02) and its test play (EditorPlay). The editor builds with the story
// stages' entity prefabs (LevelScenes.cs); its palette, tools and buttons are tk2d items that the
// GUI camera sees, far below the grid, and its move tool carries the handles and the trash.
using UnityEngine;

public static partial class Scenes
{
    static void Editor()
    {
        Camera cam = Camera("Main Camera");
        cam.orthographic = true;
        cam.orthographicSize = 8f;
        cam.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
        CamController camController = cam.gameObject.AddComponent<CamController>();
        camController.connectedCam = cam;

        Camera gui = Make<Camera>("GuiCamera");
        gui.orthographic = true;
        gui.transform.position = new Vector3(0f, -100f, -10f);
        gui.gameObject.AddComponent<UiCam>();
        gui.gameObject.AddComponent<tk2dCamera>();

        LevelEditor editor = Make<LevelEditor>("LevelEditor");
        editor.editorCam = cam;
        editor.guiCam = gui;
        editor.elementsToBuild = EntityPrefabs(Bubble());
        Make<XmlSaver>("XmlSaver").possibleEntities = editor.elementsToBuild;

        editor.itemButton = Asset(() =>
        {
            tk2dUIItem item = Item("ItemButton", Vector3.zero);
            item.gameObject.AddComponent<tk2dUIToggleButton>();
            EditorButton button = item.gameObject.AddComponent<EditorButton>();
            button.icon = Make<tk2dSprite>("Icon", item.transform);
            button.label = Make<TextMesh>("Label", item.transform);
            return button;
        });
        editor.destroyEffect = Asset(() => Make("DestroyEffect"));

        editor.itemParent = Make("Items").transform;
        editor.itemParent.position = new Vector3(-8f, -96f, 0f);
        editor.scrollAreaItems = Make<tk2dUIScrollableArea>("ItemScrollArea");
        editor.priceLabel = Make<TextMesh>("Money");
        editor.priceLabel.transform.position = new Vector3(7f, -96f, 0f);
        editor.helpOverlay = Make("HelpOverlay");
        editor.helpOverlay.SetActive(false);

        // The three tools share one toggle group with the palette's items.
        editor.toggleGRP = Make<tk2dUIToggleButtonGroup>("Tools");
        string[,] tools = { { "DestroyToggle", "TriggerDestroyState" }, { "MoveToggle", "TriggerMoveState" }, { "RotateToggle", "TriggerRotateState" } };
        tk2dUIToggleButton[] toggles = new tk2dUIToggleButton[3];
        for (int i = 0; i < 3; i++)
        {
            tk2dUIItem tool = Send(Item(tools[i, 0], new Vector3(-2f + 2f * i, -96f, 0f), editor.toggleGRP.transform), editor.gameObject, tools[i, 1]);
            toggles[i] = tool.gameObject.AddComponent<tk2dUIToggleButton>();
        }
        editor.toggleGRP.AddNewToggleButtons(toggles);
        Send(Item("PlayButton", new Vector3(7f, -104f, 0f)), editor.gameObject, "PlayGame");
        Send(Item("ExitButton", new Vector3(-7f, -104f, 0f)), editor.gameObject, "Exit");
        Send(Item("HelpButton", new Vector3(7f, -98f, 0f)), editor.gameObject, "TriggerToHelp");
        Send(Item("ClearButton", new Vector3(5f, -104f, 0f)), editor.gameObject, "DestroyAll");

        LevelEditorMoveTool moveTool = Make<LevelEditorMoveTool>("MoveTool");
        moveTool.gameObject.AddComponent<AudioSource>();
        moveTool.editorCam = cam;
        moveTool.EditorPuff = Make<ParticleSystem>("EditorPuff", moveTool.transform);
        moveTool.EditorPuff.gameObject.AddComponent<AudioSource>();
        moveTool.movementAxis = Make<LineRenderer>("MovementAxis");
        moveTool.trashPart = Prefab<ParticleSystem>("TrashPart").gameObject;
        // A handle for each axis beside the piece, its forward along the axis it moves on.
        Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
        string[] axisNames = { "MoveX", "MoveY", "MoveZ" };
        moveTool.connectedHandler = new MoveHandler[3];
        for (int i = 0; i < 3; i++)
        {
            MoveHandler handle = Make<MoveHandler>(axisNames[i], moveTool.transform);
            handle.transform.localPosition = axes[i] * 1.2f;
            handle.transform.rotation = Quaternion.LookRotation(axes[i], axes[i] == Vector3.up ? Vector3.back : Vector3.up);
            handle.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            moveTool.connectedHandler[i] = handle;
        }
        moveTool.rotateHandler = Make<RotationHandler>("RotateHandle", moveTool.transform);
        moveTool.rotateHandler.transform.localPosition = new Vector3(0f, 1.2f, 0f);
        moveTool.rotateHandler.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        moveTool.rotateHandler.editorCam = cam;
        moveTool.rotateHandler.moveCenter = moveTool.transform;
        // The trash follows the chosen piece on screen; clicks reach it as a GUI button, never the grid's rays.
        tk2dUIItem trash = Send(Item("Trash", Vector3.zero, moveTool.transform), moveTool.gameObject, "DeleteObject");
        trash.gameObject.layer = 2;
        trash.gameObject.AddComponent<Trash>().editorCam = cam;
        editor.moveTool = moveTool;
        camController.moveTool = moveTool;

        Make<InputInstance>("InputInstance")._inputManager = Prefab<InputManager>("InputManager");
    }

    /// <summary>The level scene without a layout: GameStateHandlerV02 builds the editor's (or an uploaded) level.</summary>
    static void EditorPlay()
    {
        LevelObjects();
    }
}
