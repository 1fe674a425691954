/*
 * Drives a map entity that drops one tile at a time while unsupported and can swap tiles with
 * another entity through a timed beam. TriggerAwake must run before ColdUpdate, because it finds
 * the two MainChar instances, the map, the SaveManager and the Blowing objects, and builds the
 * beam segment pool. Each ColdUpdate first picks a state from grounding and the previous state,
 * then runs that state's action. A state change only schedules a save and broadcasts StateChanged
 * while the object rests exactly on its target position.
 */
using DG.Tweening;
using UnityEngine;
using static map;

public class ColdOne : MonoBehaviour
{
    public enum State { startBeaming, isBeaming, beamFinished, idle, fall, hit, dead };
    public State currentState = State.idle;
    /// <summary>
    /// State from the previous ColdUpdate; most transitions in RefreshState are keyed on it.
    /// </summary>
    State lastState = State.idle;

    MainChar Love;
    MainChar Hate;
    map tileMap;
    GameEntity myEntity;
    /// <summary>
    /// Seconds between starting the beam and performing the swap.
    /// </summary>
    float beamDuration = 0.5f;
    float beamStart;
    float fallSpeed = 6f;
    Vector3 target;
    Blowing[] allBlowingOnes;
    public AnimationController animObj;
    bool paused = false;
    SaveManager sm;
    public string hitSound = "metalHit";
    public string beamSound = "FX_Beam";
    
    public GameObject beamStream;
    GameObject[] beamStreams;
    /// <summary>
    /// The pool has 60 segments spaced 0.3 apart, enough for beams up to 18 units long.
    /// </summary>
    int streamContainerSize = 60;
    float streamDistance = 0.3f;
    public Vector3 startBeamOffset = Vector3.up;
    GameEntity targetBeamEntity;
    public GameObject beamEffect;
    SpriteRenderer cachedSprite;
    public void TriggerAwake() {
        MainChar[] mcs = FindObjectsOfType<MainChar>();
        foreach (MainChar mc in mcs) {
            GameEntity ge = mc.GetComponent<GameEntity>();
            if (ge.entityId == FieldNode.entityIds.Love) {
                Love = mc;
            }
            if (ge.entityId == FieldNode.entityIds.Hate) {
                Hate = mc;
            }
        }
        tileMap = FindObjectOfType<map>();
        myEntity = GetComponent<GameEntity>();
        // The tile position is taken from the scene placement at startup.
        myEntity.currentTilePos = transform.position;
        allBlowingOnes = GameObject.FindObjectsOfType<Blowing>();
        sm = FindObjectOfType<SaveManager>();

        beamStreams = new GameObject[streamContainerSize];
        for (int i = 0; i < streamContainerSize; i++) {
            beamStreams[i] = Instantiate(beamStream);
        }
        DeactivateStream();
        cachedSprite = animObj.GetComponent<SpriteRenderer>();
    }
    public void ColdUpdate() {
        if (paused) {
            return;
        }
        RefreshState();
        Execute();
        // Target is only set by DoFall and BeamMe(Vector3), so notification waits until a fall
        // step or placement has completed.
        if (lastState != currentState&&transform.position==target) {
            sm.TriggerUpcomingSave();
            SendMessage("StateChanged", SendMessageOptions.DontRequireReceiver);
        }
        lastState = currentState;
    }
    /// <summary>
    /// Checks run in priority order and the first match wins; if none match, the state is kept.
    /// Death at y 0 beats everything. Being ungrounded while not beaming means falling. Landing
    /// after a fall gives one frame of hit, then idle. A beam runs startBeaming, then isBeaming on
    /// the next frame, then beamFinished after beamDuration, then idle on the frame after that.
    /// </summary>
    void RefreshState() {
        if (IsInDeadPos()) {
            currentState = State.dead;
            return;
        }
        if (!tileMap.isGrounded(GetCurrentTilePos())&&!beamingProcess()) {
            currentState = State.fall;
            return;
        }
        if (tileMap.isGrounded(GetCurrentTilePos()) && lastState == State.fall & !beamingProcess()) {
            currentState = State.hit;
            return;
        }
        if (tileMap.isGrounded(GetCurrentTilePos()) && lastState == State.hit  & !beamingProcess()) {
            currentState = State.idle;
            return;
        }
        if (lastState == State.startBeaming) {
            currentState = State.isBeaming;
            return;
        }
        // Example: if the beam started at time 10.0, the swap happens on the first update at or
        // after 10.5.
        if (Time.time - beamStart >= beamDuration && currentState == State.isBeaming) {
            currentState = State.beamFinished;
            return;
        }
        if (lastState == State.beamFinished) {
            currentState = State.idle;
            return;
        }
    }
    void Execute() {
        if(currentState == State.idle) {
            DoIdle();
            return;
        }
        if (currentState == State.fall) {
            DoFall();
            return;
        }
        if (currentState == State.hit) {
            DoHit();
            return;
        }
        if (currentState == State.startBeaming) {
            DoStartBeaming();
            return;
        }
        if (currentState == State.isBeaming) {
            DoBeaming();
            return;
        }
        if (currentState == State.beamFinished) {
            DoBeamFinished();
            return;
        }
        // Runs only on the frame death is entered, so the fade and tile clearing happen once.
        if (currentState == State.dead&&lastState!=State.dead) {
            DoDead();
        }

    }
    /// <summary>
    /// While any beam state is current, grounding checks cannot switch to fall, hit or idle and
    /// interrupt the beam.
    /// </summary>
    bool beamingProcess() {
        if (currentState == State.beamFinished||currentState==State.isBeaming||currentState==State.startBeaming) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Records the start time, puts the target into its beam state, lays out the stream from the
    /// offset point to the target, and spawns effects at both ends.
    /// </summary>
    void DoStartBeaming() {
        beamStart = Time.time;
        if (targetBeamEntity.GetComponent<MainChar>()) {
            targetBeamEntity.GetComponent<MainChar>().SetState(MainChar.States.beam);
        }
        LyingOne lo = targetBeamEntity.GetComponent<LyingOne>();
        if (lo) {
            lo.SetState(LyingOne.States.beam);
        }
        SetupBeamStream(transform.position + startBeamOffset, targetBeamEntity.transform.position);
        Instantiate(beamEffect,transform.position,Quaternion.identity);
        Instantiate(beamEffect,targetBeamEntity.transform.position,Quaternion.identity);
        AudioController.Play(beamSound, transform.position);
        
    }
    void DoBeaming() {
        
    }
    /// <summary>
    /// Both tile positions are read before SetCurrentTilePos overwrites the own one. The map ids
    /// are then exchanged, the target is moved onto the old tile, and links are rebuilt in a 3 by 3
    /// by 3 area around both tiles.
    /// </summary>
    void DoBeamFinished() {
        Vector3 otherPos = targetBeamEntity.currentTilePos;
        Vector3 ownPos = GetCurrentTilePos();
        tileMap.SetId(ownPos, targetBeamEntity.entityId);
        tileMap.SetId(otherPos, myEntity.entityId);
        SetCurrentTilePos(otherPos);
        if (targetBeamEntity.GetComponent<MainChar>()) {
            targetBeamEntity.GetComponent<MainChar>().SetCurrentTilePos(ownPos);
            targetBeamEntity.GetComponent<MainChar>().SetState(MainChar.States.idle);
            targetBeamEntity.GetComponent<MainChar>().BeamMe(ownPos);
        }
        LyingOne lo = targetBeamEntity.GetComponent<LyingOne>();
        if (lo) {
            lo.SetCurrentTilePos(ownPos);
            lo.SetState(LyingOne.States.idle);
            lo.BeamMe(ownPos);
        }
        tileMap.ConnectNeigboursArround(ownPos,new Vector3(3,3,3));
        tileMap.ConnectNeigboursArround(otherPos, new Vector3(3, 3, 3));
        tileMap.RefreshWalkBoxes();
        UpdateVisPos();
        DeactivateStream();
        UpdateAllBlowings();
    }
    void DoIdle() {
        // Recovers from death or an unfinished fade by re-enabling the collider and restoring full
        // alpha.
        if (lastState == State.dead||cachedSprite.color.a<1) {
            GetComponent<Collider>().enabled = true;
            Color c = cachedSprite.color;
            cachedSprite.color = new Color(c.r, c.g, c.b, 1);
        }
    }
    /// <summary>
    /// Moves down fallSpeed units per second; at 60 frames per second that is 0.1 per frame, so a
    /// one-tile drop takes about 10 frames. On reaching or passing the target height it snaps to
    /// the target and updates the map and the tile position.
    /// </summary>
    void DoFall() {
        target = GetCurrentTilePos()+Vector3.down;
        
            float dist = Vector3.Distance(transform.position, target);
            transform.position += Vector3.down * fallSpeed * Time.deltaTime;
            if (transform.position.y <= target.y) {
            transform.position = target;
            tileMap.MoveEntityInTiles(myEntity,GetCurrentTilePos(),target,4);
            SetCurrentTilePos(target);
            Debug.Log("DoFall");
            UpdateAllBlowings();
        }
    }
    void DoHit() {
        animObj.DoHit();
        AudioController.Play(hitSound, transform.position);
    }
    /// <summary>
    /// Hides the object with a 0.3 second fade and frees its tile; DoIdle undoes the collider and
    /// alpha changes.
    /// </summary>
    void DoDead() {
        GetComponent<Collider>().enabled = false;
        cachedSprite.DOFade(0, 0.3f);
        tileMap.SetId(myEntity.currentTilePos,FieldNode.entityIds.Free);
        tileMap.RefreshWalkBoxes();
    }
    /// <summary>
    /// Entry point for starting a beam toward an entity; the beam sequence begins on the next
    /// ColdUpdate.
    /// </summary>
    public void BeamMe(GameEntity _entity) {
        targetBeamEntity = _entity;
        currentState = State.startBeaming;
    }
    public void UpdateAllBlowings() {
        foreach (Blowing b in allBlowingOnes) {
            b.StateChanged();
        }
    }
    /// <summary>
    /// Placing the object on its target at once lets the save and notify condition in ColdUpdate
    /// pass.
    /// </summary>
    public void BeamMe(Vector3 _pos) {
        currentState = State.idle;
        transform.position = _pos;
        SetCurrentTilePos(_pos);
        target = _pos;
    }
    public Vector3 GetCurrentTilePos() {
        return myEntity.currentTilePos;
    }
    void SetCurrentTilePos(Vector3 _pos) {
        myEntity.currentTilePos = _pos;
    }
    void UpdateVisPos() {
        transform.position = GetCurrentTilePos();
    }
    /// <summary>
    /// The segment count is the rounded distance divided by the spacing; a 3 unit beam uses 10
    /// segments at offsets 0 to 2.7, and all remaining segments are hidden.
    /// </summary>
    void SetupBeamStream(Vector3 startPos, Vector3 endPos) {
        int amount = Mathf.RoundToInt(Vector3.Distance(endPos,startPos)/streamDistance);
        Vector3 direction = (endPos - startPos).normalized;
        for (int i = 0; i < amount; i++) {
            beamStreams[i].SetActive(true);
            beamStreams[i].transform.position = startPos + direction * streamDistance * i;
            beamStreams[i].transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
        for (int i = amount; i < beamStreams.Length; i++) {
            beamStreams[i].SetActive(false);
        }
    }
    void DeactivateStream() {
        foreach (GameObject g in beamStreams) {
            g.SetActive(false);
        }
    }
    /// <summary>
    /// A tile height of exactly 0 counts as a dead position.
    /// </summary>
    bool IsInDeadPos() {
        if (GetCurrentTilePos().y == 0) {
            return true;
        }
        return false;
    }
}
