/*
 * Draws, when the object is selected in the editor, a small wire sphere at each open side, with
 * the offset rotated into world space around the object.
 */
using System.Collections.Generic;
using UnityEngine;


public class factoryPart : MonoBehaviour
{
    [Header("OpenSides")]
    public Vector3[] openSides;

    List<map.FieldNode> connectedFields;

    void OnDrawGizmosSelected()
    {
        if (openSides == null) { return; }

        foreach (Vector3 v in openSides)
        {
            Gizmos.DrawWireSphere(transform.TransformDirection(v) + transform.position, .2f);
        }
    }
}
