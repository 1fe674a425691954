/*
 * Toggles every listed renderer and collider together; showing also spawns the effect at this
 * object's position.
 */
using UnityEngine;

public class HiddenObject : MonoBehaviour
{
    public Renderer[] _renderer;
    public Collider[] _collider;
    public Animator effect;
    
    public void Show(bool input)
    {
        foreach(Renderer r in _renderer)
        {
            r.enabled = input;
        }

        foreach(Collider c in _collider)
        {
            c.enabled = input;
            // This sits inside the collider loop, so one effect spawns per collider, and an empty
            // collider array spawns none.
            if (input)
            {
                Animator ef = Instantiate(effect, transform.position, Quaternion.identity);
                ef.Play("Appear");
            }
        }
    }
}
