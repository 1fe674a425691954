/*
 * Holds a placed entity's map id, tile position, price and editor sprite name. It exposes its
 * position and rotation truncated to ints, and in the editor it draws a red cube on objects that
 * are not on whole-number coordinates or sit below y 0.
 */
using UnityEngine;

public class GameEntity : MonoBehaviour
{
    public map.FieldNode.entityIds entityId;
    public Vector3 currentTilePos;
    bool isInGame;
    public int price;
    public string editorSpriteName;

    public int xPos()
    {
        // The int cast truncates toward zero, so -0.5 gives 0.
        return (int)transform.position.x;
    }

    public int yPos()
    {
        return (int)transform.position.y;
    }

    public int zPos()
    {
        return (int)transform.position.z;
    }

    public int xRot()
    {
        return (int)transform.eulerAngles.x;
    }

    public int yRot()
    {
        return (int)transform.eulerAngles.y;
    }

    public int zRot()
    {
        return (int)transform.eulerAngles.z;
    }

    //Editor
    public string EditorSpriteName()
    {
        return editorSpriteName;
    }


    void OnDrawGizmos()
    {
        if (!Application.isEditor) { return; }
        if (IsOffGrid(transform.position))
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
        }
    }

    bool IsOffGrid(Vector3 pos)
    {
        // `%` keeps the sign of its operand. 2.5 gives 0.5 and -2.5 gives -0.5, and either one
        // counts as off grid.
        float x = pos.x % 1;
        float y = pos.y % 1;
        float z = pos.z % 1;

        if(x != 0 || y != 0 || z != 0 || transform.position.y < 0)
        {
            return true;
        }

        return false;
    }
}
