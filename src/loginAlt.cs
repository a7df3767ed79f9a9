/*
 * Runs the login scene: it connects a SmartFox client, chooses between a login with stored
 * credentials, a brand-new account and a login through the account held by KongManager or
 * SollenexWebApiBehavior, then unpacks the server's login reply into static game state and loads
 * the next scene. Start registers the SmartFox listeners and connects; the connection event
 * reaches IsConnected, which calls BeginLogin when LocalSettings.autoLogin is set. BeginLogin
 * either sends StandardLogin at once or sets tryKongLogin, which Update turns into StartKongLogin,
 * a web validation and possibly a link request, ending in LoginKong or StandardLogin. Every path
 * sends a SmartFox LoginRequest, answered by OnLogin or OnLoginError. The PlayerData keys userID,
 * userPass and KongLinked carry credentials between runs and between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using JsonFx.Json;
using taldavio.Local;

public class loginAlt : MonoBehaviour
{
	/// <summary>
	/// Client obtained from sfsManager in Start; every listener and login request in this class
	/// goes through it.
	/// </summary>
	private SmartFox smartfox;
	/// <summary>
	/// Sent as the "v" value in every login payload built here.
	/// </summary>
	private string clientVersion = "0.000001u";
	/// <summary>
	/// Zone name passed to each LoginRequest.
	/// </summary>
	private string zoneName = "Lionheart";
	public SFSManager sfsManager;
	/// <summary>
	/// Password of the pending login. StandardLogin and createNewLHUser set it, and OnLogin saves
	/// it to PlayerData when the reply shows a new account, so it must still hold the sent password
	/// when that reply arrives.
	/// </summary>
	private string inPass;
	private string inName;
	/// <summary>
	/// Set from the serverData object of the login reply in OnLogin.
	/// </summary>
	ISFSObject serverData;
	public SpriteText txtWarn;
	public LoadScreenPicker loadImgPick;
	
	public GameObject retySect;
	
	public GameObject buttKongLoginWarn;
	public GameObject buttKongLogStandard ;
	
	/// <summary>
	/// Latches on the first OnLoginError so the retry section and failure scene are triggered only
	/// once.
	/// </summary>
	public bool stopScene = false;
	


	/// <summary>
	/// One-shot guard so that Update starts StartKongLogin at most once per scene load.
	/// </summary>
	private bool kongLogged;
	/// <summary>
	/// Set by BeginLogin when a stored user also has a nonzero KongManager ID; Update waits for it
	/// before starting the account-service login.
	/// </summary>
	private bool tryKongLogin;

	public GameObject kongSection;
	/// <summary>
	/// KongManager ID seen at login time; Update reloads the scene when the logged-in ID later
	/// differs from a nonzero value held here.
	/// </summary>
	private long currentKongID = 0;
	/// <summary>
	/// Accumulates Time.deltaTime in Update once a nonzero userID is stored.
	/// </summary>
	private float timePassed =0;

	/// <summary>
	/// Holds the raw text of the last link response, which OnLogin error handling shows in the tip
	/// text.
	/// </summary>
	public string TESTERROR = string.Empty;


	/// <summary>
	/// On the two phone quality settings this moves kongSection 450 units along y and scales it to
	/// 65 percent. It then broadcasts UpdateCamera to this object and its children, and
	/// DontRequireReceiver keeps the broadcast from failing when no child handles it.
	/// </summary>
	public void AlignGUI(){
		
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			kongSection.transform.Translate(0,450,0);
			kongSection.transform.localScale = new Vector3(0.65f, 0.65f,1f);
		}
		this.BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
	}
	

	/// <summary>
	/// Runs before Start, so the keyboard setting is in place before any login UI appears.
	/// </summary>
	void Awake () {
		D.LogError("ANDROID KEYBOARD TEST: setting hideInput: true");
		iPhoneKeyboard.hideInput= true;
	}
	
	/// <summary>
	/// Maps a state string to a login choice window: "loginChoice" opens mode 1,
	/// "loginChoice_EmptyKong" opens mode 2 and "noKong option" opens mode 3.
	/// </summary>
	void SetKongState(string s){
		
		// Both buttons are hidden on every call, so any other string, such as "none" from Start,
		// only hides them and opens no window.
		buttKongLoginWarn.SetActive(false);
		buttKongLogStandard.SetActive(false);
		
		if (s=="loginChoice")
		{
			OpenLoginChoiceWindow(1);
		}else
		if (s=="noKong option")
		{
			OpenLoginChoiceWindow(3);
		}else
		if (s=="loginChoice_EmptyKong")
		{
			OpenLoginChoiceWindow(2);
		}		
	}
	
	void OpenLoginChoiceWindow(int mode){
		// The window is found by object name, so only one can exist at a time; a call while it is
		// open does nothing, and the new mode is dropped.
		GameObject c = GameObject.Find("logchoicemenu");
		if (c!=null) return;
		
		// The prefab is loaded from Resources, placed at the UICamera position, offset 40 units
		// along z, and named logchoicemenu so that the guard above and Update can find it.
		var newHolder = Instantiate(Resources.Load("menu/LoginChoiceMenu")) as GameObject;
		newHolder.transform.position = GameObject.Find("UICamera").transform.position;
		newHolder.transform.Translate( new Vector3(0,0,40) );
		newHolder.name = "logchoicemenu";
		
		LoginChoiceMenu m = newHolder.GetComponentInChildren<LoginChoiceMenu>();
		// Hands the window this component and the requested mode.
		m.Setup(this, mode);
	}
	

	
	// Use this for initialization
	void Start () {
		// DungeonInfo and UserPrefKeys are prepared before any network work; OnLogin later writes
		// into both.
		DungeonInfo.Init();
		UserPrefKeys.Setup();
		AlignGUI();
		
		statHold.startTime = System.DateTime.Now;
		
		smartfox = sfsManager.getSmartfox();
		
		// The connection listener is only added when a connection still has to be made; a client
		// that is already connected goes straight to IsConnected at the end of Start.
		if (!smartfox.IsConnected)
		{
			smartfox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		}		
		
		loadImgPick.SetTipText("Login Connecting..");

		// A first run defaults music to on (1); an existing value is left alone.
		if (!PlayerData.HasKey("musicOn"))
		{
			PlayerData.SetInt("musicOn", 1);
		}
		if(retySect != null)
		{
			retySect.SetActive(false);
		}

		SetKongState("none");
		
		// The login and connection-loss listeners are added before Connect is called, so they are
		// in place before IsConnected can send any login request.
		smartfox.AddEventListener(SFSEvent.LOGIN, OnLogin);
		smartfox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);	
		smartfox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		
		// Host and port for the connection come from HostInfo.
		HostData h = HostInfo.getHostData();
		if (h == null)
        {
             D.LogError("getHostData returned null");
        }
		string host=h.host;
		int port=h.port;
		if (!smartfox.IsConnected)
		{
			smartfox.Connect(host, port);
		} else {
			IsConnected();
		}
	}
	
	/// <summary>
	/// Common follow-up to a connection, reached either from the CONNECTION event or from Start
	/// when the client is already connected.
	/// </summary>
	private void IsConnected() {
		loadImgPick.SetTipText("Connected!");
		
		// A session that logged in once before but has no connection now goes to the failure scene
		// through ConnError.
		if (statHold.HasLoggedIn && !smartfox.IsConnected)
		{
			ConnError();
		}
		
		try
		{
			if (KongManager.Instance==null) {
				bool kongLoggedin = KongManager.Instance.isLoggedIn();
			}
		}
		catch (System.Exception e)
		{
			D.Log("exception " + e);
		}

		//activate GPG plugin
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		//sign in user
		Social.localUser.Authenticate((bool success)=>{

			D.Log("SIGN IN SUCCESS:: "+success);
			A.addCommonData("googleplay_ID", Social.localUser.id);

		});

		// Without autoLogin this method sends no login request.
		if (LocalSettings.autoLogin) {
			BeginLogin();
		}
	}
	
	void OnConnection(BaseEvent e) {
		IsConnected();
	}
	
	public void ConnError(){
		// Loads the failure scene with code 807.
		DisconnectManager.loadFailConnectSceneWithCode("Log-in Error (#807)", 807);
	}

	/// <summary>
	/// Clears the shader cache and loads the loginScreenTest scene.
	/// </summary>
	public void ClearData() {
		Handheld.ClearShaderCache();
		Application.LoadLevel("loginScreenTest");
	}

	/// <summary>
	/// Records the current KongManager ID when that session is active, then requires a nonzero
	/// kongUID from SollenexWebApiBehavior. With 0 it shows choice window mode 4 and stops;
	/// otherwise it sets KongLogChecker.KongIsOn and starts the web validation, whose reply goes to
	/// KongWPValidated.
	/// </summary>
	private void KongWebLogin() {
		if (KongManager.Instance.isLoggedIn()) {
			currentKongID = KongManager.Instance.getKongID();
		}

		if (SollenexWebApiBehavior.Instance.kongUID == 0) {
			loadImgPick.SetTipText("Please log in your Sollenex account to play this game!");
			OpenLoginChoiceWindow(4);
			return;
		}

		KongLogChecker.KongIsOn = true;
		StartCoroutine(sendWWWKongWPValidate());
	}
	
	private void BeginLogin(){
		loadImgPick.SetTipText("Logging in..");
		// Cleared so that Update starts no account-service login unless the checks below set the
		// flag again.
		tryKongLogin = false;
		
		// With the panel enabled, the starting KongManager ID is recorded and KongIsOn is set
		// before either login path is chosen.
		if (statHold.SollenexPanelEnabled)
		{
			if (KongManager.Instance.isLoggedIn())
			{
				currentKongID = KongManager.Instance.getKongID();
			}
			KongLogChecker.KongIsOn = true;
		}
		
		// Only a stored nonzero userID can take the account-service path; a fresh install always
		// reaches StandardLogin. For example, userID 1234 with KongManager ID 55 sets tryKongLogin
		// and leaves the login to Update. userID 1234 with ID 0 and KongLinked 1 logs in right
		// away with the stored credentials. userID 1234 with ID 0 and KongLinked 0 falls through
		// to StandardLogin.
		if (PlayerData.HasKey("userID") && PlayerData.GetInt("userID",0) != 0){
			
			try{
				if (KongManager.Instance != null)
				{
					if (KongManager.Instance.getKongID() != 0) {
						loadImgPick.SetTipText("trying to login with Sollenex account ");
						tryKongLogin = true;
					} else if (KongManager.Instance.getKongID() == 0 && PlayerData.GetInt ("KongLinked", 0) == 1) {
						tryKongLogin = true;
						loadImgPick.SetTipText("Logging in... ");
						StandardLogin();
						return;
					}
				}
			}catch(Exception ex){
				D.Log("log exception 1" + ex.ToString());
			}
		} 
		
		if (!tryKongLogin) {
			StandardLogin ();
		}
	}

	/// <summary>
	/// Overwrites the stored credentials with those that KongLogChecker received in the last
	/// validation, then logs in with them. It needs both a userID key and a nonempty
	/// lh_normal_password and otherwise does nothing. kongLHUser is parsed with TryParse,
	/// lh_normal_password is stored as userPass, and LoginKong gets kongLHPass.
	/// </summary>
	public void LoginKongAndOvewrite() {
		if (PlayerData.HasKey ("userID") && !string.IsNullOrEmpty(KongLogChecker.lh_normal_password)) {
			int newUserID = 0;
			int.TryParse(KongLogChecker.kongLHUser, out newUserID);
			PlayerData.SetInt ("userID", newUserID);
			PlayerData.SetString ("userPass", KongLogChecker.lh_normal_password);
			
			// An active KongManager session uses LoginKong; otherwise StandardLogin reads back the
			// userID and userPass just written.
			if (KongManager.Instance.isLoggedIn ()) {
				LoginKong (newUserID, KongLogChecker.kongLHPass, KongLogChecker.kongLHUserName);
			} else {
				StandardLogin ();
			}
		}
	}

	/// <summary>
	/// Starts validation of the KongManager session. The coroutine is started by its name string,
	/// so renaming sendWWWKongValidate breaks this call without a compile error. Exceptions from
	/// KongManager are caught and shown as a login error.
	/// </summary>
	public void StartKongLogin() {
		try {
			if (KongManager.Instance.isLoggedIn())
			{
				loadImgPick.SetTipText("Sollenex validating..");
				StartCoroutine("sendWWWKongValidate");
			} else {
				loadImgPick.SetTipText("You need to log in your Sollenex account to play this game!");
				
				D.Log("You need to log in your Sollenex account to play this game!");
			}
		}
		catch (Exception) {
			D.Log ("kong login EXCEPTION");
			txtWarn.Text = "Sollenex login error.";
			loadImgPick.SetTipText("kong login error.");
		}
	}

	/// <summary>
	/// Filled from a link reply in KongLinkResponse and KongWPLinkResponse; the defaults stay when
	/// a key is missing.
	/// </summary>
	private class KongLinkResponseObj
	{
		public bool success = false;
		public int user_id;
		public string newpass = string.Empty;
		public string username = string.Empty;
	}

	/// <summary>
	/// Holder for validation replies; KongValidated and KongWPValidated fill only lh_userid and
	/// lh_password from the response.
	/// </summary>
	private class KongResponseObj{
		public bool success = false;
		public int user_id;
		public string username = string.Empty;
		public string lh_userid = string.Empty;
		public string lh_password = string.Empty;
	}
	
	/// <summary>
	/// Posts the KongManager auth token, the ID cast to int and the dev flag, waits for the reply
	/// and passes the body to KongValidated. A transport error falls back to StandardLogin with
	/// whatever credentials PlayerData holds.
	/// </summary>
	private IEnumerator sendWWWKongValidate() {
		WWWForm post = new WWWForm();
		post.AddField("game_auth_token", KongManager.Instance.getGameAuthToken());
		post.AddField("user_id", (int)KongManager.Instance.getKongID());
		post.AddField("dev", LocalSettings.devSettings.ToString());
		WWW wSend = new WWW("https://login.game.example/verifySollenex.php",post);

		// Yielding the WWW suspends the coroutine until the request completes.
		yield return wSend;
		if (!string.IsNullOrEmpty(wSend.error)) {
			D.LogWarning("!!!!!!!!!! VALIDATE ERROR !!!!!!!!!! ");
			StandardLogin();
		} else {
			KongValidated(wSend.text);
		}
	}

	/// <summary>
	/// Same request as sendWWWKongValidate, but with the SollenexWebApiBehavior token and kongUID
	/// and another endpoint. On a transport error it only logs, so no login request follows.
	/// </summary>
	private IEnumerator sendWWWKongWPValidate() {
		WWWForm post = new WWWForm();
		post.AddField ("game_auth_token", SollenexWebApiBehavior.Instance.gameAuthToken);
		post.AddField ("user_id", string.Empty + SollenexWebApiBehavior.Instance.kongUID);
		post.AddField ("dev", LocalSettings.devSettings.ToString ());
		WWW wSend = new WWW("https://login.game.example/verifySollenex_Web.php",post);
		
		yield return wSend;
		if (!string.IsNullOrEmpty(wSend.error)) {
			D.LogWarning("!!!!!!!!!! VALIDATE ERROR !!!!!!!!!! ");
		} else {
			KongWPValidated(wSend.text);
		}
	}

	/// <summary>
	/// Handles the web validation reply. A false success flag stops with a warning. With both
	/// lh_userid and lh_password, those credentials replace the stored ones and StandardLogin logs
	/// in with them. lh_userid without lh_password only shows an error. No lh_userid clears
	/// KongLinked, and createNewLHUser registers a new account.
	/// </summary>
	private void KongWPValidated(string s){
		
		loadImgPick.SetTipText("validated ");
		
		Dictionary<string,object> responseData = JsonReader.Deserialize<Dictionary<string,object>>(s);
		
		KongResponseObj newKongValidateObj = new KongResponseObj();
		// A missing success key counts as success; a present value must be a bool, or the cast
		// throws.
		if (responseData.ContainsKey("success"))
		{
			if (!(bool)responseData["success"]) {
				D.Log("KWP VALIDATE ERROR:" + s);
				txtWarn.Text = "Invalid kong info";
				return;
			}
		}
		
		
		if (responseData.ContainsKey("lh_userid"))
		{
			newKongValidateObj.lh_userid = (string)responseData["lh_userid"];	
			KongLogChecker.kongLHUser = newKongValidateObj.lh_userid;
			if (responseData.ContainsKey("lh_normal_password"))
			{
				KongLogChecker.lh_normal_password = (string)responseData["lh_normal_password"];	
			}
			
			if (responseData.ContainsKey("lh_password"))
			{
				newKongValidateObj.lh_password = (string)responseData["lh_password"];	
				KongLogChecker.kongLHPass = newKongValidateObj.lh_password;
				
				int tempUserID ;
				string newLhUserID = (responseData["lh_userid"]) as string;
				int.TryParse(newLhUserID, out tempUserID);
				
				// Written before StandardLogin, which reads userID and userPass back from
				// PlayerData.
				PlayerData.SetInt("userID",tempUserID);
				PlayerData.SetString("userPass", newKongValidateObj.lh_password);
				
				StandardLogin();
			}else {
				loadImgPick.SetText("kong login error with user: " + PlayerData.GetInt("userID",0));
			}
		} else {
			// newKongValidateObj still holds its defaults here, so these lines set the
			// KongLogChecker values to empty strings and 0.
			PlayerData.SetInt("KongLinked", 0);
			KongLogChecker.kongLHUser = newKongValidateObj.lh_userid;	
			KongLogChecker.kongLHPass = newKongValidateObj.lh_password;	
			KongLogChecker.kongID = newKongValidateObj.user_id;
			KongLogChecker.kongLHUserName = newKongValidateObj.username;
			
			createNewLHUser();
		}
	}

	/// <summary>
	/// Handles the KongManager validation reply. A false success flag opens choice mode 3. With a
	/// game account and password, a match against the stored userID logs in through LoginKong, and
	/// a mismatch offers the login choice. Without a game account, a device that linked before gets
	/// mode 2, and otherwise the stored account is linked.
	/// </summary>
	private void KongValidated(string s) {
		loadImgPick.SetTipText("validated ");
		Dictionary<string,object> responseData = JsonReader.Deserialize<Dictionary<string,object>>(s);

		KongResponseObj newKongValidateObj = new KongResponseObj();
		if (responseData.ContainsKey("success"))
		{
			if (!(bool)responseData["success"]) {
				D.Log("VALIDATE ERROR");
				txtWarn.Text = "Invalid kong info";

				SetKongState("noKong option");
				return;
			}
		}


		bool lhUserReturned = false;
		bool lhPassReturned = false;



		if (responseData.ContainsKey("lh_userid"))
		{
			lhUserReturned = true;
			newKongValidateObj.lh_userid = (string)responseData["lh_userid"];	
			KongLogChecker.kongLHUser = newKongValidateObj.lh_userid;

			if (responseData.ContainsKey("lh_normal_password"))
			{
				KongLogChecker.lh_normal_password = (string)responseData["lh_normal_password"];	
			}


			if (responseData.ContainsKey("lh_password"))
			{
				newKongValidateObj.lh_password = (string)responseData["lh_password"];	
				KongLogChecker.kongLHPass = newKongValidateObj.lh_password;
			}else
			{
				// lhPassReturned becomes true only when lh_userid arrives without lh_password;
				// that case ends in the error branch just below.
				lhPassReturned = true;
			}
		}

		if (lhPassReturned == true)
		{
			loadImgPick.SetText("kong login error with user: " + PlayerData.GetInt("userID",0));
			SetKongState("noKong option");
			return;
		}

		if (lhUserReturned == true) {
			
			KongLogChecker.kongLHUser = newKongValidateObj.lh_userid;
			KongLogChecker.kongLHPass = newKongValidateObj.lh_password;
			KongLogChecker.kongID = newKongValidateObj.user_id;
			KongLogChecker.kongLHUserName = newKongValidateObj.username;
			
			//check if previous userID has been sent
			int userIDFromServ = int.Parse (newKongValidateObj.lh_userid);
			string lhPass = newKongValidateObj.lh_password;
			
			// The stored userID is compared as text with lh_userid. Stored 1234 against "1234"
			// logs in straight away with LoginKong. Any other value, including the 0 of a fresh
			// install, opens choice mode 1. lh_userid must also parse as an int for the int.Parse
			// above, which throws otherwise.
			if (PlayerData.GetInt ("userID", 0).ToString() == newKongValidateObj.lh_userid) {
				LoginKong (userIDFromServ, lhPass, newKongValidateObj.username);
			} else {
				loadImgPick.SetTipText("giving login choice");
				SetKongState("loginChoice");
			}					
		} else {
			//send link to kong
			loadImgPick.SetTipText("waiting.. ");
			
			// No game account is tied to the KongManager ID. If this device linked before
			// (KongLinked 1), mode 2 opens; otherwise LinkToSollenex links the stored account.
			if(PlayerData.GetInt ("KongLinked", 0) == 1)
			{
				SetKongState("loginChoice_EmptyKong");
			}
			else
			{
				LinkToSollenex();
			}
		
		}

	}

	public void KongButtPressed()
	{
		// Opens the KongManager window.
		KongManager.Instance.openWindow();
	}

	/// <summary>
	/// Runs sendWWWKongLinkWP, started by name, and finishes when that coroutine does.
	/// </summary>
	private IEnumerator LinkToSollenexWP() {
		txtWarn.Text = "Linking webplayer account... ";
		yield return StartCoroutine("sendWWWKongLinkWP");
	}

	/// <summary>
	/// Posts the web token and kongUID together with the stored userID and userPass; the reply goes
	/// to KongWPLinkResponse.
	/// </summary>
	private IEnumerator sendWWWKongLinkWP() {
		WWWForm lPost = new WWWForm();
		lPost.AddField("game_auth_token", SollenexWebApiBehavior.Instance.gameAuthToken);
		lPost.AddField("user_id", (int)SollenexWebApiBehavior.Instance.kongUID);
		lPost.AddField("dev", LocalSettings.devSettings.ToString());
		lPost.AddField("lh_userID", PlayerData.GetInt("userID",0));
		lPost.AddField("lh_password", PlayerData.GetString("userPass",null));
		WWW lSend = new WWW("https://login.game.example/linkKong_Web.php",lPost);
		yield return lSend;
		if (!string.IsNullOrEmpty(lSend.error)) {
			D.LogWarning("!!!!!!!!!! LINK ERROR !!!!!!!!!! ");
			txtWarn.Text = "Kong Link Error.";
			SetKongState("noKong option");
		}
		KongWPLinkResponse(lSend.text);
	}

	/// <summary>
	/// Parses a web link reply. On success it records the returned user_id and newpass in
	/// KongLogChecker and sets KongLinked to 1, but unlike KongLinkResponse it sends no login.
	/// user_id must arrive as an int and success as a bool, or the casts throw.
	/// </summary>
	private void KongWPLinkResponse(string s){

		D.Log("[k] konglinkresponse received");
		loadImgPick.SetTipText("link complete ");

		TESTERROR = s;
		Dictionary<string,object> responseData = JsonReader.Deserialize<Dictionary<string,object>>(s);
		KongLinkResponseObj newKongLinkObj = new KongLinkResponseObj();

		if (responseData.ContainsKey("success"))
		{
			newKongLinkObj.success = (bool)responseData["success"];	
		}

		if (responseData.ContainsKey("newpass"))
		{
			newKongLinkObj.newpass = (string)responseData["newpass"];	
		}
		

		if (responseData.ContainsKey("user_id"))
		{
			newKongLinkObj.user_id = (int)responseData["user_id"];	
		}


		// This branch runs only when the server reports success.
		if(newKongLinkObj.success)
		{
			KongLogChecker.kongLHUser = ""+newKongLinkObj.user_id;
			KongLogChecker.kongLHPass = newKongLinkObj.newpass;
			int kongLHIntVal = 0;
			int.TryParse(KongLogChecker.kongLHUser, out kongLHIntVal);
			KongLogChecker.kongLHUserName = newKongLinkObj.username;
			PlayerData.SetInt("KongLinked",1);
		}else if (responseData.ContainsKey("addErr"))
		{
			D.Log ("sollenex link error: " + responseData["addErr"]);
		}
	}

	/// <summary>
	/// Starts linking the stored game account to the KongManager ID; the name string must match
	/// sendWWWKongLink.
	/// </summary>
	public void LinkToSollenex() {
		txtWarn.Text = "Linking accounts... ";
		StartCoroutine("sendWWWKongLink");
	}


	
	/// <summary>
	/// Same request shape as sendWWWKongLinkWP, but with the KongManager token and ID and another
	/// endpoint; the reply goes to KongLinkResponse.
	/// </summary>
	private IEnumerator sendWWWKongLink() {
		WWWForm lPost = new WWWForm();
		lPost.AddField("game_auth_token", KongManager.Instance.getGameAuthToken());
		lPost.AddField("user_id", (int)KongManager.Instance.getKongID());
		lPost.AddField("dev", LocalSettings.devSettings.ToString());
		lPost.AddField("lh_userID", PlayerData.GetInt("userID",0));
		lPost.AddField("lh_password", PlayerData.GetString("userPass",null));
		WWW lSend = new WWW("https://login.game.example/linkKong.php",lPost);
		yield return lSend;
		if (!string.IsNullOrEmpty(lSend.error)) {
			D.LogWarning("!!!!!!!!!! LINK ERROR !!!!!!!!!! ");
			txtWarn.Text = "Kong Link Error.";
			SetKongState("noKong option");
		}
		KongLinkResponse(lSend.text);
	}
	
	/// <summary>
	/// On success this stores the returned credentials, sets KongLinked and logs in through
	/// LoginKong. For example, success true with user_id 1234 and newpass "abc" sets kongLHUser to
	/// "1234" and kongLHIntVal to 1234, then calls LoginKong(1234, "abc", username). A failure with
	/// addErr shows the error and offers mode 3; a failure without addErr does nothing more.
	/// </summary>
	private void KongLinkResponse(string s){


		D.Log("[k] konglinkresponse received");
		loadImgPick.SetTipText("link complete ");

		TESTERROR = s;
		Dictionary<string,object> responseData = JsonReader.Deserialize<Dictionary<string,object>>(s);
		KongLinkResponseObj newKongLinkObj = new KongLinkResponseObj();
		if (responseData.ContainsKey("success"))
		{
			newKongLinkObj.success = (bool)responseData["success"];	
		}
		
		
		if (responseData.ContainsKey("newpass"))
		{
			newKongLinkObj.newpass = (string)responseData["newpass"];	
		}
		
		
		if (responseData.ContainsKey("user_id"))
		{
			newKongLinkObj.user_id = (int)responseData["user_id"];	
		}
	
		if(newKongLinkObj.success)
		{
			KongLogChecker.kongLHUser = ""+newKongLinkObj.user_id;
			KongLogChecker.kongLHPass = newKongLinkObj.newpass;
			int kongLHIntVal = 0;
			int.TryParse(KongLogChecker.kongLHUser, out kongLHIntVal);
			KongLogChecker.kongLHUserName = newKongLinkObj.username;
			PlayerData.SetInt("KongLinked",1);
			
			loadImgPick.SetTipText("logging in with... ");
			
			LoginKong(kongLHIntVal, newKongLinkObj.newpass, newKongLinkObj.username);
		
		}else if (responseData.ContainsKey("addErr"))
		{
			loadImgPick.SetText("sollenex link error: " + responseData["addErr"]);
			SetKongState("noKong option");
		}
	}
	
	// Sollenex only
	public void LoginKong(int inID, string inPass, string uname) {
		
		// Records the KongManager ID this session started with, then sends a login with lt 5 for
		// the given game userID and password. The inPass parameter hides the field of the same
		// name, so the field keeps its earlier value.
		KongLogChecker.kongAccountUsedAtStart = KongManager.Instance.getKongID();
		loadImgPick.SetTipText("Logging in.. ");
		ISFSObject outData = new SFSObject();
		outData.PutInt("lt", 5);
		outData.PutInt("userID", inID);
		outData.PutUtfString("p", inPass);
		outData.PutUtfString("v", clientVersion);
		outData.PutSFSObject("d", UserData.getSFSObject());

        // statHold is filled before the request goes out, so OnLogin and later scenes see these
        // credentials.
        statHold.userInfo.displayName = uname;
		statHold.userID = inID;
		statHold.userP = inPass;

		
		KongLogChecker.kongLoggedIn = true;
		// The SmartFox user name is PlayerData userName, or null when none is stored.
		smartfox.Send(new LoginRequest(PlayerData.GetString("userName",null)
										, inPass
										, zoneName
										, outData));	
		
	}

	
	public void StandardLogin() {
		int userID = 0;
		
		// Set on every standard login, including the fallbacks from the account-service flow.
		KongLogChecker.ignoreSpecial = true;
		
		// The starting KongManager ID is recorded only when the panel is enabled, a stored nonzero
		// user exists and the KongManager session is active.
		if (statHold.SollenexPanelEnabled && KongManager.Instance != null && PlayerData.HasKey("userID") && PlayerData.GetInt("userID",0) != 0 && KongManager.Instance.isLoggedIn()) {
			
			KongLogChecker.kongAccountUsedAtStart = KongManager.Instance.getKongID();
		}
		
		// Existing install: the credentials come from PlayerData and are copied into statHold.
		if (PlayerData.HasKey("userID") && PlayerData.GetInt("userID",0) != 0) {
				userID = PlayerData.GetInt("userID",0);
				inPass = PlayerData.GetString("userPass",null);
				inName = PlayerData.GetString("userName", null);
				statHold.userP = inPass;
				statHold.userID = userID;
				statHold.userInfo.displayName = inName;
		} else {
			// New install: userID 0 with a fresh random password. The server's reply carries the
			// real ID, which OnLogin stores together with inPass.
			D.Log("new user setup");
			
			inName = string.Empty ;
			userID = 0;
			
			inPass = GenerateRandomPassword();
			tryKongLogin = false;
		}
		
		D.Log("[k] login details:" + userID + ", " + inName);
		
		// UserData gets the same ID and password before its SFS object is attached as "d" below.
		UserData.userID = userID;
		UserData.pass = inPass;
		
		ISFSObject outData = new SFSObject();
		// lt is 4 here and in createNewLHUser, and 5 in LoginKong.
		outData.PutInt("lt", 4);
		outData.PutInt("userID", userID);
		outData.PutUtfString("p", inPass);
		outData.PutUtfString("v", clientVersion);
		outData.PutSFSObject("d", UserData.getSFSObject());
		
		statHold.userInfo.displayName = inName;
		// An empty string is sent as the user name when none is stored.
		smartfox.Send(new LoginRequest(PlayerData.GetString("userName",string.Empty), inPass, zoneName, outData));	
	}
	
	/// <summary>
	/// Forces a new-account login. userID 0 and a fresh password are written to PlayerData before
	/// sending, so the new-user branch of OnLogin stores the returned ID next to this password.
	/// displayName stays empty until OnLogin assigns User_&lt;dbid&gt;.
	/// </summary>
	private void createNewLHUser() {
		
		inPass = GenerateRandomPassword();
		
		PlayerData.SetInt("userID", 0);
		PlayerData.SetString("userPass", inPass);
		
		tryKongLogin = false;
		
		UserData.userID = 0;
		UserData.pass = inPass;
		
		ISFSObject outData = new SFSObject();
		outData.PutInt("lt", 4);
		outData.PutInt("userID", 0);
		outData.PutUtfString("p", inPass);
		outData.PutUtfString("v", clientVersion);
		outData.PutSFSObject("d", UserData.getSFSObject());
		
		statHold.userInfo.displayName = string.Empty;
		smartfox.Send(new LoginRequest(PlayerData.GetString("userName",string.Empty), inPass, zoneName, outData));
	}
	
	/// <summary>
	/// Handles a successful login reply. It resets statHold, stores new-account credentials, loads
	/// every part of initData into static holders and databases, syncs local tutorial flags with
	/// server keys, and loads one of three scenes. Order matters: items are resolved through itemDB
	/// after the Database calls, and the key checks read the keys added just before them.
	/// </summary>
	public void OnLogin(BaseEvent e) {
		
		//stop auto screen dimming
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
		
		loadImgPick.SetTipText("Entering The War.");
		bool hasTut = false;
		// The tutorial flag is read before statHold.Reset; a value of 1 or more counts as
		// complete.
		if (UserPrefKeys.GetInt ("tutorial_batt_003", 0) >= 1) {
			hasTut = true;
		}
		A.addCommonData ("tutorial_completed", hasTut);
		
		// Clears earlier session state before the reply is unpacked.
		statHold.Reset();
		var initData = (ISFSObject)e.Params["data"];
		serverData = initData.GetSFSObject("serverData");		
		
		// A stored userID of 0 means this login created the account. The server's dbid becomes the
		// stored ID, the password sent in inPass is saved, and the name is built from the ID: dbid
		// 4521 gives User_4521. first_play_time is UTC in yyyy-MM-dd HH:mm:ss form.
		if (PlayerData.GetInt("userID",0) == 0) {

			PlayerData.SetString("first_play_time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));

			PlayerData.SetInt("userID", initData.GetSFSObject("initData").GetInt("dbid"));
			statHold.userID = initData.GetSFSObject("initData").GetInt("dbid");
			PlayerData.SetString("userPass", inPass);
			
			string tName = "User_" + initData.GetSFSObject("initData").GetInt("dbid");
			PlayerData.SetString("userName",tName);
			statHold.userInfo.displayName = tName;
		}
		
		if (initData.GetSFSObject("initData") != null) {
			if (LocalSettings.menuLogging) {
				D.Log(">>>>>>> LOGIN DATA PACK >>>>>>>>>>>>: " + initData.GetDump());
			}
			
			statHold.initData = initData.GetSFSObject("initData");
			
			var cur = initData.GetSFSObject("initData").GetSFSObject("cur");
			statHold.initialPlayerCurrency =
				new CurrencyStruct(cur.GetInt("silver"), cur.GetInt("gold"));
			
			
			// goldCollectTime is truncated to int. With 0, the last collect is set to the current
			// timestamp; otherwise it is subtracted, so 300 makes LastCollect 300 less than now.
			int cTime = (int)initData.GetSFSObject("initData").GetLong("goldCollectTime");
			
			if (cTime == 0)
			{
				CastleCollect.LastCollect = DateTime.Now.ToTimeStamp();
			}else
			{
				CastleCollect.LastCollect = DateTime.Now.ToTimeStamp() - cTime;
			}
			
			PlayerData.SetInt("num_pve_won", initData.GetSFSObject("initData").GetInt("completedQuests"));
			
			// At most one warning is logged: the gem check only runs when coins are not negative.
			if(statHold.initialPlayerCurrency.coin < 0){
				D.LogWarning( "Coins below 0!" );
			}
			else if(statHold.initialPlayerCurrency.gem < 0){
				D.LogWarning( "Gems below 0!" );
			}
			
			
			// The dictionary is replaced on each login; Add throws if an eventID repeats.
			EventManager.eventKills = new Dictionary<int, int>();
			
			SFSArray evKillChk = (SFSArray)initData.GetSFSObject("initData").GetSFSArray("eventKills");
			
			if (evKillChk != null && evKillChk.Size() > 0) {
				foreach (SFSObject eventKillData in evKillChk) {
					EventManager.eventKills.Add(eventKillData.GetInt("eventID"), eventKillData.GetInt("numKills"));
				}
			}
			// Event rewards are read from a local JSON file before HandleEventSetup gets the
			// events array. HasLoggedIn is set only when currentEvents is present.
			if (initData.GetSFSObject("initData").GetSFSObject("currentEvents") != null) {
				var evArray = (SFSArray)initData.GetSFSObject("initData").GetSFSObject("currentEvents").GetSFSArray("events");
				
				DownloadManager.loadResourceFile("jsons/eventRewards.json", "eventRewards");
				string rewardDataString = DownloadManager.getTextFromFile("eventRewards");
				
				EventManager.EventRewards = JsonReader.Deserialize<EventManager.JsonEventRewards[]>(rewardDataString);
				
				EventManager.HandleEventSetup(evArray);		
				
				statHold.HasLoggedIn = true;
			}
			D.LogWarning( "[log test] start 9" );

			Unit_ClassDB_Ownable.initData();
			
			long serverTime = initData.GetSFSObject("initData").GetLong("serverTime");
			
			// serverTime is read as Unix seconds; its UTC day of the month drives the daily PvP
			// reset below.
			DateTime UnxLastRewardDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			UnxLastRewardDate = UnxLastRewardDate.AddSeconds(serverTime);
			
			statHold.loginTime = serverTime;
			
			string uJson = statHold.initData.GetUtfString("userJSON");
			D.LogWarning("^^^^^^^^^^^^^^^^^^^^^^^ userJSON: " + uJson);
			// An empty or missing userJSON leads to Unit_ClassDB_Owned.Setup(null) in the else
			// branch.
			if (!string.IsNullOrEmpty(uJson))
			{
				statHold.userJson = JsonReader.Deserialize<initDataUserJson>(uJson);
				
				if (statHold.userJson != null)
				{
					if (statHold.userJson.borrowedUnits != null &&
						statHold.userJson.borrowedUnits.Length > 0)
					{
						for (int i = 0; i < statHold.userJson.borrowedUnits.Length; i++) {
							
							GuildStathold.AddGuildUserBorrowed(statHold.userJson.borrowedUnits[i].uID, statHold.userJson.borrowedUnits[i].aTime, true);
						}
					}
					
					List<int> aUs = new List<int>();
					
					foreach(int i in statHold.userJson.OwnedUnits){
						aUs.Add(i);
					}
					
					statHold.lastLoginTime = statHold.userJson.lastSessTime;
					
					Unit_ClassDB_Owned.Setup(aUs);
					Unit_ClassDB_Owned.DebugMaskValues();
					
					// Each counter is copied into both PlayerPrefs and PlayerData only when it is
					// positive; a zero from the server leaves the local values unchanged.
					if (statHold.userJson.pvpwon > 0)
					{
						PlayerPrefs.SetInt("num_pvp_won", statHold.userJson.pvpwon);
						PlayerData.SetInt("num_pvp_won", statHold.userJson.pvpwon);
					}
					
					if (statHold.userJson.currSbought > 0)
					{
						PlayerPrefs.SetInt("soft_currency_bought", statHold.userJson.currSbought);
						PlayerData.SetInt("soft_currency_bought", statHold.userJson.currSbought);
					}
					
					if (statHold.userJson.currSspent > 0)
					{
						PlayerPrefs.SetInt("soft_currency_spent", statHold.userJson.currSspent);
						PlayerData.SetInt("soft_currency_spent", statHold.userJson.currSspent);
					}
					
					if (statHold.userJson.currHbought > 0)
					{
						PlayerPrefs.SetInt("hard_currency_bought", statHold.userJson.currHbought);
						PlayerData.SetInt("hard_currency_bought", statHold.userJson.currHbought);
					}
					
					if (statHold.userJson.currHspent > 0)
					{
						PlayerPrefs.SetInt("hard_currency_spent", statHold.userJson.currHspent);
						PlayerData.SetInt("hard_currency_spent", statHold.userJson.currHspent);
					}
					
					if (statHold.userJson.totUSDspent > 0)
					{
						PlayerPrefs.SetInt("total_spent_in_usd", statHold.userJson.totUSDspent);
						PlayerData.SetInt("total_spent_in_usd", statHold.userJson.totUSDspent);
					}
					
					
					
					
					D.LogWarning("lll EPOCH time test: " + UnxLastRewardDate.ToLongDateString() + "," + UnxLastRewardDate.ToLongTimeString() + " day: " + UnxLastRewardDate.Day);
					
					//det the day value of this login day and server stored day
					int ssDay = UnxLastRewardDate.Day;
					
					// A pvpRDay of 0 or less just takes today's day. Otherwise a different day
					// resets pvpRef: stored day 14 and server day 15 give pvpRef 0 and pvpRDay 15.
					// Only the day of the month is compared, so the same day number in the next
					// month causes no reset.
					if (statHold.userJson.pvpRDay <= 0)
					{
						statHold.userJson.pvpRDay = ssDay;
					}else
					{
						if (ssDay != statHold.userJson.pvpRDay)
						{
							statHold.userJson.pvpRef = 0;
							statHold.userJson.pvpRDay = ssDay;
							
						}
					}
					
					
					
					//handle reset dungeons
					if (statHold.userJson.resetDungs != null)
					{
						// Reset times are rebuilt from scratch on each login. Null entries are
						// skipped, and a repeated hID makes Add throw.
						if (DungeonInfo.nextResetTimes.Count > 0)
							DungeonInfo.nextResetTimes.Clear();
						
						for (int i = 0; i < statHold.userJson.resetDungs.Length; i++ ) {
							if (statHold.userJson.resetDungs[i] != null)
								DungeonInfo.nextResetTimes.Add(statHold.userJson.resetDungs[i].hID, statHold.userJson.resetDungs[i].t);
						}
						
					}
					
					// Event dungeon blocks are rebuilt the same way, keyed by eID.
					if (statHold.userJson.eDungRests != null)
					{
						if (DungeonInfo.eventDungeonLastBlock.Count > 0)
							DungeonInfo.eventDungeonLastBlock.Clear();
						
						//transform into a dict
						for (int i = 0; i < statHold.userJson.eDungRests.Length; i++ ) {
							DungeonInfo.eventDungeonLastBlock.Add(statHold.userJson.eDungRests[i].eID, statHold.userJson.eDungRests[i].b);
						}
					}
					
					
					
					// Event values are overwritten only when the server sends a positive number.
					if (statHold.userJson.valPVP > 0)
					{
						EventManager.valentineForcePVPID = statHold.userJson.valPVP;
					}
					
					if (statHold.userJson.valTokens > 0)
					{
						EventManager.valentineTokens = statHold.userJson.valTokens;
					}
					
					if (statHold.userJson.valBlock > 0)
					{
						EventManager.valBlock = statHold.userJson.valBlock;
					}
					
					if (statHold.userJson.valVic > 0)
					{
						EventManager.valVic = statHold.userJson.valVic;
					}
					
					
					if (statHold.userJson.eastToken > 0)
					{
						EventManager.easterTokens = statHold.userJson.eastToken;
					}
					
					if (statHold.userJson.eastGToken > 0)
					{
						EventManager.easterGoldTokens = statHold.userJson.eastGToken;
					}



					
					
				}
				
				
			}else
			{
				Unit_ClassDB_Owned.Setup(null);
			}
			
			
			
			
			D.Log("[k] GatchaDB.initData");
			// The databases are initialised after userJSON and before items and units are read,
			// because GetItemInfoByID below looks items up in itemDB.
			Database.GatchaDB.initData(statHold.initData.GetSFSObject("gacha"));
			Database.fuseBonusDB.initData();
			Database.itemDB.initData();
			Database.enemyHexDB.initData();
			Database.classDB.initData();
			Database.infoPopupDB.initData();
			Database.questDB.initData();
			Database.multiplayerDB.InitData();
			Database.hexDefaultDB.initData();
			Database.hexBattleInfoDB.initData();
			Database.gemrecipeDB.initData();

			Database.passiveSkillDB.initData ();

			Database.storeDB.initData();
			
			UnitNames.Init();
			ServerManager.Instance.GetTavernUnits();
			
			
			
			// statHold.userInfo is replaced with the server's display name, its trophy count and
			// an empty guild record, which the guildInfo block below fills in. This overwrites the
			// User_<dbid> name set above.
			var uInfo = (SFSObject)initData.GetSFSObject("initData").GetSFSObject("userInfo");
			
			var userInfo = new UserInfo(uInfo.GetUtfString("displayname"),
			                            0,
			                            uInfo.GetInt("numTrophies"),
			                            0,
			                            new GuildInfoStruct(0, 0, 0, 0, 0, 0, null, true, null, 0, 0));
			statHold.userInfo = userInfo;
			
			if (initData.GetSFSObject("initData").GetSFSArray("guildInvites") != null) {
				var gInvites = (SFSArray)initData.GetSFSObject("initData").GetSFSArray("guildInvites");
				// Invites are appended to GuildStathold.pendingInvites; this method does not clear
				// that list.
				for (int i = 0; i < gInvites.Size(); i++) {
					var invObj = new GuildInfoStruct();
					invObj.name = gInvites.GetSFSObject (i).GetUtfString ("name");
					invObj.guildID = gInvites.GetSFSObject (i).GetInt ("guildID");
					invObj.iconID = gInvites.GetSFSObject (i).GetInt ("iconID");
					invObj.maxSize = gInvites.GetSFSObject (i).GetInt ("maxSize");
					invObj.minTrophies = gInvites.GetSFSObject (i).GetInt ("minTrophies");
					
					GuildStathold.pendingInvites.Add(invObj);
				}
			}
			if (initData.GetSFSObject("initData").GetSFSObject("guildInfo") != null) {
				// The guild record sits under guildInfo twice, one object nested inside the other.
				var gInfo = (SFSObject)initData.GetSFSObject("initData").GetSFSObject("guildInfo").GetSFSObject("guildInfo");
				if (gInfo != null) {
					
					var gNewInfo = new GuildInfoStruct(gInfo.GetInt("guildID"),
					                                   0,
					                                   gInfo.GetInt("icon"),
					                                   gInfo.GetInt("maxSize"),
					                                   gInfo.GetInt("minT"),
					                                   gInfo.GetInt("joinCode"),
					                                   gInfo.GetUtfString("desc"),
					                                   gInfo.GetBool("public"),
					                                   gInfo.GetUtfString("guildName"),
					                                   0,
					                                   0
					                                   );
					
					statHold.userInfo.guildInfo = gNewInfo;
					if (gInfo.GetSFSArray("members") != null) {
						var membs = (SFSArray)gInfo.GetSFSArray("members");
						for (int i = 0; i < membs.Size(); i++) {
							var newGuildMemberObj = new GuildUserStruct();
							var memberInfo = ((SFSObject)membs.GetSFSObject(i));
							newGuildMemberObj.name = memberInfo.GetUtfString("name");
							newGuildMemberObj.rank = memberInfo.GetInt("rank");
							newGuildMemberObj.userID = memberInfo.GetInt("userID");
							newGuildMemberObj.online = memberInfo.GetBool("online");
							newGuildMemberObj.shields = memberInfo.GetInt("shields");
							newGuildMemberObj.power = memberInfo.GetInt("power");
							
							//a bit of a hack for self detection.
							if (newGuildMemberObj.userID == statHold.userID) {
								newGuildMemberObj.online = true;
								statHold.userInfo.guildInfo.rank = newGuildMemberObj.rank;
							}
							
							statHold.userInfo.guildInfo.users.Add(newGuildMemberObj);
						}
					}
				}
			}
			if (initData.GetSFSObject("initData").GetSFSObject("sharedUnits") != null) {
				var sharedUnits = (SFSArray)initData.GetSFSObject("initData").GetSFSObject("sharedUnits").GetSFSArray("unitsUsed");
				if (sharedUnits != null && sharedUnits.Size() > 0) {
					for (int i = 0; i < sharedUnits.Size(); i++) {
						var unitInfo = ((SFSObject)sharedUnits.GetSFSObject(i));
						// Entries whose user ID was already shown are skipped. Each other entry
						// overwrites lastSharedUnitInfo and the stored ID, so the last one wins:
						// entries 7 and 9 with 7 stored give the info for 9 and store 9.
						if (unitInfo.GetInt("usedByUserID") == PlayerPrefs.GetInt("lastSharedUnitShown", 0)) {
							continue;
						}
							GuildStathold.lastSharedUnitInfo = new GuildStathold.SharedUnitRewardInfo(
								unitInfo.GetUtfString("name"),
								unitInfo.GetUtfString("displayName"),
								unitInfo.GetInt("silver"),
								unitInfo.GetInt("usedByUserID")
							);
							PlayerPrefs.SetInt("lastSharedUnitShown", unitInfo.GetInt("usedByUserID"));
					}
				}
			}
			if (initData.GetSFSObject("initData").ContainsKey("guildEventInfo")) {
				var serverData = (SFSArray)initData.GetSFSObject("initData").GetSFSArray("guildEventInfo");
				// pts is taken from the first object of the first inner array and truncated, so
				// 12.9 gives 12 eventPoints.
				if (serverData.Size() > 0 && serverData.GetSFSArray(0).Size() > 0) {
					double eventPoints = serverData.GetSFSArray(0).GetSFSObject(0).GetDouble("pts");
					statHold.userInfo.guildInfo.eventPoints = (int)eventPoints;
				}
			}
			
			var items = initData.GetSFSObject("initData").GetSFSArray("items");
			// items must be present, because its Count sizes the array.
			var uiItems = new InvItemStruct[items.Count];
			
			for (var i = 0; i < items.Count; i++)
			{
				var itemRaw = items.GetSFSObject(i);
				uiItems[i] = new InvItemStruct(Database.itemDB.GetItemInfoByID(itemRaw.GetInt("itemID")),
				                               itemRaw.GetInt("q"));
			}
			statHold.AddToUserInventory(uiItems);
			
			var globalMessages = initData.GetSFSObject("initData").GetSFSArray("globalMessages");
			// The notification lists are built only while Global.NotificationMessages is null, so
			// a later login in the same run keeps the earlier lists.
			if (globalMessages != null && Global.NotificationMessages == null)
			{
				Global.NotificationMessages = new List<NotificationMessage>();
				Global.NotificationMessages_perm = new List<NotificationMessage>();
				for (int i = 0; i < globalMessages.Count; i++)
				{
					var notif = (ISFSObject)globalMessages.GetElementAt(i);
					if (notif != null) {
						var newJsonNotif = JsonReader.Deserialize<NotificationMessageJson>(notif.GetUtfString("json"));
						
						if (newJsonNotif != null && newJsonNotif.qualities != null && newJsonNotif.qualities.Length > 0) {
							
							for(int k = 0; k < newJsonNotif.qualities.Length; k++)
							{
								// A message is kept at most once: the first quality entry that
								// matches statHold.RetinaQuality adds it to both lists and breaks
								// the loop. Quality strings must name a statHold.Quality member
								// exactly, because Enum.Parse throws otherwise. A nonempty
								// Button1Text on any checked entry becomes the splash message.
								if (!string.IsNullOrEmpty(newJsonNotif.qualities[k].Quality)) {
									
									if (!string.IsNullOrEmpty(newJsonNotif.Button1Text))
									{
										EventManager.splashMessage = newJsonNotif.Button1Text;
									}
									statHold.Quality qu = (statHold.Quality)Enum.Parse(typeof(statHold.Quality), newJsonNotif.qualities[k].Quality);
									if (qu == statHold.RetinaQuality)
									{
										Global.NotificationMessages.Add(
											new NotificationMessage{ID = notif.GetInt("id"), Json = newJsonNotif});
										Global.NotificationMessages_perm.Add(
											new NotificationMessage{ID = notif.GetInt("id"), Json = newJsonNotif});
										break;
									}
								}
							}
						}
					}
				}
			}
			
			var units = initData.GetSFSObject("initData").GetSFSArray("units");
			var unitStructs = new UnitStruct[units.Count];
			for (var i = 0; i < units.Count; i++)
			{
				// CurHP starts at 999999 and takes the record's hp when present.
				int CurHP = 999999;
				
				if (((ISFSObject)units.GetElementAt(i)).ContainsKey("hp")) {
					CurHP = ((ISFSObject)units.GetElementAt(i)).GetInt("hp");
				}
				int weapon = ((ISFSObject)units.GetElementAt(i)).GetInt("w");
				int armor = ((ISFSObject)units.GetElementAt(i)).GetInt("arm");
				int acc1 = ((ISFSObject)units.GetElementAt(i)).GetInt("a1");
				int acc2 = ((ISFSObject)units.GetElementAt(i)).GetInt("a2");

				bool fuselock = statHold.CheckFuseLockedUnits(((ISFSObject)units.GetElementAt(i)).GetInt("ID"));
				
				unitStructs[i] =
					new UnitStruct(((ISFSObject)units.GetElementAt(i)).GetInt("ID"),
					               ((ISFSObject)units.GetElementAt(i)).GetUtfString("name"),
					               ((ISFSObject)units.GetElementAt(i)).GetInt("classID"),
					               ((ISFSObject)units.GetElementAt(i)).GetInt("level"),
					               ((ISFSObject)units.GetElementAt(i)).GetInt("exp"),
					               weapon,armor,acc1,acc2,
					               ((ISFSObject)units.GetElementAt(i)).GetInt("alive"), 
					               fuselock
					);
					
				
				// A positive hpTime adds healing: the per-second heal from
				// formulaHold.GetHPHealPerSec times hpTime is added to CurHP.
				if (((ISFSObject)units.GetElementAt(i)).ContainsKey("hpTime"))
				{
					long passedTime = ((ISFSObject)units.GetElementAt(i)).GetLong("hpTime");
					if (passedTime > 0)
					{
						int hpPerSec = (int)(formulaHold.GetHPHealPerSec(unitStructs[i]) * (int)passedTime);
						CurHP += hpPerSec;
					}
				}
				
				string unitSkillsStrings = ((ISFSObject)units.GetElementAt(i)).GetUtfString("skills");
				if (!string.IsNullOrEmpty(unitSkillsStrings))
				{
					// skills is a comma-separated list of passive IDs; "3,7" unlocks passives 3
					// and 7.
					string[] unitPassives = unitSkillsStrings.Split(new char[]{','});
					for (int p = 0; p < unitPassives.Length; p++) {
						int tempIntpas = -1;
						int.TryParse(unitPassives[p], out tempIntpas);
						if (tempIntpas > -1)
						{
							unitStructs[i].UnlockPassive2(tempIntpas);
						}
					}
				}
				
				if (unitStructs[i].classID >= 51 && unitStructs[i].classID <= 56)
				{
					unitStructs[i].UnlockPassive2(37);
					unitStructs[i].UnlockPassive2(42);
				}
				
				// upgradeTimeLeft becomes a deadline on the realtimeSinceStartup clock. At 100
				// seconds since startup, 60 gives 161. A negative value also marks the unit as
				// promoting, with a deadline already past: -20 gives 81.
				long ugTimeLeft = ((ISFSObject)units.GetElementAt(i)).GetLong("upgradeTimeLeft");
				if (ugTimeLeft > 0)
				{
					unitStructs[i].isPromoting = true;
					unitStructs[i].timeSecLeft = (int)Time.realtimeSinceStartup + ugTimeLeft + 1;
					
				}else
					if (ugTimeLeft < 0)
				{
					//unit is waiting to be promoted;
					unitStructs[i].isPromoting = true;
					unitStructs[i].timeSecLeft = (int)Time.realtimeSinceStartup + ugTimeLeft + 1;
				}
				
				
				
				
				
				
				int att = ((ISFSObject)units.GetElementAt(i)).GetInt("att");
				int jump = ((ISFSObject)units.GetElementAt(i)).GetInt("jump");
				int skill = ((ISFSObject)units.GetElementAt(i)).GetInt("skill");
				int range = ((ISFSObject)units.GetElementAt(i)).GetInt("range");
				int def = ((ISFSObject)units.GetElementAt(i)).GetInt("def");
				int maxHP = ((ISFSObject)units.GetElementAt(i)).GetInt("maxHP");
				int move = ((ISFSObject)units.GetElementAt(i)).GetInt("movement");
				
				double whit = ((ISFSObject)units.GetElementAt(i)).GetDouble("wepHit");
				double crit = ((ISFSObject)units.GetElementAt(i)).GetDouble("crit");
				double dodge = ((ISFSObject)units.GetElementAt(i)).GetDouble("dodge");
				double magi = ((ISFSObject)units.GetElementAt(i)).GetDouble("mag");
				
				// Stat bonuses from the server are added to the unit's stats; the last argument is
				// 0.
				StatStruct extraStats = new StatStruct( maxHP,
				                                       att, def, jump,
				                                       skill, move,
				                                       range,  
				                                       (float)magi, 
				                                       (float)crit, 
				                                       (float)dodge, 
				                                       (float)whit,0);
				unitStructs[i].AddStats(extraStats);
				
				if (unitStructs[i].GetCurrHP() < unitStructs[i].GetCurrHP() + extraStats.maxHP)
				{
					unitStructs[i].SetHP(999999,0);
				}
				
				// A positive hp from the server sets HP to CurHP, including any healing added
				// above. Records without hp keep the 999999 set just before.
				if (((ISFSObject)units.GetElementAt(i)).ContainsKey("hp")) {
					
					if (((ISFSObject)units.GetElementAt(i)).GetInt("hp") > 0)
					{
						unitStructs[i].SetHP(CurHP,0);
					}
				}
			}
			statHold.AddToUserUnits(unitStructs);
			
			D.LogWarning( "[log test] start 144" );
			
			var keys = initData.GetSFSObject("initData").GetSFSArray("keys");
			var userKeys = new KeyStruct[keys.Count];
			for (var i = 0; i < keys.Count; i++)
			{
				var tempKeyData = keys.GetSFSObject(i);

				// A matching key sets newPlayPackBought. With devSettings and forcePaladinPack on,
				// every iteration clears it again, so the flag ends up false.
				if (tempKeyData.GetInt("k") == 1075) {
					statHold.newPlayPackBought = true;
				}


				if (LocalSettings.devSettings &&  LocalSettings.forcePaladinPack) {
					statHold.newPlayPackBought = false;
				}

				userKeys[i] = new KeyStruct(
					tempKeyData.GetInt("k"),
					tempKeyData.GetInt("q"));
			}
			statHold.AddToUserKeys(userKeys);


			// Runs after the keys are stored in statHold, with the same array.
			UserPrefKeys.LoginKeySync( userKeys );

			// Collects local flags to report to the server. Each block below follows one pattern.
			// When PlayerData has the flag, an entry with the key ID and the local value is built,
			// but it is only added if statHold already holds that key with a quantity above 0.
			// Separately, a local value of 1 or more is mirrored into UserPrefKeys as 1.
			SFSArray userPrefsHiddenKeys = new SFSArray();

			if (PlayerData.HasKey("tutorial_batt_001")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1045);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("tutorial_batt_001", 0));
				if (statHold.GetUserKey(1045) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1045);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("tutorial_batt_001", 0) >= 1) {
					
					UserPrefKeys.SetInt("tutorial_batt_001", 1);
				}
			}
			
			// Same pattern for tutorial_batt_002 under key 1046.
			if (PlayerData.HasKey("tutorial_batt_002")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1046);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("tutorial_batt_002", 0));
				if (statHold.GetUserKey(1046) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1046);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("tutorial_batt_002", 0) >= 1) {
					
					UserPrefKeys.SetInt("tutorial_batt_002", 1);
				}
			}
			
			if (PlayerData.HasKey("tutorial_batt_003")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1047);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("tutorial_batt_003", 0));
				if (statHold.GetUserKey(1047) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1047);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("tutorial_batt_003", 0) >= 1) {
					
					UserPrefKeys.SetInt("tutorial_batt_003", 1);
				}
			}
			
			// The map tutorial flags follow the same pattern with keys 1048 and 1049.
			if (PlayerData.HasKey("MapTut_001")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1048);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("MapTut_001", 0));
				
				if (statHold.GetUserKey(1048) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1048);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("MapTut_001", 0) >= 1) {
					
					UserPrefKeys.SetInt("MapTut_001", 1);
				}
			}
			
			if (PlayerData.HasKey("MapTut_002")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1049);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("MapTut_002", 0));
				
				if (statHold.GetUserKey(1049) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1049);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("MapTut_002", 0) >= 1) {
					
					UserPrefKeys.SetInt("MapTut_002", 1);
				}
			}
			
			// The ShopTut local flag is checked here; the quest check further down overwrites it
			// afterwards.
			if (PlayerData.HasKey("ShopTut")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1050);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("ShopTut", 0));
				
				if (statHold.GetUserKey(1050) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1050);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("ShopTut", 0) >= 1) {
					
					UserPrefKeys.SetInt("ShopTut", 1);
				}
			}
			
			if (PlayerData.HasKey("promoteTutorial")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1051);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("promoteTutorial", 0));
				
				if (statHold.GetUserKey(1051) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1051);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("promoteTutorial", 0) >= 1) {
					
					UserPrefKeys.SetInt("promoteTutorial", 1);
				}
			}
			
			if (PlayerData.HasKey("FirstUnitDeadTuT")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1052);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("FirstUnitDeadTuT", 0));
				
				if (statHold.GetUserKey(1052) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1052);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("FirstUnitDeadTuT", 0) >= 1) {
					
					UserPrefKeys.SetInt("FirstUnitDeadTuT", 1);
				}
			}
			
			// Same pattern for hasSeenIntro under key 1061; the scene choice at the end reads the
			// mirrored UserPrefKeys value.
			if (PlayerData.HasKey("hasSeenIntro")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1061);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("hasSeenIntro", 0));
				
				if (statHold.GetUserKey(1061) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1061);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("hasSeenIntro", 0) >= 1) {
					
					UserPrefKeys.SetInt("hasSeenIntro", 1);
				}
			}
			
			// The IPH_*_Opened flags use the same pattern with keys 1062 to 1066.
			if (PlayerData.HasKey("IPH_multi_Opened")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1062);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("IPH_multi_Opened", 0));
				
				if (statHold.GetUserKey(1062) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1062);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("IPH_multi_Opened", 0) >= 1) {
					
					UserPrefKeys.SetInt("IPH_multi_Opened", 1);
				}
			}
			
			if (PlayerData.HasKey("IPH_store_Opened")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1063);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("IPH_store_Opened", 0));
				
				if (statHold.GetUserKey(1063) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1063);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("IPH_store_Opened", 0) >= 1) {
					
					UserPrefKeys.SetInt("IPH_store_Opened", 1);
				}
			}
			
			if (PlayerData.HasKey("IPH_promo_Opened")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1064);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("IPH_promo_Opened", 0));
				
				if (statHold.GetUserKey(1064) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1064);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("IPH_promo_Opened", 0) >= 1) {
					
					UserPrefKeys.SetInt("IPH_promo_Opened", 1);
				}
			}
			
			if (PlayerData.HasKey("IPH_train_Opened")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1065);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("IPH_train_Opened", 0));
				
				if (statHold.GetUserKey(1065) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1065);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("IPH_train_Opened", 0) >= 1) {
					
					UserPrefKeys.SetInt("IPH_train_Opened", 1);
				}
			}
			
			
			if (PlayerData.HasKey("IPH_inv_Opened")) {
				SFSObject hiddenKeyData = new SFSObject();
				hiddenKeyData.PutInt("keyID", 1066);
				hiddenKeyData.PutInt("q", PlayerData.GetInt("IPH_inv_Opened", 0));
				
				if (statHold.GetUserKey(1066) != new KeyStruct()) {
					KeyStruct k = statHold.GetUserKey(1066);
					if (k.quantity > 0) {
						userPrefsHiddenKeys.AddSFSObject(hiddenKeyData);
					}
				}
				if (PlayerData.GetInt("IPH_inv_Opened", 0) >= 1) {
					
					UserPrefKeys.SetInt("IPH_inv_Opened", 1);
				}
			}
			
			
			// Nothing is sent when no entry qualified.
			if (userPrefsHiddenKeys.Size() > 0) {
				ServerManager.Instance.addClientKey(userPrefsHiddenKeys);
			}
		}
		
		D.LogWarning( "[log test] start 155" );
		
		// Runs outside the initData check, using the userID set earlier in this method or by a
		// login call.
		Notifications.initUA(statHold.userID);

		// Units listed under defaultUnits are marked as protectors by their user unit ID.
		var defaultHexUnits = (SFSArray)initData.GetSFSObject("initData").GetSFSArray("defaultUnits");
		if (defaultHexUnits != null && defaultHexUnits.Size() > 0) {
			foreach (SFSObject dhUnit in  defaultHexUnits) {
				statHold.SetUserUnitProtector(dhUnit.GetInt("userUnitID"), true);
			}
		}
		
		// once all the data is cached from the server: redirect to hexworld
		D.LogWarning("[ANALYTIC CHECK] userID:" + statHold.userID);

		A.addCommonData("server_player_id", statHold.userID);
		A.addCommonData("game_username", statHold.userInfo.displayName);
		// A negative leaderboard position is reported as null.
		int lRank = Database.multiplayerDB.GetLeaderPosition(statHold.userInfo.trophies, Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).ID);
		if (lRank < 0) {
			A.addCommonData ("leaderboard_ranking", null);
		} else {
			A.addCommonData ("leaderboard_ranking", lRank);
		}
		A.addCommonData("hard_currency_balance", statHold.initialPlayerCurrency.gem);
		A.addCommonData("soft_currency_balance", statHold.initialPlayerCurrency.coin);
		A.addCommonData("ab_test", null);
		A.addCommonData("total_spent_in_usd", PlayerData.GetFloat("total_spent_in_usd", 0.0f));
		A.addCommonData("internal_client_version", GameSettings.gameVersion);
		A.addCommonData("guild_id", statHold.userInfo.guildInfo.guildID);
		A.addCommonData("fb_user_id", null);
		A.addCommonData("fb_username", null);
		A.addCommonData("filter_type", null);

		statHold.UpdateActiveQuests();
		D.Log("loading hexworld");
		
		D.LogWarning("UNSETNT BATTLE DATA: " + PlayerPrefs.GetString("UnsentBattleData", string.Empty));
		// ShopTut follows whether quest ID 6 is completed, overwriting any local value in both
		// PlayerData and UserPrefKeys.
		if (statHold.GetCompletedQuestIDList().Contains(6))
		{
			PlayerData.SetInt("ShopTut", 1);
			UserPrefKeys.SetInt("ShopTut", 1);
		}
		else
		{
			PlayerData.SetInt("ShopTut",0);
			
			UserPrefKeys.SetInt("ShopTut", 0);
		}

		// Without ShopTut, newaccount_promo is set once, to 72 hours from now. The -1 default
		// means unset, so an existing deadline is kept.
		if (UserPrefKeys.GetInt("ShopTut", 0) == 0) {
			D.Log ("[k] set newaccount_promo");
			var promoObj = PlayerData.GetInt("newaccount_promo", -1);
			if (promoObj == -1) {
				PlayerData.SetInt("newaccount_promo", DateTime.Now.AddHours(72).ToTimeStamp());
			}
		} else {
			D.Log ("[k] no set newaccount_promo");
		}

		// Scene choice: an unseen intro loads storyIntro. Otherwise, unsent battle data saved for
		// this same user is restored into BattleOverData and BattleOverError loads. In every other
		// case hexWorldLoader loads. Battle data saved for a different user stays in PlayerPrefs.
		if (UserPrefKeys.GetInt("hasSeenIntro", 0) == 0)
		{
			Handheld.ClearShaderCache();
			Dictionary<string, object> testData = new Dictionary<string, object>();
			testData.Add("loginStage", "loadingGame");
			A.addEvent("loginStage", testData);
			Application.LoadLevel("storyIntro");
		}else 
			if (!string.IsNullOrEmpty (PlayerPrefs.GetString("UnsentBattleData", string.Empty)))
			{
				BattleFailDataHold x = JsonReader.Deserialize<BattleFailDataHold>(PlayerPrefs.GetString("UnsentBattleData"));
				if (x != null && statHold.userID == x.userID)
			{
					BattleOverData.completedQuestID = x.completedQuestID;
					BattleOverData.hexID = x.hexID;
					BattleOverData.mutliplayerBattleID = x.mutliplayerBattleID;
					BattleOverData.wasVictory = x.wasVictory;
					BattleOverData.numCoinsEarned = x.numCoinsEarned;
					
					List<BattleOverCharResult> holdr = new List<BattleOverCharResult> ();
					for (int i = 0; i < x.unitInfos.Length; i++) {
						holdr.Add (new BattleOverCharResult (x.unitInfos [i].dbid, x.unitInfos [i].isAlive, x.unitInfos [i].exp, x.unitInfos [i].hp, x.unitInfos [i].teamID, x.unitInfos [i].classID, x.unitInfos [i].level, x.unitInfos [i].hp));
					}
					BattleOverData.charResults = holdr;
					
					
					Handheld.ClearShaderCache();
					
					Application.LoadLevel("BattleOverError");
				}else{
					
					Handheld.ClearShaderCache();
					Dictionary<string, object> testData = new Dictionary<string, object>();
					testData.Add("loginStage", "loadingGame");
					A.addEvent("loginStage", testData);
					Application.LoadLevel("hexWorldLoader");
				}
			}			
			else
			{
				Handheld.ClearShaderCache();
				Dictionary<string, object> testData = new Dictionary<string, object>();
				testData.Add("loginStage", "loadingGame");
					A.addEvent("loginStage", testData);
				Application.LoadLevel("hexWorldLoader");
			}
	}
	
	/// <summary>
	/// Shows the last link response text and offers choice mode 3. On the first error it also shows
	/// the retry section, loads the failure scene with code 800 and the stored userID, and turns
	/// off runInBackground; stopScene blocks those steps on later errors.
	/// </summary>
	private void OnLoginError(BaseEvent e) {
		
		loadImgPick.SetTipText("Login error: " + TESTERROR);
		SetKongState("noKong option");
		
		if (!stopScene)
		{
			stopScene = true;
			if(retySect != null)
			{
				retySect.SetActive(true);
			}
			
			DisconnectManager.loadFailConnectSceneWithCode("user: " + PlayerData.GetInt("userID",0),800);
			Application.runInBackground = false;
		}
		
	}
	
	/// <summary>
	/// A lost connection anywhere in this scene leads to the failure scene with code 808;
	/// errorMessage is cast to string for the tip text.
	/// </summary>
	private void OnConnectionLost(BaseEvent e) {
		D.LogWarning("SF CONNECTION LOST");
		loadImgPick.SetTipText("connection lost: " + (string)e.Params["errorMessage"]);
		Application.runInBackground = false;
		DisconnectManager.loadFailConnectSceneWithCode("Connection Lost (#808)", 808);
	}
	
	
	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, two per byte through
	/// "x2"; for example, byte 10 becomes "0a" and byte 255 becomes "ff".
	/// </summary>
	public static string GetMd5Hash(string input)
    {
         MD5 md5Hasher = MD5.Create();
 
        byte[] hashedPass = md5Hasher.ComputeHash( Encoding.UTF8.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();
 
        for (int i = 0; i < hashedPass.Length; i++)
        {
            sBuilder.Append( hashedPass[i].ToString("x2") );
        }
 
        return sBuilder.ToString();
    }
	
	/// <summary>
	/// Builds a password from 16 bytes of a cryptographic random source, written as 32 lowercase
	/// hex characters. StandardLogin and createNewLHUser use it for new accounts.
	/// </summary>
	private static string GenerateRandomPassword()
	{
		byte[] randomBytes = new byte[16];
		RandomNumberGenerator rng = RandomNumberGenerator.Create();
		rng.GetBytes(randomBytes);
		StringBuilder sBuilder = new StringBuilder();
		
		for (int i = 0; i < randomBytes.Length; i++)
		{
			sBuilder.Append( randomBytes[i].ToString("x2") );
		}
		
		return sBuilder.ToString();
	}
	
	
	/// <summary>
	/// Acts only for an install with a stored nonzero userID. It watches for the KongManager
	/// session switching to another ID after a nonzero one was recorded, and it starts
	/// StartKongLogin once after BeginLogin set tryKongLogin and an ID is available. Exceptions
	/// from KongManager are swallowed on every frame.
	/// </summary>
	void Update () {
		
		if (!PlayerData.HasKey("userID") || PlayerData.GetInt("userID", 0) == 0) {
			return;
		}
		
		try {
			// An account switch closes any choice window, resets KongLogChecker and all game info,
			// and reloads the login scene, so the whole flow starts again from Start.
			if (KongManager.Instance.isLoggedIn() && KongManager.Instance.getKongID() != currentKongID && currentKongID != 0) {
				if (GameObject.Find("logchoicemenu") != null) {
					Destroy(GameObject.Find("logchoicemenu"));
				}
				currentKongID = KongManager.Instance.getKongID();
				KongLogChecker.Reset();
				statHold.ResetAllGameInfo();
				Application.LoadLevel("loginScreenTest");
				return;
			}
			
			// kongLogged makes this a one-time start; only this class can clear the private field,
			// and it never does, so only a reload allows a retry.
			if (!kongLogged && tryKongLogin && KongManager.Instance.getKongID() != 0) {
				currentKongID = KongManager.Instance.getKongID();
				kongLogged = true;
				StartKongLogin();
			}
		} catch (Exception) {
		}


		timePassed += Time.deltaTime;
	}
	
	/// <summary>
	/// Empty handler; calling it has no effect.
	/// </summary>
	public void ClearPressed() {
	}
};
