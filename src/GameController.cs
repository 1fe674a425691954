/*
 * Moves a selector between Talkable objects with the movement axes. From the current entity, it
 * looks for others whose screen-space direction is within 45 degrees of the stick direction and
 * jumps to the closest of them. Changes are throttled to one per aimFriction seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
    GameEntity selectedObject;
    List<GameEntity> selectableObjects = new List<GameEntity>();

    public Talkable[] gameEntities;
    public Talkable baseEntitie;
    public GameObject selector;
    float lastAim;
    /// <summary>
    /// Minimum seconds between selection changes.
    /// </summary>
    float aimFriction = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        gameEntities = FindObjectsOfType<Talkable>();
        // At least one Talkable must exist, or indexing the empty array throws.
        baseEntitie = gameEntities[0];
    }

    // Update is called once per frame
    void Update()
    {
        DoAim();
    }

    #region Aiming

    private void DoAim()
    {
        if(Time.time - lastAim >= aimFriction)
        {
            // Dead zone. Input (0.1, 0.1) has a magnitude of about 0.14 and is ignored.
            if(InputInterface().magnitude > 0.2f)
            {
                Vector2 input = InputInterface(); Debug.DrawRay(baseEntitie.transform.position, input);
                baseEntitie = GetNearestEntity();
                selector.transform.position = baseEntitie.transform.position;
                lastAim = Time.time;
            }
        }
        
    }

    private Talkable GetNearestEntity()
    {
        // If no candidate qualifies, the current base entity is returned and the selection stays
        // put.
        Talkable nearest = baseEntitie.GetComponent<Talkable>();
        float maxAngle = 45;

        Vector2 baseEntityScreenPos = ScreenPos(baseEntitie.transform);

        List<Talkable> possibleEntities = new List<Talkable>();

        for (int i = 0; i < gameEntities.Length; i++)
        {
            Vector2 targetScreenPos = ScreenPos(gameEntities[i].transform);
            // Angles are measured in screen pixels from the base entity, so the camera view
            // decides what counts as "in that direction".
            if (AimAngleDiff(InputInterface(), baseEntityScreenPos, targetScreenPos) <= maxAngle && gameEntities[i] != baseEntitie)
            {

                possibleEntities.Add(gameEntities[i]);
                nearest = possibleEntities[0];
                Debug.Log("New entity selected");

            }
        }

        if (possibleEntities.Count > 0)
        {
            float curDist = Vector2.Distance(ScreenPos(possibleEntities[0].transform), baseEntityScreenPos);
            for (int i = 0; i < possibleEntities.Count; i++)
            {
                float dist = Vector2.Distance(ScreenPos(possibleEntities[i].transform), baseEntityScreenPos);
                // Because of `<=`, a distance tie goes to the later candidate in the array.
                if(dist <= curDist) { curDist = dist; nearest = possibleEntities[i]; }
            }
        }

        return nearest;
    }

    private Vector2 InputInterface()
    {
        return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }

    private Vector2 ScreenPos(Transform target)
    {        
        // Get position in screen space
        Vector3 relativePos = Camera.main.WorldToScreenPoint(target.position);
        Debug.Log("target is " + relativePos.x + " pixels from the left");
        return new Vector2(relativePos.x, relativePos.y);
    }

    private float AimAngleDiff(Vector2 aimDir, Vector2 basePos, Vector2 targetPos)
    {
        Vector2 aimToTarget = targetPos - basePos;
        // Vector2.Angle is unsigned, from 0 to 180, so 45 covers a 90-degree cone.
        float aimAngle = Vector2.Angle(aimDir, aimToTarget);
        return aimAngle; 
    }

    #endregion
}
