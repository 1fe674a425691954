/*
 * Scrolls the main texture each frame. With the defaults at Time.time 2, the offset is scrollDir *
 * 1 = (1, 0).
 */
using UnityEngine;

public class MoveTextureUv : MonoBehaviour
{

    public float scrollSpeed = 0.5f;

    public Vector2 scrollDir = Vector2.right;

    float timeOffset;

    public bool randomX;
    public bool randomY;




    public void Update()
    {
        float offset = Time.time * scrollSpeed;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", scrollDir * offset);
    }
}
