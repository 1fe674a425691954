using UnityEngine;
using System.Collections;

/// <summary>
/// Older server client used by FinishButton and UploadButton: posts scores, levels and news lines.
/// Each start* call sets coroutineRunning at once and its request clears it when the answer is in,
/// so callers poll coroutineRunning to run the posts one after the other.
/// </summary>
public class ServerData : MonoBehaviour
{
    private string webPath = StaticGameVar.localHost + "/login";
    private string web = "gameserver.example";
    private string scheme = "http://";

    private string addNewPointsURL = "/addScore.php?";
    private string addLevelURL = "/addLevel.php?";
    private string addNewsURL = "/addNews.php?";

    public bool coroutineRunning = false;
    // Last answer of the server, or the error text.
    public string output;

    void Awake()
    {
        // Same host switch as GetDataFromServer: the local server unless the game runs online.
        if (!StaticGameVar.isLocal)
        {
            webPath = web;
            scheme = "https://";
        }
        addNewPointsURL = scheme + webPath + addNewPointsURL;
        addLevelURL = scheme + webPath + addLevelURL;
        addNewsURL = scheme + webPath + addNewsURL;
    }

    public void startPostPoints(string _uniqueID, string _playerId, int _points)
    {
        coroutineRunning = true;
        WWWForm form = new WWWForm();
        form.AddField("points", _points);
        form.AddField("uniqueID", _uniqueID);
        form.AddField("playerId", _playerId);
        StartCoroutine(Post(addNewPointsURL, form));
    }

    public void startPostLevels(string _uniqueID, string _levelName, int _score, string _level, string _playerName, int _price, int _points)
    {
        coroutineRunning = true;
        WWWForm form = new WWWForm();
        form.AddField("uniqueID", _uniqueID);
        form.AddField("name", _levelName);
        form.AddField("score", _score);
        form.AddField("level", _level);
        form.AddField("creatorId", GameStats.GetPlayerId());
        form.AddField("creatorName", _playerName);
        form.AddField("price", _price);
        form.AddField("points", _points);
        StartCoroutine(Post(addLevelURL, form));
    }

    public void StartAddNews(string _news)
    {
        coroutineRunning = true;
        WWWForm form = new WWWForm();
        form.AddField("news", _news);
        StartCoroutine(Post(addNewsURL, form));
    }

    IEnumerator Post(string _url, WWWForm _form)
    {
        WWW hs_post = new WWW(_url, _form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            output = "There was an error : " + hs_post.error;
            // The online scene shows the missing connection, as GetDataFromServer.GetLevels does.
            StaticGameVar.ShowNoConnection(true);
        }
        else
        {
            output = hs_post.text;
        }
        Debug.Log(_url + " " + output);
        coroutineRunning = false;
    }
}
