/*
 * At start, sets this object's tk2dSprite order to y times -100, truncated toward zero: y 1.237
 * gives -123.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteSort : MonoBehaviour
{
    public tk2dSprite mySprite;
	// Use this for initialization
	void Start () {
        mySprite = GetComponent<tk2dSprite>();
        mySprite.SortingOrder = (int)(transform.position.y * -100);

    }
	

}
