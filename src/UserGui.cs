/*
 * Drives the login, account-creation and profile menus. OnGUI draws IMGUI text fields laid out for
 * 1920x1080, while mesh texts and GameObjects show the rest. A small state machine uses to-states
 * for one-off setup: they activate panels, pause the scene's Pause objects and hide world buttons
 * for one OnGUI pass, then SetState moves to the matching steady state. Form input goes to
 * UserManagement, which reports back through GetNetOutput and SetCurrentUserStat to refresh the
 * feedback text, avatars and stats panel.
 */
using UnityEngine;

public class UserGui : MonoBehaviour 
{
    public SetMeshText _feedBackText = null;
    public SetMeshText _userInfo = null;
    public SetMeshText _userStatsInfo = null;
    public SetMeshText _createInfoText = null; 

    public SetMeshText _statsNumberOfLevels = null;
    public SetMeshText _statsMemberSince = null;
    public SetMeshText _statsLevelSolved = null;
    public SetMeshText _statsMoney= null;
    public SetMeshText _statsLevelsDetailS01 = null;
    public SetMeshText _statsLevelsDetailS02 = null;

    public tk2dUIScrollableArea _userScrollArea = null;
    


    public GUISkin skin;

    public Texture2D[] avatars = null;
    public Texture2D annonymusAvatar = null;

    public GameObject _login = null;
    public GameObject _createAccount = null;
    public GameObject _showProfile = null;

    public MeshRenderer _avatarQuadProfile = null;
    public TextMesh _ingameMudLabel = null;

    public MeshRenderer _avatarQuadCreateProfile = null;
    public MeshRenderer _avatarQuadIngame = null;

    public GameObject _loginButton = null;
    public GameObject _logoutButton = null;
    public GameObject _createProfileButton = null;

    public GameObject _userStats = null;



    public GameObject[] worldUiButtons;


    private int avatarId = 0;

    /// <summary>
    /// Each to-state lasts a single OnGUI call: its Do method runs and lastGuiState records it,
    /// then on the next call SetState switches to the steady state, e.g. toLogin runs DoToLogin and
    /// then becomes login.
    /// </summary>
    public enum state{toHidden,hidden,toLogin,login,toCreateProfile,createProfile,toShowProfile,showProfile}
    public state GuiState = state.hidden;
    private state lastGuiState = state.hidden;

    public Vector2 loginIconPos = Vector2.zero;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private Vector3 offPos = new Vector3(0,400,-10);

    /// <summary>
    /// Reference resolution that the GUI matrix in OnGUI scales from.
    /// </summary>
    float native_width = 1920;
    float native_height = 1080;



    private string id = "";
    private string username="";
    private string pw="";
    private string pw2 = "";
    private string mail = "";

    private string output = "ENTER YOUR DATA";

    private UserManagement management = null;

    private bool loginsuccessfull = false;
    private string[] currentUserData;

    /// <summary>
    /// Filled once in Start, so Pause objects created later are not paused or resumed by this menu.
    /// </summary>
    private Pause[] pauseableObjects;

    void Start()
    {
        management = GetComponent<UserManagement>();
        // Creates a user object when none exists, so the name read below has something to come
        // from.
        if (StaticGameVar.currentUser == null)
        {
            StaticGameVar.currentUser = new user();
        }
        username = StaticGameVar.currentUser.name;

        pauseableObjects = FindObjectsOfType<Pause>();

        UpdateUser();
    }

    void OnGUI()
    {
        GUI.skin = skin;
        // Runs before drawing so a to-state seen in the previous call becomes its steady state.
        // Unity calls OnGUI for several events per frame, so a to-state's setup lasts one event,
        // not one frame.
        SetState();

        // Scales the 1920x1080 layout to the real screen, e.g. at 1280x720 both factors are 0.667,
        // so the login field at x 800 lands near x 533.
        float rx = Screen.width / native_width;
        float ry = Screen.height / native_height;

        Matrix4x4 m = Matrix4x4.identity;
        m.SetTRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
        GUI.matrix = m;


        if(GuiState == state.createProfile)
        {
            DoCreateProfile();
        }
        else if (GuiState == state.login)
        {
            DoLogin();
        }
        else if (GuiState == state.hidden)
        {
            DoHidden();
        }
        else if (GuiState == state.showProfile)
        {
            DoShowProfile();
        }
        else if (GuiState == state.toShowProfile)
        {
            DoToProfile();
        }
        else if (GuiState == state.toLogin)
        {
            DoToLogin();
        }
        else if (GuiState == state.toHidden)
        {
            DoToHidden();
        }
        else if (GuiState == state.toCreateProfile)        
        {
            DoToCreateProfile();
        }


        // Saved after drawing so SetState can tell on the next call whether a to-state has just
        // run.
        lastGuiState = GuiState;

    }

    void SetState()
    {
        // Only to-states advance; a steady state set through TriggerState stays until something
        // changes it.
        if(lastGuiState == state.toShowProfile)
        {
            GuiState = state.showProfile;
        }
        else if (lastGuiState == state.toLogin)
        {
            GuiState = state.login;
        }
        else if (lastGuiState == state.toHidden)
        {
            GuiState = state.hidden;
        }
        else if (lastGuiState == state.toCreateProfile)
        {
            GuiState = state.createProfile;
        }
       
    }

    void DoToHidden()
    {
        _login.SetActive(false);
        _showProfile.SetActive(false);
        _createAccount.SetActive(false);
        _userStats.SetActive(true);
        // Undoes the menu setup: the stats panel returns, the scene resumes and the world buttons
        // come back.
        Pause(false);
        ShowWorldUiButtons(true);
    }

    void DoToLogin()
    {
        _login.SetActive(true);
        _showProfile.SetActive(false);
        _createAccount.SetActive(false);
        _userStats.SetActive(false);
        ShowWorldUiButtons(false);
        Pause(true);
    }

    void DoToProfile()
    {
        _login.SetActive(false);
        _showProfile.SetActive(true);
        _createAccount.SetActive(false);
        _userStats.SetActive(false);
        Debug.Log(GameStats.GetPlayerName());
        // An id of "0" is treated as no logged-in player, who gets the default avatar plus the
        // login and create buttons instead of logout.
        if (GameStats.GetPlayerId() == "0")
        {
            _avatarQuadProfile.material.mainTexture = annonymusAvatar;
            _userInfo.SetText("Every One",true);
            _loginButton.SetActive(true);
            _logoutButton.SetActive(false);
            _createProfileButton.SetActive(true);
            UpdateUser();
        }
        else
        {
            // The avatar id indexes the avatars array directly, so it has to be below its length.
            _avatarQuadProfile.material.mainTexture = avatars[GameStats.GetAvatarId()];
            _userInfo.SetText(GameStats.GetPlayerName(), true);
            _loginButton.SetActive(false);
            _logoutButton.SetActive(true);
            _createProfileButton.SetActive(false);
			UpdateUser();
        }
        
        Pause(true);
        ShowWorldUiButtons(false);
    }

    void DoToCreateProfile()
    {
        _login.SetActive(false);
        _showProfile.SetActive(false);
        _createAccount.SetActive(true);
        _userStats.SetActive(false);
        // Shows the avatar last picked with the arrows; avatarId starts at 0.
        _avatarQuadCreateProfile.material.mainTexture = avatars[avatarId];
        Pause(true);
        ShowWorldUiButtons(false);
    }

    void DoLogin()
    {
        // The group offset adds to the field rects, so the username field starts at x 800 and y
        // 420 in the 1920-wide layout.
        GUI.BeginGroup(new Rect(200, 300, 1600, 1000));

        username = GUI.TextField(new Rect(600,120, 570,110),username);
        pw = GUI.PasswordField(new Rect(600, 310, 570, 110), pw, '*');



        // Set on every OnGUI call, so a new server message in output appears without any other
        // trigger.
        _feedBackText.SetText(output,true);




        GUI.EndGroup();
    }

    void DoHidden()
    {
    }

    void DoCreateProfile()
    {
        GUI.BeginGroup(new Rect(510, 245, 1600, 1000));
        username = GUI.TextField(new Rect(0, 0, 680, 110), username);
        pw = GUI.PasswordField(new Rect(0, 150, 680, 110), pw, '*');
        pw2 = GUI.PasswordField(new Rect(0, 300, 680, 110), pw2, '*');
        mail = GUI.TextField(new Rect(0, 450, 680, 110), mail);
        _createInfoText.SetText(output,true);
        GUI.EndGroup();
    }

    void DoShowProfile()
    {
    }

    void ExitButton()
    {
        if (GUI.Button(new Rect(1600, 20,100,100), "X"))
        {
            GuiState = state.hidden;
        }
    }




    public void IncreaseAvatarId()
    {
        // Wraps both ways, e.g. with 4 avatars, stepping up from 3 gives 0 and stepping down from
        // 0 gives 3.
        avatarId++;
        if (avatarId >= avatars.Length)
            avatarId = 0;
        _avatarQuadCreateProfile.material.mainTexture = avatars[avatarId];
    }

    public void DecreaseAvatarId()
    {
        avatarId--;
        if (avatarId < 0)
            avatarId = avatars.Length -1;
        _avatarQuadCreateProfile.material.mainTexture = avatars[avatarId];
    }

    public void CheckNewProfileInput()
    {
        
        // Checks run in order and stop at the first failure, leaving its message in output for the
        // create form. Password and username must each be under 25 characters, and none of the
        // fields may be empty.
        if (pw != pw2)
        {
            output = "passwords don't match!";
            return;
        }
        if (pw.Length >= 25)
        {
            output = "password to long!";
            return;
        }
        if (pw == "")
        {
            output = "password invalid";
            return;
        }
        if (username == "")
        {
            output = "please insert valid username";
            return;
        }

        if (username.Length >= 25)
        {
            output = "username too long";
            return;
        }
        if (mail == "")
        {
            output = "insertMail";
            return;
        }

        output = "registering...";
        // The account id comes from the username via StaticGameVar.StableId and is sent as text
        // with the form data.
        int _id = StaticGameVar.StableId(username);
        management.startAddUser(_id.ToString(),username, pw, mail, avatarId);
        
    }

    public void CheckLogin()
    {
        
        // There is no local check here; the server's reply comes back through GetNetOutput.
        management.startCheckForLogin(username, pw);
    }


    public void GetNetOutput(string _output)
    {
        // UserManagement calls this after login and registration requests; avatars are refreshed
        // because the stored player may have changed.
        output = _output;
        UpdateUser();
    }

    public void SetCurrentUserStat(UserManagement.UserInfos _userInfo)
    {
        System.Collections.Generic.List<string> _createdInfoStream = _userInfo.levelsCreatedInfoStream;
        // Created levels come as triples in one flat list, and integer division counts whole
        // triples only, e.g. 7 entries count as 2 levels.
        int _numberCreated = _createdInfoStream.Count / 3;
        int _numberSolved = _userInfo.levelsSolved.Count;
        _statsNumberOfLevels.SetText("" + _numberCreated, true);
        _statsMemberSince.SetText(_userInfo.memberSince, true);
        _statsLevelSolved.SetText("" + _numberSolved, true);
        _statsMoney.SetText("" + _userInfo.money, true);
        _ingameMudLabel.text = "" + _userInfo.money;


        string _s01 = "";
        string _s02 = "";
        float _scrollLength = 1f;
        float _lengthPerLevel = 0.1f;
        // The bound i <= Count-3 reads only full triples: position i+1 fills the first column and
        // i+2 the "earned" column. Each level adds 0.1 to the scroll length, so 2 levels give 1.2.
        for (int i = 0; i <= _createdInfoStream.Count - 3; i+= 3)
        {
            _s01 += _createdInfoStream[i + 1] + "\n";
            _s02 += " earned " + _createdInfoStream[i + 2] + "\n";
            _scrollLength += _lengthPerLevel;
        }

        
        _userScrollArea.ContentLength = _scrollLength;

        _statsLevelsDetailS01.SetText(_s01,false);
        _statsLevelsDetailS02.SetText(_s02, false);
    }

    public void TriggerState(UserGui.state _State)
    {
        // Setting a to-state here makes its setup run on the next OnGUI call.
        GuiState = _State;
    }

    void Pause(bool _input)
    {
        foreach(Pause p in pauseableObjects)
        {
            p.PauseMe(_input);
        }
    }

    void UpdateUser()
    {

        // The anonymous player is recognised by the name "Every One" and gets the default avatar
        // on both the in-game and profile quads.
        if (GameStats.GetPlayerName() == "Every One")
        {
            _avatarQuadIngame.material.mainTexture = annonymusAvatar;
            _avatarQuadProfile.material.mainTexture = annonymusAvatar;
        }
        else
        {
            _avatarQuadIngame.material.mainTexture = avatars[GameStats.GetAvatarId()];
            _avatarQuadProfile.material.mainTexture = avatars[GameStats.GetAvatarId()];
        }
    }

    public void TriggerLogout()
    {
        // Rebuilds the profile panel straight from the current GameStats values without going
        // through the state machine.
        UpdateUser();
		DoToProfile();
    }

    void ShowWorldUiButtons(bool _input)
    {
        foreach (GameObject g in worldUiButtons)
        {
            g.SetActive(_input);
        }
    }
	




}
