/*
 * Talks to the account web service. Login, account creation and stats retrieval are each a
 * coroutine that posts a WWWForm and keeps the reply text in output. Awake picks the local or
 * remote host and scheme from StaticGameVar.isLocal, puts that host in front of each endpoint path
 * and requests stats for the stored player id. A stats reply is parsed into the static
 * currentUserInfo, written to GameStats, used to set each world selector's state and passed to
 * UserGui, which also gets every login and registration message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserManagement : MonoBehaviour {

    /// <summary>
    /// Local host and http are the defaults; Awake swaps in the remote host and https when isLocal
    /// is false.
    /// </summary>
    private string webPath = "localhost";
    private string web = "gameserver.example";
    private string local = "localhost";
    private string scheme = "http://";

    /// <summary>
    /// Awake turns each path into host plus path, and each request adds the scheme, e.g. scheme +
    /// host + "/login/usermanagement.php?".
    /// </summary>
    private string loginUrl = "/login/usermanagement.php?";
    private string createUserUrl = "/login/addUser.php?";
    private string lostPasswordUrl = "/login/lostPassword.php?";
    private string getUserStatsURl = "/login/getUserStats.php?";
    

    public string username;
    public string password;
    public string mail;
    public int avatarid;
    public string output;
    public string[] currentUserStats;
    /// <summary>
    /// One flag shared by every request: whichever ends clears it, and addUserAndLogin polls it to
    /// wait.
    /// </summary>
    private bool coroutineRunning = false;

    public static UserInfos currentUserInfo;


    public static UserInfos getCurrentUserInfo()
    {
        // Creates an empty info on first use so callers get an object before any stats arrive;
        // each parsed stats reply replaces it.
        if(currentUserInfo == null )
        {
            currentUserInfo = new UserInfos();
        }
        return currentUserInfo;
    }


    public class UserInfos
    {
        public string userId;
        public int avatarId;
        public int money;  
        public List<string> levelsSolved;
        public List<string> levelsCreatedInfoStream;
        public string memberSince;
		public string userName;

        /// <summary>
        /// The lists stay null here and are only filled when DeconstructUserStats parses a reply.
        /// </summary>
        public UserInfos()
        {
            money = 0;
            memberSince = "";
        }

    }

    void Awake()
    {
        if (!StaticGameVar.isLocal)
        {
            webPath = web;
            scheme = "https://";
        }
        loginUrl =  webPath + loginUrl;
        createUserUrl = webPath + createUserUrl;
        lostPasswordUrl = webPath + lostPasswordUrl;
        getUserStatsURl = webPath + getUserStatsURl;

        // Runs in Awake, so the stats request starts as soon as the object loads, with whatever id
        // GameStats holds.
        startGetUserStats(GameStats.GetPlayerId());
    }



    public void startCheckForLogin(string _username, string _password)
    {
        StartCoroutine(TryToLogin(_username, _password));
    }

    public void startAddUser(string _id, string _username, string _password, string _mail, int _avatarId)
    {
        StartCoroutine(addUserAndLogin(_id, _username, _password, _mail, _avatarId));
    }

    IEnumerator addUserAndLogin(string _id, string _username, string _password, string _mail, int _avatarId)
    {
        coroutineRunning = true;
        // Waits for AddUser itself: a stats request ending meanwhile also clears coroutineRunning.
        yield return StartCoroutine(AddUser(_id, _username, _password, _mail, _avatarId));
        while (coroutineRunning)
        {
            yield return null;
        }
        // Only a created account is logged in; else the registration's answer is shown.
        if (output.Replace("\r","").Replace("\n","") != "user created")
        {
            TriggerOutput();
            yield break;
        }
        // Login uses the same flag wait as registration, so the coroutine ends only after the
        // login reply has been handled.
        coroutineRunning = true;
        StartCoroutine(TryToLogin(_username, _password));
        while (coroutineRunning)
        {
            yield return null;
        }
    }


    public void startGetUserStats(string _userId)
    {
        StartCoroutine(GetUserStats(_userId));
    }



    IEnumerator TryToLogin(string _username, string _password)
    {
     
        WWWForm form = new WWWForm();
        form.AddField("username", _username);
        form.AddField("password", _password);
        WWW hs_post = new WWW(scheme + loginUrl, form);
        yield return hs_post;
        if (hs_post.error != null)
        {
            output = "There was an login error: " + hs_post.error;
        }
        else
        {
            output = hs_post.text;
            Debug.Log(output);
            // ";"[0] is the character ';'. A first field equal to "you are in" means success, and
            // the second is taken as the player id, e.g. "you are in;42" stores id 42 and fetches
            // its stats.
            string[] _loginReturn = output.Split(";"[0]);

            if (_loginReturn[0] == "you are in")
            {
                
                GameStats.SetPlayerName(_username);
                GameStats.SetPlayerPassword(_password);
                GameStats.SetPlayerId(_loginReturn[1]);
                startGetUserStats(GameStats.GetPlayerId());
               
            }
        }
        // The reply or error goes to UserGui whether or not the login worked.
        TriggerOutput();
        coroutineRunning = false;
        
    }

    IEnumerator AddUser(string _id, string _username, string _password, string _mail, int _avatarId)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", _username);
        form.AddField("password", _password);
        form.AddField("mail", _mail);
        form.AddField("avatarId", _avatarId);
        form.AddField("id", _id);
        WWW hs_post = new WWW(scheme + createUserUrl, form);
        yield return hs_post;
        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
            output = "There was an error : " + hs_post.error;

        }
        else
        {
            output = hs_post.text;

            
            
            // Line breaks are stripped before comparing, so a reply ending in CR or LF still
            // counts as a created account, which is then stored in GameStats.
            if (output.Replace("\r","").Replace("\n","") == "user created")
            {
                GameStats.SaveUserLocally(_id, _username,_avatarId,100);
            }
        }
        coroutineRunning = false;

    }

    IEnumerator GetUserStats(string _userId)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", _userId);
        WWW hs_post = new WWW(scheme + getUserStatsURl, form);
        yield return hs_post;
        if (hs_post.error != null)
        {
            print("There was an error : " + hs_post.error);
        }
        else
        {
            // The stats reply is one ';'-separated token stream, parsed by DeconstructUserStats.
            currentUserStats = hs_post.text.Split(";"[0]);
            DeconstructUserStats(currentUserStats,_userId);
            TriggerSetUserStats();
        }
       
        coroutineRunning = false;
    }

    /// <summary>
    /// Keyword tokens switch which list the following tokens are appended to, and all other tokens
    /// go to the current list. For example, "money;250;solved;w1;w2" gives money 250 and solved
    /// levels w1 and w2. Tokens before any keyword land in a scratch list that is discarded.
    /// </summary>
    void DeconstructUserStats(string[] _userStats,string _id)
    {
        string _createdString = "created";
        string _solvedString = "solved";
        string _moneyString = "money";
		string _avatarString = "avatarId";
		string _usernameString = "username";
		string _profileTimeString = "profileTime";

        List<string> levelsSolved = new List<string>();
        List<string> levelsCreated = new List<string>();
        List<string> _writingInList = new List<string>();
        List<string> _money = new List<string>();
		List<string> _memberSince = new List<string>();
		List<string> _userName = new List<string>();
		List<string> _avatarId = new List<string>();

        for (int i = 0; i < _userStats.Length; i++)
        {
            if (_userStats[i] == _createdString)
            {
                _writingInList = levelsCreated;
            }
            else if (_userStats[i] == _solvedString)
            {
                _writingInList = levelsSolved;
            }
            else if (_userStats[i] == _profileTimeString)
            {
                _writingInList = _memberSince;
            }
            else if(_userStats[i] == _moneyString )
            {
                _writingInList = _money;
            }
			else if(_userStats[i] == _usernameString )
            {
                _writingInList = _userName;
            }
			else if(_userStats[i] == _avatarString )
            {
                _writingInList = _avatarId;
            }

            else
            {
                _writingInList.Add(_userStats[i]);
            }
        }

        // A fresh info replaces the old one, so fields missing from this reply drop back to their
        // defaults instead of keeping earlier values.
        currentUserInfo = new UserInfos();
        currentUserInfo.levelsSolved = levelsSolved;
        currentUserInfo.levelsCreatedInfoStream = levelsCreated;
        if (_money.Count > 0)
        {
            // Only the first value after the keyword is used; int.Parse throws on non-numeric
            // text, which ends the parse part-way.
            currentUserInfo.money = int.Parse(_money[0]);
        }
        if (_avatarId.Count > 0)
        {
            currentUserInfo.avatarId = int.Parse(_avatarId[0]);
        }

        if (_memberSince.Count > 0)
        {
            currentUserInfo.memberSince = _memberSince[0];
        }

        currentUserInfo.userId = _id;
		if (_userName.Count > 0)
        {
            currentUserInfo.userName = _userName[0];
        }
		Debug.Log("Deprecated");
        // Copies the parsed id, name and avatar into GameStats.
        GameStats.SaveUserLocally(currentUserInfo.userId, currentUserInfo.userName, currentUserInfo.avatarId,100);

        // loop through levels in open world and try to find the correct stat

        foreach (WorldMapSelector _world in FindObjectsOfType<WorldMapSelector>() )
        {
            string _worldID = _world.GetWorldInfo().uniqueID;
            // A world that is both solved and created counts as created; only worlds in neither
            // list are unsolved.
            if (levelsSolved.Contains(_worldID) && !levelsCreated.Contains(_worldID))
            {
                _world.SetState(WorldMapSelector.SelectorStates.solved);
            }
            else if (levelsCreated.Contains(_worldID) )
            {
                _world.SetState(WorldMapSelector.SelectorStates.created);
            }
            else
            {
                _world.SetState(WorldMapSelector.SelectorStates.unsolved);
            }

        }
    }


   

    void TriggerOutput()
    {
       // Looks up the UserGui on each call instead of keeping a reference.
       UserGui u= FindObjectOfType<UserGui>();
       u.GetNetOutput(output);
    }

    void TriggerSetUserStats()
    {
       // Passes the freshly parsed info to UserGui to fill the stats panel and the money label.
       UserGui u = FindObjectOfType<UserGui>();
       u.SetCurrentUserStat(currentUserInfo);
    }



}
