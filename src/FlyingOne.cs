/*
 * Moves an entity between tiles of a grid map toward a target cell. It picks a state each frame
 * and runs the matching action, then updates the map, the save manager and every Blowing object
 * when a step completes. TriggerAwake must be called before FlyingUpdate, because it looks up the
 * map, the GameEntity, the animation controller and the Blowing objects, and it registers the
 * starting tile. Other code steers the entity through MoveMe, SetTarget or BeamMe.
 */
using UnityEngine;

public class FlyingOne : MonoBehaviour
{
    public enum States
    {
        idle,
        walk,
        fall,
        hit,
        turnBack,
        deny
    }

    public States state;
    States lastState;

    Vector3 target;
    Vector3 nextStep;
    Vector3 currentTilePos;

    float walkSpeed = 3;
    float fallSpeed = 15;
    map tileMap;
    SaveManager sm;
    Blowing[] allBlowingOnes;
    public GameEntity entityComp;

    public bool paused;

    AnimationController animController;

    public void TriggerAwake()
    {
        tileMap = FindObjectOfType<map>();
        entityComp = GetComponent<GameEntity>();
        // The int casts truncate toward zero, so a position of -0.5 becomes tile 0.
        SetCurrentTilePos(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
        sm = FindObjectOfType<SaveManager>();
        allBlowingOnes = FindObjectsOfType<Blowing>();
        animController = GetComponentInChildren<AnimationController>();

        tileMap.SetId(currentTilePos, entityComp.entityId);
        target = currentTilePos;
    }

    public void FlyingUpdate()
    {
        if (paused) { return; }

        RefreshState();
        Execute();

        // Saves and notifies only when the state differs from last frame and the entity sits
        // exactly on its target.
        if (lastState != state && transform.position == target) { 
            sm.TriggerUpcomingSave();
            SendMessage("StateChanged", SendMessageOptions.DontRequireReceiver);
        }

        lastState = state;
    }

    private void RefreshState()
    {
        // Chooses idle when already on the target tile, walk when the target is free, and deny
        // when it is occupied.
        if(currentTilePos == target)
        {
            state = States.idle;
            return;
        }
        if (currentTilePos != target && tileMap.isFree(target))
        {
            state = States.walk;
            return;
        }
        if (!tileMap.isFree(target))
        {
            state = States.deny;
            return;
        }

        state = States.idle;
    }

    private void Execute()
    {

        if (state == States.idle) { DoIdle(); return; }
        if (state == States.walk) { DoWalk(); return; }
        if (state == States.fall) { DoFall(); return; }
        if (state == States.hit) { DoHit(); return; }
        if (state == States.turnBack) { DoTurnBack(); return; }
        if (state == States.deny) { DoDeny(); return; }
    
    }

    private void DoIdle()
    {
        transform.position = currentTilePos;
        animController.DoIdle();
    }

    private void DoDeny()
    {
        // Pulling the target back to the current tile makes the next RefreshState choose idle.
        target = currentTilePos;
    }

    private void DoTurnBack()
    {
        Debug.Log("Turn");
        transform.position = currentTilePos;
        target = currentTilePos;
        tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
    }

    private void DoWalk()
    {
        Vector3 dir = (target - transform.position).normalized;
        Vector3 nextPos = transform.position + (dir * walkSpeed * Time.deltaTime);
        Vector3 newDir = (target - nextPos).normalized;
        // The entity snaps to the target when within 0.1 units, or when the step would overshoot
        // and reverse the direction. For example, with speed 3 and a 0.02 s frame, each step is
        // 0.06 units.
        if(Vector3.Distance(transform.position, target) <= 0.1f || newDir == -dir)
        {
            transform.position = target;
            // The map is told about the move before currentTilePos changes, so it still receives
            // the old tile as the source.
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            UpdateAllBlowings();
        } else
        {
            transform.position = nextPos;
        }
        animController.DoWalk();
        animController.SetTarget(target);
    }

    private void DoFall()
    {
        // Falls one tile straight down and snaps to that tile once y passes it.
        target = currentTilePos - Vector3.up;
        transform.position -= Vector3.up * fallSpeed * Time.deltaTime;
        if (transform.position.y <= target.y)
        {
            transform.position = target;
            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
            SetCurrentTilePos(target);
            Debug.Log("DoFall");
            UpdateAllBlowings();
        }
            
        animController.DoFall();
    }

    private void DoHit()
    {
        Debug.Log("DoHIt");
        animController.DoHit();
    }


    #region Helpers

    private void CallculateNextStep()
    {
        
    }

    public void MoveMe(Vector3 moveDir)
    {
        // Offsets add up. With target (2,0,0), two calls with (1,0,0) give (4,0,0).
        target += moveDir;
    }

    public Vector3 GetCurrentTilePos()
    {
        return currentTilePos;
    }

    /// <summary>
    /// Teleports by setting the position, the tile and the target together, without a call to the
    /// tile map.
    /// </summary>
    public void BeamMe(Vector3 _pos)
    {
        state = States.idle;
        transform.position = _pos;
        SetCurrentTilePos(_pos);
        target = _pos;
    }

    public void UpdateAllBlowings()
    {
        foreach(Blowing b in allBlowingOnes)
        {
            b.StateChanged();
        }
    }

    public void SetTarget(Vector3 _target)
    {
        target = _target;
    }

    #endregion

    private void SetCurrentTilePos(Vector3 pos)
    {
        // Keeps the GameEntity's copy of the tile in step with this one.
        currentTilePos = pos;
        entityComp.currentTilePos = pos;
    }
}
