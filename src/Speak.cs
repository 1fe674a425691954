/*
 * Moves a cursor object between Talkable entities. Each frame SetState picks a mode. The mode is
 * none while the map's character walks, move to snap onto the selected entity, or aim to let the
 * second stick jump to another entity. In aim, the stick direction is compared in screen space
 * with the direction from the selected entity to each other one. The nearest entity within 45
 * degrees becomes selected, at most once every aimFriction seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Speak : MonoBehaviour {
    enum TalkStates { move, aim, none }

    /// <summary>
    /// Starts as move, the enum's first value, and because lastTalkState starts as aim, the first
    /// frame snaps onto the selected entity before aiming begins.
    /// </summary>
    TalkStates currentTalkState;
    public Talkable[] gameEntities;
    public Talkable baseEntitie;
    public Camera gameCam;

    TalkStates lastTalkState = TalkStates.aim;

    Selector _selector;
    map _map;
    float lastAim;
    float aimFriction = 0.5f;

    /// <summary>
    /// Needs at least one Talkable in the scene; the first one found becomes the initial selection.
    /// </summary>
    void Start () {
        gameEntities = FindObjectsOfType<Talkable> ();
        _selector = FindObjectOfType<Selector> ();
        baseEntitie = gameEntities [0];
        _map = FindObjectOfType<map> ();
    }

    void Update () {
        SetState ();

        switch (currentTalkState) {
            case TalkStates.move: DoMove (); break;
            case TalkStates.aim: DoAim(); break;
            default: break;
                    
        }
        lastTalkState = currentTalkState;
    }

    /// <summary>
    /// A move frame is always followed by an aim frame, so holding Fire1 alternates between move
    /// and aim; after walking, the state stays none until Fire1 is pressed.
    /// </summary>
    void SetState () {
        if (_map.characterState == map.characterStates.walk) {
            currentTalkState = TalkStates.none;
            return;
        } else if (lastTalkState == TalkStates.move) {
            currentTalkState = TalkStates.aim;
            return;
        }
        if (currentTalkState != TalkStates.move && Input.GetButton ("Fire1")) {
                currentTalkState = TalkStates.move;
                return;
            }
    }

    void DoMove () {
        transform.position = baseEntitie.transform.position;
    }

    void DoAim () {
        Debug.Log (InputInterface());
        // Input is taken at most once every 0.5 seconds and only past a 0.2 dead zone, so a stick
        // at (0.1, 0.1), about 0.14, is ignored.
        if (Time.time - lastAim >= aimFriction) {
            if (InputInterface ().magnitude > 0.2f) {
                Debug.DrawRay (baseEntitie.transform.position, InputInterface ());
                baseEntitie = GetNearestEntity ();
                transform.position = baseEntitie.transform.position;
                lastAim = Time.time;
            }
        }
    }

    /// <summary>
    /// Falls back to the current selection when no other entity lies within 45 degrees of the stick
    /// direction; among the candidates the smallest screen distance wins, and ties go to the later
    /// one because of &lt;=.
    /// </summary>
    Talkable GetNearestEntity () {
        Talkable savedEntitie = baseEntitie.GetComponent<Talkable> ();
        float minAngle = 45;

        Vector2 basePos = ScreenPos (baseEntitie.transform);
        List<Talkable> closeEnts = new List<Talkable> ();

        //Find all within angle max
        for (int i = 0; i < gameEntities.Length; i++) {
            Vector2 targetPos = ScreenPos (gameEntities [i].transform);

            // Vector2.Angle is unsigned, from 0 to 180, so the cone spans 45 degrees on each side
            // of the stick.
            if (AimAngleDiff (InputInterface (), basePos, targetPos) <= minAngle) {
                if (gameEntities [i] != baseEntitie) {
                    closeEnts.Add (gameEntities [i]);
                    savedEntitie = closeEnts [0];
                    Debug.Log ("New entity selected");
                }
            } 
        }
        //Find closest one
        if (closeEnts.Count > 0) {
            float nearest = Vector2.Distance (ScreenPos (closeEnts [0].transform), basePos);
            for (int i = 0; i < closeEnts.Count; i++) {
                float thisOne = Vector2.Distance (ScreenPos (closeEnts [i].transform), basePos);
                if (thisOne <= nearest) {
                    nearest = thisOne;
                    savedEntitie = closeEnts [i];
                }
            }
        }
        return savedEntitie;
    }

    Vector2 InputInterface () {
        Vector2 inputStick = new Vector2 ();
        inputStick.x = Input.GetAxis ("Horizontal2");
        inputStick.y = Input.GetAxis ("Vertical2");
        return inputStick;
    }

    Vector2 ScreenPos (Transform target) {
        // Depth is dropped, so entities are compared by pixel position only.
        Vector3 theScreenPos = gameCam.WorldToScreenPoint (target.position);
        Debug.Log ("target is " + theScreenPos.x + " pixels from the left");
        return new Vector2 (theScreenPos.x, theScreenPos.y);
    }

    float AimAngleDiff (Vector2 aimDir, Vector2 basePos, Vector2 targetPos) {
        Vector2 targetDir = targetPos - basePos;
        return Vector2.Angle (aimDir, targetDir);
    }
}
