/*
 * Drives a sprite's Animator by choosing a named state for each action from an eight-way facing.
 * SetWalkDir works out that facing from the flat direction between a stored target and the parent
 * GameEntity's current tile, measured against the main camera's axes. It also flips the
 * SpriteRenderer for left-leaning facings. Most Do methods recompute the facing first, while
 * DoBlocked, DoIdle, DoFall and DoDead reuse the last stored one. Until SetTarget is called the
 * target is the world origin, and Start needs a parent carrying a GameEntity.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

    /// <summary>
    /// Every Do method plays states by name on this Animator, so each clip string below must match
    /// a state name in its controller.
    /// </summary>
    Animator animatedSprite;
    SpriteRenderer simpleSprite;
    /// <summary>
    /// The Inspector value is replaced in Start by a random down facing and later by each
    /// SetWalkDir call.
    /// </summary>
    public faceDir myDir = faceDir.downRight;
    /// <summary>
    /// The blocked names have no defaults, so they must be filled in the Inspector before DoBlocked
    /// plays anything.
    /// </summary>
    [Header("blocked")]
    public string blockedSideUp;
    public string blockedSideDown;
    public string blockedBackClip;
    public string blockedFrontClip;
    public string blockedSideClip;
    [Header("walk")]
    public string walkDownClip = "WalkDown";
    public string walkUpClip = "WalkUp";
    public string walkForwardClip = "WalkForward";
    public string walkBackClip = "WalkBack";
    public string walkSideClip = "WalkSide";

    [Header("idle")]
    public string idleDownClip = "IdleDown";
    public string idleUpClip = "IdleUp";
    public string idleBackClip = "IdleBack";
    public string idleFrontClip = "IdleFront";
    public string idleSideClip = "IdleSide";

    [Header("jump")]
    public string jumpDownClip = "JumpDown";
    public string jumpUpClip = "JumpUp";
    public string jumpBackClip = "JumpBack";
    public string jumpFrontClip = "JumpFront";
    public string jumpSideClip = "JumpSide";

    [Header("hit")]
    public string hitDownClip = "HitDown";
    public string hitUpClip = "HitUp";
    public string hitBackClip = "HitBack";
    public string hitFrontClip = "HitFront";
    public string hitSideClip = "HitSide";

    [Header("bounce")]
    public string bounceDownClip = "BounceDown";
    public string bounceUpClip = "BounceUp";
    public string bounceBackClip = "BounceBack";
    public string bounceFrontClip = "BounceFront";
    public string bounceSideClip = "BounceSide";

    [Header("talk")]
    public string talkDownClip = "TalkDown";
    public string talkUpClip = "TalkUp";
    public string talkSideClip = "TalkSide";
    public string talkFrontClip = "TalkFront";
    public string talkBackClip = "TalkBack";

    [Header("dead")]
    public string deadClip = "Dead";

    [Header("misc")]
    public GameEntity parentEntity;
    public ParticleSystem hitDust;

    /// <summary>
    /// Each mirrored pair, such as upRight and upLeft, shares one clip and differs only by the
    /// flipX that SetWalkDir sets.
    /// </summary>
    public enum faceDir
    {
        upRight,
        upLeft,
        downRight,
        downLeft,
        right,
        left,
        forward,
        back
    }

    Vector3 target;
    Camera camera;

    Vector3 moveDir;
    void Start () {
        animatedSprite = GetComponent<Animator>();
        parentEntity = transform.parent.GetComponent<GameEntity>();
        simpleSprite = GetComponent<SpriteRenderer>();
        camera = Camera.main;

        // Even odds between the two down facings, so idle entities do not all face the same way.
        if(UnityEngine.Random.Range(0, 100) < 50)
        {
            myDir = faceDir.downRight;
        }
        else
        {
            myDir = faceDir.downLeft;
        }

        // Idle starts with the random facing, then SetWalkDir may change the facing and flip
        // without replaying a clip.
        DoIdle();
        SetWalkDir();
    }
	
    public void DoWalk()
    {
        SetWalkDir();
		// 자식에서 내가 trigger한 이벤트를 인지
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            animatedSprite.Play(walkDownClip);
            
        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(walkUpClip);
        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(walkSideClip);
        }

        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(walkBackClip);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(walkForwardClip);
        }
    }

    public void DoJump()
    {
        SetWalkDir();
        // 자식에서 내가 trigger한 이벤트를 인지
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            // Passing normalized time 0 restarts the jump from its first frame even when the jump
            // state is already playing.
            animatedSprite.Play(jumpDownClip, -1, 0f);

        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(jumpSideClip, -1, 0f);
        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(jumpUpClip, -1, 0f);
        }
        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(jumpBackClip, -1, 0f);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(jumpFrontClip, -1, 0f);
        }
    }

    public void DoHit()
    {
        // Only plays the dust particles; the hit clip itself is played by DoHitting.
        hitDust.Play();
    }

    public void DoHitting()
    {
        SetWalkDir();
        // 자식에서 내가 trigger한 이벤트를 인지
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            
            animatedSprite.Play(hitDownClip);
        }          
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(hitUpClip);
        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(hitSideClip);
        }

        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(hitBackClip);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(hitFrontClip);
        }
    }

    public void DoBounce()
    {
        
    }

    public void DoBouncing()
    {
        SetWalkDir();
        // 자식에서 내가 trigger한 이벤트를 인지
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            animatedSprite.Play(bounceDownClip);

        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(bounceUpClip);
        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(bounceSideClip);
        }

        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(bounceBackClip);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(bounceFrontClip);
        }
    }

    public void DoTalk()
    {
        SetWalkDir();
        // 자식에서 내가 trigger한 이벤트를 인지
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            animatedSprite.Play(talkDownClip);
        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(talkUpClip);
        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(talkSideClip);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(talkFrontClip);
        }

        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(talkBackClip);
        }
    }

    public void DoBlocked()
    {
        // No SetWalkDir call here, so the blocked clip follows whatever facing was last stored.
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            animatedSprite.Play(blockedSideDown);

        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(blockedSideUp);
        }
        else if (myDir == faceDir.left || myDir == faceDir.right)
        {
            animatedSprite.Play(blockedSideClip);
        }

        else if (myDir == faceDir.forward)
        {
            animatedSprite.Play(blockedFrontClip);
        }

        else if (myDir == faceDir.back)
        {
            animatedSprite.Play(blockedBackClip);
        }
    }

    public void DoDead()
    {
        animatedSprite.Play(deadClip);
        Debug.Log("DEAD" + Time.time);
        AudioController.Play("dead", transform.position);
    }

    public void DoIdle()
    {
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            // Skipping the Play when already in this idle avoids restarting it each call. The
            // random start point on layer 0 keeps several entities' idles out of step.
            if (!animatedSprite.GetCurrentAnimatorStateInfo(0).IsName(idleDownClip))
            {
                animatedSprite.Play(idleDownClip, 0, UnityEngine.Random.Range(0f,1f));
            }
        } 
        
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
             if (!animatedSprite.GetCurrentAnimatorStateInfo(0).IsName(idleUpClip))
            {
                animatedSprite.Play(idleUpClip, 0, UnityEngine.Random.Range(0f, 1f));
            }
        }

        else if (myDir == faceDir.right || myDir == faceDir.left)
        {
            if (!animatedSprite.GetCurrentAnimatorStateInfo(0).IsName(idleSideClip))
            {
                animatedSprite.Play(idleSideClip, 0, UnityEngine.Random.Range(0f, 1f));
            }
        }

        else if (myDir == faceDir.back)
        {
            if (!animatedSprite.GetCurrentAnimatorStateInfo(0).IsName(idleBackClip))
            {
                animatedSprite.Play(idleBackClip, 0, UnityEngine.Random.Range(0f, 1f));
            }
        }

        else if (myDir == faceDir.forward)
        {
            if (!animatedSprite.GetCurrentAnimatorStateInfo(0).IsName(idleFrontClip))
            {
                animatedSprite.Play(idleFrontClip, 0, UnityEngine.Random.Range(0f, 1f));
            }
        }
    }

    public void DoFall()
    {
       
        // Only down and up facings switch clips here; side, back and forward facings keep the
        // current state.
        if (myDir == faceDir.downLeft || myDir == faceDir.downRight)
        {
            animatedSprite.Play(idleDownClip);
            
        }
        else if (myDir == faceDir.upLeft || myDir == faceDir.upRight)
        {
            animatedSprite.Play(idleUpClip);
            
        }

    }

    /// <summary>
    /// Classifies the target-to-tile direction by its angle to a camera-based horizontal axis, then
    /// by which side of the target the camera is on. The result picks one of eight facings.
    /// </summary>
    public void SetWalkDir()
    {   
        Vector3 camForwardVec = Camera.main.transform.TransformDirection(Vector3.forward);
        // For a camera looking along +z, Cross(forward, up) gives (-1, 0, 0), and angles below are
        // measured from this vector.
        Vector3 camRightVec = Vector3.Cross(camForwardVec, Vector3.up);


        // forwardVec is only drawn as a Scene view debug line.
        Vector3 forwardVec = new Vector3(camForwardVec.x, 0, camForwardVec.z);

        Debug.DrawLine(Vector3.zero, forwardVec * 100, Color.red);

        // Using target.y for the y component makes the difference flat. If tile and target share x
        // and z, the vector is zero, dirDot becomes 0 and the facing stays unchanged.
        moveDir = new Vector3(parentEntity.currentTilePos.x, target.y, parentEntity.currentTilePos.z) - target;
        moveDir = moveDir.normalized;
        Debug.DrawLine(transform.position, -moveDir * 100, Color.green);

        // 레퍼런스 축과 이동방향 서로 간의 사이각을 구한다.
        float angle = Vector3.Angle(camRightVec, moveDir);        // 카메라 벡터와 이동방향 서로 간의
        // The sign picks the up/back set when positive and the down/forward set when negative.
        float dirDot = Vector3.Dot(moveDir, Camera.main.transform.position - target);
        // Whole degrees make the band edges exact; 15.4 rounds to 15 and still counts as right.
        angle = Mathf.Round(angle);

        // Bands are 0–15 right, 16–70 diagonal right, 71–110 back or forward, 111–165 diagonal
        // left, 166–180 left. For example, 90 with a positive dot gives back.
        if (dirDot > 0)
        {
            if (angle <= 15)
            {
                myDir = faceDir.right;
            }
            else if (angle <= 70)
            {
                myDir = faceDir.upRight;
            }
            else if (angle <= 110)
            {
                myDir = faceDir.back;
            }
            else if (angle <= 165)
            {
                myDir = faceDir.upLeft;
            }
            else if (angle <= 180)
            {
                myDir = faceDir.left;
            }
        }
        else if (dirDot < 0)
        {
            if (angle <= 15)
            {
                myDir = faceDir.right;
            }
            else if (angle <= 70)
            {
                myDir = faceDir.downRight;
            }
            else if (angle <= 110)
            {
                myDir = faceDir.forward;
            }
            else if (angle <= 165)
            {
                myDir = faceDir.downLeft;
            }
            else if (angle <= 180)
            {
                myDir = faceDir.left;
            }
        }

        // Only the three right-leaning facings keep the unflipped sprite; back and forward are
        // flipped along with the left ones.
        if (myDir == faceDir.downRight || myDir == faceDir.upRight || myDir == faceDir.right)
        {
            simpleSprite.flipX = false;
        }
        else
        {
            simpleSprite.flipX = true;
        }
    }

    public void DoHover()
    {
        // Raising layer 1's weight to full shows the hover animation over the base layer.
        // DoStopHover sets the weight back to 0 without changing states.
        animatedSprite.Play("Hover");
        animatedSprite.SetLayerWeight(1, 1);
    }

    public void DoStopHover()
    {
        animatedSprite.SetLayerWeight(1, 0);
    }

    /// <summary>
    /// Stored only; the facing changes on the next call that runs SetWalkDir.
    /// </summary>
    public void SetTarget(Vector3 _target)
    {
        target = _target;
    }

}
