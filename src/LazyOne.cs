/*
 * Drives a tile-based character through a per-frame state machine on the shared map. TriggerAwake
 * must run before LazyUpdate, because it caches the map, save manager, Blowing list and animator
 * and registers the entity's id on its tile. Each LazyUpdate first picks a state in RefreshState
 * and then acts on it in Execute. MoveMe sets a one-tile target that the walk then follows. Tile
 * moves go through map.MoveEntityInTiles and then notify every cached Blowing.
 */
using DG.Tweening;
using UnityEngine;

public class LazyOne : MonoBehaviour
{
    public enum States
    {
        idle,
        walk,
        fall,
        hit,
        doingHit,
        bounce,
        doingBounce,
        turnBack,
        deny,
        dead,
        blockedAbove
    }

    public States state;
    /// <summary>
    /// Compared with state after each update to detect transitions; it starts as idle, the first
    /// enum value.
    /// </summary>
    private States lastState;
    private Vector3 target;
    private Vector3 nextStep;
    private Vector3 currentTilePos;
    private map tileMap;
    /// <summary>
    /// Units per second. fallSpeed is likewise units per second, downward.
    /// </summary>
    private float walkSpeed = 2f;
    private float fallSpeed = 15f;
    /// <summary>
    /// Seconds that doingHit is held before RefreshState re-evaluates; bounceDur does the same for
    /// doingBounce.
    /// </summary>
    private float hitDur = 0.2f;
    private float bounceDur = 0.2f;
    private float hitStart;
    private float bounceStart;
    private SaveManager sm;
    private Blowing[] allBlowingOnes;

    public GameEntity entityComp;
    public bool paused;
    private AnimationController animController;
    [SerializeField] private Blowing isBlowingOne;

    SpriteRenderer cachedSprite;


    public void TriggerAwake()
    {
    
        tileMap = FindObjectOfType<map>();
        entityComp = GetComponent<GameEntity>();
        state = States.idle;
        // Casting truncates toward zero, so the start tile comes from the integer part of the
        // position.
        SetCurrentTilePos(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
        sm = FindObjectOfType<SaveManager>();
        allBlowingOnes = FindObjectsOfType<Blowing>();

        animController = GetComponentInChildren<AnimationController>();
        cachedSprite = animController.GetComponent<SpriteRenderer>();

        isBlowingOne = GetComponent<Blowing>();
        tileMap.SetId(currentTilePos, entityComp.entityId);
        // A target equal to the tile means the character is at rest, which MoveMe requires before
        // it accepts a move.
        target = currentTilePos;
    }

    // custom update of LazyOne
    public void LazyUpdate()
    {
        // While paused, neither state nor lastState changes, so no transition is reported.
        if (!paused)
        {
            RefreshState();
            Execute();

            // StateChanged Message
            if (lastState != state && transform.position == target)
            {
                sm.TriggerUpcomingSave();
                SendMessage("StateChanged", SendMessageOptions.DontRequireReceiver);
            }
            lastState = state;
        }
    }

    /// <summary>
    /// Chooses one state per frame by priority: the timed hit and bounce holds first, then
    /// blocked-above, death, falling and landing, then the walk follow-ups and movement.
    /// </summary>
    private void RefreshState()
    {
        //Stay doingHit
        if (state == States.doingHit && Time.time - hitStart < hitDur)
        {
            state = States.doingHit;
            return;
        }
        //Stay doingBounce
        if (state == States.doingBounce && Time.time - bounceStart < bounceDur)
        {
            state = States.doingBounce;
            return;
        }
        //Blowing Block Above
        if (tileMap.BlowinIsBlocked(GetCurrentTilePos()) && isBlowingOne && currentTilePos == target && tileMap.isGrounded(currentTilePos))
        {
            // Applies only to objects that carry a Blowing component, rest on their target and are
            // grounded, when the map reports the tile as blocked.
            state = States.blockedAbove;
            return;
        }

        //Still alive?
        if (IsInDeadPos())
        {
            // A tile with a y of 0 counts as dead; see IsInDeadPos.
            state = States.dead;
            return;
        }
        //Fall if not grounded
        else if (!tileMap.isGrounded(currentTilePos))
        {
            state = States.fall;
        }
        else if (lastState == States.fall && tileMap.isGrounded(currentTilePos))
        {
            // Landing: the frame after a fall that ends on ground becomes hit, and the next frame
            // becomes doingHit for hitDur.
            state = States.hit;
        }
        //bounce
        else if (currentTilePos == target && tileMap.isGrounded(currentTilePos) && lastState == States.walk
                    || currentTilePos == target && lastState == States.walk)
        {
            // Fires on the frame after a walk reaches its tile. The second clause covers the
            // first, so grounding is not tested here, but the fall branch above already catches
            // ungrounded tiles.
            state = States.bounce;
        }
        //hit
        else if (lastState == States.hit)
        {
            state = States.doingHit;
        }
        //Keep Bouncing
        else if (lastState == States.bounce)
        {
            state = States.doingBounce;
        }
        //idle
        else if (currentTilePos == target && tileMap.isGrounded(currentTilePos))
        {
            state = States.idle;
        }
        //walk
        else if (currentTilePos != target && tileMap.isGrounded(currentTilePos) && tileMap.isFree(target))
        {
            // Walking needs a free target; otherwise the branches below handle the blocked move.
            state = States.walk;
        }
        //denyAndTurnBack
        else if (!tileMap.isFree(target) && state == States.fall)
        {
            // At this point state still holds the previous frame's value, since no earlier branch
            // has assigned it.
            state = States.turnBack;
        }
        else if (!tileMap.isFree(target) || tileMap.FallToDeath(target))
        {
            Debug.Log("DENY");
            // Deny cancels the pending move by resetting target to the current tile, so the next
            // frame reads as idle.
            state = States.deny;
        }
        else
        {
            state = States.idle;

        }
    }

    private void Execute()
    {

        // DoDead runs only on the first dead frame, so later dead frames do nothing.
        if (state == States.blockedAbove)
            DoBlocked();
        else if (state == States.idle)
            DoIdle();
        else if (state == States.walk)
            DoWalk();
        else if (state == States.fall)
            DoFall();
        else if (state == States.hit)
            HitStart();
        else if (state == States.doingHit)
            DoingHit();
        else if (state == States.bounce)
            BounceStart();
        else if (state == States.doingBounce)
            DoingBounce();
        else if (state == States.turnBack)
            DoTurnBack();
        else if (state == States.deny)
            DoDeny();
        else if (state == States.dead && lastState != States.dead)
            DoDead();
    }

    void DoIdle()
    {
        transform.position = currentTilePos;
        animController.DoIdle();
        // Revives after death: when the last state was dead or the sprite is still faded, it
        // re-enables the collider and restores full alpha.
        if (lastState == States.dead || cachedSprite.color.a < 1f)
        {
            GetComponent<Collider>().enabled = true;
            SetAllive();
        }
    }

    void DoBlocked()
    {
        transform.position = currentTilePos;
        animController.DoBlocked();
        if (lastState == States.dead || cachedSprite.color.a < 1f)
        {
            GetComponent<Collider>().enabled = true;
            SetAllive();
        }
    }

    void SetAllive()
    {
        Color c = animController.GetComponent<SpriteRenderer>().color;
        animController.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 1f);
    }

    void DoDeny()
    {
        target = currentTilePos;
    }

    void DoDead()
    {
        GetComponent<Collider>().enabled = false;
        // The sprite fades over 0.3 seconds, while the tile is freed for other entities at once.
        animController.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f);
        tileMap.SetId(currentTilePos, map.FieldNode.entityIds.Free);
        tileMap.RefreshWalkBoxes();
        animController.DoDead();
    }

    void DoTurnBack()
    {
        Debug.Log("Turn");
        transform.position = currentTilePos;
        target = currentTilePos;
        // Target and current tile are equal here, so the entity's map entry is re-registered on
        // the same tile.
        tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
    }

    void DoWalk()
    {

        // The direction is taken from the tile, not the live position, so it stays constant for
        // the whole step.
        Vector3 forward = (target - GetCurrentTilePos()).normalized;
        Vector3 nextPos = transform.position + forward * walkSpeed * Time.deltaTime;
        Vector3 newForward = (target - nextPos).normalized;

        // Snaps when within 0.1 of the target, or when the step would overshoot, which shows as
        // the direction flipping. Example: at 0.95 along a 1-unit step with deltaTime 0.016,
        // nextPos is 0.982, which is 0.018 away, so it snaps.
        if ((Vector3.Distance(nextPos, target) <= 0.1f) || forward == -newForward)
        {
            transform.position = target;
            // Must run before SetCurrentTilePos so that the map receives the old tile as the
            // source.
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            UpdateAllBlowings();
        }
        else
        {
            transform.position = nextPos;
        }
        animController.DoWalk();
        animController.SetTarget(target);

    }

    void DoFall()
    {
        // Recomputed every frame as one tile below the current tile, so a long fall proceeds one
        // tile at a time.
        target = currentTilePos - Vector3.up;
        transform.position = transform.position - Vector3.up * fallSpeed * Time.deltaTime;
        // Snaps once the position passes the target height; at 15 units per second, one tile takes
        // about 0.07 seconds.
        if (transform.position.y <= target.y)
        {
            transform.position = target;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            UpdateAllBlowings();
        }
        animController.DoFall();
    }

    void HitStart()
    {
        // Start time that RefreshState compares against hitDur to hold doingHit.
        hitStart = Time.time;
        animController.DoHit();
    }

    void DoingHit()
    {
        animController.DoHitting();
    }

    void BounceStart()
    {
        bounceStart = Time.time;

        animController.DoBounce();

    }

    void DoingBounce()
    {
        animController.DoBouncing();

    }




    void CallculateNextStep()
    {

    }

    public void MoveMe(Vector3 moveDir)
    {
        // Moves are ignored while a step is still under way.
        if (target == GetCurrentTilePos())
            target += moveDir;
    }

    public Vector3 GetCurrentTilePos()
    {
        return currentTilePos;
    }

    public void MoveMeInstantly(Vector3 moveDir)
    {
        transform.position = currentTilePos + moveDir;
        BeamMe(currentTilePos + moveDir);
    }

    /// <summary>
    /// Teleports by setting position, tile and target together and forcing idle; it does not touch
    /// tileMap.
    /// </summary>
    public void BeamMe(Vector3 _pos)
    {
        transform.position = _pos;
        SetCurrentTilePos(_pos);
        state = States.idle;
        target = _pos;
    }

    public void UpdateAllBlowings()
    {
        foreach (Blowing g in allBlowingOnes)
        {
            g.StateChanged();
        }
    }

    private void SetCurrentTilePos(Vector3 pos)
    {
        currentTilePos = pos;
        // Keeps the GameEntity copy of the tile in step with this one.
        entityComp.currentTilePos = pos;
    }

    public void WriteMeToMap()
    {
        // The casts truncate each coordinate to index the map's field array.
        tileMap.field[(int)currentTilePos.x, (int)currentTilePos.y, (int)currentTilePos.z].entityId = map.FieldNode.entityIds.Lazy;
    }

    private bool IsInDeadPos()
    {
        // Exact comparison with 0, so only the bottom layer counts as deadly.
        if (GetCurrentTilePos().y == 0f)
            return true;

        return false;
    }
}
