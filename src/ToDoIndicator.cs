/*
 * Moves a pointer indicator and turns held clicks on talkable objects into walk or talk commands
 * for the tile map. Each frame SetState reads the camera's drag state, the Fire1 button and a
 * raycast under the pointer to choose a state. Update then acts on that state and stores it in
 * lastState. Holding on a Talkable's side shows a talk marker and holding on its top a walk
 * marker; releasing turns that into a one-frame trigger state that calls the map.
 */
using UnityEngine;

public class ToDoIndicator : MonoBehaviour {

	public enum States{
		idle, toTalk, talk, triggerTalk, triggerWalk, walk, hide, drag
	}

	public States currentState;
	States lastState;
	bool triggerDrag = false;
    public tk2dSpriteAnimator animator;
    public CamController camController;
    Vector3 ObjectPos;
    GameEntity currentEntity;
    float timeBeforeReact = 0.5f;
    map tilemap;
    float downTime;
	
    #region Unity_Framework
	void Start () {
        tilemap = FindObjectOfType<map>();
    }

    void Update() {
		
		SetState();

        if(currentState == States.drag)
        {
            DoDrag();
        } else if (currentState == States.idle)
        {
            DoIdle();
        } else if (currentState == States.talk)
        {
            DoTalk();
        } else if (currentState == States.walk)
        {
            DoWalk();
        } else if (currentState == States.triggerTalk)
        {
            DoTriggerTalk();
        } else if (currentState == States.triggerWalk)
        {
            DoTriggerWalk();
        }
        // Recorded after acting, so the next SetState can tell that a walk or talk was being held
        // when the button comes up.
        lastState = currentState;

	}
    #endregion
    #region Private_Methods

    void SetState()
    {
        // Camera dragging overrides everything and returns before downTime is recorded, so a press
        // made during a camera drag is not timed.
        if(camController.camState == CamController.States.drag)
        {
            currentState = States.drag;
            return;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            downTime = Time.time;
        }

        RaycastHit hit;

        // Requires the button to be held; on the frame it is released this branch fails, which
        // lets the else branch turn a held walk or talk into its trigger.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && Input.GetButton("Fire1"))
        {
            Transform _transform = hit.transform;

            if (_transform != null)
            {
                Talkable _talkable = _transform.GetComponent<Talkable>();

                // A Talkable hit after holding longer than timeBeforeReact (0.5 s) becomes talk
                // when the hit normal is not straight up, meaning a side was hit, and walk when
                // the top was hit. The hit's GameEntity is kept for the trigger that follows
                // release.
                if (_talkable && hit.normal.normalized != Vector3.up && Input.GetButton("Fire1") && (Time.time - downTime > timeBeforeReact))
                {
 
                    currentState = States.talk;
                    currentEntity = hit.transform.GetComponent<GameEntity>();
                    // it hit side of NPC
                    
                }
                else if (hit.normal.normalized == Vector3.up && Input.GetButton("Fire1") && _talkable && (Time.time - downTime > timeBeforeReact))
                {
                    currentState = States.walk;
                    currentEntity = hit.transform.GetComponent<GameEntity>();

                } else
                {
                    currentState = States.idle;
                }

                

                // Places the indicator 3 units from the hit object toward the camera, along the
                // camera's forward axis.
                ObjectPos =  hit.transform.position - Camera.main.transform.TransformDirection(Vector3.forward) * 3;

            } 

        } else {

            // The trigger state lasts one frame: next frame lastState is triggerWalk or
            // triggerTalk, so this falls through to idle.
            if (lastState == States.walk && !Input.GetButton("Fire1"))
            {

                currentState = States.triggerWalk;

            } else if (lastState == States.talk && !Input.GetButton("Fire1"))
            {

                currentState = States.triggerTalk;

            } else
            {

                currentState = States.idle;
            }

        }
    }

    void DoDrag()
    {
        // GetMousePos gives depth 10, and one more unit along the camera's forward axis puts the
        // indicator 11 units in front of the camera under the pointer.
        transform.position = Camera.main.ScreenToWorldPoint(GetMousePos()) + Camera.main.transform.TransformDirection(Vector3.forward);
        animator.Play("IndicatorDrag");
    }

    void DoWalk()
    {
        transform.position = ObjectPos;
        animator.Play("IndicatorWalk");
    }

    void DoTalk()
    {

        transform.position = ObjectPos;
        animator.Play("IndicatorTalk");

    }

    void DoIdle()
    {

        animator.Play("IndicatorIdle");
    }

    void DoTriggerWalk()
    {
        // Runs once per release because of the one-frame trigger state; currentEntity is the
        // GameEntity last recorded while the button was held.
        tilemap.TriggerTarget(currentEntity);
        Debug.Log("WALK");
    }

    void DoTriggerTalk()
    {
        tilemap.TriggerTalkTo(currentEntity.transform.position);
    }
    #endregion Private_Methods


    public void TriggerDrag(bool value)
    {
        triggerDrag = value;
    }


    /// <summary>
    /// Only macOS and Windows players and editors use the mouse. Every other platform reads touch
    /// 0 where a touch is present.
    /// </summary>
    private bool IsMobile()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return false;
        }
        return true;
    }

    private Vector3 GetMousePos()
    {
        // Depth 10 is the distance from the camera that ScreenToWorldPoint uses in DoDrag.
        Vector3 _mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);

        if (IsMobile() && Input.touchCount > 0)
        {
            _mousePos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 10);
        }

        return _mousePos;
    }
}
