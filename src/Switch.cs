/*
 * Acts as a one-time switch. Awake hides every linked HiddenObject; TurnOn then hides the trigger
 * renderers, reveals the hidden objects one every 0.2 seconds and calls the map's TriggerAwake.
 * Later calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class Switch : MonoBehaviour
{
    bool isOn = false;
    public HiddenObject[] hiddenObjects;
    public Renderer[] triggerVis;
    public map map;
    Vector3 myTilePos;

    #region Unity_Methods
    void Awake()
    {
        map = FindObjectOfType<map>();

        foreach (HiddenObject obj in hiddenObjects)
        {
            obj.Show(false);
        }
    }
    public void Start()
    {
        // Snaps the position to whole tile coordinates once: (2.4, 0, -1.6) becomes (2, 0, -2).
        // GetTilePos returns the zero vector until Start has run.
        myTilePos = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
    }
    #endregion
    #region Public_Methods
    public void TurnOn()
    {
        if (isOn)
        {
            return;
        }

        isOn = true;
        Debug.Log("IsOn");
        foreach (Renderer _r in triggerVis)
        {
            _r.enabled = false;
        }

        StartCoroutine(TurnOnSequ());
        map.TriggerAwake();

    }
   #endregion
   #region Private_Methods
    IEnumerator TurnOnSequ()
    {
        foreach (HiddenObject obj in hiddenObjects)
        {
            obj.Show(true);
            yield return new WaitForSeconds(0.2f);
        }
    }
    #endregion
    #region Getter
    public Vector3 GetTilePos()
    {
        return myTilePos;
    }
    #endregion

}
