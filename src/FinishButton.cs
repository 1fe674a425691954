/*
 * Ends a level run by uploading the step count, posting a news line about the solve, then closing
 * the door and loading the OpenWorld02 scene. The finish coroutine waits on ServerData's
 * coroutineRunning flag after each request, so the news post starts only after the score post
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishButton : MonoBehaviour
{
    private ServerData sData;
    private map tilemap;

    public Animation Door;
    
    public void Start()
    {
        sData = FindObjectOfType<ServerData>();
        tilemap = FindObjectOfType<map>();
    }

    public void UploadScore()
    {
        string levelId = StaticGameVar.GetCurrentWorldInfo().uniqueID;
        string playerId = GameStats.GetPlayerId();
        int steps = tilemap.GetSteps();
        
        StartCoroutine( finish(levelId,playerId,steps));

        Debug.Log("UPLOAD");
    }

    /// <summary>
    /// The door animation starts 4 seconds after both requests finish, and the scene loads 1 second
    /// after that.
    /// </summary>
    IEnumerator finish(string _id, string _playerId, int _points)
    {
        sData.startPostPoints(_id,_playerId,_points);
        
        // This polls the flag once per frame until the score request clears it.
        while (sData.coroutineRunning)
        {
            yield return null;
        }
        
        sData.StartAddNews("<color=red>" + GameStats.GetPlayerName().ToUpper() + "</color> has solved <b>" + StaticGameVar.GetCurrentWorldInfo().LevelName.ToUpper() + "</b> with " + _points + " steps");

        while (sData.coroutineRunning)
        {
            yield return null;
        }
        
        yield return new WaitForSeconds(4);
        Door.Play("DoorClose");
        yield return new WaitForSeconds(1);
        
        SceneManager.LoadScene("OpenWorld02");
    }
}
