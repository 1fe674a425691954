using UnityEngine;

/// <summary>
/// The small walk/talk menu map opens over a clicked creature or walk box. It floats above its
/// target; the talk button is offered only for something that can be talked to. The buttons call
/// Walk and Talk, which hand the order to map and close the menu.
/// </summary>
public class IngameButtons : MonoBehaviour
{
    public GameObject walkButton;
    public GameObject talkButton;
    public Vector3 offset = Vector3.up;

    Transform target;
    bool visible;
    map tileMap;

    public void SetTarget(Transform _target)
    {
        target = _target;
        Follow();
    }

    public void SetVisible(bool _value)
    {
        visible = _value;
        bool talkable = target && target.GetComponent<Talkable>();
        if (walkButton) walkButton.SetActive(_value);
        if (talkButton) talkButton.SetActive(_value && talkable);
    }

    void LateUpdate()
    {
        Follow();
    }

    void Follow()
    {
        if (target)
        {
            transform.position = target.position + offset;
        }
    }

    /// <summary>
    /// Walks onto the target: onto an entity's top, or for a walk box onto the entity beneath it.
    /// </summary>
    public void Walk()
    {
        if (!target)
        {
            return;
        }
        GameEntity entity = target.GetComponent<GameEntity>();
        WalkBox box = target.GetComponent<WalkBox>();
        if (!entity && box)
        {
            entity = box.charBeneath ? box.charBeneath : EntityBeneath(box.transform.position);
        }
        if (entity)
        {
            Map().TriggerTarget(entity);
        }
        Close();
    }

    public void Talk()
    {
        if (target && target.GetComponent<Talkable>())
        {
            Map().TriggerTalkTo(target.position);
        }
        Close();
    }

    void Close()
    {
        SetVisible(false);
        Map().ingameButtonState = map.ingameButtonStates.closed;
        gameObject.SetActive(false);
    }

    map Map()
    {
        if (tileMap == null)
        {
            tileMap = FindObjectOfType<map>();
        }
        return tileMap;
    }

    // Tiles are truncated to whole numbers, as map does when it writes entities into the field.
    GameEntity EntityBeneath(Vector3 pos)
    {
        foreach (GameEntity e in FindObjectsOfType<GameEntity>())
        {
            if (e.xPos() == (int)pos.x && e.yPos() == (int)pos.y - 1 && e.zPos() == (int)pos.z)
            {
                return e;
            }
        }
        return null;
    }
}
