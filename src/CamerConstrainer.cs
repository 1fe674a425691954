/*
 * Clamps this object's position each frame into the box given by the three bounds, where each
 * Vector2 holds the minimum in x and the maximum in y.
 */
using UnityEngine;

public class CamerConstrainer : MonoBehaviour
{
    public Vector2 xBounds;
    public Vector2 yBounds;
    public Vector2 zBounds;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        float x = Mathf.Clamp(transform.position.x, xBounds.x, xBounds.y);
        float y = Mathf.Clamp(transform.position.y, yBounds.x, yBounds.y);
        float z = Mathf.Clamp(transform.position.z, zBounds.x, zBounds.y);

        transform.position = new Vector3(x,y,z);
    }
}
