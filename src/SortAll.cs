using UnityEngine;

[ExecuteInEditMode]
public class SortAll : MonoBehaviour
{
    tk2dSprite[] allSprites;

    // Use this for initialization
    void Start()
    {
        allSprites = FindObjectsOfType<tk2dSprite>();
    }

    // Update is called once per frame
    void Update()
    {
        foreach (tk2dSprite sprite in allSprites)
        {
            // A sprite destroyed since Start is skipped; its transform is gone.
            if (sprite == null) { continue; }
            Vector3 posInCamSpace = Camera.main.WorldToScreenPoint(transform.position);

            // Sorting order is y rounded up, so y 2.1 gives 3. Sprites created after Start are not
            // in the array.
            sprite.SortingOrder = Mathf.CeilToInt(sprite.transform.position.y);
        }
    }
}
