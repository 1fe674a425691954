/*
 * Each frame casts a ray from the mouse up to 100 units and, by what it hits, shows or hides a
 * cursor arrow in talk or walk mode and records the talk target or walk-to entity. The selected
 * main character arrives through Selector.OnCharacterSwitch, subscribed in Start and removed in
 * OnDisable, and is excluded from talk highlighting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArrowController : MonoBehaviour
{
    public ArrowStates currState;
    ArrowStates lastState;

    public GamePlayArrow arrow;
    Talkable currentSelectedTalk;
    MainChar currentSelectedMain;
    GameEntity currentWalkToEntity;

    public map _map;

    public void Start()
    {
        // The prefab field is replaced by its scene instance, so every later call acts on the
        // copy.
        arrow = Instantiate(arrow);

        Selector.OnCharacterSwitch += SetCurrentMain;

        arrow.Show(false);

    }
    private void OnDisable()
    {
        Selector.OnCharacterSwitch -= SetCurrentMain;
    }

    public void SetCurrentMain(MainChar _char)
    {
        currentSelectedMain = _char;
    }

    public enum ArrowStates { overMain, overOther, walk, none }

    public void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f))
        {
            Talkable talk = hit.transform.GetComponent<Talkable>();
            WalkBox box = hit.transform.GetComponent<WalkBox>();
            GameEntity entity = hit.transform.GetComponent<GameEntity>();
            MainChar main = hit.transform.GetComponent<MainChar>();
            AirStream air = hit.transform.GetComponent<AirStream>();
            // Checks run in priority order: Talkable, WalkBox, AirStream, other entity, then
            // another main character.
            if (talk != null)
            {
                arrow.Show(true);
                arrow.DoTalk(entity.currentTilePos);
                currentSelectedTalk = talk;
                currentWalkToEntity = null;
            }
            else if (box != null)
            {
                arrow.Show(true);
                arrow.DowWalk(box.transform.position);
                currentSelectedTalk = null;
                currentWalkToEntity = null;
            }
            else if (air != null)
            {
                arrow.Show(true);
                arrow.DowWalk(air.transform.position);
                currentSelectedTalk = null;
                currentWalkToEntity = null;
            }
            else if (entity != null && _map.isFree(entity.transform.position + Vector3.up) && !main)
            {
                arrow.Show(true);
                arrow.DowWalk(entity.transform.position + Vector3.up);
                currentWalkToEntity = entity;
                currentSelectedTalk = null;
            }
            else if (main != null && main != currentSelectedMain)
            {
                arrow.Show(true);
                arrow.DoTalk(main.transform.position);
                currentSelectedTalk = null;
                currentWalkToEntity = null;
            }
            else
            {
                // Both targets are cleared whenever the arrow hides, so no stale selection
                // remains.
                arrow.Show(false);
                currentSelectedTalk = null;
                currentWalkToEntity = null;
            }
        }
        else
        {
            currentSelectedTalk = null;
            currentWalkToEntity = null;
            arrow.Show(false);
        }
    }
}
