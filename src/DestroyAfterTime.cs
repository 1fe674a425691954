using UnityEngine;

/// <summary>
/// Removes its GameObject Lifetime seconds after Start, used for one-shot effects.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    public float Lifetime = 2;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, Lifetime);
    }
}
