using UnityEngine;

/// <summary>
/// Marker over the hero the player controls. map calls Switch whenever control changes hands; the
/// marker then follows that hero, only that hero shows its highlight, and listeners (the arrow
/// controller) learn the new hero through OnCharacterSwitch.
/// </summary>
public class Selector : MonoBehaviour
{
    public delegate void CharacterSwitch(MainChar _char);
    public static event CharacterSwitch OnCharacterSwitch;

    // Where the marker sits relative to the selected hero.
    public Vector3 offset = Vector3.zero;
    Transform target;

    public void Switch(Transform _target)
    {
        target = _target;
        transform.position = target.position + offset;

        MainChar selected = target.GetComponent<MainChar>();
        foreach (MainChar m in FindObjectsOfType<MainChar>())
        {
            m.SelectMe(m == selected);
        }
        if (selected && OnCharacterSwitch != null)
        {
            OnCharacterSwitch(selected);
        }
    }

    // LateUpdate, so the marker follows the hero after it has moved this frame.
    void LateUpdate()
    {
        if (target)
        {
            transform.position = target.position + offset;
        }
    }
}
