/*
 * Controls a tile-grid entity that falls when unsupported, dies on the bottom layer and, when
 * spoken to, shows a speech bubble of the opposite kind. Other code must call TriggerAwake once to
 * look up the map, save manager and animation and to register its tile, then call LyingUpdate each
 * frame. LyingUpdate picks a state in RefreshState by a fixed priority and runs that state's
 * action in Execute. When the state changes while the body rests on its target, it requests a save
 * and sends StateChanged.
 */
using UnityEngine;
using DG.Tweening;

public class LyingOne : MonoBehaviour {

    
    public enum States { idle, talking, fall, hit, turnBack, deny, dead, beam }
    public States state = States.idle;
    /// <summary>
    /// The previous frame's state; landing detection and the one-shot death action compare against
    /// it.
    /// </summary>
    States lastState;

    Vector3 target;
    Vector3 nextStep;
    Vector3 currentTilePos;
    
    map tileMap;
    SaveManager sm;
    /// <summary>
    /// In units per second: a one-tile drop takes about 0.067 s, or four frames at 60 fps.
    /// </summary>
    float fallSpeed = 15f;
    float talkDuration = 0.4f;

    Blowing[] allBlowingOnes;
	
	public GameEntity entityComp;

    public bool paused = false;
    AnimationController animController;//responsible for animations
    Vector3 talkDir;
    public SpeakBubble speakBubble;
    float talkStarted = 0f;


    SpriteRenderer cachedSprite; 

    public void TriggerAwake () {
        tileMap = FindObjectOfType<map>();
        entityComp = GetComponent<GameEntity>();
        // The int casts truncate toward zero, so (2.7, 1, -0.5) becomes (2, 1, 0).
        SetCurrentTilePos(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
        sm = FindObjectOfType<SaveManager>();
        allBlowingOnes = FindObjectsOfType<Blowing>();
        animController = GetComponentInChildren<AnimationController>();
        cachedSprite = animController.GetComponent<SpriteRenderer>();

        tileMap.SetId(currentTilePos, entityComp.entityId);
        target = currentTilePos;
    }

    public void LyingUpdate () {
        if(paused) {
            return;
        }

        RefreshState();
        Execute();

        //if stopped now
        if (lastState != state && transform.position == target)
        {
            sm.TriggerUpcomingSave();

            SendMessage("StateChanged", null, SendMessageOptions.DontRequireReceiver);
        }

        lastState = state;
    }

    /// <summary>
    /// First match wins, in this order: dead, talking, landing, end of talking, falling, idle,
    /// turnBack, deny, then idle as a fallback.
    /// </summary>
    void RefreshState () {       
        //IN CASE OF DEAD STATE DON'T CHANGE 

        if (IsInDeadPos())
        {
            state = States.dead;
            return;
        }

        // Within 0.4 s of TellALie, only death overrides talking, even with no ground below.
        if (Time.time - talkStarted < talkDuration) {
            state = States.talking;
            return;
        }

        //LANDING
        if (lastState == States.fall && tileMap.isGrounded(currentTilePos))
        {
            state = States.hit;
            return;
        }

        if (state == States.talking && Time.time - talkStarted > talkDuration) {
            state = States.idle;
            return;
        }

        //FALLING CHECK
        if(!tileMap.isGrounded(currentTilePos))
        {
            state = States.fall;
            return;
        }
        //IDLE CHECK
        else if (currentTilePos == target && tileMap.isGrounded(currentTilePos) && state != States.talking)
        {
            state = States.idle;
            return;
        }//TURN BACK CHECK
        else if (!tileMap.isFree(target) && state == States.fall)
        {
            state = States.turnBack;
            return;
        }//DENY CHECK
        else if (!tileMap.isFree(target) || tileMap.FallToDeath(target) )
        {
            Debug.Log("DENY");
            state = States.deny;
            return;
        }
        //REFRESH IDLE STATE
       if(state != States.talking) {
                state = States.idle;
        }
    }

    void Execute () {
        //actions need to happen one time, so needs to be in RefrehsState

        if (state == States.idle)
        {
            DoIdle();
        }
        else if (state == States.fall )
        {
            DoFall();
        }
        else if (state == States.hit)
        {
            DoHit();
        }
        else if (state == States.turnBack)
        {
            DoTurnBack();
        }
        else if (state == States.deny) {
            DoDeny();
        }
        else if (state == States.dead && lastState != States.dead)
        {
            DoDead();
        }        
    }

    void DoIdle () {
        transform.position = currentTilePos;

        animController.DoIdle();
        
        //show model if neccessary
        if (lastState == States.dead || cachedSprite.color.a < 1f)
        {
            GetComponent<Collider>().enabled = true;
            Color aux = cachedSprite.color;
            cachedSprite.color = new Color(aux.r, aux.g, aux.b, 1f);
        }
    }

    void DoDeny () {
        target = currentTilePos;
    }
    void DoDead () {
        GetComponent<Collider>().enabled = false;

        // DOTween fades alpha to 0 over 0.3 s.
        cachedSprite.DOFade(0f, 0.3f);

        // Clears this entity from its map cell so the tile no longer carries its id.
        tileMap.SetId(currentTilePos, map.FieldNode.entityIds.Free);
        tileMap.RefreshWalkBoxes();
    }


    void DoTurnBack () {
        transform.position = currentTilePos;
        target = currentTilePos;

        // From and to are the same tile here.
        tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);
    }


    /// <summary>
    /// Targets the tile below and sinks each frame. Once past its y, it snaps there, moves the map
    /// entry down, updates the tile position and notifies every Blowing found in TriggerAwake.
    /// </summary>
    void DoFall () {
        target = currentTilePos - Vector3.up;

        transform.position -= Vector3.up * fallSpeed * Time.deltaTime;

        //now falling stopped
        if (transform.position.y <= target.y)
        {
            transform.position = target;

            tileMap.MoveEntityInTiles(entityComp, currentTilePos, target, 3f);

            SetCurrentTilePos(target);
            UpdateAllBlowings();
        }

        animController.DoFall();
    }
    void DoHit () {
        AudioController.Play("landing");

        animController.DoHit();
    }

    public void TellALie (Vector3 moveDirIncomming, SpeakBubble.speakTypes _type) {
        // The direction is flattened to the horizontal plane; the animation faces one step that
        // way.
        Vector3 moveDir = new Vector3(moveDirIncomming.x, 0, moveDirIncomming.z);

        Vector3 pos = transform.position;

        animController.SetTarget(transform.position + moveDir);

        animController.DoTalk();

        // With no horizontal direction only the talk animation plays: no bubble, no timer and no
        // talking state.
        if(moveDirIncomming.x == 0f && moveDirIncomming.z == 0f) {
            return; //Wait , don'T SHOW
        }

        SpeakBubble bubble = Instantiate(speakBubble, pos, Quaternion.identity);
        // The bubble shows the opposite of what it was told: Hate gives a Love bubble, and any
        // other type gives Hate.
        if(_type == SpeakBubble.speakTypes.Hate) {
            bubble.SetSpeakType(SpeakBubble.speakTypes.Love);
            bubble.IsLyingBubble(true);
            AudioController.Play("lyingLove");
        }
        else {
            bubble.SetSpeakType(SpeakBubble.speakTypes.Hate);
            AudioController.Play("lyingHate");
            bubble.IsLyingBubble(true);
        }
        bubble.moveDir = moveDir.normalized;
        bubble.SetParentPos(currentTilePos);
        bubble.SetParentEntity(entityComp);

        // RefreshState keeps talking for 0.4 s from here.
        talkStarted = Time.time;

        state = States.talking;
    }

    //GET
    public Vector3 GetCurrentTilePos () {
        return currentTilePos;
    }
    /// <summary>
    /// Teleports the entity. Landing on y 0 leaves it dead, because RefreshState checks position
    /// first. The map's entity ids are not changed here.
    /// </summary>
    public void BeamMe(Vector3 _pos) {
        transform.position = _pos;
        SetCurrentTilePos(_pos);
        target = _pos;

        if(!IsInDeadPos()) {
            state = States.idle;
        }
    }
    public void UpdateAllBlowings () {
        foreach (Blowing blow in allBlowingOnes)
        {
            blow.StateChanged();
        }
    }

    /// <summary>
    /// Keeps GameEntity's copy of the tile in step with this one.
    /// </summary>
    public void SetCurrentTilePos (Vector3 pos) {
        currentTilePos = pos;
        entityComp.currentTilePos = pos;
    }

    public void WriteMeToMap()
	{
		// Writes the Lazy id straight into the map cell at the truncated tile coordinates.
		tileMap.field[(int)currentTilePos.x,(int)currentTilePos.y,(int)currentTilePos.z].entityId = map.FieldNode.entityIds.Lazy;
	}

    public void SetState (States _state) {
        state = _state;
    }

    /// <summary>
    /// Tile layer y 0 counts as death.
    /// </summary>
    bool IsInDeadPos () {
        if (GetCurrentTilePos().y == 0)
        {
            return true;
        }
        return false;
    }
}
