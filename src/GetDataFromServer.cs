/*
 * Talks to the game's PHP pages over HTTP with Unity's WWW class. Awake first puts the local or
 * public host in front of each page path. Each public method is an iterator meant to run as a
 * coroutine: it posts a WWWForm, yields until the request ends, then passes a result to the
 * caller's callback. That result is an existence flag, a parsed UserInfos, the raw server text, a
 * FeedbackEnum or a split level list. Awake must have run before a request starts, or the URL
 * lacks its host. The fields output and currentUserStats keep the last answer for other readers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

public class GetDataFromServer : MonoBehaviour {

    /// <summary>
    /// Built when the field is initialised from StaticGameVar.localHost; Awake uses it only when
    /// StaticGameVar.isLocal is true.
    /// </summary>
    private string webPath = StaticGameVar.localHost + "/login";
    private string web = "gamehost.example/LoveAndHate";
    private string local = "localhost";
    private string loginUrl = "/login.php?";
    private string createUserUrl = "/addUser.php?";
    private string verifyUserUrl = "/verifyUser.php?";
    private string lostPasswordUrl = "/lostPassword.php?";
    private string getUserStatsURl = "/getUserStats.php?";
    private string userExistsURl = "/userExists.php?";
    private string getLevelURL = "/display.php";
    private string addLevelURL = "/addLevel.php?";
    private string addNewPointsURL = "/addScore.php?";

    /// <summary>
    /// Holds the last response text, or an error message, from the add-user, verify-user and login
    /// calls.
    /// </summary>
    public string output;
    /// <summary>
    /// Holds the ';'-split answer of the most recent GetUserInfosAdvanced call.
    /// </summary>
    public string[] currentUserStats;

    public static UserInfos currentUserInfo;

    /// <summary>
    /// Creates the shared instance on first use and returns the same object afterwards. Being
    /// static, it is shared by every GetDataFromServer.
    /// </summary>
    public static UserInfos getCurrentUserInfo() {

        if (currentUserInfo == null)
        {
            currentUserInfo = new UserInfos();
        }
        return currentUserInfo;
     }


    /// <summary>
    /// A plain data holder filled by GetUserInfoOutOfArray. The constructor leaves both lists null,
    /// so an instance returned after a failed request has no lists.
    /// </summary>
    public class UserInfos
    {
        public string userId;
        public int avatarId;
        public int money;
        public List<string> levelsSolved;
        public List<string> levelsCreatedInfoStream;
        public string memberSince;
        public string userName;

        public UserInfos()
        {
            money = 0;
            memberSince = "";
            // Callers take an empty name as a failed request (GetUserInfosAdvanced without an answer).
            userName = "";
        }

    }

    /// <summary>
    /// Runs once per component, so each path gets the host prefix exactly once.
    /// </summary>
    void Awake() {

        // Every call puts "http://" before its page; the pages sit on the local or the public host.
        string host = StaticGameVar.isLocal ? webPath : web;
        loginUrl = host + loginUrl;
        createUserUrl = host + createUserUrl;
        verifyUserUrl = host + verifyUserUrl;
        lostPasswordUrl = host + lostPasswordUrl;
        getUserStatsURl = host + getUserStatsURl;
        userExistsURl = host + userExistsURl;
        getLevelURL = host + getLevelURL;
        addLevelURL = host + addLevelURL;
        addNewPointsURL = host + addNewPointsURL;
    }

    private bool coroutineRunning;

    /// <summary>
    /// The callback gets 1 when the server answers with any non-empty body, whatever it says. It
    /// gets 0 for an empty body or a network error.
    /// </summary>
    public IEnumerator CheckUserExists(System.Action<int> callBack, string _userName)
    {
        WWWForm form = new WWWForm();
        int outputValue = 0 ;
        form.AddField("username", _userName);

        WWW hs_post = new WWW("http://"+userExistsURl, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
        }
        else
        {
            if(hs_post.text.Length > 0)
                outputValue = 1;
        }

        callBack(outputValue);
    }
    

    /// <summary>
    /// On a network error the callback receives a fresh UserInfos with an empty userName. Otherwise
    /// it receives the parsed answer.
    /// </summary>
    public IEnumerator GetUserInfosAdvanced(System.Action<UserInfos> callBack,string _userId)
    {
        WWWForm form = new WWWForm();
        UserInfos outPutInfos = new UserInfos();
        form.AddField("userId", _userId);

        WWW hs_post = new WWW("http://" + getUserStatsURl, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
        }
        else
        {
            // ";"[0] is the char ';'. For example, "username;u1;money;12" splits into
            // ["username","u1","money","12"].
            currentUserStats = hs_post.text.Split(";"[0]);
            outPutInfos = GetUserInfoOutOfArray(currentUserStats);
        }
        callBack(outPutInfos);
    }

    /// <summary>
    /// The callback gets the server's text unchanged, or "0" when the request fails. output gets
    /// that text or the error message.
    /// </summary>
    public IEnumerator AddUnverifiedUserAdvanced(System.Action<string> callBack ,string _id, string _username, string _password, string _mail, int _avatarId)
    {
        WWWForm form = new WWWForm();

        form.AddField("username", _username);
        form.AddField("password", _password);
        form.AddField("mail", _mail);
        form.AddField("avatarId", _avatarId);
        form.AddField("id", _id);

        string feedbackString = "0";
        // Logs every sent field except the password.
        Debug.Log(_username + " " + _mail + " " + _avatarId + " " + _id );

        WWW hs_post = new WWW("http://" + createUserUrl, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
            output = "There was an error : " + hs_post.error;
        }
        else
        {
            string text = hs_post.text;
            output = text;

            Debug.Log(text);

            feedbackString = text;
        }

        callBack(feedbackString);
    }

    /// <summary>
    /// Same pattern as AddUnverifiedUserAdvanced: server text on success, "0" on error.
    /// </summary>
    public IEnumerator VerifyUserAdvanced(System.Action<string> callBack,string _username, string _code)
    {
        WWWForm form = new WWWForm();

        form.AddField("username", _username);
        form.AddField("verificationCode", _code);

        string feedbackString = "0";


        WWW hs_post = new WWW("http://" + verifyUserUrl, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
            output = "There was an error : " + hs_post.error;
        }
        else
        {
            string text = hs_post.text;
            output = text;

            Debug.Log(text);

            feedbackString = text;
        }
        callBack(feedbackString);
    }

    /// <summary>
    /// Strips CR and LF, splits on ';' and passes only the first field. For example, "5;abc\r\n"
    /// gives "5". An empty body gives "", because Split always returns at least one element.
    /// </summary>
    public IEnumerator TryToLoginAdvanced(System.Action<string> callBack,string _username, string _password)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", _username);
        form.AddField("password", _password);

        string feedbackString = "0";

        WWW hs_post = new WWW("http://" + loginUrl, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            output = "There was an login error: " + hs_post.error;

            feedbackString = "0";
        }
        else
        {
            output = hs_post.text;
            output = output.Replace ("\r", "").Replace("\n", "");
            string [] allValues = output.Split(";"[0]);
            if (allValues[0] != null)
                feedbackString = allValues[0];
            else feedbackString = "0";
        }
        callBack(feedbackString);
    }

    /// <summary>
    /// The callback gets the error text, or else the response body. Either way coroutineRunning is
    /// cleared after the callback returns.
    /// </summary>
    public IEnumerator AddPoints(System.Action<string> callBack,string _uniqueID, string _playerId, int _points)
    {
        Debug.Log("add points to table" + _uniqueID + " ");

        WWWForm form = new WWWForm();
        string connectionString = "no connection";

        form.AddField("points", _points);
        form.AddField("uniqueID", _uniqueID);
        form.AddField("playerId", _playerId);

        WWW hs_post = new WWW("http://" + addNewPointsURL, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error Creating the highscore table:" + hs_post.error);
            callBack(hs_post.error ?? "");
        }
        else
        {
            Debug.Log("SAVED!" + hs_post.text ?? "");
            connectionString = hs_post.text ?? "";
            callBack(connectionString);
        }
        coroutineRunning = false;
    }

    /// <summary>
    /// The creator id comes from GameStats.GetPlayerId(), not from a parameter. The response body
    /// is only logged, so any answer without a network error is reported as successfull.
    /// </summary>
    public IEnumerator PostLevel(System.Action<FeedbackEnum> callBack,string _uniqueID, string _levelName, int _score, string _level, string _username,
        int _price, int _points)
    {
        WWWForm form = new WWWForm();

        form.AddField("uniqueID", _uniqueID);
        form.AddField("name", _levelName);
        form.AddField("score", _score);
        form.AddField("level", _level);
        form.AddField("creatorId", GameStats.GetPlayerId());
        form.AddField("price", _price);
        form.AddField("points", _points);

        WWW hs_post = new WWW("http://" + addLevelURL, form);

        yield return hs_post;

        if (hs_post.error != null)
        {
            print("There was an error posting the Level:" + hs_post.error);
            callBack(FeedbackEnum.noConnection);
        }
        else
        {
            Debug.Log("SAVED!" + hs_post.text);
            callBack(FeedbackEnum.successfull);
        }
    }

    /// <summary>
    /// PostLevel produces only noConnection and successfull.
    /// </summary>
    public enum FeedbackEnum
    {
        noConnection,
        successfull,
        notEnoughMoney,
        allreadyExists
    }

    /// <summary>
    /// Reads a flat token stream in which the words created, solved, profileTime, money, username
    /// and avatarId switch the list that later tokens go into. For example,
    /// ["created","L1","L2","money","30","solved","L3"] gives created [L1,L2], money 30 and solved
    /// [L3]. A marker that appears twice resumes its list.
    /// </summary>
    private UserInfos GetUserInfoOutOfArray(string[] _userStats)
    {
        string createdKey = "created";
        string solvedKey = "solved";
        string moneyKey = "money";
        string avatarIdKey = "avatarId";
        string usernameKey = "username";
        string profileTimeKey = "profileTime";


        List<string> levelsSolved = new List<string>();
        List<string> levelsCreated = new List<string>();
        // Tokens that come before any marker land in this starting list and are dropped.
        List<string> currentList = new List<string>();
        List<string> currentMoney = new List<string>();
        List<string> currentProfileTime = new List<string>();
        List<string> currentAvatar = new List<string>();
        List<string> currentUserNames = new List<string>();

    
        for (int i = 0; i < _userStats.Length; i++)
        {
    
            if (_userStats[i] == createdKey)
            {
                currentList = levelsCreated;
            }
            else if (_userStats[i] == solvedKey)
            {
                currentList = levelsSolved;
            }
            else if(_userStats[i] == profileTimeKey)
            {
                currentList = currentProfileTime;
            }
            else if (_userStats[i] == moneyKey)
            {
                currentList = currentMoney;
            }
            else if(_userStats[i] == usernameKey)
            {
                currentList = currentUserNames;
            }
            else if (_userStats[i] == avatarIdKey)
            {
                currentList = currentAvatar;
            }
            else
            {
                currentList.Add(_userStats[i]);
            }
        }

        UserInfos outPutInfos = new UserInfos();
        outPutInfos.levelsSolved = levelsSolved;
        outPutInfos.levelsCreatedInfoStream = levelsCreated;


        if (currentMoney.Count > 0)
        {
            // Only the first value is used. int.Parse throws a FormatException if it is not an
            // integer; avatarId is read the same way.
            outPutInfos.money = int.Parse(currentMoney[0]);
        }
        if(currentAvatar.Count > 0)
        {
            outPutInfos.avatarId = int.Parse(currentAvatar[0]);
        }
        if(currentProfileTime.Count > 0)
        {
            outPutInfos.memberSince = currentProfileTime[0];
        }
        if (currentUserNames.Count > 0)
        {
            outPutInfos.userName = currentUserNames[0];
        }

        return outPutInfos;
    }

    // get all levels

    public IEnumerator GetLevels(System.Action<string[]> callBack)
    {
        // A plain GET with no form fields.
        WWW hs_get = new WWW("http://" + getLevelURL);

        yield return hs_get;

        string[] levelInfos;
        if (hs_get.error != null)
        {
            Debug.Log("There was an error getting the Level: " + hs_get.error);
            StaticGameVar.ShowText(hs_get.error ?? "");
            StaticGameVar.ShowNoConnection(true);

            // A single "nothing" element marks failure for the callback. On success, the array is
            // the ';'-split body.
            levelInfos = new string[1];
            levelInfos[0] = "nothing";
        }

        else
        {

            levelInfos = hs_get.text.Split(";"[0]);
        }

        callBack(levelInfos);
    }
    

}
