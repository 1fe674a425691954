/*
 * Drives the in-game profile and stats panel: showing the profile, logging in and out, and
 * creating an account that is confirmed with a verification code. Button handlers set mainTabState
 * and subTabState and call UpdateView. UpdateView picks one action per call from the current and
 * previous sub-state: show a content panel, raise an OK overlay, or start a server coroutine on
 * serverComponent. Each coroutine callback sets the next state through SetStateAndUpdate, so a
 * login or signup runs as a chain of UpdateView passes. While an overlay is up, the tab button
 * colliders stay off until OkOverlayPressed turns them back on and runs UpdateView again, which
 * reads lastSubTabState to leave the overlay. OnGUI draws immediate-mode text fields for the
 * login, signup and verification states, and FillInUserData copies fetched user info into labels,
 * local storage and world map selectors.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public class UserStatsManagement : MonoBehaviour {
	
	
	

	private enum InputTextStates 
	{
		NONE,
		LOGIN,
		CREATEACOUNT
	};
	private InputTextStates GuiState;
	[Header("Networking")] 
	public GetDataFromServer serverComponent;
	public Texture2D[] AvatarPics;
	/// <summary>
	/// Index into AvatarPics chosen on the signup form; it starts at 0 and is sent as the avatar id
	/// when the unverified user is created.
	/// </summary>
	private int createAvatarIndex;
	/// <summary>
	/// Whether TabGrp is shown; the in-game avatar button flips it and UpdateView copies it to
	/// TabGrp on each pass.
	/// </summary>
	bool tabIsActive;
	/// <summary>
	/// PROFILE and STATS make UpdateView turn off the world button layer; HIDDEN leaves that layer
	/// alone.
	/// </summary>
	public MainTabStates mainTabState;
	public enum MainTabStates 
	{
		PROFILE,
		STATS,
		HIDDEN
	} 
	public float ajustValue = 1.6f;
	public SubTabStates subTabState = SubTabStates.showProfile;
	/// <summary>
	/// Sub-state left over from the previous UpdateView pass. UpdateView checks it before
	/// subTabState, so pressing OK on a result overlay moves on to the next panel instead of
	/// showing the same overlay again.
	/// </summary>
	SubTabStates lastSubTabState = SubTabStates.showProfile;
	public enum SubTabStates 
	{
		idle,
		showProfile,
		showCreateProfile,
		checkCreateProfileInput,
		createPwDontMatch,
		createMailWrong,
		createFieldEmpty,
		createUserNameAlreadyExists,
		createUnverifiedUserOnServer,
		createInputVerification,
		checkCreateVerificationCode,
		checkCreateVerificationSuccessfull,
		checkCreateVerificationFailed,
		createShowVerificationSuccessfull,
		logout,
		
		
		showLogin,
		verification,
		showStats,
		checkLogin,
		loginNotSuccessfull,
		loginSuccessfull,
		creatProfileSuccessfull
	}
	
	[Header("Contents")]
	public  GameObject TabGrp;
	public  GameObject profileContent;
	public  GameObject statsContent;
	public GameObject createContent;
	public GameObject loginContent;
	public OkOverlayBox okOverlayBox;
	 /// <summary>
	 /// Content panel currently shown; the panel-showing methods hide it before they activate their
	 /// own panel and store it here.
	 /// </summary>
	 GameObject  currentMainTab;
	
	
	float native_width = 1920f;
	float native_height = 1080f;
	
	private string username	= "ghost";
	private string pw = "1";
	private string createUsername = "";
	private string createPw01 = "";
	private string createPw02 = "";
	private string createMail = "";
	/// <summary>
	/// Filled by the verification text field in OnGUI and sent when OK is pressed on the
	/// verification overlay.
	/// </summary>
	private string createVerificationCode = "";
	
	[Header("Buttons")] 
	public tk2dUIItem avatarButtonIngame;
 	public  tk2dUIItem profileTabSelect;
	public  tk2dUIItem statsTabSelect;
	public  tk2dUIItem exitTabSelect;
	public  tk2dUIItem loginButton;
	public tk2dUIItem logOutButton;
	public tk2dUIItem createProfileButton;
	public tk2dUIItem loginChancelButton;
	public tk2dUIItem loginAcceptButton;
	public tk2dUIItem profileChancelButton;
	public tk2dUIItem profileAcceptButton;
	public tk2dUIItem avatarLeft;
	public tk2dUIItem avatarRight;
	public tk2dUIItem overlayOkButton;
	/// <summary>
	/// Button layers built in Start; ActivateButtonLayer turns the colliders of one whole layer on
	/// or off together.
	/// </summary>
	tk2dUIItem[] worldButtons;
	tk2dUIItem[] tabButtons;
	tk2dUIItem[] tabContentButtons;
	tk2dUIItem[] overlayButtons;
	
	[Header("Labels")] 
	public TextMesh ingameMudLabel;
	public TextMesh profileNameLabel;
	public TextMesh profileMudLabel;
	public TextMesh profileMemberSince;
	public TextMesh profileLevelsCreated;
	public TextMesh profileLevelsSolved;
	public TextMesh profileXp;
	public Renderer ingameAvatarQuad;
	public Renderer profileAvatarQuad;
	public Renderer createProfileAvatarQuad;
	
	void Start () {
		// These arrays must exist before the first ActivateButtonLayer call, which happens inside
		// UpdateView.
		worldButtons = new tk2dUIItem[]{avatarButtonIngame};
		tabButtons = new tk2dUIItem[]{profileTabSelect,statsTabSelect,exitTabSelect};
		tabContentButtons = new tk2dUIItem[]{loginButton,logOutButton,createProfileButton,loginChancelButton,loginAcceptButton};
		overlayButtons = new tk2dUIItem[]{overlayOkButton};
		
	}
	
	/// <summary>
	/// Loads user info for the stored player id and fills the labels, without changing the tab
	/// states.
	/// </summary>
	public void TriggerMe(){
		DoLoginAndFillOut(GameStats.GetPlayerId());
	}
	void OnEnable()
	{
		// Each handler added here is removed in OnDisable. The two lists have to stay in step, or
		// a re-enable would add a second subscription and that handler would run twice per press.
		Debug.Log(avatarButtonIngame);
		avatarButtonIngame.OnUp += AvatarButtonPressed;
		statsTabSelect.OnUp += StatsTabPressed;
		profileTabSelect.OnUp += ProfileTabPressed;
		exitTabSelect.OnUp += ExitTabPressed;
		loginButton.OnUp += LoginButtonPressed;
		logOutButton.OnUp += LogoutButtonPressed;
		createProfileButton.OnUp += CreateProfileButtonPressed;
		loginChancelButton.OnUp += LoginChancelPressed;
		loginAcceptButton.OnUp += LoginAcceptButtonPressed;
		profileChancelButton.OnUp += ProfileChancelButtonPressed;
		profileAcceptButton.OnUp += ProfileAcceptButtonPressed;
		avatarLeft.OnUp += AvatarLeftPressed;
		avatarRight.OnUp += AvatarRightPressed;
		overlayOkButton.OnUp += OkOverlayPressed;

	}

	
	void OnDisable()
	{
	
		avatarButtonIngame.OnUp -= AvatarButtonPressed;
		exitTabSelect.OnUp -= ExitTabPressed;
		loginButton.OnUp -= LoginButtonPressed;
		statsTabSelect.OnUp -= StatsTabPressed;
		profileTabSelect.OnUp -= ProfileTabPressed;
		createProfileButton.OnUp -= CreateProfileButtonPressed;
		logOutButton.OnUp -= LogoutButtonPressed;
		loginChancelButton.OnUp -= LoginChancelPressed;
		loginAcceptButton.OnUp -= LoginAcceptButtonPressed;
		profileChancelButton.OnUp -= ProfileChancelButtonPressed;
		profileAcceptButton.OnUp -= ProfileAcceptButtonPressed;
		avatarLeft.OnUp -= AvatarLeftPressed;
		avatarRight.OnUp -= AvatarRightPressed;
		overlayOkButton.OnUp -= OkOverlayPressed;

	}

	private void UpdateView()
	{
		
		TabGrp.SetActive(tabIsActive);
		Debug.Log(GameStats.GetPlayerId());
		if(mainTabState == MainTabStates.PROFILE)
		{
			DoProfileTab();

		}
		else if(mainTabState == MainTabStates.STATS)
		{
			DoStatsTab();
		}
		

		
		// Leaving a result overlay: these branches read lastSubTabState, which still holds the
		// overlay state when OK triggers this pass, and then reset subTabState to the panel to
		// return to. Example: the login callback sets loginSuccessfull, that pass shows the
		// overlay and stores the state in lastSubTabState; OK then reaches this branch, which
		// shows the profile and sets showProfile.
		if(lastSubTabState == SubTabStates.loginSuccessfull)
		{
			DoShowProfile();
			subTabState = SubTabStates.showProfile;
		}else if(lastSubTabState == SubTabStates.createShowVerificationSuccessfull){
			DoShowProfile();
			subTabState = SubTabStates.showProfile;
		}
		else if(lastSubTabState == SubTabStates.loginNotSuccessfull)
		{
			DoShowLogin();
			subTabState = SubTabStates.showLogin;
		}
		else if(	lastSubTabState == SubTabStates.createMailWrong ||
		        	lastSubTabState == SubTabStates.createFieldEmpty ||
                	lastSubTabState == SubTabStates.createPwDontMatch ||
	            	lastSubTabState == SubTabStates.createUserNameAlreadyExists
		        ){
			DoShowCreateProfile();
			subTabState = SubTabStates.showCreateProfile;
		}
	
		
		else if(subTabState == SubTabStates.showProfile)
		{
			DoShowProfile();
		}
		else if(subTabState == SubTabStates.showLogin)
		{
			DoShowLogin();
		}
		
		else if(subTabState == SubTabStates.checkLogin)
		{
			// DoCheckLogin only starts the request; the result comes back later through
			// SetStateAndUpdate.
			DoCheckLogin();
		}
		
		else if(subTabState == SubTabStates.loginNotSuccessfull)
		{
			DoLoginNotSuccessfull();
		}
		
		else if(subTabState == SubTabStates.showStats)
		{
				DoStats();
		}
		
		else if(subTabState == SubTabStates.loginSuccessfull)
		{
			DoLoginSuccessfull();
		} 
		else if(subTabState == SubTabStates.checkCreateProfileInput)
		{
			DoCheckCreateProfileInput();
		}
		else if(subTabState == SubTabStates.createMailWrong)
		{
			DoCreateMailWrong();
		}
		else if(subTabState == SubTabStates.createPwDontMatch)
		{
			DoCreatePwDontMatch();
		}
		else if(subTabState == SubTabStates.createFieldEmpty)
		{
			DoCreateFieldEmpty();
		}
		else if(subTabState == SubTabStates.createUserNameAlreadyExists)
		{
			DoCreateUserExistsAllready();
		}
		else if(subTabState == SubTabStates.createUnverifiedUserOnServer)
		{
			// Reached when the name check reports the username as free; the server callback then
			// moves to createInputVerification or checkCreateVerificationFailed.
			DoCreateUnverifiedUserDatabase(createUsername,createPw01,createMail,createAvatarIndex);
		}
		else if(lastSubTabState == SubTabStates.createInputVerification)
		{
			DoCheckVerifcationCode(createUsername,createVerificationCode);
			subTabState = SubTabStates.checkCreateVerificationCode;
		}
			
		else if(subTabState == SubTabStates.checkCreateVerificationSuccessfull)
		{
			// The new account's player id is recomputed from the signup username with usernameID,
			// the same way it was built when the unverified user was added.
			DoCreateVerificatinSuccessfull(usernameID(createUsername));
		}
		else if(subTabState == SubTabStates.createShowVerificationSuccessfull)
		{
			DoShowVerificationSuccessfullOverlay();
		}
		else if(lastSubTabState == SubTabStates.checkCreateVerificationFailed)
		{
			DoShowCreateProfile();
			subTabState = SubTabStates.showCreateProfile;
		}
		else if(subTabState == SubTabStates.checkCreateVerificationFailed)
		{
			DoCreateVerificationFailed();
		}
		else if(subTabState == SubTabStates.createInputVerification)
		{
			DoCreateInputVerification();
		}
		else if(subTabState == SubTabStates.createUnverifiedUserOnServer)
		{
			DoShowCreateProfile();
		}
		else if(subTabState == SubTabStates.showCreateProfile)
		{
			DoShowCreateProfile();
		}
		else if(subTabState == SubTabStates.logout)
		{
			DoLogout();
		}
		 // Stored after the dispatch so the next pass can tell that it follows an overlay or a
		 // finished request.
		 lastSubTabState = subTabState;


	}
	
	/// <summary>
	/// Toggles the tab group and re-runs UpdateView for the current sub-state.
	/// </summary>
	void AvatarButtonPressed () 
	{
		
		tabIsActive = !tabIsActive;
		UpdateView();
	}
	
	void ProfileTabPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.showProfile;
	
		UpdateView();
	}
	
	void StatsTabPressed()
	{
		mainTabState = MainTabStates.STATS;
		subTabState = SubTabStates.showStats;

		UpdateView();
	}
	
	void ExitTabPressed()
	{

		tabIsActive = false;
		// Hides the panel and the tab group directly, without UpdateView, and re-enables the world
		// buttons that DoProfileTab and DoStatsTab turned off.
		currentMainTab.SetActive(false);
		TabGrp.SetActive(false);
		ActivateButtonLayer(worldButtons,true);

	}
	
	/// <summary>
	/// Closes the overlay; the UpdateView call afterwards is what moves past it, through the
	/// lastSubTabState branches.
	/// </summary>
	void OkOverlayPressed(){
		
		ActivateButtonLayer(tabButtons,true);
		ActivateButtonLayer(tabContentButtons,true);

		okOverlayBox.gameObject.SetActive(false);
		UpdateView();
	}


	
	void LoginButtonPressed () 
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.showLogin;
		UpdateView();
	}
	
	void LogoutButtonPressed () 
	{
		subTabState = SubTabStates.logout;
		UpdateView();
	}
	
	void CreateProfileButtonPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.showCreateProfile;
		
		UpdateView();
	}
	
	void LoginChancelPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.showProfile; 
		
		UpdateView();
	}
	
	void LoginAcceptButtonPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.checkLogin;
		
		UpdateView();
	}
	
	void ProfileChancelButtonPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.showProfile;
		
		UpdateView();
	}
	
	void ProfileAcceptButtonPressed()
	{
		mainTabState = MainTabStates.PROFILE;
		subTabState = SubTabStates.checkCreateProfileInput;
		
		UpdateView();
	}
	
	void AvatarLeftPressed(){
		// Cycles forward with wrap-around: with 4 pictures, index 3 becomes 0. AvatarRightPressed
		// steps the other way, so 0 becomes 3.
		createAvatarIndex ++;
		if(createAvatarIndex > AvatarPics.Length -1){
			createAvatarIndex = 0;
		}
		createProfileAvatarQuad.material.mainTexture = AvatarPics[createAvatarIndex];
	}
	
	void AvatarRightPressed(){
		createAvatarIndex --;
		if(createAvatarIndex < 0){
			createAvatarIndex = AvatarPics.Length-1;
		}
		createProfileAvatarQuad.material.mainTexture = AvatarPics[createAvatarIndex];
	}
	
	
	void DoProfileTab()
	{
		ActivateButtonLayer(worldButtons,false);
		
	}
	
	void DoStatsTab()
	{
		ActivateButtonLayer(worldButtons,false);
	}
	
	void DoShowProfile()
	{
		
		// Hides the previous panel; currentMainTab is null only before any panel has been shown.
		if(currentMainTab != null)
		{
			currentMainTab.SetActive(false);
		}
		
		currentMainTab = profileContent;
		profileContent.SetActive(true);
		// A player id of "0" counts as logged out, so login and create are offered instead of
		// logout.
		if(GameStats.GetPlayerId() == "0"){
			loginButton.gameObject.SetActive(true);
			logOutButton.gameObject.SetActive(false);
			createProfileButton.gameObject.SetActive(true); 
		}else{
			loginButton.gameObject.SetActive(false);
			logOutButton.gameObject.SetActive(true);
			createProfileButton.gameObject.SetActive(false); 
		}
	}

	void DoLogout()
	{
		// Logging out loads the user info stored under id "0" and passes it to FillInUserData with
		// that id, which saves it through GameStats.SaveUserLocally. DoShowProfile then treats an
		// id of "0" as logged out.
		string everyOneId = "0";

		StartCoroutine(serverComponent.GetUserInfosAdvanced((callBack) => {
			// A null reply or an empty user name leaves the state unchanged.
			if(callBack != null){
				
				if(callBack.userName != ""){
					
					callBack.userId = everyOneId;
					FillInUserData(callBack);
					SetStateAndUpdate(SubTabStates.showProfile);
				}else{
					Debug.Log("Failed to Login");
				}
		}}, everyOneId));
	}
	void DoShowLogin()
	{
		if(currentMainTab != null)
		{
			currentMainTab.SetActive(false);
		}
		
		currentMainTab = loginContent;
		loginContent.SetActive(true);
		
	}
	
	void DoCheckCreateProfileInput()
	{
		// All four checks must pass before the server is asked whether the name is taken. A reply
		// of 1 means the name is taken; any other value lets the unverified user be created.
		if(createPw01 == createPw02 && VerifyEmailAddress(createMail) && createUsername != "" && createPw01 != "")
		{
			print ("DATA CORRECT");
			StartCoroutine(serverComponent.CheckUserExists((callBack) => {
			if(callBack == 1){
				Debug.Log("usernameAlready exists");
					subTabState = SubTabStates.createUserNameAlreadyExists;
					UpdateView();
					
				}else{
					Debug.Log("user can be created");
					subTabState = SubTabStates.createUnverifiedUserOnServer;
					UpdateView();
				}
			}, createUsername));
			
		}
		else
		{
			// Only the first failing check is reported, in this order: password mismatch, invalid
			// mail, then empty name or password. Example: an empty form fails the mail check
			// first, so it reports the mail and not the empty fields.
			if(createPw01 != createPw02)
			{
				print("Passwords dont match");
				subTabState = SubTabStates.createPwDontMatch;
				UpdateView();
			}
			else if(!VerifyEmailAddress(createMail))
			{
				print ("the mail adress seems invalid");
				subTabState = SubTabStates.createMailWrong;
				UpdateView();
			}
			else if(createPw01 == "" || createUsername == "")
			{
				print ("Please enter a Password");
				subTabState = SubTabStates.createFieldEmpty;
				UpdateView();
			}
		}
	}
	
	void DoShowCreateProfile()
	{
		if(currentMainTab != null)
		{
			currentMainTab.SetActive(false);
		}
			currentMainTab = createContent;
			currentMainTab.SetActive(true);
		
	}
	
	void DoStats()
	{
		if(currentMainTab != null)
		{
			currentMainTab.SetActive(false);
		}
			currentMainTab = statsContent;
			statsContent.SetActive(true);
	}
	
	void DoLoginSuccessfull()
	{
		// The overlay methods below share one pattern: disable both tab button layers so the
		// buttons underneath ignore presses, then set the text and show the box.
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("perfect you are in");
		okOverlayBox.gameObject.SetActive(true);}
	void DoLoginNotSuccessfull()
	{
	
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("Password or Username is not correct");

		okOverlayBox.gameObject.SetActive(true);

	}
	
	void DoCreatePwDontMatch()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("The passwords dont match.");
		

		okOverlayBox.gameObject.SetActive(true);
	}

	void DoCreateMailWrong()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("Mailadress seems invalid");
		

		okOverlayBox.gameObject.SetActive(true);
	}
	
	void DoCreateFieldEmpty()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("All fields have to be filled out.");
		

		okOverlayBox.gameObject.SetActive(true);
	}
	
	
	void DoCreateUserExistsAllready()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("Username allready exists! Please choose a different one.");
		okOverlayBox.gameObject.SetActive(true);
	}
	
	void DoCreateInputVerification()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("We sent you an verification code please enter it below");
		okOverlayBox.gameObject.SetActive(true);
	}

	void DoCheckLogin()
	{
		// On success the reply is the player id; an empty string means a wrong name or password,
		// and null changes nothing.
		StartCoroutine(serverComponent.TryToLoginAdvanced((callBack) => {
			
			if(callBack != null){
				
				if(callBack.Length > 0){
					print("You Are in" + callBack);
					DoLoginAndFillOut(callBack);
					SetStateAndUpdate(SubTabStates.loginSuccessfull);
				}else{
					print("no");
					SetStateAndUpdate(SubTabStates.loginNotSuccessfull);
				}
		}}, username,pw));

	}
	
	/// <summary>
	/// Fetches user info for the given id. The id is written into the result before FillInUserData,
	/// since that method saves the info locally under it.
	/// </summary>
	void DoLoginAndFillOut(string _playerId){
		StartCoroutine(serverComponent.GetUserInfosAdvanced((callBack) => {
			if(callBack != null){
				
				if(callBack.userName != ""){
					
					callBack.userId = _playerId;
					FillInUserData(callBack);
				}else{
					Debug.Log("Failed to Login");
				}
		}}, _playerId));
	}
	
	void DoCreateUnverifiedUserDatabase(string _username, string _password, string _mail, int _avatarId)
	{
		// The player id sent to the server is derived from the username with usernameID. A reply
		// of "0" counts as failure, and null changes nothing.
		string id = usernameID(_username);
		StartCoroutine(serverComponent.AddUnverifiedUserAdvanced((callBack) => {
			
			if(callBack != null){
				
				if(callBack != "0"){
					SetStateAndUpdate(SubTabStates.createInputVerification);
				}else{
					Debug.Log("something went wrong");
					SetStateAndUpdate(SubTabStates.checkCreateVerificationFailed);
				}
		}}, id, _username, _password, _mail, _avatarId));
	}
	
	void DoCheckVerifcationCode(string _username,string _code)
	{
		string id = usernameID(_username);
		// Sends the username and the typed code; any reply other than "0" or null counts as
		// verified.
		StartCoroutine(serverComponent.VerifyUserAdvanced((callBack) => {
			
			if(callBack != null){
				
				if(callBack != "0"){
					Debug.Log("Ready To Go" + callBack);
					SetStateAndUpdate(SubTabStates.checkCreateVerificationSuccessfull);
				}else{
					
					Debug.Log("something went wrong");
					SetStateAndUpdate(SubTabStates.checkCreateVerificationFailed);
				}
		}}, _username, _code));
	}
	
	void DoCreateVerificatinSuccessfull(string _playerId)
	{
		// Works like DoLoginAndFillOut but also advances the state: to the welcome overlay, or to
		// the failure state when no user name comes back.
		StartCoroutine(serverComponent.GetUserInfosAdvanced((callBack) => {
			if(callBack != null){
				
				if(callBack.userName != ""){
					
					callBack.userId = _playerId;
					FillInUserData(callBack);
					SetStateAndUpdate(SubTabStates.createShowVerificationSuccessfull);
				}else{
					Debug.Log("Failed to Login");
					SetStateAndUpdate(SubTabStates.checkCreateVerificationFailed);
				}
		}}, _playerId));
	}
	
	void DoShowVerificationSuccessfullOverlay()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("Welcome To the World Of Love and Hate!");
		okOverlayBox.gameObject.SetActive(true);
	}
	
	void DoCreateVerificationFailed()
	{
		ActivateButtonLayer(tabContentButtons,false);
		ActivateButtonLayer(tabButtons,false);
		okOverlayBox.SetOverlayText("Validation Failed. Please Try Again");
		okOverlayBox.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Coroutine callbacks use this so that each server reply both sets the state and runs the next
	/// dispatch.
	/// </summary>
	void SetStateAndUpdate(SubTabStates _state)
	{
		subTabState = _state;
		UpdateView();
		
	}
	
	void FillInUserData(GetDataFromServer.UserInfos _userInfos)
	{
		
		// Levels created is the created-info stream count divided by 3 with integer division, so 7
		// entries give 2. XP is solved plus created, so 5 solved and 7 entries give 7.
		ingameMudLabel.text = _userInfos.money + " mud";
		profileNameLabel.text = _userInfos.userName;
		profileMudLabel.text = _userInfos.money + " mud";
		profileLevelsSolved.text = "" + _userInfos.levelsSolved.Count;
		profileLevelsCreated.text = "" + (_userInfos.levelsCreatedInfoStream.Count/3);
		profileMemberSince.text = _userInfos.memberSince ?? "";
		
		int	playerXP = _userInfos.levelsSolved.Count + (_userInfos.levelsCreatedInfoStream.Count/3);
		profileXp.text = "" + playerXP;
		
		int avatarId = _userInfos.avatarId;
		// avatarId indexes AvatarPics directly, so it must be below AvatarPics.Length.
		ingameAvatarQuad.material.mainTexture = AvatarPics[avatarId];
		profileAvatarQuad.material.mainTexture = AvatarPics[avatarId];
		
		var _levelsSolved = _userInfos.levelsSolved;
		var _levelsCreatedInfoStream = _userInfos.levelsCreatedInfoStream;
		
		// Saves the user locally and as the current user before the world map is updated.
		GameStats.SaveUserLocally(_userInfos.userId,_userInfos.userName,  _userInfos.avatarId,  _userInfos.money);
		StaticGameVar.SetCurrentUserInfo(_userInfos);
		var worldMapSelectors = FindObjectsOfType<WorldMapSelector>();
		
		for (int i = 0; i < worldMapSelectors.Length; i++) 
		{
			string worldUniqueID = worldMapSelectors[i].GetWorldInfo().uniqueID;
			// A world the user created is marked created even if it is also in the solved list.
			// Solved needs the id in the solved list and absent from the created stream.
			if(_levelsSolved.Contains(worldUniqueID) && !_levelsCreatedInfoStream.Contains(worldUniqueID))
			{
				worldMapSelectors[i].SetState(WorldMapSelector.SelectorStates.solved);
			}else if(_levelsCreatedInfoStream.Contains(worldUniqueID))
			{
				worldMapSelectors[i].SetState(WorldMapSelector.SelectorStates.created);
			}else
			{
				worldMapSelectors[i].SetState(WorldMapSelector.SelectorStates.unsolved);
			}
		}
		
	}
	
	void OnGUI()
	{
		
		GUI.skin = skin;
		// Font size follows screen height, so a height of 1080 gives 54.
		GUI.skin.textField.fontSize = Screen.height/20;
	
		// Only the states that show a form draw fields; during the verification overlay the code
		// field is drawn on top of it.
		if(subTabState == SubTabStates.showLogin)
		{
			DoLoginTextField();
		} 
		else if(subTabState == SubTabStates.showCreateProfile)
		{
			DoCreateTextField();
		}
		else if(subTabState == SubTabStates.createInputVerification)
		{
			DoVerificationCode();
		}
		
		
	}
	
	void DoLoginTextField()
	{
		// Screen.height/14 divides integers before the float conversion, so 1080 gives 77 and a
		// width of 616. At that height x starts about 284 pixels left of the screen centre.
		float height = Screen.height/14;
		float width = height*8;
		
		float y = Screen.height/1.87f;
		float x = Screen.width/2-(Screen.height/3.8f);
		username = GUI.TextField(new Rect (x,y,width,height),username);
		
		y = Screen.height/1.52f;
		pw = GUI.TextField(new Rect (x,y,width,height),pw);
	}
	
	void DoCreateTextField()
	{
		float height = Screen.height/14;
		float width = height*8;
		// Four fields are stacked at fractions of the screen height; at 1080 they sit near y 480,
		// 584, 687 and 791.
		float y = Screen.height/2.25f;
		float x = Screen.width/2-(Screen.height/2.7f);
		
		createUsername = GUI.TextField(new Rect (x,y,width,height),createUsername);
		
		y = Screen.height/1.85f;
		createPw01 = GUI.TextField(new Rect (x,y,width,height),createPw01);
		
		y = Screen.height/1.572f;
		createPw02 = GUI.TextField(new Rect (x,y,width,height),createPw02);
		
		y = Screen.height/1.366f;
		createMail = GUI.TextField(new Rect (x,y,width,height),createMail);
		
		
	}
	
	void DoVerificationCode()
	{
		float height = Screen.height/14;
		float width = height*8;
		
		// Same position as the login name field.
		float y = Screen.height/1.87f;
		float x = Screen.width/2-(Screen.height/3.8f);
		createVerificationCode = GUI.TextField(new Rect (x,y,width,height),createVerificationCode);
	}
	

	
	void ActivateButtonLayer(tk2dUIItem[] _buttonLayer,bool _input){
		foreach (var button in _buttonLayer) {
			// Each item needs a Collider; turning the colliders off is how a whole layer is made
			// to ignore presses here.
			button.GetComponent<Collider>().enabled = _input;
		}
	}
	

	public 	GUISkin skin;
	
	
	bool VerifyEmailAddress(string address)
	{
		string[] addressParts = address.Split("@"[0]);
		
		if (addressParts.Length == 2)
		{
			string[] domainParts = addressParts[1].Split("."[0]);
			if (domainParts.Length >= 2)
			{
				if(domainParts[(domainParts.Length -1)].Length == 0)
				{
					return false;
				}
				else 
				{
					return true;
				}
			} 
			else 
			{
				return false;
			}
		}  else 
		{
			return false;
		}
	}
	
	
	string usernameID(string _input)
	{
		// Converts the int from StaticGameVar.StableId to its decimal string, the form used as
		// player id in the server calls.
		int id = StaticGameVar.StableId(_input);
		return id.ToString();
	}
}
