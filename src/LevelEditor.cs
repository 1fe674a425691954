/*
 * Runs the in-game level editor. A per-frame state machine chooses build, destroy, move, rotate or
 * help behaviour, and a 20×20×20 grid of map.FieldNode cells records which entity sits at each
 * integer position. Start rebuilds the last stored container, if there is one, builds the item
 * buttons, collects the scene's entities and then creates and fills the grid, which must exist
 * before any click writes to it. Placing and removing entities keep the grid and the price label
 * in step. LevelEditorContainer and LevelEditorBlock are the XML form used to save and load
 * layouts.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LevelEditor : MonoBehaviour
{
    bool editMode = true;
    string StageName = "";
    

    /// <summary>
    /// editorState drives Update's dispatch. lastState holds the previous frame's value, which lets
    /// ToHelp run for exactly one frame.
    /// </summary>
    public EditorStates editorState;
    public EditorStates lastState;
    public GameObject selectedObject;

    private Transform selector;
    
    private string loadeddata;

    public GameEntity[] elementsToBuild;

    private XmlSaver xmlSaver;

    public bool depthMode;

    #region gui

    public GUISkin skin;

    private float native_width = 1920;
    private float native_height = 1080;

    public Camera editorCam;
    public Camera guiCam;

    public LevelEditorPlayTrigger playTrigger;
    public LevelEditorMoveTool moveTool;

    private Vector2 scrollPosition = new Vector2(0, 100);

    public GameEntity entityToBuild;

    private GameEntity lastModifiedEntity;
    
    /// <summary>
    /// These are the entities the editor counts. UpdatePrice sums them and FillIdIntField writes
    /// them into the grid.
    /// </summary>
    private List<GameEntity> createdEntities;

    private float lastClick = 0;
    /// <summary>
    /// A press and release within 0.2 seconds counts as a click. Longer holds are ignored.
    /// </summary>
    private float maxTimeBetweenClick = 0.2f;
    private bool isClick = false;

    public EditorButton scrollbarButton;

    public tk2dUIToggleButtonGroup toggleGRP;
    
    private List<EditorButton> storedScrollbarButtons;

    public Transform levelSelectParent;
    public tk2dUIScrollableArea scrollAreaLevels;
    
    public EditorButton itemButton;
    public Transform itemParent;
    public tk2dUIScrollableArea scrollAreaItems;

    #endregion
    
    /// <summary>
    /// This is the grid size per axis. Valid indices are 0 to 19, and SnapInsideMap and
    /// ClearEntitiesOutsideMap depend on it.
    /// </summary>
    Vector3 mapsize = new Vector3(20,20,20);

    public map.FieldNode[,,] field;

    public GameObject destroyEffect;

    public TextMesh priceLabel;

    public GameObject helpOverlay;

    private int levelPrice;
    
    // Start is called before the first frame update
    void Start()
    {
        xmlSaver = FindObjectOfType<XmlSaver>();
        
        SetupItemsToUseUI();
        
        entityToBuild = elementsToBuild[0];
        
        // Reconstruct runs before FindObjectsOfType below, so the rebuilt entities are counted in
        // createdEntities.
        if (StaticGameVar.GetLastContainer() != null) xmlSaver.Reconstruct(StaticGameVar.GetLastContainer());
        
        TriggerBuildState();
        FindObjectOfType<CamController>().SetPaused(false);

        GameEntity[] ents = FindObjectsOfType<GameEntity>();
        createdEntities = new List<GameEntity>();
        createdEntities.AddRange(ents);
        
        UpdatePrice();
        
        // InitField must come before FillIdIntField, which writes into the new grid. Filling the
        // grid sets only ids, not open sides.
        InitField();
        FillIdIntField();
    }

    private void Update()
    {
        SetIsClick();

        // The frame after ToHelp was active, the state moves to HelpOverlay. The overlay then
        // waits for a new Fire1 press before it closes.
        if (lastState == EditorStates.ToHelp)
        {
            editorState = EditorStates.HelpOverlay;
        }

        if (editorState == EditorStates.ToHelp)
        {
            DoToHelp();
        }
        else if (editorState == EditorStates.HelpOverlay)
        {
            DoHelpOverlay();
        }
        else if (editorState == EditorStates.Build)
        {
            DoBuild();
        }
        else if (editorState == EditorStates.Destroy)
        {
            DoDestroy();
        }
        else if (editorState == EditorStates.Move)
        {
            DoMove();
        }
        else if (editorState == EditorStates.Rotate)
        {
            DoRotate();
        }
        
        lastState = editorState;
    }

    private void DoBuild()
    {
        // A ray that hits the GUI camera's colliders blocks building, so button clicks do not also
        // place blocks.
        if (IsAboveGUI()) return;

        Ray ray = editorCam.ScreenPointToRay(Input.mousePosition);

        if (isClick)
        {
            RaycastHit hit;
            // When nothing is hit, the entity is placed at the grid centre (10,10,10), but only if
            // the scene has no GameEntity yet. Otherwise the click does nothing.
            Vector3 value = new Vector3(10, 10, 10);
            if (Physics.Raycast(ray, out hit, 100))
            {
                // The entity goes in the cell next to the face that was hit. Hitting a block at
                // (3,0,5) on its top face (normal (0,1,0)) gives (3,1,5), and a result of x=20 is
                // clamped to 19.
                value = SnapInsideMap(hit.transform.position + hit.normal);
            }
            else if (FindObjectOfType<GameEntity>() != null)
            {
                return;
            }
            
            GameEntity clone = Instantiate(entityToBuild, value, Quaternion.identity);
            iTween.PunchScale(clone.gameObject, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
            AudioController.Play("Place");
            createdEntities.Add(clone);
            
            //Establish Field
            SetId(value, entityToBuild.entityId);
            
            factoryPart _factoryPart = entityToBuild.GetComponent<factoryPart>();
            if (_factoryPart)
            {
                // Open sides are read from the selected template's factoryPart component, not from
                // the clone.
                SetOpenSides(value, _factoryPart.openSides);
            }
            
            UpdatePrice();
            SetLastModifiedEntity(clone);

            // Any build disables finishing the current level through StaticGameVar.
            LockUpload();
        }
    }

    private void LockUpload()
    {
        StaticGameVar.SetCurrentLevelCanBeFinished(false);
    }
    
    private void DoDestroy()
    {
        Ray ray = editorCam.ScreenPointToRay(Input.mousePosition);

        if (isClick)
        {
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100))
            {
                GameEntity ent = hit.transform.GetComponent<GameEntity>();
                if (ent)
                {
                    
                    Instantiate(destroyEffect, ent.transform.position, Quaternion.identity);
                    // Removal drops the entity from the price list and frees its field cell.
                    SetId(ent.transform.position, map.FieldNode.entityIds.Free);
                    createdEntities.Remove(ent);
                    Destroy(ent.gameObject);
                    UpdatePrice();
                }
            }
        }
    }
    
    /// <summary>
    /// Destroys every GameEntity in the scene, not only created ones, resets the price to zero and
    /// frees every field cell.
    /// </summary>
    public void DestroyAll()
    {
        // This catches every GameEntity in the scene, including ones that are not in
        // createdEntities.
        GameEntity[] loadedEnteties = FindObjectsOfType<GameEntity>();
        
        foreach (GameEntity block in loadedEnteties)
        {
            Destroy(block.transform.gameObject);
        }
        
        // A new grid frees every cell at once, so no per-entity SetId is needed.
        InitField();
        createdEntities = new List<GameEntity>();
        UpdatePrice();
    }

    private void DoMove()
    {
        moveTool.SetIsPaused(false);
        LockUpload();
    }
    
    private void DoRotate()
    {
        moveTool.SetIsPaused(false);
        LockUpload();
    }

    private void DoToHelp()
    {
        helpOverlay.SetActive(true);
    }

    private void DoHelpOverlay()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            helpOverlay.SetActive(false);
            TriggerBuildState();
        }
    }
    
    private void SetIsClick()
    {
        isClick = false;
        
        if (Input.GetButtonDown("Fire1"))
        {
            // The press time is stored so the release frame can measure how long the button was
            // held.
            lastClick = Time.time;
        }
        else if (Input.GetButtonUp("Fire1"))
        {
            // A press at 1.00 s released at 1.15 s is a click. Released at 1.30 s, it is not.
            // isClick stays true only in the release frame.
            if (Time.time - lastClick <= maxTimeBetweenClick)
            { 
                isClick = true;
            }
        }
    }

    private void OnGUI()
    {
        GUI.skin = skin;

        // GUI is laid out for 1920×1080 and scaled to the screen. At 1280×720 both factors are
        // about 0.667, so the 200-unit button draws about 133 pixels wide.
        var rx = Screen.width / native_width;
        var ry = Screen.height / native_height;
        var guiMatrix = Matrix4x4.identity;
        guiMatrix.SetTRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
        GUI.matrix = guiMatrix;

        if (!editMode)
        {
            if (GUI.Button(new Rect(50, 10, 200, 200),"BackToEdit"))
            {
                BackToEdit();
            }
        }

        
    }

    /// <summary>
    /// On the first call there is nothing to destroy, so the method only creates the list.
    /// </summary>
    private void CleanScrollbarButtons()
    {
        if (storedScrollbarButtons == null)
        {
            storedScrollbarButtons = new List<EditorButton>();
            return;
        }
        
        foreach (EditorButton button in storedScrollbarButtons)
        {
            Destroy(button.gameObject);
        }

        storedScrollbarButtons = new List<EditorButton>();
    }

    void SetupItemsToUseUI()
    {
        int i = 0;
        // The array has three extra slots for the group's existing toggle buttons, so item buttons
        // and those three form one group.
        tk2dUIToggleButton[] btns = new tk2dUIToggleButton[elementsToBuild.Length + 3];
        float distance = 0.35f;

        for (int x = 0; x < elementsToBuild.Length; x++)
        {
            EditorButton scrollbarButton = Instantiate(itemButton, transform.position, Quaternion.identity);
            
            scrollbarButton.SetIcon(elementsToBuild[x].EditorSpriteName());
            scrollbarButton.SetLabelText(elementsToBuild[x].price+"");
            
            scrollbarButton.transform.parent = itemParent.transform;
            // Buttons stack downward 0.35 units apart. With four items they sit at y 0, -0.35,
            // -0.7 and -1.05, and ContentLength becomes 2.
            scrollbarButton.transform.localPosition = new Vector3(0.25f,  - distance * i, 0);
            scrollbarButton.itemToSpawn = elementsToBuild[x];
                
            scrollbarButton.editorCam = editorCam;
                
            btns[x] = scrollbarButton.GetComponent<tk2dUIToggleButton>();
            
            i++;
        }
        
        scrollAreaItems.ContentLength = i * 0.5f;

        btns[elementsToBuild.Length] = toggleGRP.ToggleBtns[0];
        btns[elementsToBuild.Length+1] = toggleGRP.ToggleBtns[1];
        btns[elementsToBuild.Length+2] = toggleGRP.ToggleBtns[2];
        toggleGRP.AddNewToggleButtons(btns);
    }
    
    public LevelEditorContainer CreateConainerOfXmlString(string _xmlString)
    {
        LevelEditorContainer container = new LevelEditorContainer();
        XmlSerializer serializer = new XmlSerializer(typeof(LevelEditorContainer));
            
        using(Stream reader = GenerateStreamFromString(_xmlString))
        {
            container = serializer.Deserialize(reader) as LevelEditorContainer;
        }

        return container;
    }

    public static Stream GenerateStreamFromString(string s)
    {
        var stream = new MemoryStream();
        // The writer is flushed but not disposed, because disposing a StreamWriter closes its
        // stream. The position is reset to 0 so reading starts at the beginning.
        var writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    public void PlayGame()
    {
        // Entities outside the grid are cleared before the local save, so neither the save nor the
        // container made here holds them.
        ClearEntitiesOutsideMap();
        
        xmlSaver.SaveBlocksLocal();
        
        StaticGameVar.SetLastConainer(xmlSaver.CreateNewContainer());
        StaticGameVar.nextStageType = GameStateHandlerV02.TypesOfStage.playEditorStage;
        SceneManager.LoadScene("EditorPlay");
        // SceneManager.LoadScene finishes on a later frame, so this assignment still runs. It
        // makes OnGUI show the BackToEdit button.
        editMode = false;
    }

    public void BackToEdit()
    {
        // Reloading the active scene runs Start again, which rebuilds the layout from the
        // container stored in PlayGame.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Exit()
    {
        ClearEntitiesOutsideMap();
        // Unlike PlayGame, this stores the container without calling SaveBlocksLocal.
        StaticGameVar.SetLastConainer(xmlSaver.CreateNewContainer());
        SceneManager.LoadScene("OpenWorld02");
    }
    
    Vector3 SnapInsideMap(Vector3 value)
    {
        // The int cast truncates toward zero before clamping, so -0.6 becomes 0 and 22.3 becomes
        // 19.
        int x = Mathf.Clamp((int) value.x, 0, (int) mapsize.x - 1);
        int y = Mathf.Clamp((int) value.y, 0, (int) mapsize.y - 1);
        int z = Mathf.Clamp((int) value.z, 0, (int) mapsize.z - 1);

        return new Vector3(x, y, z);
    }

    void ClearEntitiesOutsideMap()
    {
        GameEntity[] gameEntities = FindObjectsOfType<GameEntity>();

        foreach (GameEntity item in gameEntities)
        {
            float x = item.transform.position.x;
            float y = item.transform.position.y;
            float z = item.transform.position.z;

            // The last valid index is 19, so a position of 20 or more is outside. Destroy takes
            // effect only at the end of the frame, so the entity is also deactivated, which hides it
            // from FindObjectsOfType at once.
            if ( x < 0 || x >= mapsize.x)
            {
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }
            else if ( y < 0 || y >= mapsize.y)
            {
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
                Debug.Log(item.gameObject.name);
            }
            else if ( z < 0 || z >= mapsize.z)
            {
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
                Debug.Log(item.gameObject.name);
            }
        }
    }

    public void TriggerBuildState()
    {
        // The move tool is paused in every state except Move and Rotate.
        editorState = EditorStates.Build;
        moveTool.SetIsPaused(true);
    }
    
    public void TriggerDestroyState()
    {
        moveTool.SetIsPaused(true);
        editorState = EditorStates.Destroy;
    }
    
    public void TriggerMoveState()
    {
        moveTool.SetIsPaused(false);
        moveTool.ActivateHandler(true);
        moveTool.ActivateRotateHandler(false);
        editorState = EditorStates.Move;
        // Move and Rotate attach the tool to the most recently placed entity, if there is one.
        if (lastModifiedEntity)
        {
            moveTool.connectedObject = lastModifiedEntity;
            Debug.Log("to last created");
        }
    }
    
    public void TriggerRotateState()
    {
        moveTool.SetIsPaused(false);
        moveTool.TriggerState(LevelEditorMoveTool.moveStates.toRotation);
        moveTool.ActivateHandler(false);
        moveTool.ActivateRotateHandler(true);
        editorState = EditorStates.Rotate;
        if (lastModifiedEntity)
        {
            moveTool.connectedObject = lastModifiedEntity;
        }
    }
    
    private void TriggerPlay()
    {
        editorState = EditorStates.Play;
        moveTool.SetIsPaused(true);
    }

    public void TriggerToHelp()
    {
        editorState = EditorStates.ToHelp;
        moveTool.SetIsPaused(true);
    }

    public void SetEntityToBuild(GameEntity _entity)
    {
        entityToBuild = _entity;
        TriggerBuildState();
    }

    private bool IsAboveGUI()
    {
        RaycastHit hit;

        if (Physics.Raycast(guiCam.ScreenPointToRay(Input.mousePosition), out hit, 100))
        {
            return true;
        }

        return false;
    }

    public void SetId(Vector3 tilePos, map.FieldNode.entityIds id)
    {
        // The casts truncate, so callers pass whole-number tile positions. A position outside 0 to
        // 19 on any axis is outside the array.
        field[(int) tilePos.x, (int) tilePos.y, (int) tilePos.z].entityId = id;
    }

    public void SetOpenSides(Vector3 tilePos, Vector3[] _openSides)
    {
        field[(int) tilePos.x, (int) tilePos.y, (int) tilePos.z].openSides = _openSides;
    }

    public void MoveId(Vector3 initPos, Vector3 targetPos, map.FieldNode.entityIds id)
    {
        // The old cell is freed before the new one is set. If both positions are the same cell, it
        // ends up holding id rather than Free.
        SetId(initPos, map.FieldNode.entityIds.Free);
        SetId(targetPos, id);
    }

    public void RotateEntity(Vector3 tilePos, Vector3 rotateAmount)
    {
        field[(int) tilePos.x, (int) tilePos.y, (int) tilePos.z].RotateOpenSides(rotateAmount);
    }

    public bool isFree(Vector3 pos)
    {
        return field[(int) pos.x, (int) pos.y, (int) pos.z].entityId == map.FieldNode.entityIds.Free;
    }

    public void InitField()
    {
        // Every cell gets its own FieldNode that starts Free and stores its own x, y and z.
        field = new map.FieldNode[(int) mapsize.x, (int) mapsize.y, (int) mapsize.z];
        
        for (int x = 0; x < mapsize.x; x++)
        {
            for (int y = 0; y < mapsize.y; y++)
            {
                for (int z = 0; z < mapsize.z; z++)
                {
                    map.FieldNode _node = new map.FieldNode(map.FieldNode.entityIds.Free,x,y,z);
                    field[x, y, z] = _node;
                }
            }
        }
    }

    public void FillIdIntField()
    {
        foreach (GameEntity clone in createdEntities)
        {
            // Only entityId is set here. openSides and neighbours stay at their FieldNode
            // defaults.
            field[(int) clone.transform.position.x, (int) clone.transform.position.y, (int) clone.transform.position.z].entityId = clone.entityId;
        }
    }

    public void UpdatePrice()
    {
        levelPrice = 0;

        foreach (GameEntity clone in createdEntities)
        {
            levelPrice += clone.price;
        }
        
        // The label shows the money left after paying for the layout. With 100 money and entities
        // priced 10 and 25, it shows 65, and it can go below zero.
        priceLabel.text = (StaticGameVar.GetCurrentUserInfo().money - levelPrice) + "";
    }

    public int GetPrice()
    {
        return levelPrice;
    }

    public void SetLastModifiedEntity(GameEntity _entity)
    {
        lastModifiedEntity = _entity;
    }

    private void OnDrawGizmos()
    {
        if (field == null)
            return;

        // The fixed 20 matches mapsize, the size InitField gives the array.
        for (int x = 0; x < 20; x++)
        {
            for (int y = 0; y < 20; y++)
            {
                for (int z = 0; z < 20; z++)
                {
                    if (field[x, y, z].entityId != map.FieldNode.entityIds.Free)
                    {
                        Gizmos.DrawWireCube(new Vector3(x, y, z), new Vector3(1, 1, 1));
                    }   
                }
            }
        }
    }

    public enum EditorStates
    {
        /// <summary>
        /// ToHelp lasts one frame and then becomes HelpOverlay. Update has no branch for Play.
        /// </summary>
        Build, Destroy, Move, Play, Rotate, HelpOverlay, ToHelp,
    }
}

/// <summary>
/// Holds one saved entity: its grid position, its rotation as integers and its type. The type
/// defaults to Block.
/// </summary>
public class LevelEditorBlock
{
    public int x;
    public int y;
    public int z;

    public int rX;
    public int rY;
    public int rZ;

    public map.FieldNode.entityIds entityType = map.FieldNode.entityIds.Block;
}

[XmlRoot("LevelEditorCollection")]
public class LevelEditorContainer
{
    /// <summary>
    /// The list element and each item are both named Block in the XML. Items uses the name Items
    /// the same way.
    /// </summary>
    [XmlArray("Block")]
    [XmlArrayItem("Block")]
    public List<LevelEditorBlock> Blocks;
    
    [XmlArray("Items")]
    [XmlArrayItem("Items")]
    public List<LevelEditorBlock> Items;
    
    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(LevelEditorContainer));
        // FileMode.Create overwrites an existing file at the path.
        using(var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static LevelEditorContainer Load(string path)
    {
        var serializer = new XmlSerializer(typeof(LevelEditorContainer));
        // FileMode.Open throws if the file does not exist.
        using(var stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as LevelEditorContainer;
        }
    }
}
