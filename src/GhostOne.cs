/*
 * Declares DoWalk and RefreshState with empty bodies, so calls to them do nothing.
 */
using UnityEngine;

public class GhostOne : MonoBehaviour
{
    public void DoWalk()
    {
    
    }

    public void RefreshState()
    {

    }
}
