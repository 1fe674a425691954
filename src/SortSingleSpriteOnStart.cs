/*
 * Once at start, orders this object's tk2dSprite by its height: y 2.34 gives -round(23.4) = -23.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortSingleSpriteOnStart : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        tk2dSprite tempSprite = GetComponent<tk2dSprite>();

        tempSprite.SortingOrder = -Mathf.RoundToInt(tempSprite.transform.position.y * 10);
    }

    void Update()
    {
    }
}
