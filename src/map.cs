/*
 * Keeps the level as a 20×20×20 grid of FieldNode cells, each tagged with the kind of entity in
 * it, and runs one frame of play on that grid. TriggerAwake builds the grid from the positions of
 * the scene's GameEntity objects, links walkable neighbours, wakes the other actors and selects
 * Love. After that, while not paused, Update turns a short click or tap into a picked object, maps
 * it to a character state (walk, talk, switch or idle), acts on it, and then ticks every actor.
 * Moves come back through MoveEntityInTiles, which rewrites cell ids, relinks nearby neighbours
 * and refreshes the clickable walk boxes. CalculatePath runs an A* search over the neighbour lists
 * and falls back to straight axis steps when the open list runs dry.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class map : MonoBehaviour
{
    /// <summary>
    /// UpdateNonMobileState sets this every frame and ExecuteCharStates acts on it in the same
    /// frame. lastCharState holds the previous frame's value, so a walk, talk or switch state
    /// normally lasts one frame before dropping back to idle.
    /// </summary>
    public characterStates characterState = characterStates.idle;
    characterStates lastCharState;
    public enum characterStates { idle, talk, switchCharacter, walk };
    /// <summary>
    /// UpdateIngameButtonState moves through these states: closed to active when a suitable object
    /// is clicked, active to toClose on the next click, and toClose to closed one frame later.
    /// </summary>
    public enum ingameButtonStates { toClose, closed, active };
    public ingameButtonStates ingameButtonState = ingameButtonStates.closed;
    public ingameButtonStates lastIngameButtonState = ingameButtonStates.closed;
    /// <summary>
    /// Indexed as [x, y, z] with whole tile coordinates. Every accessor truncates float positions
    /// with (int) casts, so 3.9 reads cell 3.
    /// </summary>
    public FieldNode[,,] field;
    /// <summary>
    /// Cells linked once by ConnectNeigbours during start-up. These are the non-Block cells that
    /// are occupied or have something non-Free below them in their column.
    /// </summary>
    List<FieldNode> fieldsToConnect;
    public List<FieldNode[,,]> savedFields;
    GameEntity selectedCharacter = null;
    /// <summary>
    /// Size of the grid on each axis. Every bounds check, full-grid loop and clamp reads it.
    /// </summary>
    Vector3 fieldDimension = new Vector3(20, 20, 20);
    Vector3 targetPos = Vector3.zero;
    Vector3 noWherePos = Vector3.zero;
    public SpeakBubble speakBubble;
    List<GameEntity> Characters;
    /// <summary>
    /// Index into Characters for the controlled character. currCharracter reads it.
    /// </summary>
    int curCharacterId = 0;
    Selector selector;
    LazyOne[] lazyOnes;
    DeadOne[] deadOnes;
    LyingOne[] lyingOnes;
    FlyingOne[] flyingOnes;
    ColdOne[] coldOnes;
    GameEntity[] allEntities;
    MainChar[] mainCharacters;
    Goodie[] goodies;
    Switch[] switches;
    /// <summary>
    /// One box per GameEntity found at start-up. RefreshWalkBoxes places them from index 0 each
    /// time and hides the rest.
    /// </summary>
    List<WalkBox> walkBoxPool;
    public WalkBox walkBox;
    int walkBoxPoolIndex;

    public delegate void DenyWalk();
    /// <summary>
    /// Raised by the fallback in Calc when it cannot make even one step toward the target.
    /// </summary>
    public static event DenyWalk OnWalkDenied;

    CamController camContr;
    public Camera menuCam;
    List<FieldNode> openList;
    List<FieldNode> closedList;
    /// <summary>
    /// Last path found by CalculatePath. It runs from the far end back toward the start and never
    /// includes the start cell.
    /// </summary>
    public List<FieldNode> solution;
    private bool solutionFound;
    FieldNode current;
    public tk2dSpriteAnimator touch;
    public GameObject clickedFieldFeedbackPrefab;
    public IngameButtons ingameButtonMenu;
    GameObject clickedFieldFeedback;

    /// <summary>
    /// Starts true, so Update does nothing until PauseMe(false) is called.
    /// </summary>
    bool isPaused = true;

    /// <summary>
    /// Longest press-to-release time, in seconds, that still counts as a click.
    /// </summary>
    float clickTime = .4f;
    float clickStarted;
    Vector3 lastMousePos;
    int lastTouchCount;
    /// <summary>
    /// True only in the frame where a short press ends without the pointer moving much, and never
    /// while the pointer is over the menu.
    /// </summary>
    bool justClicked;

    /// <summary>
    /// GiveFeedback plays the particle system for side, top, deny and bubbleHit. For talked it only
    /// moves the system.
    /// </summary>
    public enum feedbackType { top, side, talked, deny, bubbleHit };

    public ParticleSystem feedback;

    MainChar Love;
    MainChar Hate;
    /// <summary>
    /// Counts moves by Love or Hate that end grounded or inside an airstream.
    /// </summary>
    private int steps;

    GameObject clickedGameObj;
    Vector3 lastClickedFieldPos;
    GameObject lastClickedGameObj;
    int talkToIndex;

    /// <summary>
    /// Builds the level in a fixed order: an empty grid, entity ids written, connectable cells
    /// chosen, ids written again, neighbours linked, then actors woken, Love selected and walk
    /// boxes placed. Linking has to come after the ids are written, because SetNeightbour reads
    /// isFree, isGrounded and FallToDeath from the grid.
    /// </summary>
    public void TriggerAwake()
    {
        _inputManager = FindObjectOfType<InputManager>();
        talkableEntities = FindObjectsOfType<Talkable>();

        // With no Talkable in the scene, the aim target stays null and DoAim returns early.
        if (talkableEntities.Length > 0)
        {
            currentSelectedToTalkTo = talkableEntities[0];
        }
        camContr = FindObjectOfType<CamController>();

        selector = FindObjectOfType<Selector>();

        Characters = new List<GameEntity>();
        savedFields = new List<FieldNode[,,]>();
        // Allocates the grid with every cell Free. InitGrid then writes each entity's id at its
        // truncated position.
        InitField();

        InitGrid();

        lazyOnes = FindObjectsOfType<LazyOne>();
        deadOnes = FindObjectsOfType<DeadOne>();
        lyingOnes = FindObjectsOfType<LyingOne>();
        flyingOnes = FindObjectsOfType<FlyingOne>();
        coldOnes = FindObjectsOfType<ColdOne>();
        goodies = FindObjectsOfType<Goodie>();
        switches = FindObjectsOfType<Switch>();
        mainCharacters = FindObjectsOfType<MainChar>();

        // The click marker exists only on Windows. DoFeedback checks the same platforms before it
        // touches the marker.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            clickedFieldFeedback = Instantiate(clickedFieldFeedbackPrefab);
        }

        fieldsToConnect = new List<FieldNode>();

        // A cell is kept if it holds something other than Free or Goodie, or if anything non-Free
        // sits at or below it in its column. For example, an empty cell at y=5 above a block at
        // y=0 is kept, and an empty cell over an all-empty column is not.
        foreach (FieldNode f in field)
        {
            Vector3 tilePos = new Vector3(f.x,f.y,f.z);
            if (!isFree(tilePos) || !FallToDeath(tilePos))
            {
                if (f.entityId != FieldNode.entityIds.Block)
                {
                    fieldsToConnect.Add(f);
                }
            }
        }
        allEntities = FindObjectsOfType<GameEntity>();

        // Characters collects Love and Hate in FindObjectsOfType order, so index 0 is not tied to
        // either one. SwitchToCharacter later looks them up by id.
        foreach(GameEntity e in allEntities)
        {
            if(e.entityId == FieldNode.entityIds.Hate || e.entityId == FieldNode.entityIds.Love)
            {
                Characters.Add(e);
            }
            SetId(new Vector3((int)e.transform.position.x, (int)e.transform.position.y, (int)e.transform.position.z),e.entityId);
        }

        // Runs after the second id pass so that links see characters and obstacles in their cells.
        ConnectNeigbours();
        

        // Wakes and starts each main character after the grid is linked, and records which one is
        // Love and which is Hate.
        foreach(MainChar m in mainCharacters)
        {
            
            if(m.GetComponent<GameEntity>().entityId == FieldNode.entityIds.Love)
            {
                Love = m;
                
            }
            else if(m.GetComponent<GameEntity>().entityId == FieldNode.entityIds.Hate)
            {
                Hate = m;
            }
            m.TriggerAwake();
            m.TriggerStart();
        }
        // Needs Characters filled and selector and camContr found, which the steps above
        // guarantee.
        SwitchToCharacter(FieldNode.entityIds.Love);

        foreach (LazyOne l in lazyOnes)
        {
            l.TriggerAwake();
        }
        foreach (DeadOne d in deadOnes)
        {
            d.TriggerAwake();
        }
        foreach(LyingOne l in lyingOnes)
        {
            l.TriggerAwake();
        }
        // Blowing objects get TriggerStart here instead of TriggerAwake.
        var blowings = FindObjectsOfType<Blowing>();
        foreach(Blowing blowing in blowings)
        {
            blowing.TriggerStart();
        }

        var flying = FindObjectsOfType<FlyingOne>();
        foreach (FlyingOne fly in flying)
        {
            fly.TriggerAwake();
        }
        var cold = FindObjectsOfType<ColdOne>();
        foreach (ColdOne col in cold)
        {
            col.TriggerAwake();
        }
        // Update calls UpdateSaveManager every frame, so the scene needs a SaveManager.
        saveManager = FindObjectOfType<SaveManager>();
        saveManager.TriggerAwake();

        // The pool is filled last. RefreshWalkBoxes skips the current character's cell, so it
        // needs the selection made above.
        InitWalkBoxPool();
        RefreshWalkBoxes();
    }

    /// <summary>
    /// Creates one WalkBox instance per GameEntity in the scene. With N entities, at most N boxes
    /// can be shown at once.
    /// </summary>
    private void InitWalkBoxPool()
    {
        GameEntity[] entities = FindObjectsOfType<GameEntity>();
        walkBoxPool = new List<WalkBox>();
        for (int i = 0; i < entities.Length; i++)
        {
            WalkBox box = Instantiate(walkBox);
            walkBoxPool.Add(box);
        }
    }
    /// <summary>
    /// Moves the next unused pool box to the position and activates it. Once the pool is used up,
    /// further positions are dropped.
    /// </summary>
    void AddWalkBox(Vector3 _pos)
    {
        if (walkBoxPoolIndex < walkBoxPool.Count)
        {
            walkBoxPool[walkBoxPoolIndex].transform.position = _pos;
            walkBoxPool[walkBoxPoolIndex].SetActive(true);
            walkBoxPoolIndex++;
        }
    }
    /// <summary>
    /// Puts a box on top of every cell that holds something other than Free, Block or the current
    /// character, where the cell above counts as free (Free or Goodie). For example, with Love
    /// selected and Hate at (4,1,4), a box goes to (4,2,4) if that cell is free. All 8000 cells are
    /// scanned, and any boxes left over are hidden.
    /// </summary>
    public void RefreshWalkBoxes()
    {
        walkBoxPoolIndex = 0;
        for (int x = 0; x < fieldDimension.x; x++)
        {
            for (int y = 0; y < fieldDimension.y; y++)
            {
                for (int z = 0; z < fieldDimension.z; z++)
                {
                    // Above the top row the position is out of bounds, so isFree returns false and
                    // no box is placed there.
                    if (field[x, y, z].entityId != FieldNode.entityIds.Free && field[x, y, z].entityId != currCharracter().entityId && field[x, y, z].entityId != FieldNode.entityIds.Block && isFree(new Vector3(x, y + 1, z)))
                    {
                        AddWalkBox(new Vector3(x, y + 1, z));
                    }
                }
            }
        }
        for (int i = walkBoxPoolIndex; i < walkBoxPool.Count; i++)
        {
            walkBoxPool[i].SetActive(false);
        }
    }
    /// <summary>
    /// On Windows, resets the marker to white at the position, then uses iTween to fade it to
    /// transparent black over half a second.
    /// </summary>
    private void DoFeedback(Vector3 _pos)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            clickedFieldFeedback.GetComponent<Renderer>().material.color = Color.white;
            clickedFieldFeedback.transform.position = _pos;
            iTween.ColorTo(clickedFieldFeedback, new Color(0f, 0f, 0f, 0f), 0.5f);
        }
    }

    /// <summary>
    /// The order each frame is switch button, click detection, picking, state choice, state
    /// execution, actor updates and save manager, then storing this frame's values. The values are
    /// stored last so that the next frame compares against this one.
    /// </summary>
    void Update()
    {
        if (isPaused)
        {
            return;
        }
        // Keyboard or controller switching uses the variant that also makes the camera follow.
        if (_inputManager.GetButtonDown("Switch"))
        {
            SwitchCharactersFollow();
        }

        UpdateJustClicked();
        if (justClicked)
        {
            // Puts the touch sprite one unit in front of the main camera at the pointer and plays
            // its click animation.
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
            touch.transform.position = touchPos;
            touch.Play("click");
        }
        // Null on every frame without a click, so the state logic sees a picked object only in the
        // click frame.
        clickedGameObj = JustClickedGameObj();
        if(clickedGameObj != null)
        {
            // lastClickedGameObj and lastClickedFieldPos keep the last real pick across the
            // following empty frames.
            lastClickedGameObj = clickedGameObj;
            lastClickedFieldPos = clickedGameObj.transform.position;
        }

        ControllerControls();
    
        // Copied before the state code runs, so button-state transitions compare against the
        // previous frame.
        lastIngameButtonState = ingameButtonState;

        UpdateNonMobileState();
        ExecuteCharStates();
        foreach (MainChar m in mainCharacters)
        {
            m.MainCharUpdate();
        }
        foreach (LazyOne l in lazyOnes)
        {
            l.LazyUpdate();
        }
        if(lyingOnes.Length != 0)
        {
            foreach (LyingOne l in lyingOnes)
            {
                l.LyingUpdate();
            }
        }

        foreach (DeadOne d in deadOnes)
        {
            d.DeadUpdate();
        }

        foreach (FlyingOne f in flyingOnes)
        {
            f.FlyingUpdate();
        }

        foreach (ColdOne c in coldOnes)
        {
            c.ColdUpdate();
        }

        saveManager.UpdateSaveManager();
        lastCharState = characterState;
        lastTouchCount = Input.touchCount;
    }
    /// <summary>
    /// While the menu is closed, a click on a Talkable with a free cell above it, or on a WalkBox
    /// not standing on a Buzzer, opens it. Otherwise a click while it is active sets toClose, and
    /// one frame later the toClose seen in lastIngameButtonState sets closed.
    /// </summary>
    void UpdateIngameButtonState()
    {
        if (clickedGameObj != null && ingameButtonState == ingameButtonStates.closed)
        {
            WalkBox testBox = clickedGameObj.GetComponent<WalkBox>();
            Talkable talk = clickedGameObj.GetComponent<Talkable>();
            // Reads the cell just below the clicked object, which is where a walk box's supporting
            // entity sits.
            FieldNode.entityIds entityBelowBox = field[(int)clickedGameObj.transform.position.x, (int)clickedGameObj.transform.position.y - 1, (int)clickedGameObj.transform.position.z].entityId;
            if (talk)
            {
                if (isFree(clickedGameObj.transform.position + Vector3.up))
                {
                    ingameButtonState = ingameButtonStates.active;
                    Debug.Log("OPEN MENU");
                    return;
                }
            }
            else if (testBox && entityBelowBox != FieldNode.entityIds.Buzzer)
            {
                ingameButtonState = ingameButtonStates.active;
                Debug.Log("OPEN MENU");
                return;
            }
        }
        else
        {
            if (justClicked && ingameButtonState == ingameButtonStates.active)
            {
                
                ingameButtonState = ingameButtonStates.toClose;
                return;
            }
            if(lastIngameButtonState == ingameButtonStates.toClose)
            {
                ingameButtonState = ingameButtonStates.closed;
            }
        }

    }
    /// <summary>
    /// Acts only on transitions. Entering active shows the menu, and entering closed hides it.
    /// Staying in a state, or entering toClose, does nothing.
    /// </summary>
    void DoButtonStates()
    {
        if(ingameButtonState == ingameButtonStates.active && lastIngameButtonState != ingameButtonStates.active)
        {
            DoIngameButtonActive(true);
            return;
        }
        if(ingameButtonState == ingameButtonStates.closed && lastIngameButtonState != ingameButtonStates.closed)
        {
            DoIngameButtonActive(false);
        }
    }
    /// <summary>
    /// Showing the menu aims it at clickedGameObj, so that object must be non-null whenever true is
    /// passed.
    /// </summary>
    void DoIngameButtonActive(bool _value)
    {
        if (_value)
        {
            ingameButtonMenu.SetTarget(clickedGameObj.transform);
            
        }
        ingameButtonMenu.SetVisible(_value);
        ingameButtonMenu.gameObject.SetActive(_value);
        
    }

    /// <summary>
    /// Carries out the state chosen this frame. Each branch returns, so only one action runs per
    /// frame.
    /// </summary>
    void ExecuteCharStates()
    {
        if(characterState == characterStates.switchCharacter)
        {
            SwitchCharacters();
            return;
        }
        if(characterState == characterStates.talk)
        {
            // Talk is only chosen when an entity was picked this frame, so clickedGameObj is set
            // here.
            TalkTo(clickedGameObj.transform.position);
            return;
        }
        if(characterState == characterStates.walk)
        {
            // A click on empty space is projected onto a plane through the character and clamped
            // into the grid before it becomes the walk target.
            if(clickedGameObj == null)
            {
                Vector3 nowherePos = NoWherePos();
                nowherePos = ClampToField(nowherePos);
                SetTarget(nowherePos);
                return;
            }
            AirStream isAirStream = clickedGameObj.GetComponent<AirStream>();
            GameEntity entity = clickedGameObj.GetComponent<GameEntity>();
            WalkBox isWalkBox = clickedGameObj.GetComponent<WalkBox>();

            if (isAirStream)
            {
                SetTarget(isAirStream.transform.position);
                return;
            }
            // The entity overload targets the cell one above the entity, so the character walks
            // onto it.
            if (entity)
            {
                SetTarget(entity);
                return;
            }
           
            if (isWalkBox)
            {
                SetTarget(isWalkBox.transform.position);
            }
        }

    }
     /// <summary>
     /// Chooses the state in priority order. A click on nothing means walk. A frame after any
     /// non-idle state, or a frame with no pick, means idle. Clicking the other character means
     /// switch. A walk box or airstream means walk. A Block or Buzzer means walk. Any other entity
     /// that is not the current character means talk. For example, clicking Hate while Love is
     /// selected gives switchCharacter, and clicking Love itself ends idle.
     /// </summary>
     void UpdateNonMobileState()
    {
        GameEntity entity = null;
        AirStream isAirStream = null;
        WalkBox isWalkBox = null;

        if (clickedGameObj != null)
        {
            entity = clickedGameObj.GetComponent<GameEntity>();
            isAirStream = clickedGameObj.GetComponent<AirStream>();
            isWalkBox = clickedGameObj.GetComponent<WalkBox>();
        }

        if (justClicked && clickedGameObj == null)
        {
            characterState = characterStates.walk;
            return;
        }
   
        // This makes a click on an object in the frame right after a walk, talk or switch count as
        // idle.
        if(lastCharState != characterStates.idle || clickedGameObj == null)
        {
            characterState = characterStates.idle;
            return;
        }

        if (entity)
        {
            if ((entity.entityId == FieldNode.entityIds.Love && currCharracter().entityId != FieldNode.entityIds.Love) || (entity.entityId == FieldNode.entityIds.Hate && currCharracter().entityId != FieldNode.entityIds.Hate))
            {
                characterState = characterStates.switchCharacter;
                return;
            }
        }

        if (isAirStream || isWalkBox)
        {
            if (!IsCurrentCharacter(clickedGameObj))
            {
                characterState = characterStates.walk;
                return;
            }
        }
        // && binds tighter than ||, so this reads as a Block entity or a Buzzer entity.
        if (entity && entity.entityId == FieldNode.entityIds.Block || entity && entity.entityId == FieldNode.entityIds.Buzzer)
        {
            characterState = characterStates.walk;
            return;
        }

        if (entity && !IsCurrentCharacter(clickedGameObj) && entity.entityId != FieldNode.entityIds.Block)
        {
            characterState = characterStates.talk;
            return;
        }
        characterState = characterStates.idle;
    }
    /// <summary>
    /// True only when the object has a MainChar component and its GameEntity id matches the current
    /// character's id.
    /// </summary>
    bool IsCurrentCharacter(GameObject _obj)
    {
        MainChar mainChar = _obj.GetComponent<MainChar>();
        GameEntity entity = _obj.GetComponent<GameEntity>();
        if (mainChar && entity.entityId == currCharracter().entityId)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Truncates the position to cell indices. The position must be in bounds, because the array
    /// index throws otherwise.
    /// </summary>
    public void SetId(Vector3 tilePos, FieldNode.entityIds id)
    {
        field[(int)tilePos.x, (int)tilePos.y, (int)tilePos.z].entityId = id;
    }

    /// <summary>
    /// Besides the airstream flag, stores which Blowing position created the stream.
    /// GetBlowingIdPos reads it back.
    /// </summary>
    public void SetAir(Vector3 tilePos, bool isAir,Vector3 parentBlowingIdPos)
    {
        field[(int)tilePos.x, (int)tilePos.y, (int)tilePos.z].isAirstream = isAir;
        field[(int)tilePos.x, (int)tilePos.y, (int)tilePos.z].blowingCreatedAirId = parentBlowingIdPos;
    }


    public Vector3 GetBlowingIdPos(Vector3 tilePos)
    {
        return field[(int)tilePos.x, (int)tilePos.y, (int)tilePos.z].blowingCreatedAirId;
    }

    /// <summary>
    /// Frees the old cell, writes the id into the new one and relinks the box around the old
    /// position. With the default 3, that box spans from position minus 3 up to, but not including,
    /// position plus 3 on each axis. Only Love and Hate count steps and trigger goodies and
    /// switches. Walk boxes are rebuilt at the end because ids changed.
    /// </summary>
    public void MoveEntityInTiles(GameEntity Entity, Vector3 orgPos, Vector3 targetPos,float arroundConnect = 3)
    {
        SetId(orgPos, FieldNode.entityIds.Free);
        SetId(targetPos, Entity.entityId);
        ConnectNeigboursArround(orgPos, new Vector3(arroundConnect,arroundConnect,arroundConnect));
        if (Entity.entityId == FieldNode.entityIds.Hate || Entity.entityId == FieldNode.entityIds.Love)
        {
            if (isGrounded(targetPos) || InAir(targetPos))
            {
                steps++;
            }
            CheckForGoodie(targetPos);
            CheckForSwitch(targetPos);
        }
        RefreshWalkBoxes();
    }

    /// <summary>
    /// A vertical half-size equal to the grid height makes the relinked area cover the whole
    /// column, in a 6×6 footprint around the position.
    /// </summary>
    public void RefreshConnectVertical(Vector3 _pos)
    {
        ConnectNeigboursArround(_pos, new Vector3(3, fieldDimension.y, 3));
    }

    FieldNode GetFieldNode(Vector3 pos)
    {
        return field[(int)pos.x, (int)pos.y, (int)pos.z];
    }
    /// <summary>
    /// On a click frame, returns the closest object the main camera ray hits within 200 units, but
    /// only if it has a GameEntity, AirStream or WalkBox. Any hit by the menu camera ray comes
    /// first and cancels the pick.
    /// </summary>
    GameObject JustClickedGameObj()
    {
        if (justClicked)
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(menuCam.ScreenPointToRay(Input.mousePosition), out hit, 200))
            {
                return null;
            }
            if (Physics.Raycast(ray, out hit, 200))
            {
                GameEntity entity = hit.transform.GetComponent<GameEntity>();
                AirStream isAirStream = hit.transform.GetComponent<AirStream>();
                WalkBox isWalkBox = hit.transform.GetComponent<WalkBox>();
                if (!entity && !isAirStream && !isWalkBox)
                {
                    return null;
                }
                return hit.transform.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks an action from the face that was hit. An airstream or the top face of an entity means
    /// walk there. The side of the other character means switch. The side of the current character
    /// does nothing. The side of anything else means talk to it.
    /// </summary>
    void SetCharacterState()
    {
        if (justClicked)
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(menuCam.ScreenPointToRay(Input.mousePosition), out hit, 200))
            {
                return;
            }
            if (Physics.Raycast(ray, out hit, 200))
            {
                GameEntity entity = hit.transform.GetComponent<GameEntity>();
                AirStream isAirStream = hit.transform.GetComponent<AirStream>();
                if (!entity && !isAirStream)
                {
                    return;
                }
                Vector3 normal = hit.normal;

                if (isAirStream)
                {
                    SetTarget(isAirStream.transform.position);
                    return;
                }
                if (normal == Vector3.up && entity)
                {
                    SetTarget(entity);
                    return;
                }
                // entity is non-null here, because a hit with neither component returned earlier
                // and an airstream hit returned just above.
                if ((entity.entityId == FieldNode.entityIds.Love && normal != Vector3.up && currCharracter().entityId != FieldNode.entityIds.Love) || (entity.entityId == FieldNode.entityIds.Hate && normal != Vector3.up && currCharracter().entityId != FieldNode.entityIds.Hate))
                {
                    SwitchCharacters();
                    return;
                }
                else
                {
                    if (entity.entityId == FieldNode.entityIds.Love || entity.entityId == FieldNode.entityIds.Hate)
                    {
                        return;
                    }
                }
                TalkTo(hit.transform.position);

            }
        }
    }

    public void TriggerTalkTo(Transform _transform)
    {

    }
    void ControllerControls()
    {
    }

   

    /// <summary>
    /// Walking clears the controller talk state, a move in the previous state becomes aim, and
    /// holding Fire1 otherwise enters move.
    /// </summary>
    void SetTalkControllerState()
    {
        if (characterState == characterStates.walk)
        {
            currentTalkState = TalkStates.none;
            return;
        }
        if (lastTalkState == TalkStates.move)
        {
            currentTalkState = TalkStates.aim;
            return;
        }


        if (currentTalkState != TalkStates.move 
            && Input.GetButton("Fire1"))
        {
            currentTalkState = TalkStates.move;
        }
    }


    void DoMove()
    {
       
    }

    /// <summary>
    /// Moves the aim at most once per aimFriction seconds, and only when the right stick is pushed
    /// past 0.2. It then retargets the talk selector and moves this object's own transform onto the
    /// newly chosen Talkable.
    /// </summary>
    void DoAim()
    {
        
        if (currentSelectedToTalkTo == null)
        {
            return;
        }
        if (Time.time - lastAim < aimFriction)
        {
            return;
        }
        if(InputInterface().magnitude > 0.2f)
        {
            Debug.DrawRay(currentSelectedToTalkTo.transform.position, InputInterface());
            currentSelectedToTalkTo = GetNearestEntity();
            talkSelector.SetTarget(currentSelectedToTalkTo.transform);
            transform.position = currentSelectedToTalkTo.transform.position;
            lastAim = Time.time;
        }
    }

    /// <summary>
    /// Keeps the Talkables whose screen direction from the current target lies within 45 degrees of
    /// the stick direction, then picks the one closest on screen; on equal distance the later one
    /// wins. For example, with the stick at (1,0) and the target at (100,100), candidates at
    /// (150,100) (0°, 50 px) and (200,120) (about 11°, 102 px) give the first. With no candidates,
    /// the current target's Talkable is returned.
    /// </summary>
    Talkable GetNearestEntity()
    {
        Talkable nearestEntity = currentSelectedToTalkTo.GetComponent<Talkable>();
        Vector2 aimDir = InputInterface();
        float diffAngle = 45;
        Vector2 basePos = ScreenPos(currentSelectedToTalkTo.transform);
        List<Talkable> candidates = new List<Talkable>();
        for (int i = 0; i < talkableEntities.Length; i++)
        {
            Vector2 entityPos = ScreenPos(talkableEntities[i].transform);
            float diff = AimAngleDiff(aimDir, basePos, entityPos);
            if (diff <= diffAngle && talkableEntities[i] != currentSelectedToTalkTo)
            {
                candidates.Add(talkableEntities[i]);
                nearestEntity = candidates[0];
                Debug.Log("New entity selected");
            }
        }
        if (candidates.Count > 0)
        {
            float tempDistance = Vector2.Distance(ScreenPos(candidates[0].transform), basePos);
            for (int i = 0; i < candidates.Count; i++)
            {
                float actulDistance = Vector2.Distance(ScreenPos(candidates[i].transform), basePos);
                if (actulDistance <= tempDistance)
                {
                    tempDistance = actulDistance;
                    nearestEntity = candidates[i];
                }
            }
        }
        return nearestEntity;
    }

    /// <summary>
    /// Reads the second stick through the input axes named "Horizontal2" and "Vertical2".
    /// </summary>
    Vector2 InputInterface()
    {
        return new Vector2(Input.GetAxis("Horizontal2"), Input.GetAxis("Vertical2"));
    }

    /// <summary>
    /// Screen position in pixels from the bottom-left, through the main camera, with depth dropped.
    /// </summary>
    Vector2 ScreenPos(Transform target)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
        Debug.Log("target is " + pos.x + " pixels from the left");
        return new Vector2(pos.x, pos.y);
    }

    /// <summary>
    /// Unsigned angle in degrees, from 0 to 180, between the aim direction and the direction from
    /// basePos to targetPos.
    /// </summary>
    float AimAngleDiff(Vector2 aimDir, Vector2 basePos, Vector2 targetPos)
    {
        Vector2 targetDir = targetPos - basePos;
        return Vector2.Angle(aimDir, targetDir);
    }

    /// <summary>
    /// True only when x and z both have a magnitude of exactly 1, as in (1,0,-1). (0.7,0,0.7) gives
    /// false.
    /// </summary>
    bool is45Degree(Vector3 input)
    {
        if(Mathf.Abs(input.x) == 1 && Mathf.Abs(input.z) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A dead character cannot talk. Otherwise the request goes to the routine for the current
    /// character's id.
    /// </summary>
    private void TalkTo(Vector3 pos)
    {
        if (currCharracter().GetComponent<MainChar>().state == MainChar.States.dead)
        {
            return;
        }
        if (currCharracter().entityId == FieldNode.entityIds.Love)
        {
            LoveTalkTo(pos);
            return;
        }
        if (currCharracter().entityId == FieldNode.entityIds.Hate)
        {
            HateTalkTo(pos);
        }
    }

    public void TriggerTalkTo(Vector3 pos)
    {
        TalkTo(pos);
    }
    int hateTalkCounter = 0;
    int loveTalkCounter = 0;
    /// <summary>
    /// Spawns a Hate speech bubble a quarter tile from the character in the snapped horizontal
    /// direction. For example, an offset of (3,0,1) normalizes to about (0.95,0,0.32), snaps to
    /// (0.95,0,0), and flattening and normalizing gives (1,0,0). When x and z have equal magnitude,
    /// both snap to 0, and the flattened direction has no length, so the bubble starts on the
    /// character.
    /// </summary>
    private void HateTalkTo(Vector3 pos)
    {
        hateTalkCounter++;
        StartCoroutine(GiveFeedback(pos, feedbackType.side));
        Vector3 moveDir = (pos - currCharracter().transform.position).normalized;

        Vector3 fixMoveDir = SnapTo(moveDir, 90);
        fixMoveDir = new Vector3(fixMoveDir.x, 0, fixMoveDir.z);
        fixMoveDir = fixMoveDir.normalized;
        
        Vector3 bubblePos = currCharracter().transform.position + (fixMoveDir * .25f);
        SpeakBubble sb = Instantiate(speakBubble, bubblePos, Quaternion.identity);
        sb.SetSpeakType(SpeakBubble.speakTypes.Hate);
        // The bubble's moveDir is the snapped vector before flattening, so it keeps the y part of
        // the direction.
        sb.moveDir = SnapTo(moveDir,90);
        Debug.DrawRay(currCharracter().transform.position, moveDir * 30, Color.red, 2000);
        sb.SetParentPos(currCharracter().transform.position);
        sb.SetParentEntity(currCharracter());
        currCharracter().GetComponent<MainChar>().SetState(MainChar.States.talk);
        // Hate's talk target is the clicked position itself. Love's is the character position plus
        // the snapped direction.
        currCharracter().GetComponent<MainChar>().SetTalkTarget(pos);
    }

    /// <summary>
    /// Same bubble setup as HateTalkTo, with the Love speak type and its own counter.
    /// </summary>
    private void LoveTalkTo(Vector3 pos)
    {
        loveTalkCounter++;
        StartCoroutine(GiveFeedback(pos, feedbackType.side));
        Vector3 moveDir = (pos - currCharracter().transform.position).normalized;

        Vector3 fixMoveDir = SnapTo(moveDir, 90);
        fixMoveDir = new Vector3(fixMoveDir.x, 0, fixMoveDir.z);
        fixMoveDir = fixMoveDir.normalized;
        Vector3 bubblePos = currCharracter().transform.position + (fixMoveDir * .25f);
        SpeakBubble sb = Instantiate(speakBubble, bubblePos, Quaternion.identity);
        sb.moveDir = SnapTo(moveDir, 90);
        sb.SetParentPos(currCharracter().transform.position);
        sb.SetSpeakType(SpeakBubble.speakTypes.Love);
        sb.SetParentEntity(currCharracter());
        
        currCharracter().GetComponent<MainChar>().SetState(MainChar.States.talk);
        currCharracter().GetComponent<MainChar>().SetTalkTarget(SnapTo(moveDir, 90) + currCharracter().transform.position);
    }

    /// <summary>
    /// A click is a Fire1 release within clickTime of the press, with little pointer movement. On
    /// frames without a release, timeTotal stays at 100, so they never count. For example, a 0.3 s
    /// press and release gives a click, and a 0.5 s one does not.
    /// </summary>
    void UpdateJustClicked()
    {
        RaycastHit menuHit;
        if (Physics.Raycast(menuCam.ScreenPointToRay(Input.mousePosition), out menuHit, 200))
        {
            justClicked = false;

            return;
        }

        float timeTotal = 100;
        if (Input.GetButtonDown("Fire1"))
        {
            clickStarted = Time.time;
            lastMousePos = Input.mousePosition;

        }
        else if (Input.GetButtonUp("Fire1"))
        {
            timeTotal = Time.time - clickStarted;

        }

        Vector3 mouseDelta = Vector3.zero;
        if (Input.touchCount == 1 && lastTouchCount < 2)
        {
            // Movement is measured only with exactly one touch after fewer than two, so mouse
            // input without touches always has zero movement. For example, a 20 px drift on a 1000
            // px screen at 0.016 s per frame gives 0.02 × 0.016 × 1000 = 0.32, which is over 0.1,
            // so it is no click.
            mouseDelta = (lastMousePos - Input.mousePosition) / Screen.height * Time.deltaTime * 1000f;
        }
        float mouseMovement = mouseDelta.magnitude;

        if (Input.touchCount == 2 && lastTouchCount == 2)
        {
            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);
            Vector2 firstDeltaPos = first.position - first.deltaPosition;
            Vector2 secondDeltaPos = second.position - second.deltaPosition;

            float deltaDistance = (firstDeltaPos - secondDeltaPos).magnitude;
            float distance = (first.position - second.position).magnitude;
        }


        if (timeTotal < clickTime && mouseMovement < .1f)
        {
            justClicked = true;
            return;
        }

        justClicked = false;
    }

    /// <summary>
    /// Rounds the entity position up and aims one tile above it, so an entity at (3,1,5) makes the
    /// target (3,2,5).
    /// </summary>
    private void SetTarget(GameEntity entity)
    {
        targetPos = entity.transform.position;
        targetPos = RoundCiel(targetPos);
        currCharracter().GetComponent<MainChar>().SetTarget(targetPos + Vector3.up);
    }

    /// <summary>
    /// Shows the click marker at the raw point, then rounds each axis up. For example, (2.3,1,4)
    /// becomes (3,1,4).
    /// </summary>
    private void SetTarget(Vector3 _target)
    {
        DoFeedback(_target);
        currCharracter().GetComponent<MainChar>().SetTarget(RoundCiel(_target));

    }
    
    public void TriggerTarget(GameEntity entity)
    {
        SetTarget(entity);
    }

    /// <summary>
    /// Keeps y and whichever of x or z has the larger magnitude, and zeroes the other. On a tie,
    /// both x and z become 0. For example, (0.6,0.1,-0.8) becomes (0,0.1,-0.8).
    /// </summary>
    Vector3 SnapTo(Vector3 v3, float snapAngle)
    {
        float x = 0;
        float y = 0;
        float z = 0; ;

        if (Mathf.Abs(v3.x) > Mathf.Abs(v3.z))
        {
            x = v3.x;
            z = 0;
        }
        else if (Mathf.Abs(v3.x) < Mathf.Abs(v3.z))
        {
            z = v3.z;
            x = 0;
        }
        y = v3.y;

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// A cell counts as free when it holds Free or Goodie, so characters can enter cells with
    /// collectibles. A missing grid or an out-of-bounds position gives false.
    /// </summary>
    public bool isFree(Vector3 pos)
    {
        if(field == null)
        {
            return false;
        }

        if (IsOutOfBounds(pos))
        {
            return false;
        }
        if(field[(int)pos.x, (int)pos.y, (int)pos.z].entityId == FieldNode.entityIds.Free || field[(int)pos.x, (int)pos.y, (int)pos.z].entityId == FieldNode.entityIds.Goodie)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes each scene entity's id into the cell at its truncated position. When two entities
    /// share a cell, the later one in the find order wins.
    /// </summary>
    public void InitGrid()
    {
        GameEntity[] entities = GameObject.FindObjectsOfType<GameEntity>();
        for(int i = 0;i< entities.Length; i++)
        {
            if(entities[i].entityId != FieldNode.entityIds.Free || entities[i].entityId != FieldNode.entityIds.Goodie)
            {
               

                field[(int)entities[i].transform.position.x, (int)entities[i].transform.position.y, (int)entities[i].transform.position.z].entityId = entities[i].entityId;
            }
          
        }

    }

    /// <summary>
    /// The valid range on each axis is 0 up to, but not including, the dimension. -0.5 is out,
    /// while 19.5 is in and truncates to cell 19.
    /// </summary>
    bool IsOutOfBounds(Vector3 pos)
    {
        if (pos.x < 0 || pos.y < 0 || pos.z < 0)
        {
            return true;
        }
        if (pos.x >= fieldDimension.x || pos.y >= fieldDimension.y || pos.z >= fieldDimension.z)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves to the next character, wrapping to 0 at the end of the list. If that character is
    /// dead, the switch is refused and the current selection stays. The selector, camera, feedback
    /// and walk boxes then follow the new character.
    /// </summary>
    public void SwitchCharacters()
    {
        AudioController.Play("click");
        int tempId = curCharacterId + 1;
        if (tempId >= Characters.Count)
        {
            tempId = 0;
        }

        if (Characters[tempId].GetComponent<MainChar>().state == MainChar.States.dead)
        {
            Debug.Log("char is Dead");
            return;
        }
        curCharacterId = tempId;
        selectedCharacter = Characters[curCharacterId];
        selector.Switch(Characters[curCharacterId].transform);
        camContr.SetTarget(Characters[curCharacterId].gameObject);
        StartCoroutine(GiveFeedback(Characters[curCharacterId].transform.position, feedbackType.side));
        RefreshWalkBoxes();
    }

    /// <summary>
    /// Same as SwitchCharacters, and also tells the camera to follow the new character.
    /// </summary>
    public void SwitchCharactersFollow()
    {
        AudioController.Play("click");
        int tempId = curCharacterId + 1;
        if (tempId >= Characters.Count)
        {
            tempId = 0;
        }

        if (Characters[tempId].GetComponent<MainChar>().state == MainChar.States.dead)
        {
            Debug.Log("char is Dead");
            return;
        }
        curCharacterId = tempId;
        selectedCharacter = Characters[curCharacterId];
        selector.Switch(Characters[curCharacterId].transform);
        camContr.SetTarget(Characters[curCharacterId].gameObject);
        StartCoroutine(GiveFeedback(Characters[curCharacterId].transform.position, feedbackType.side));
        RefreshWalkBoxes();
        camContr.TriggerFollow();
    }

    /// <summary>
    /// Selects by id without a dead check, without a click sound and without refreshing walk boxes.
    /// If no character has the id, nothing changes.
    /// </summary>
    public void SwitchToCharacter(FieldNode.entityIds _character)
    {
        for(int i = 0; i < Characters.Count; i++)
        {
            if(Characters[i].entityId == _character)
            {
                selector.Switch(Characters[i].transform);
                camContr.SetTarget(Characters[i].gameObject);
                StartCoroutine(GiveFeedback(Characters[i].transform.position, feedbackType.side));
                curCharacterId = i;
                selectedCharacter = Characters[i];
            }
        }
    }

    /// <summary>
    /// Null only before TriggerAwake creates Characters. Callers expect at least one Love or Hate
    /// in the list.
    /// </summary>
    GameEntity currCharracter()
    {
        if(Characters == null)
        {
            return null;
        }
        return Characters[curCharacterId];
    }
    
    /// <summary>
    /// Searches the whole scene on every call and returns the first match in find order, or null if
    /// there is none.
    /// </summary>
    public GameEntity GetEntity(FieldNode.entityIds id)
    {
        foreach(GameEntity e in GameObject.FindObjectsOfType<GameEntity>())
        {
            if(e.entityId == id)
            {
                return e;
            }
        }
        return null;
    }
    /// <summary>
    /// Scans down from baseTile itself and returns the cell above the first non-Free cell. For
    /// example, base (4,6,2) with a block at (4,2,2) gives (4,3,2). An empty column returns
    /// baseTile. Unlike isFree, a Goodie counts as solid here.
    /// </summary>
    Vector3 GetLandingTile(Vector3 baseTile)
    {
        Vector3 landingTile = baseTile;
        for(int y = (int)baseTile.y; y >= 0; y--)
        {
            Vector3 testVector = new Vector3(baseTile.x, y, baseTile.z);

            if(field[(int)testVector.x,(int)testVector.y,(int)testVector.z].entityId != FieldNode.entityIds.Free)
            {
                landingTile = testVector + Vector3.up;
                return landingTile;
            }
        }
        return landingTile;
    }
    /// <summary>
    /// The same downward scan as GetLandingTile, returning the grid node instead of a position.
    /// </summary>
    FieldNode GetLandingTileNode(Vector3 baseTile)
    {
        Vector3 landingTile = baseTile;
        for (int y = (int)baseTile.y; y >= 0; y--)
        {
            Vector3 testVector = new Vector3(baseTile.x, y, baseTile.z);

            if (field[(int)testVector.x, (int)testVector.y, (int)testVector.z].entityId != FieldNode.entityIds.Free)
            {
                landingTile = testVector + Vector3.up;
                return field[(int)landingTile.x, (int)landingTile.y, (int)landingTile.z];
            }
        }
        return field[(int)landingTile.x, (int)landingTile.y, (int)landingTile.z];
    }

    /// <summary>
    /// Returns the first Block, BlowingOne or FlyingOne above baseTile. With none, it returns the
    /// top row, y = 19. A tile already on the top row returns itself.
    /// </summary>
    public Vector3 GetCieling(Vector3 baseTile)
    {
        if(IsOutOfBounds(baseTile+ Vector3.up))
        {
            return baseTile;
        }
        for(int y = (int)baseTile.y + 1; y < fieldDimension.y; y++)
        {
            if(field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.Block || field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.BlowingOne || field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.FlyingOne)
            {
                return new Vector3(baseTile.x, y, baseTile.z);
            }
        }
        return new Vector3(baseTile.x,fieldDimension.y -1,baseTile.z);
    }

    /// <summary>
    /// Decides whether a blower at baseTile is stopped. The top row, or a Block or FlyingOne
    /// directly above, means blocked. Scanning upward, a Block or FlyingOne higher up means not
    /// blocked, while any listed creature, or a second Love or Hate, means blocked. For example,
    /// Love at y+1 and Hate at y+2 give true, and Love at y+1 with a Block at y+3 gives false.
    /// </summary>
    public bool BlowinIsBlocked(Vector3 baseTile)
    {
       
        if(IsOutOfBounds(baseTile + Vector3.up))
        {
            return true;
        }
        FieldNode abovePos = field[(int)baseTile.x, (int)baseTile.y + 1, (int)baseTile.z];
        if(IsOutOfBounds(baseTile + Vector3.up) || abovePos.entityId == FieldNode.entityIds.Block || abovePos.entityId == FieldNode.entityIds.FlyingOne)
        {
            return true;
        }
        int heroCount = 0;
        for (int y = (int)baseTile.y + 1; y <= fieldDimension.y-1; y++)
        {
     
            if (field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.Love || field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.Hate)
            {
                heroCount++;
            }
            if(field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.Block || field[(int)baseTile.x, y, (int)baseTile.z].entityId == FieldNode.entityIds.FlyingOne)
            {
                return false;
            }
            FieldNode.entityIds idAbove = field[(int)baseTile.x, y, (int)baseTile.z].entityId;
            if(idAbove == FieldNode.entityIds.Lazy || idAbove == FieldNode.entityIds.BlowingOne || idAbove == FieldNode.entityIds.ColdOne || idAbove == FieldNode.entityIds.DeadOne || idAbove == FieldNode.entityIds.RedButtonOne || idAbove == FieldNode.entityIds.LyingOne || heroCount > 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the tile and every cell below it down to y=0 are Free. A Goodie or anything
    /// else in the column gives false.
    /// </summary>
    public bool FallToDeath(Vector3 tile)
    {
        for(int y = (int)tile.y; y >= 0; y--)
        {
            Vector3 testVector = new Vector3(tile.x, y, tile.z);
            if(field[(int)testVector.x, (int)testVector.y, (int)testVector.z].entityId != FieldNode.entityIds.Free)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when the cell below holds anything but Free. Out-of-bounds positions, y=0 and y=1 all
    /// give false.
    /// </summary>
    public bool isGrounded(Vector3 pos)
    {
        if (IsOutOfBounds(pos) || IsOutOfBounds(pos-Vector3.up) || pos.y == 1)
        {
            return false;
        }
        if (field[(int)pos.x, (int)pos.y-1, (int)pos.z].entityId != FieldNode.entityIds.Free)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The top row counts as under a ceiling, and so does any non-Free cell directly above,
    /// including a Goodie.
    /// </summary>
    public bool UnderCieling(Vector3 pos)
    {
        if (IsOutOfBounds(pos + Vector3.up))
        {
            return true;
        }
        if (field[(int)pos.x, (int)pos.y + 1, (int)pos.z].entityId != FieldNode.entityIds.Free)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Has no bounds check, so callers pass positions inside the grid.
    /// </summary>
    public bool InAir(Vector3 pos)
    {
        return field[(int)pos.x, (int)pos.y, (int)pos.z].isAirstream;
    }

    public bool OnBlowing(Vector3 pos)
    {
        if(field[(int)pos.x, (int)pos.y, (int)pos.z].entityId == FieldNode.entityIds.BlowingOne)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tests the cell below the position for a Buzzer or a RedButtonOne.
    /// </summary>
    public bool OnBuzzer(Vector3 pos)
    {
        if(IsOutOfBounds(pos))
        {
            return false;
        }
        if(field[(int)pos.x, (int)pos.y-1, (int)pos.z].entityId == FieldNode.entityIds.Buzzer || field[(int)pos.x, (int)pos.y - 1, (int)pos.z].entityId == FieldNode.entityIds.RedButtonOne)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rounds each axis up. For example, (2.1,0,-0.5) becomes (3,0,0).
    /// </summary>
    public Vector3 RoundCiel(Vector3 _input)
    {
        return new Vector3(Mathf.CeilToInt(_input.x), Mathf.CeilToInt(_input.y), Mathf.CeilToInt(_input.z));
    }

    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public Vector3 Round(Vector3 _input)
    {
        return new Vector3(Mathf.RoundToInt(_input.x), Mathf.RoundToInt(_input.y), Mathf.RoundToInt(_input.z));
    }

    /// <summary>
    /// Clamps each axis into the grid. For example, (25,-3,7) becomes (19,0,7).
    /// </summary>
    public Vector3 ClampToField(Vector3 _input)
    {
        float newX = Mathf.Clamp(_input.x, 0, fieldDimension.x - 1);
        float newY = Mathf.Clamp(_input.y, 0, fieldDimension.y - 1);
        float newZ = Mathf.Clamp(_input.z, 0, fieldDimension.z - 1);
        return new Vector3(newX, newY, newZ);
    }

    /// <summary>
    /// Replaces the grid with 8000 new Free nodes that know their coordinates. Any earlier ids and
    /// links are dropped.
    /// </summary>
    public void InitField()
    {
        field = new FieldNode[(int)fieldDimension.x, (int)fieldDimension.y, (int)fieldDimension.z];
        for (int x = 0; x < fieldDimension.x; x++)
        {
            for (int y = 0; y < fieldDimension.y; y++)
            {
                for (int z = 0; z < fieldDimension.z; z++)
                {
                    FieldNode temp = new FieldNode(FieldNode.entityIds.Free, x, y, z);
                    field[x,y,z] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Lists the cells in the start column from start.y up to, but not including, end.y. For
    /// example, start (3,1,3) and end (3,5,3) give y = 1 to 4. An out-of-bounds end gives just the
    /// start, and an end at or below the start gives an empty list.
    /// </summary>
    public List<Vector3> GetAirstream(Vector3 startPoint, Vector3 endPoint)
    {
        List<Vector3> airStream = new List<Vector3>();
        Debug.Log(endPoint);

        if (IsOutOfBounds(endPoint))
        {
            airStream.Add(startPoint);
            return airStream;
        }

        for (int i = (int)startPoint.y; i < endPoint.y; i++)
        {
            airStream.Add(new Vector3(startPoint.x, i, startPoint.z));

        }



        return airStream;
    }

    /// <summary>
    /// Sets the airstream flag on each listed cell, with no bounds check.
    /// </summary>
    public void WriteAirStreamValue(List<Vector3> stream, bool value)
    {
        foreach (Vector3 vectorPos in stream)
        {
            field[(int)vectorPos.x, (int)vectorPos.y, (int)vectorPos.z].isAirstream = value;
        }
    }

    /// <summary>
    /// Relinks only the cells chosen at start-up. Reset clears each cell's outgoing links but keeps
    /// its neighbourParents.
    /// </summary>
    public void ConnectNeigbours()
    {
        foreach (FieldNode f in fieldsToConnect)
        {
            f.Reset();
            SetNeightbour(f);
        }
    }
    void ConnectList(List<FieldNode> list)
    {
        foreach (FieldNode f in list)
        {
            f.Reset();
            SetNeightbour(f);
        }
    }

    /// <summary>
    /// Collects the nodes in the half-open box from position minus size up to position plus size,
    /// skipping cells outside the grid. For example, position (5,5,5) and size (3,3,3) give x, y
    /// and z from 2 to 7, so 216 cells.
    /// </summary>
    List<FieldNode> FieldArea(Vector3 pos, Vector3 size)
    {
        List<FieldNode> areaNodes = new List<FieldNode>();
        for(int x =(int) pos.x - (int)size.x; x < pos.x + size.x;x++)
        {
            for (int y = (int)pos.y - (int)size.y; y < pos.y + size.y; y++)
            {
                for (int z = (int)pos.z - (int)size.z; z < pos.z + size.z; z++)
                {
                    Vector3 vector = new Vector3(x, y, z);
                    if (IsOutOfBounds(vector))
                    {
                        continue;
                    }
                    areaNodes.Add(field[x,y,z]);
                }
            }
        }
        return areaNodes;
    }

    /// <summary>
    /// Same box as FieldArea, but also skips cells flagged as airstream.
    /// </summary>
    List<FieldNode> FieldAreaWithoutAir(Vector3 pos, Vector3 size)
    {
        Debug.Log("NoAirList");
        List<FieldNode> areaNodes = new List<FieldNode>();
        for (int x = (int)pos.x - (int)size.x; x < pos.x + size.x; x++)
        {
            for (int y = (int)pos.y - (int)size.y; y < pos.y + size.y; y++)
            {
                for (int z = (int)pos.z - (int)size.z; z < pos.z + size.z; z++)
                {
                    Vector3 vector = new Vector3(x, y, z);
                    if (IsOutOfBounds(vector))
                    {
                        continue;
                    }
                    if(InAir(vector))
                    {
                        continue;
                    }
                    areaNodes.Add(field[x, y, z]);
                }
            }
        }
        return areaNodes;
    }


    /// <summary>
    /// Gives every node the same h, the start-to-end distance. Calc overwrites h for the nodes it
    /// reaches.
    /// </summary>
    void SetAllH(Vector3 start, Vector3 end)
    {
        foreach(FieldNode f in field)
        {
            SetH(f, start, end);
        }
    }

    /// <summary>
    /// Builds a cell's outgoing links. For each of the six directions, rules are tried in order and
    /// the first match wins. The rules allow: a level step between grounded cells, or from an
    /// airstream into a grounded cell; any move into an airstream cell; a drop to the landing cell
    /// when neither column is bottomless; and a climb onto the top of a one-high obstacle when the
    /// space above both is free. For example, standing at (2,1,2) on a block, with a block at
    /// (3,1,2) and (2,2,2) and (3,2,2) free, links to (3,2,2).
    /// </summary>
    void SetNeightbour(FieldNode _fieldNode)
    {

        Vector3[] neighbours =
        {
            Vector3.forward, 
            Vector3.back,
            Vector3.left,
            Vector3.right,
            Vector3.up,
            Vector3.down
        };

        // Blocks get no outgoing links.
        if (_fieldNode.entityId == FieldNode.entityIds.Block)
        {
            return;
        }
        Vector3 pos = _fieldNode.pos();

        bool free = false;
        bool grounded = false;
        bool airstream = false;

        for (int i = 0; i < neighbours.Length; i++)
        {

            Vector3 testPos = pos + neighbours[i];

            if (IsOutOfBounds(testPos))
            {
                continue;
            }
            free = isFree(testPos);
            grounded = isGrounded(testPos);
            airstream = InAir(testPos);
            if (free && grounded && testPos.y == _fieldNode.y && InAir(pos))
            {
                
                var tempNode = field[(int)testPos.x, (int)testPos.y, (int)testPos.z];
                _fieldNode.AddNeighbour(tempNode);
                continue;
            }
            if (free && grounded && isGrounded(pos) && testPos.y == _fieldNode.y && !airstream)
            {
               
                var tempNode = field[(int)testPos.x, (int)testPos.y, (int)testPos.z];
                _fieldNode.AddNeighbour(tempNode);
                continue;
            }
            // Airstream cells are entered from any direction, up and down included.
            if (free && airstream)
            {
              
                var tempNode = field[(int)testPos.x, (int)testPos.y, (int)testPos.z];
                _fieldNode.AddNeighbour(tempNode);
                continue;

            }
            // A drop links to the landing node below the neighbour instead of the empty neighbour
            // cell. Upward drops are excluded.
            if(free && !grounded && !FallToDeath(pos) && !FallToDeath(testPos) && isGrounded(pos) && neighbours[i] != Vector3.up)
            {
              
                var tempNode = GetLandingTileNode(testPos);
                _fieldNode.AddNeighbour(tempNode);
                continue;

            }
            if (free && !grounded && !FallToDeath(pos) && !FallToDeath(testPos) && InAir(pos))
            {
               
                var tempNode1 = GetLandingTileNode(testPos);
                _fieldNode.AddNeighbour(tempNode1);
                continue;
            }
            // The climb lands on the cell above the blocking neighbour and needs a free cell above
            // the source. Downward climbs are excluded.
            if (!free && !UnderCieling(pos) && isFree(testPos + Vector3.up)  && isGrounded(pos) && isGrounded(testPos + Vector3.up) && neighbours[i] != Vector3.down)
            {
             
                var tempNode = field[(int)testPos.x, (int)testPos.y + 1, (int)testPos.z];
                _fieldNode.AddNeighbour(tempNode);
                continue;

            }
            if(!free && !UnderCieling(pos) && isFree(testPos + Vector3.up) && InAir(pos) && isGrounded(testPos + Vector3.up))
            {
               
                var tempNode = field[(int)testPos.x, (int)testPos.y + 1, (int)testPos.z];
                _fieldNode.AddNeighbour(tempNode);
                continue;
            }


        }
    }

    void SetH(FieldNode _node, Vector3 start, Vector3 end)
    {
        _node.h = ManhattanDistance(start, end);
    }

    /// <summary>
    /// Returns an empty path when the target is directly above the current character and the
    /// character is not in an airstream. Otherwise it seeds the open list with the start and runs
    /// Calc. The result lists cells from the target back toward the start, without the start.
    /// </summary>
    public List<FieldNode> CalculatePath(FieldNode _start, FieldNode _end)
    {
        solution = new List<FieldNode>();

        if (SelectedCharBeneath(new Vector3(_end.x,_end.y,_end.z)) && !InAir(selectedCharacter.currentTilePos))
        {
            return solution;
        }

        solutionFound = false;
        SetAllH(new Vector3(_start.x, _start.y, _start.z), new Vector3(_end.x, _end.y, _end.z));
        closedList = new List<FieldNode>();
        openList = new List<FieldNode>();
        openList.Add(_start);
        Calc(_start, _end);
       

        return solution;
    }

    /// <summary>
    /// Relinks everything in the box and every node outside it that links into the box, so stale
    /// links on either side are rebuilt. Before relinking, each collected node forgets the incoming
    /// links from nodes inside the box, which re-add themselves as they are relinked.
    /// AddNeighbourParents skips duplicates.
    /// </summary>
    public void ConnectNeigboursArround(Vector3 _pos,Vector3 size)
    {
        List<FieldNode> areaNodes = FieldArea(_pos, size);
        List<FieldNode> areaNodesWithParentsArround = new List<FieldNode>();
        foreach (FieldNode fieldNode in areaNodes)
        {
            foreach (FieldNode fieldNodeParent in fieldNode.neighbourParents)
            {
                if (!areaNodesWithParentsArround.Contains(fieldNodeParent))
                {
                    areaNodesWithParentsArround.Add(fieldNodeParent);
                }
            }
        }
        

        foreach (FieldNode fieldNode in areaNodes)
        {
            if (!areaNodesWithParentsArround.Contains(fieldNode))
            {
                areaNodesWithParentsArround.Add(fieldNode);
            }
        }
        
        foreach(FieldNode fieldNode in areaNodesWithParentsArround)
        {
            fieldNode.removeParentsInsideRange(_pos, size);
        }

        ConnectList(areaNodesWithParentsArround);
    }

    /// <summary>
    /// True when the cell just below the position holds the current character's id. Positions on
    /// y=0 give false.
    /// </summary>
    bool SelectedCharBeneath(Vector3 _pos)
    {
        FieldNode.entityIds id = currCharracter().entityId;
        if (IsOutOfBounds(new Vector3((int)_pos.x, (int)_pos.y - 1, (int)_pos.z)))
        {
            Debug.Log(new Vector3((int)_pos.x, (int)_pos.y - 1, (int)_pos.z));
            return false;
        }
        if (field[(int)_pos.x, (int)_pos.y - 1, (int)_pos.z].entityId != id)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// A* over the neighbour links. Each round takes the lowest-f open node, ties going to the
    /// later entry, and closes it. A neighbour equal to the end is accepted when it is in an
    /// airstream or the current character is not directly under it. New nodes get g = parent g +
    /// Manhattan step cost, so a level step costs 1 and a drop of three rows one tile over costs 4,
    /// and h = Manhattan distance to the end. An open node is re-parented when reached more
    /// cheaply.
    /// </summary>
    void Calc(FieldNode _start, FieldNode _end)
    {
        while (!solutionFound && openList.Count != 0)
        {
            
            current = GetKnotWithBestF(openList);
            closedList.Add(current);
            openList.Remove(current);
            for (int i = 0; i < current.neighbour.Count; i++)
            {
                
                FieldNode neighbour = current.neighbour[i];
                // The condition reduces to: the neighbour is the end, and it is either in an
                // airstream or not directly above the current character.
                if (new Vector3(neighbour.x,neighbour.y,neighbour.z) == new Vector3(_end.x, _end.y, _end.z) && !SelectedCharBeneath(neighbour.pos()) && !InAir(neighbour.pos()) 
                    || new Vector3(neighbour.x, neighbour.y, neighbour.z) == new Vector3(_end.x, _end.y, _end.z) && InAir(neighbour.pos())
                    )
                {
                    

                    neighbour.parent = current;
                    closedList.Insert(0, neighbour);

                    WriteSolution(_start, _end);

                    solutionFound = true;
                    return;
                }
                else if (!openList.Contains(neighbour) && !closedList.Contains(neighbour) 
                    && !SelectedCharBeneath(neighbour.pos()) 
                    && !InAir(neighbour.pos()) 
                    || !openList.Contains(neighbour) && !closedList.Contains(neighbour) 
                    && InAir(neighbour.pos()))
                {
                   

                    neighbour.g = current.g + GetCost(current, neighbour);
                    neighbour.h = GetCost(neighbour, _end);
                    neighbour.f = neighbour.g + neighbour.h;
                    neighbour.parent = current;
                    openList.Add(neighbour);
                   
                }
                else if (openList.Contains(neighbour) && (current.g + GetCost(current, neighbour)) < neighbour.g 
                    && !SelectedCharBeneath(neighbour.pos()))
                {
                  

                    neighbour.g = current.g + GetCost(current, neighbour);
                    neighbour.f = neighbour.g + neighbour.h;
                    neighbour.parent = current;
                    
                }
            }
            

        }
        // Reached only when the open list emptied without finding the end. Starting from the start
        // node, it follows links first along x toward the end without overshooting, then along z
        // from wherever the x walk stopped. For example, start x=2 and end x=5 with links to 3, 4,
        // 5 and 6 adds 3, 4 and 5. An empty result raises OnWalkDenied.
        if(openList.Count == 0)
        {
           
            List<FieldNode> sol = new List<FieldNode>();
            var tempParent = _start;

            bool checkTraverseX = true;
            bool checkTraverseZ = true;
            if(!isGrounded(_end.pos()) && !InAir(_end.pos()))
            {
                sol = new List<FieldNode>();
            }
            
            if(_end.pos().x > _start.pos().x)
            {
                while (checkTraverseX)
                {
                    var tempNeightbour = HasRightNeighbour(tempParent);
                    if (tempNeightbour == null) { checkTraverseX = false; continue; }

                    if (tempNeightbour.pos().x <= _end.pos().x)
                    {
                        sol.Add(tempNeightbour);
                        tempParent = tempNeightbour;
                    }
                    else
                    {
                        checkTraverseX = false;
                    }
                }

            }
            else if(_end.pos().x < _start.pos().x)
            {
                Debug.Log("Aim is Left start:" + _start.pos().x + " endpos:" + _end.pos().x);
                while (checkTraverseX)
                {
                    var tempNeightbour = HasLeftNeighbour(tempParent);
                    if (tempNeightbour == null) { checkTraverseX = false; continue; }

                    if (tempNeightbour.pos().x >= _end.pos().x)
                    {
                        sol.Add(tempNeightbour);
                        tempParent = tempNeightbour;
                    }
                    else
                    {
                        checkTraverseX = false;
                    }
                }


            }

            



            if (_end.pos().z > _start.pos().z)
            {
                while (checkTraverseZ)
                {
                    var tempNeightbour = HasForwardNeighbour(tempParent);
                    if (tempNeightbour == null) { checkTraverseZ = false; continue; }

                    if (tempNeightbour.pos().z <= _end.pos().z)
                    {
                        sol.Add(tempNeightbour);
                        Debug.Log(tempNeightbour.pos());
                        tempParent = tempNeightbour;
                    }
                    else
                    {
                        checkTraverseZ = false;
                    }
                }

            }
            else if (_end.pos().z < _start.pos().z)
            {
                Debug.Log("Aim is Back");
                while (checkTraverseZ)
                {
                    var tempNeightbour = HasBackNeighbour(tempParent);
                    if (tempNeightbour == null) { checkTraverseZ = false; continue; }

                    if (tempNeightbour.pos().z >= _end.pos().z)
                    {
                        sol.Add(tempNeightbour);
                        Debug.Log(tempNeightbour.pos());
                        tempParent = tempNeightbour;
                    }
                    else
                    {
                        checkTraverseZ = false;
                    }
                }

            }

            // Reversed so that this path, like WriteSolution's, runs from the far end back toward
            // the start.
            sol.Reverse();
            solution = sol;
            if(solution.Count < 1)
            {
                OnWalkDenied.Invoke();
            }

        }
    }

    /// <summary>
    /// Returns the first linked node, in list order, with a larger x, whatever its y or z. Returns
    /// null if there is none. The Left, Forward and Back versions test smaller x, larger z and
    /// smaller z the same way.
    /// </summary>
    FieldNode HasRightNeighbour(FieldNode _node)
    {
        for (int i = 0; i < _node.neighbour.Count; i++)
        {
            if (_node.pos().x < _node.neighbour[i].pos().x)
            {
                return _node.neighbour[i];
            }
        }
        return null;
    }
    FieldNode HasLeftNeighbour(FieldNode _node)
    {
        for (int i = 0; i < _node.neighbour.Count; i++)
        {
            if (_node.pos().x > _node.neighbour[i].pos().x)
            {
                return _node.neighbour[i];
            }
        }
        return null;
    }
    FieldNode HasForwardNeighbour(FieldNode _node)
    {
        for (int i = 0; i < _node.neighbour.Count; i++)
        {
            if (_node.pos().z < _node.neighbour[i].pos().z)
            {
                return _node.neighbour[i];
            }
        }
        return null;
    }
    FieldNode HasBackNeighbour(FieldNode _node)
    {
        for (int i = 0; i < _node.neighbour.Count; i++)
        {
            
            if (_node.pos().z > _node.neighbour[i].pos().z)
            {
                return _node.neighbour[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Manhattan distance between the two nodes' coordinates, already a whole number.
    /// </summary>
    int GetCost(FieldNode start, FieldNode end)
    {
        return Mathf.RoundToInt(ManhattanDistance(new Vector3(start.x, start.y, start.z), new Vector3(end.x, end.y, end.z)));
    }

    /// <summary>
    /// Follows parent links from the target until it reaches the start. The path is target first,
    /// and the start is not included.
    /// </summary>
    void WriteSolution(FieldNode start, FieldNode target)
    {
        solution = new List<FieldNode>();

        while (target != start)
        {
            solution.Add(target);
            target = target.parent;
        }
    }

    /// <summary>
    /// Linear scan for the lowest f. Because &lt;= is used, the last of equal values wins, so f
    /// values [5,3,3] pick index 2. Needs a non-empty list, which the Calc loop guarantees.
    /// </summary>
    FieldNode GetKnotWithBestF(List<FieldNode> _input)
    {
        float tempF = _input[0].f;
        FieldNode tempNode = _input[0];
        for (int i = 0; i < _input.Count; i++)
        {
            if(i == 0)
            {
                tempF = _input[0].f;
                tempNode = _input[0];
            }
            if (_input[i].f <= tempF)
            {
                tempNode = _input[i];
                tempF = _input[i].f;
            }
        }
        return tempNode;
    }

    /// <summary>
    /// Clears search values and outgoing links on every node, so the grid has to be relinked
    /// afterwards before a search.
    /// </summary>
    void ResetPathNodeValues()
    {
        for (int x = 0; x < fieldDimension.x; x++)
        {
            for (int y = 0; y < fieldDimension.y; y++)
            {
                for (int z = 0; z < fieldDimension.z; z++)
                {
                    field[x, y, z].Reset();
                }
            }
        }
    }

    public Vector3 GetFieldDimension()
    {
        return fieldDimension;
    }

    /// <summary>
    /// Directed test: true only if B is among A's outgoing links. A link from B to A does not
    /// count.
    /// </summary>
    public bool AisConnectedToB(Vector3 A, Vector3 B)
    {
        if (field[(int)A.x, (int)A.y, (int)A.z].neighbour.Contains(field[(int)B.x, (int)B.y, (int)B.z]))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sum of the absolute axis differences. For example, (1,2,3) and (4,0,3) give 3 + 2 + 0 = 5.
    /// </summary>
    int ManhattanDistance(Vector3 p1, Vector3 p2)
    {
        float x = Mathf.Abs(p1.x - p2.x);

        float y = Mathf.Abs(p1.y - p2.y);

        float z = Mathf.Abs(p1.z - p2.z);

        return Mathf.RoundToInt(x + y + z);
    }

    /// <summary>
    /// Puts an empty-space click on a plane through the current character, facing along the
    /// camera's forward axis, with the normal flipped to back when the camera looks exactly along
    /// +z. The intersection from Math3d.LinePlaneIntersection is rounded and clamped into the grid.
    /// </summary>
    Vector3 NoWherePos()
    {
        Vector3 forwardRayDir = Camera.main.transform.TransformDirection(Vector3.forward);
        if (forwardRayDir == Vector3.forward)
        {
            Debug.Log(" we are 2 d");
            forwardRayDir = Vector3.back;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        Vector3 normal = forwardRayDir;
        Vector3 point = currCharracter().transform.position;
        Vector3 intersection = Vector3.zero;
       
        Math3d.LinePlaneIntersection(out intersection, ray.origin, ray.direction, normal, point);
        
        intersection = Round(intersection);

          intersection = ClampToField(intersection);
        
        return intersection;
    }

    /// <summary>
    /// In the editor, draws a translucent cube on each airstream cell and a small blue sphere on
    /// each cell of the last path.
    /// </summary>
    private void OnDrawGizmos()
    {
        if(field == null)
        {
            return;
        }
        for (int x = 0; x < fieldDimension.x; x++)
        {
            for (int y = 0; y < fieldDimension.y; y++)
            {
                for (int z = 0; z < fieldDimension.z; z++)
                {
                   if(field[x,y,z].isAirstream == true)
                    {
                        Gizmos.color = new Color(1, 1, 1, .3f);
                        Gizmos.DrawCube(new Vector3(x, y, z), new Vector3(1, 1, 1));
                    }
                }
            }
        }
        if(solution != null)
        {
            foreach(FieldNode f in solution)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(new Vector3(f.x, f.y, f.z), .1f);
            }
        }

    }

    /// <summary>
    /// Plays the shared particle system for the listed types, moves it to the position and yields
    /// once. All the types that play behave the same way.
    /// </summary>
    public IEnumerator GiveFeedback(Vector3 pos, feedbackType _type)
    {
        if(_type == feedbackType.side)
        {
            feedback.Play();
        }
        else if(_type == feedbackType.top)
        {
            feedback.Play();
        }
        else if(_type == feedbackType.deny)
        {
            feedback.Play();
            Debug.Log("Deny");
        }
        else if(_type == feedbackType.bubbleHit)
        {
            feedback.Play();
        }
        feedback.transform.position = pos;
        yield return null;
    }
    public void PauseMe(bool input)
    {
        isPaused = input;
    }

    public int GetSteps()
    {
        return steps;
    }

    /// <summary>
    /// Collects every goodie whose tile position equals the position exactly, so positions must
    /// already be whole tile coordinates.
    /// </summary>
    public void CheckForGoodie(Vector3 pos)
    {
        foreach(Goodie g in goodies)
        {
            if(g.GetTilePos() == pos)
            {
                g.CollectMe();
            }
        }
    }

    /// <summary>
    /// Turns on every switch whose tile position equals the position exactly.
    /// </summary>
    public void CheckForSwitch(Vector3 pos)
    {
        foreach(Switch s in switches)
        {
            if(s.GetTilePos() == pos)
            {
                s.TurnOn();
            }
        }
    }

    public int GetLoveTalk()
    {
        return loveTalkCounter;
    }
    public int GetHateTalk()
    {
        return hateTalkCounter;
    }

    /// <summary>
    /// One grid cell: its entity id and airstream data, A* scratch values (g, h, f, parent),
    /// outgoing links in neighbour, and incoming links in neighbourParents. AddNeighbour keeps both
    /// lists in step, so a node knows which others point at it.
    /// </summary>
    public class FieldNode
    {
        public enum entityIds { Free, Block, Lazy, Buzzer, Love, Hate, BlowingOne, ColdOne, FlyingOne, Goodie, RedButtonOne, TubeVertical, TubeHorizontal, TubeCross, DeadOne, LyingOne};
        public entityIds entityId = entityIds.Free;
        public bool isAirstream;
        public Vector3 blowingCreatedAirId;
        public float g = 0;
        public float h = 0;
        public float f = 0;
        public int x = 0, y = 0, z = 0;
        public FieldNode parent;        
        public List<FieldNode> neighbour;
        public List<FieldNode> neighbourParents;

        public Vector3[] openSides;

        public FieldNode(entityIds _entityId, int _x, int _y, int _z)
        {
            
            x = _x;
            y = _y;
            z = _z;
            entityId = _entityId;
            isAirstream = false;
            neighbour = new List<FieldNode>();
            neighbourParents = new List<FieldNode>();
        }

       

        /// <summary>
        /// Sets only the id and the airstream flag. The coordinates stay 0 and neighbourParents is
        /// not created.
        /// </summary>
        public FieldNode(entityIds _entityId, bool _isAirStream)
        {
            entityId = _entityId;
            isAirstream = _isAirStream;
            neighbour = new List<FieldNode>();
        }

        /// <summary>
        /// The outgoing list accepts duplicates. The incoming side is deduplicated by
        /// AddNeighbourParents.
        /// </summary>
        public void AddNeighbour(FieldNode fieldNode)
        {
            neighbour.Add(fieldNode);
            fieldNode.AddNeighbourParents(this);
        }

        public void AddNeighbourParents(FieldNode fieldNode)
        {
            if(!neighbourParents.Contains(fieldNode))
            {
                neighbourParents.Add(fieldNode);
            }
            
        }

        public void AddOpenSide(Vector3[] _openSides)
        {
            openSides = _openSides;
        }
        /// <summary>
        /// Rotates the stored directions in place by Euler angles. For example, (0,90,0) turns
        /// forward (0,0,1) into right (1,0,0). Does nothing if no sides were set.
        /// </summary>
        public void RotateOpenSides(Vector3 _rotation)
        {
            if(openSides == null)
            {
                return;
            }
            for (int i = 0; i < openSides.Length; i++)
            {
                openSides[i] = Quaternion.Euler(_rotation) * openSides[i];
            }
        }

        /// <summary>
        /// Clears search values and outgoing links but keeps neighbourParents.
        /// ConnectNeigboursArround prunes those separately.
        /// </summary>
        public void Reset()
        {
            g = 0;
            h = 0;
            f = 0;
            parent = null;
            neighbour = new List<FieldNode>();
        }

        /// <summary>
        /// Keeps an incoming link only if that node lies on or beyond the box face on at least one
        /// axis. For example, with point x=5 and area 3, links from x=2 or x=8 are kept, and a link
        /// from x=4 is dropped if its y and z are inside as well.
        /// </summary>
        public void removeParentsInsideRange(Vector3 point, Vector3 areaArround)
        {
            List<FieldNode> neighbourTemp = new List<FieldNode>();
            foreach (FieldNode parent in neighbourParents)
            {
                if (parent.x >= point.x + areaArround.x || parent.x <= point.x - areaArround.x)
                {
                    neighbourTemp.Add(parent);
                    continue;
                }
                if (parent.y >= point.y + areaArround.y || parent.y <= point.y - areaArround.y)
                {

                    neighbourTemp.Add(parent);
                    continue;
                }
                if (parent.z >= point.z + areaArround.z || parent.z <= point.z - areaArround.z)
                {

                    neighbourTemp.Add(parent);
                }
            }
                
            neighbourParents = neighbourTemp;
        }

        public Vector3 pos()
        {
            return new Vector3(x, y, z);
        }


    }

    /// <summary>
    /// Controller aim target, which starts as the first Talkable found and is changed by DoAim.
    /// </summary>
    public Talkable currentSelectedToTalkTo;
    public TalkSelector talkSelector;
    public Talkable[] talkableEntities;
    public Camera gameCam;
    /// <summary>
    /// Minimum time, in seconds, between two aim steps in DoAim.
    /// </summary>
    float aimFriction = .5f;
    float lastAim = 0;
    InputManager _inputManager;

    TalkStates currentTalkState;
    TalkStates lastTalkState = TalkStates.aim;
    enum TalkStates { move, aim, none };
    private SaveManager saveManager;
}
