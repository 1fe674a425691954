/*
 * Moves a Love or Hate bubble in a straight line and applies its effect to whatever it meets,
 * found by a short raycast ahead each physics step and by trigger contacts. LazyOne and FlyingOne
 * entities are pushed along one grid axis, toward the position from SetParentPos for Love or away
 * from it for Hate. LyingOne is told a lie, and ColdOne is beamed to the entity from
 * SetParentEntity. Blocks, dead ones, the opposite emotion, any emotion for a lying bubble, and
 * BubbleBlockers simply pop it. The spawner needs to set the parent position and entity before the
 * bubble hits anything.
 */
using UnityEngine;

public class SpeakBubble : MonoBehaviour {
    public enum speakTypes { Love, Hate }

    public speakTypes speakType;

    bool lyingBubble;

    public Vector3 moveDir;

    public Animator animatedSprite;

    public string heartAnimation = "Heart";
    public string boltAnimation = "Bolt";

    private float speed = 5;

    /// <summary>
    /// +1 for Love and -1 for Hate; it multiplies the push direction, so Love pulls entities toward
    /// the parent position and Hate pushes them away.
    /// </summary>
    private int typeDirModifier = 1;

    public ParticleSystem hitParticle;

    private map tilemap;

    Vector3 parentPos;
    GameEntity parentEntity;

    void Start () {
        tilemap = FindObjectOfType<map> ();
        SetSpeakType (speakType);
    }

    public void SetSpeakType (speakTypes _type) {
        if (_type == speakTypes.Hate) {
            typeDirModifier = -1;
            animatedSprite.Play (boltAnimation);
        } else {
            typeDirModifier = 1;
            animatedSprite.Play (heartAnimation);
        }
        speakType = _type;
    }

    public void IsLyingBubble (bool _input) {
        lyingBubble = _input;
    }

    void FixedUpdate () {
        // Velocity is reassigned every physics step, restoring a speed of 5 along moveDir each
        // time.
        GetComponent<Rigidbody> ().velocity = moveDir * speed;

        RaycastHit forwardHit;
        if (Physics.Raycast (transform.position, moveDir, out forwardHit, 0.2f)) {
            LazyOne lazyEntity = forwardHit.transform.GetComponent<LazyOne> ();
            LyingOne lyingEntity = forwardHit.transform.GetComponent<LyingOne> ();
            FlyingOne flyingEntity = forwardHit.transform.GetComponent<FlyingOne> ();
			ColdOne  coldEntity = forwardHit.transform.GetComponent<ColdOne> ();
            Blowing blowingEntity = forwardHit.transform.GetComponent<Blowing> ();

            // Points from the hit entity to the parent position on the ground plane. For example,
            // parent (0,0,0) and entity (3,0,1) give (-3,0,-1), which is snapped to (-3,0,0) and
            // normalized to (-1,0,0); Love moves the entity by -x, toward the parent, and Hate by
            // +x.
            Vector3 bubbleToEntity = new Vector3 (parentPos.x, 0, parentPos.z) - new Vector3 (forwardHit.transform.position.x, 0, forwardHit.transform.position.z);

            bubbleToEntity = SnapTo (bubbleToEntity);

            // moveDir is snapped in place before the lying path uses it, so TellALie receives a
            // single-axis direction and the bubble keeps flying along it.
            moveDir = SnapTo (moveDir);

            // The raycast path accepts a LazyOne that is idle or blocked above; the trigger path
            // below accepts only idle.
            if (lazyEntity && (lazyEntity.state == LazyOne.States.idle || lazyEntity.state == LazyOne.States.blockedAbove)) {
                lazyEntity.MoveMe ((typeDirModifier * bubbleToEntity.normalized));
                SpeakSuccessFeedback (forwardHit.transform.gameObject);
                DestroyBubble ();
            } else if (lyingEntity && lyingEntity.state == LyingOne.States.idle ||
                    lyingEntity && lyingEntity.state == LyingOne.States.talking) {
                lyingEntity.TellALie (moveDir, speakType);
                SpeakSuccessFeedback (forwardHit.transform.gameObject);
                DestroyBubble ();
            } else if (flyingEntity) {
                flyingEntity.MoveMe ((typeDirModifier * bubbleToEntity.normalized));
                SpeakSuccessFeedback (forwardHit.transform.gameObject);
                DestroyBubble ();
            } else if (coldEntity) {
                coldEntity.BeamMe(parentEntity);
                DestroyBubble();

            }
        }
    }

    /// <summary>
    /// The checks are independent ifs, so several can act on one contact; Destroy only takes effect
    /// at the end of the frame, so later checks still run and may apply their own effects.
    /// </summary>
    void OnTriggerEnter (Collider other) {
        GameEntity speakTarget = other.GetComponent<GameEntity> ();
        if (speakTarget && speakTarget.entityId == map.FieldNode.entityIds.Block ||
            speakTarget && speakTarget.entityId == map.FieldNode.entityIds.DeadOne) {
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }
        // Opposite emotions pop the bubble: a Love bubble on a Hate entity, or a Hate bubble on a
        // Love entity.
        if (speakTarget && speakTarget.entityId == map.FieldNode.entityIds.Hate && speakType == speakTypes.Love ||
            speakTarget && speakTarget.entityId == map.FieldNode.entityIds.Love && speakType == speakTypes.Hate) {
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }
        // A lying bubble pops on either emotion.
        if (speakTarget && speakTarget.entityId == map.FieldNode.entityIds.Hate && lyingBubble ||
            speakTarget && speakTarget.entityId == map.FieldNode.entityIds.Love && lyingBubble) {
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }

        GameObject otherObj = other.transform.gameObject;

        LazyOne lazyEntity = otherObj.transform.GetComponent<LazyOne> ();
        Vector3 bubbleToEntity = new Vector3 (parentPos.x, 0, parentPos.z) - new Vector3 (other.transform.position.x, 0, other.transform.position.z);

        bubbleToEntity = SnapTo (bubbleToEntity);

        if (lazyEntity && lazyEntity.state == LazyOne.States.idle) {
            lazyEntity.MoveMe ((typeDirModifier * bubbleToEntity.normalized));
            Debug.Log (typeDirModifier);
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }

        FlyingOne flyingEntity = otherObj.transform.GetComponent<FlyingOne> ();

        if (flyingEntity) {
            flyingEntity.MoveMe ((typeDirModifier * bubbleToEntity.normalized));
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }

        ColdOne coldEntity = otherObj.transform.GetComponent<ColdOne>();

        if(coldEntity)
        {
            coldEntity.BeamMe(parentEntity);
            SpeakSuccessFeedback(other.gameObject);
            DestroyBubble();
        }

        BubbleBlocker bubbleBlocker = other.GetComponent<BubbleBlocker> ();
        if (bubbleBlocker) {
            SpeakSuccessFeedback (other.gameObject);
            DestroyBubble ();
        }

    }

    /// <summary>
    /// The sound still plays at the bubble's position after Destroy, because destruction is
    /// deferred to the end of the frame.
    /// </summary>
    void DestroyBubble () {
        Destroy (gameObject);
        AudioController.Play ("bubbleexplode", transform.position);
    }

    /// <summary>
    /// Spawns the hit particle at the bubble's position rather than at the entity's.
    /// </summary>
    public void SpeakSuccessFeedback (GameObject _entity) {
        Instantiate (hitParticle, transform.position, Quaternion.identity);
    }

    public void SetParentPos (Vector3 _pos) {
        parentPos = _pos;
    }

    public void SetParentEntity (GameEntity _entity) {
        parentEntity = _entity;
    }

    /// <summary>
    /// Keeps only the larger of the x and z components and preserves y, snapping a ground direction
    /// onto one grid axis; on a tie z wins, so (2,5,-2) gives (0,5,-2).
    /// </summary>
    Vector3 SnapTo (Vector3 v3) {
        float x = 0;
        float y = 0;
        float z = 0;
        if (Mathf.Abs (v3.x) > Mathf.Abs (v3.z)) {
            x = v3.x;
            z = 0;
        } else if (Mathf.Abs (v3.x) < Mathf.Abs (v3.z)) {
            z = v3.z;
            x = 0;
        } else if (Mathf.Abs (v3.x) == Mathf.Abs (v3.z)) {
            z = v3.z;
            x = 0;
        }
        y = v3.y;

        return new Vector3 (x, y, z);
    }
}
