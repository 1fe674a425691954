/*
 * At start, orders every tk2dSprite in the scene by -round(y*10): y 1.26 gives -13, so a higher
 * sprite gets a lower order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortSpritesOnStart : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        tk2dSprite[] allSprites = FindObjectsOfType<tk2dSprite>();

        foreach (tk2dSprite sprite in allSprites)
        {
            sprite.SortingOrder = -Mathf.RoundToInt(sprite.transform.position.y * 10);
        }
    }

    void Update()
    {
    }
}
