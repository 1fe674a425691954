/*
 * Moves a grid-based character tile by tile through a per-frame state machine. MainCharUpdate
 * first derives a new state from the current tile, the step target and the previous frame's state,
 * then runs that state's action, then stores the state as lastState. SetTarget asks the map for a
 * path, and nextTarget pops one node at a time as the next step target. The walk, fall, jump and
 * fly actions move the transform toward that target; on arrival they move the entity in the map,
 * update the tile position and pick the next step. TriggerAwake must run before TriggerStart,
 * which uses the map and entity it finds, and both before MainCharUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;
using System.Linq;
public class MainChar : MonoBehaviour
{
    /// <summary>
    /// Timed actions come in pairs such as jump/doingJump or hitStart/doingHit: the first state
    /// lasts one frame and records a start time, and RefreshState then holds the doing variant
    /// until its duration has passed.
    /// </summary>
    public enum States
    {
        idle = 0,
        walk = 1,
        walkEnd = 2,
        fall = 3,
        doingFall = 4,
        gotoFall = 5,
        doingGotoFall = 6,
        hitStart = 7,
        doingHit = 8,
        bounceStart = 9,
        doingBounce = 10,
        turnBack = 11,
        jump = 12,
        doingJump = 13,
        isFlying = 14,
        talk = 15,
        doingTalk = 16,
        deny = 17,
        beam = 18,
        doingBeam = 19,
        dead = 20,
    }
    public States state;
    /// <summary>
    /// State from the previous frame; RefreshState and Execute compare against it to detect entry
    /// into a state.
    /// </summary>
    States lastState;
    /// <summary>
    /// Next single-tile step, while finalTarget is the end of the whole path.
    /// </summary>
    public Vector3 target;
    Vector3 jumpAim;

    private Vector3 currentTilePos;
    Vector3 finalTarget;
    float walkSpeed = 2;
    float fallSpeed = 15;
    float jumpDur = 0.3f;
    float talkDur = 0.5f;
    float hitDur = 0.2f;                    // time between falling and hitting during fall
    float bounceDur = 0.2f;
    float walkEndDur = 0.2f;
    bool isSelected = true;
    map tileMap;
    public GameEntity entityComp;
    public AnimationController animObj;
    float jumpStart;
    float talkStart;
    float hitStart;
    float bounceStart;
    float walkEndStart;
    GameStateHandlerV02 stateHandler02;
    SaveManager sm;
    /// <summary>
    /// Path nodes stored with the next step last, because nextTarget removes from the end of the
    /// list.
    /// </summary>
    List<map.FieldNode> currentSolution;
    public string airFlySound = "airstreamfly";
    /// <summary>
    /// Two points filled by DoJump: the tile above the start, then the landing tile.
    /// </summary>
    List<Vector3> jumpPoints;
    int jumpPointIndex;
    int solutionStep;
    Vector3 transitionPoint;

    public GameObject pathVisPoint;
    List<GameObject> pathVisPoints;
    List<GameObject> pathVisPointsBetween;

    LineRenderer myLineRenderer;
    Vector3 talkTarget;                                 // used to set direction when talking
    Blowing[] allBlowingOnes;

    public Material _lineMat;
    public Texture2D frontTex;
    public Texture2D backTex;
    CamController _cam;
    public void TriggerAwake()
    {
        allBlowingOnes = FindObjectsOfType<Blowing>();
        entityComp = gameObject.GetComponent<GameEntity>();
        // The int casts truncate toward zero, so a position of 2.7 gives tile 2 and -0.5 gives
        // tile 0.
        SetCurrentTilePos(new Vector3((int)this.transform.position.x, (int)this.transform.position.y, (int)this.transform.position.z));
        InitPathVisPoints();
        myLineRenderer = GetComponent<LineRenderer>();
        SelectMe(false);
        // Both spline points sit far outside the level, so the line is built but not visible until
        // real points are set.
        Vector3[] points = new Vector3[] { new Vector3(-100, -1000, -100), new Vector3(-100, -1000, -100) };
        // Screen.height is an int, so this divides as integers before becoming a float: 1080 gives
        // 54 and 1090 also gives 54.
        float lineW = Screen.height / 20;
        myLine = new VectorLine("ArrowLine", points, _lineMat, lineW, LineType.Continuous, Joins.Fill);
        myLine.MakeSpline(points);
        VectorLine.SetCamera3D(Camera.main);
        myLine.Draw3DAuto();
        FadeLine(-1);

        tileMap = FindObjectOfType<map>();
        _cam = FindObjectOfType<CamController>();
        pathVisPoints = new List<GameObject>();
        pathVisPointsBetween = new List<GameObject>();
        // Pools 50 path markers and 50 in-between markers, all inactive, so none are instantiated
        // during play.
        for (int i = 0; i < 50; i++)
        {
            GameObject pathPoint = Instantiate(pathVisPoint);
            pathVisPoints.Add(pathPoint);
            pathPoint.SetActive(false);
            GameObject pathPointBetween = Instantiate(pathVisPoint);
            pathVisPointsBetween.Add(pathPointBetween);
            pathPointBetween.SetActive(false);
        }
        // Cached so DoIdle can check the sprite's alpha every frame without a lookup.
        cachedSprite = animObj.GetComponent<SpriteRenderer>();
    }

    public void TriggerStart()
    {
        sm = FindObjectOfType<SaveManager>();
        currentSolution = new List<map.FieldNode>();
        stateHandler02 = FindObjectOfType<GameStateHandlerV02>();                                               // awake is to early for this and crashes
        // Registers the character's entity id on its start tile; target and finalTarget equal that
        // tile, so no movement begins.
        tileMap.SetId(currentTilePos, entityComp.entityId);
        target = currentTilePos;
        finalTarget = target;
    }

    public void MainCharUpdate()
    {
       
        // The order matters: RefreshState reads the previous frame's lastState, and Execute still
        // sees it, for example to run DoDead only on entry, before lastState is overwritten.
        RefreshState();
        Execute();
        lastState = state;
        
        // A dead character skips the buzzer check and the line update.
        if (IsInDeadPos())
        {
            return;
        }
        if (tileMap.OnBuzzer(currentTilePos))
        {
            stateHandler02.TriggerFinish(this);
        }

        switch (state)
        {
            case States.idle:
                myLine.active = false;
                break;
            default:
                UpdatePathVisPoints();
                break;
        }

    }

    /// <summary>
    /// The conditions form a priority chain, and the first match wins. Example: DoJump sets
    /// jumpStart, the next frame moves to doingJump, which holds for 0.3 s. It then goes to
    /// hitStart, then doingHit for 0.2 s, and then falls through to the movement checks below.
    /// </summary>
    void RefreshState()
    {
        bool isFlying = tileMap.InAir(currentTilePos);
        // Beam is left only from outside, through SetState or BeamMe.
        if (state == States.beam)
            return;
        if (IsInDeadPos())
        {
            state = States.dead;
        }
        else if (lastState == States.hitStart)
        {
            state = States.doingHit;
        }
        else if (state == States.doingHit && Time.time - hitStart < hitDur)
        {
            state = States.doingHit;
        }
        else if (lastState == States.bounceStart)
        {
            state = States.doingBounce;
        }
        else if (state == States.doingBounce && Time.time - bounceStart < bounceDur)
        {
            state = States.doingBounce;
        }
        else if (state == States.talk && lastState != States.idle && lastState != States.talk)
        {
            state = lastState;
        }
        else if (state == States.talk && lastState == States.idle)
        {
            state = States.talk;
        }
        else if (lastState == States.talk)
        {
            state = States.doingTalk;
        }
        else if (state == States.doingTalk && Time.time - talkStart < talkDur)
        {
            state = States.doingTalk;
        }
        else if (state == States.doingTalk && Time.time - talkStart >= talkDur)
        {
            state = States.idle;
        }
        else if (lastState == States.jump)
        {
            state = States.doingJump;
        }
        else if (state == States.doingJump && Time.time - jumpStart < jumpDur)
        {
            state = States.doingJump;
        }
        else if (state == States.doingJump && Time.time - jumpStart >= jumpDur)
        {
            state = States.hitStart;
        }
        else if ((target.y < currentTilePos.y && currentTilePos.x != target.x) || (target.y < currentTilePos.y && currentTilePos.z != target.z))
        {
            state = States.gotoFall;
        }
        else if (!tileMap.isGrounded(currentTilePos) && currentTilePos.x == target.x && currentTilePos.z == target.z && !isFlying)
        {
            state = States.fall;
        }
        else if (lastState == States.fall && tileMap.isGrounded(currentTilePos))
        {
            state = States.hitStart;
        }

        else if (currentTilePos == target && tileMap.isGrounded(currentTilePos) && lastState == States.walk || (currentTilePos == target && isFlying && lastState == States.walk))
        {
            state = States.bounceStart;
        }
        else if (currentTilePos == target && tileMap.isGrounded(currentTilePos) || (currentTilePos == target && isFlying))
        {
            state = States.idle;
        }
        else if (currentTilePos != target && tileMap.isGrounded(currentTilePos) && tileMap.isFree(target) && !tileMap.FallToDeath(target) && currentTilePos.y == target.y)
        {
            state = States.walk;
        }
        else if (currentTilePos != target && isFlying && tileMap.isFree(target) && !tileMap.FallToDeath(target) && currentTilePos.y == target.y)
        {
            state = States.walk;
        }
        else if (!tileMap.isFree(target) && state == States.fall)
        {
            state = States.turnBack;
        }
        else if (((target.y > currentTilePos.y && target.x != currentTilePos.x) || (target.y > currentTilePos.y && target.z != currentTilePos.z)))
        {
            state = States.jump;
        }
        else if (!tileMap.isFree(target) || tileMap.FallToDeath(target))
        {
            Debug.Log(tileMap.isFree(target));
            state = States.deny;
        }
        else if (isFlying)
        {
            state = States.isFlying;
        }
        else
        {
            state = States.idle;
        }
        // Any state change requests a save.
        if (lastState != state)
        {
            sm.TriggerUpcomingSave();
        }
    }

    void Execute()
    {
        // Hover is switched every frame from the tile type, independent of the state.
        if (tileMap.InAir(currentTilePos))
        {
            animObj.DoHover();
        }
        else {
            animObj.DoStopHover();
        }
        switch (state)
        {
            case States.idle:
                DoIdle();
                break;
            case States.walk:
                DoWalk();
                break;
            case States.fall:
                DoFall();
                break;
            case States.gotoFall:
                DoGotoFall();
                break;
            case States.hitStart:
                DoHitStart();
                break;
            case States.doingHit:
                DoHit();
                break;
            case States.doingBounce:
                DoBounce();
                break;

            case States.bounceStart:
                DoBounceStart();
                break;
            case States.turnBack:
                DoTurnBack();
                break;
            case States.deny:
                DoDeny();
                break;
            case States.jump:
                DoJump();
                break;
            case States.doingJump:
                DoDoingJump();
                break;
            case States.isFlying:
                DoFly();
                break;
            case States.talk:
                DoTalk();
                break;
            case States.doingTalk:
                DoDoingTalk();
                break;
            case States.beam:
                DoBeam();
                break;
            case States.dead:
                // Dead is entered every frame, but the death effects run only once, on the frame
                // the state first becomes dead.
                if (lastState != States.dead)
                    DoDead();
                break;
            default:
                break;
        }
    }


    void DoDoingJump()
    {
        // For the first half of jumpDur (0.15 s) the character lerps toward the top point, then
        // toward the landing. Each frame covers 20% of the remaining distance, so the speed
        // depends on frame rate.
        if (Time.time - jumpStart <= jumpDur / 2)
        {
            transform.position = Vector3.Lerp(transform.position, jumpPoints[0], 0.2f);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, jumpPoints[1], 0.2f);
        }
    }

    void DoJump()
    {
        jumpPoints = new List<Vector3>();
        // The logical tile changes at once to the landing tile, while DoDoingJump moves the
        // visible transform afterward. Goodies are checked on the apex tile.
        Vector3 jumpTop = GetCurrentTilePos() + Vector3.up;
        tileMap.CheckForGoodie(jumpTop);
        jumpPoints.Add(jumpTop);
        jumpPoints.Add(target);
        jumpPointIndex = 0;
        tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
        animObj.SetTarget(target);
        animObj.DoJump();
        SetCurrentTilePos(target);
        UpdateTarget();
        jumpStart = Time.time;
        UpdateAllBlowings();
        UpdateCam();
    }
    void DoTalk()
    {
        // Restarting talkStart here times doingTalk, which RefreshState enters on the next frame.
        talkStart = Time.time;
        animObj.SetTarget(talkTarget);
        animObj.DoTalk();
    }
    void DoDoingTalk()
    {

    }
    void DoIdle()
    {
        animObj.DoIdle();
        FadeLine(-1);
        // Restores the collider and full alpha after death or after any partial fade of the
        // sprite.
        if (lastState == States.dead || (cachedSprite.color.a < 1))
        {
            GetComponent<Collider>().enabled = true;
            Color tempColor = animObj.GetComponent<SpriteRenderer>().color; ;
            animObj.GetComponent<SpriteRenderer>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1);
        }
    }
    void DoDeny()
    {
        // Cancels the step by snapping back to the current tile.
        target = currentTilePos;
        transform.position = currentTilePos;
        Debug.Log("Deny");
        FadeLine(-1);
    }
    void DoTurnBack()
    {
        Debug.Log("Turn");
        transform.position = currentTilePos;
        target = currentTilePos;
        // Source and destination are the same tile here.
        tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
    }
    void DoWalk()
    {
        // Arrival test: snap when within 0.1, or when the next step would overshoot, which flips
        // the direction. Unity's Vector3 == compares approximately. At walkSpeed 2 and 60 fps a
        // step is about 0.033, so the distance test usually catches arrival first.
        Vector3 dir = (target - transform.position).normalized;
        var posNextFrame = transform.position + dir * walkSpeed * Time.deltaTime;
        Vector3 dirNextFrame = (target - posNextFrame).normalized;
        if (Vector3.Distance(transform.position, target) <= 0.1f || dir == -dirNextFrame)
        {
            transform.position = target;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            UpdateTarget();
            UpdateAllBlowings();
        }
        else
        {
            transform.position = posNextFrame;
        }
        
        animObj.DoWalk();
        UpdateCam();
    }
    void DoFall()
    {
        // The tile directly below. At fallSpeed 15 and 60 fps the drop is 0.25 per frame, so one
        // tile takes about 4 frames.
        transitionPoint = currentTilePos - Vector3.up;
        transform.position -= Vector3.up * fallSpeed * Time.deltaTime;
        if (transform.position.y <= transitionPoint.y)
        {
            transform.position = transitionPoint;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, transitionPoint, 3f);
            SetCurrentTilePos(transitionPoint);
            UpdateAllBlowings();
            // With no path left, the target follows the character down the column, so RefreshState
            // keeps choosing fall until it is grounded.
            if (currentSolution.Count == 0)
            {
                target = currentTilePos;
            }
        }

        animObj.DoFall();
        UpdateCam();
    }

    void DoGotoFall()
    {
        animObj.DoWalk();
        // The point above the target at the current height. Once it is reached, the target lies
        // straight below, so RefreshState switches to fall.
        transitionPoint = new Vector3(target.x, currentTilePos.y, target.z);
        Vector3 dir = (transitionPoint - transform.position).normalized;
        var posNextFrame = transform.position + dir * walkSpeed * Time.deltaTime;
        Vector3 dirNextFrame = (transitionPoint - posNextFrame).normalized;
        if (Vector3.Distance(transform.position, transitionPoint) <= 0.1f || dir == -dirNextFrame)
        {
            transform.position = transitionPoint;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, transitionPoint, 3f);
            SetCurrentTilePos(transitionPoint);
            if (tileMap.InAir(GetCurrentTilePos()))
            {
                UpdateAllBlowings();
            }
        }
        else
        {
            transform.position = posNextFrame;
        }

    }
    void DoHitStart()
    {
        hitStart = Time.time;
        transform.position = currentTilePos;
        // Calling UpdateTarget here and in the hit and bounce frames advances to the next path
        // node as soon as the step is done.
        UpdateTarget();
        animObj.DoHit();
    }

    void DoHit()
    {
        transform.position = currentTilePos;
        UpdateTarget();
        animObj.DoHitting();
    }
    void DoBounceStart()
    {
        bounceStart = Time.time;
        transform.position = currentTilePos;
        UpdateTarget();
        animObj.DoBounce();
    }

    void DoBounce()
    {
        transform.position = currentTilePos;
        UpdateTarget();
        animObj.DoBouncing();
    }

    void DoFly()
    {

        Vector3 dir = (target - transform.position).normalized;
        var posNextFrame = transform.position + dir * walkSpeed * Time.deltaTime;
        Vector3 dirNextFrame = (target - posNextFrame).normalized;
        // A tighter snap distance (0.01) than walking. The air sound loops while moving and stops
        // on arrival.
        if (Vector3.Distance(transform.position, target) <= 0.01f || dir == -dirNextFrame)
        {
            transform.position = target;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            UpdateTarget();
            UpdateAllBlowings();
            AudioController.Stop(airFlySound);
        }
        else
        {
            if (!AudioController.IsPlaying(airFlySound))
            {
                AudioController.Play(airFlySound, this.transform.position, null);
            }
            transform.position = posNextFrame;
        }

        animObj.DoIdle();
        animObj.DoHover();
    }

    void DoBeam()
    {
    }

    void DoDead()
    {
        Debug.Log("DEAD");
        // Disables the collider, fades the sprite over 0.3 s with DOTween, frees the tile in the
        // map and hands control to another character.
        GetComponent<Collider>().enabled = false;
        animObj.GetComponent<SpriteRenderer>().DOFade(0,0.3f);
        tileMap.SetId(currentTilePos, map.FieldNode.entityIds.Free);
        tileMap.RefreshWalkBoxes();
        tileMap.SwitchCharacters();
        animObj.DoDead();

    }
    /// <summary>
    /// Shifts only the step target; finalTarget and the path are unchanged.
    /// </summary>
    public void MoveMe(Vector3 moveDir)
    {
        target += moveDir;
    }

    /// <summary>
    /// Pops the next path node when the current step is done but the final tile is not reached. A
    /// step target no longer connected to the current tile is cancelled.
    /// </summary>
    void UpdateTarget()
    {
        if (currentTilePos != finalTarget && currentTilePos == target)
        {
            target = nextTarget();
        }
        else if (!tileMap.AisConnectedToB(currentTilePos, target) && currentTilePos != target)
        {
            target = currentTilePos;
            transform.position = currentTilePos;            // for the case a char gets between a already normalized traveling way. stops moving and goes with the movement from here
        }
        animObj.SetTarget(target);
    }

    public void SetTarget(Vector3 _target)
    {
        finalTarget = _target;
        // The tile coordinates are truncated to ints to index the field. An empty path leaves
        // target on the current tile, because nextTarget then returns that tile.
        currentSolution = tileMap.CalculatePath(tileMap.field[(int)currentTilePos.x, (int)currentTilePos.y, (int)currentTilePos.z], tileMap.field[(int)finalTarget.x, (int)finalTarget.y, (int)finalTarget.z]);
        if (currentSolution.Count == 0)
        {
            Debug.Log("Deny");

        }
        UpdateTarget();

    }

    Vector3 nextTarget()
    {
        Vector3 _target = currentTilePos;
        if (currentSolution.Count > 0)
        {
            // Takes the last node, matching the reversed path order. An empty path returns the
            // current tile, which means no movement.
            map.FieldNode nextN = currentSolution[currentSolution.Count - 1];
            currentSolution.RemoveAt(currentSolution.Count - 1);
            _target = new Vector3(nextN.x, nextN.y, nextN.z);
        }
        return _target;
    }

    /// <summary>
    /// Unlike the Vector3 overload, this also deselects the character.
    /// </summary>
    public void SetCurrentTilePos(int x, int y, int z)
    {
        currentTilePos = new Vector3(x, y, z);
        entityComp.currentTilePos = currentTilePos;
        Debug.Log("SET");
        SelectMe(false);
    }

    public void SetCurrentTilePos(Vector3 _currentTilePos)
    {
        currentTilePos = _currentTilePos;
        entityComp.currentTilePos = _currentTilePos;
    }

    public Vector3 GetCurrentTilePos()
    {
        return currentTilePos;
    }

    public void BeamMe(Vector3 _pos)
    {
        transform.position = _pos;
        SetCurrentTilePos(_pos);
        target = _pos;
        finalTarget = target;
        // Forces idle, which also ends a beam state.
        state = States.idle;
    }

    public void Reset()
    {
        target = currentTilePos;
        finalTarget = target;
        // Drops the remaining path so no further steps are taken.
        currentSolution = new List<map.FieldNode>();
    }

    public void SetState(States _state)
    {
        state = _state;
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawSphere(target, 0.2f);
        if (currentSolution != null)
            foreach (var item in currentSolution)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(new Vector3(item.x, item.y, item.z), 0.1f);
            }
    }


    private void UpdatePathVisPoints()
    {
    }

    /// <summary>
    /// Midpoint of two points: (0,0,0) and (2,0,4) give (1,0,2).
    /// </summary>
    Vector3 GetPointBetween(Vector3 p01, Vector3 p02)
    {
        return p01 + (p02 - p01) / 2;
    }
    void InitPathVisPoints()
    {
    }
    public void FadeLine(float dir)
    {

        // Scaled by 10, so at 60 fps each call covers about 1/6 of the gap to the goal color. A
        // positive dir fades toward half-transparent white, a negative one toward clear.
        dir *= 10;
        if (dir > 0)
        {
            tempLineColor = Color.Lerp(tempLineColor, new Color(1, 1, 1, 0.5f), dir * Time.deltaTime);
        }
        else
        {

            tempLineColor = Color.Lerp(tempLineColor, Color.clear, -dir * Time.deltaTime);
        }
        myLine.color = tempLineColor;
    }
    public void SetTalkTarget(Vector3 _talkTarget)
    {
        talkTarget = _talkTarget;
    }

    public void UpdateAllBlowings()
    {
        // Only Blowing objects found in TriggerAwake are notified.
        foreach (Blowing item in allBlowingOnes)
        {
            item.StateChanged();
        }
    }

    bool IsInDeadPos()
    {
        // Tile layer 0 counts as death.
        if (GetCurrentTilePos().y == 0)
        {
            return true;
        }
        return false;
    }

    void UpdateCam()
    {
    }

    public void SelectMe(bool _input)
    {
        // Acts only on a change. isSelected starts true, so the SelectMe(false) in TriggerAwake
        // hides the highlight.
        if (_input != isSelected)
        {
            highlight.SetActive(_input);
            isSelected = _input;
        }
  }
    
    public bool GetIsSelected()
    {
        return isSelected;
    }

    Vector3[] smoothPoints;
    List<Vector3> visWaiPointsFine;
    Vectrosity.VectorLine myLine;
    public GameObject highlight;
    /// <summary>
    /// Starts as (0,0,0,0), fully clear, and is carried between FadeLine calls.
    /// </summary>
    Color tempLineColor;
    SpriteRenderer cachedSprite;

}
