/*
 * Lets a logged-in Kong user link that account, switching between a logged-in panel and a link
 * warning panel. YesLinkPressed starts a coroutine by name. KongLinkResponse parses a JSON link
 * reply: a success, or error code 4 in addErr, marks the account linked, resets the game and
 * server session state and reloads the start scene so login runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class KongMenu : GameMenu
{
	public GameObject kongLogin;
	public GameObject kongLink;
	public SpriteText txtKongName;
	
	public GameObject menuLogNoLink;
	public GameObject menuLinkWarn;
	
	private enum menuState
	{
		state_none,
		state_loggedNoLink,
		state_loggedLinkWarning
	};
	
	void Start(){
		SetMenuState(menuState.state_loggedNoLink);
	}
	
	/// <summary>
	/// Both panels are hidden and the name is cleared first, so state_none shows nothing and each
	/// other state shows one panel. The username stays empty when the manager is absent or logged
	/// out.
	/// </summary>
	private void SetMenuState(menuState ms){
		string username = string.Empty;
		if(KongManager.Instance != null && KongManager.Instance.isLoggedIn()){
			username = KongManager.Instance.getUsername();
		}
			
		txtKongName.Text = string.Empty;
		
		menuLogNoLink.SetActive(false);
		menuLinkWarn.SetActive(false);
		
		if(ms == menuState.state_loggedNoLink){
			txtKongName.Text = username;
			menuLogNoLink.SetActive(true);
		}else if(ms == menuState.state_loggedLinkWarning){
			menuLinkWarn.SetActive(true);
		}
	}
	
	public void ClosePressed(){
		Destroy(this.gameObject);
	}
	
	public void LinkToKong(){
		SetMenuState(menuState.state_loggedLinkWarning);
	}
	
	public void YesLinkPressed(){
		StartCoroutine("sendWWWKongLink");
	}
	
	public void NoLinkPressed(){
		SetMenuState(menuState.state_loggedNoLink);
	}
	
	
	
	/// <summary>
	/// Stored as the user password when a successful reply carries no newpass.
	/// </summary>
	private string holdKongPass = string.Empty;
	
	private void KongLinkResponse( string s ){	
		D.Log("link response:: " + s);		
		
		// Missing keys keep the defaults false, 0 and empty. The casts need the deserializer to
		// produce a bool, a string and an int for those keys.
		var data = JsonReader.Deserialize<Dictionary<string, object>>(s);
		
		KongLinkResponseObj obL = new KongLinkResponseObj();
		
		D.Log("dllll 1 ");
		if(data.ContainsKey("success")){
			obL.success = (bool)data["success"];
		}
		D.Log("dllll 2 ");
		if(data.ContainsKey("newpass")){
			obL.newpass = (string)data["newpass"];
		}	
		D.Log("dllll 3 ");
		if(data.ContainsKey("user_id")){
			obL.user_id = (int)data["user_id"];
		}	
		D.Log("dllll 4");
		
		// Success is judged by the value of the success key. On success the saved
		// password is replaced (the new one if given), the game state and SmartFox session are
		// reset, and the start scene is reloaded to log in again.
		if(obL.success){
			
			D.Log("dllll SUCC ");
			//sets the re-login thing to respond as the Hexworld username
			D.Log("dllll addErr ");
			string newhex = holdKongPass;
			
			if(!string.IsNullOrEmpty(obL.newpass)){
				newhex = obL.newpass;
			}
			
			PlayerData.SetInt("KongLinked",1);
			PlayerData.SetString("userPass",newhex);
			
			statHold.ResetAllGameInfo();
			ServerManager.Instance.SFSmanager.resetSmartfox();
			Application.LoadLevel("startScene");
		}else{
			// A failed reply with addErr 4 is still treated as linked but leaves the saved
			// password unchanged; other codes only log.
			if(data.ContainsKey("addErr")){
				
				if((int)data["addErr"] == 4){
					D.Log("dllll addErr ");
					PlayerData.SetInt("KongLinked",1);
					
					statHold.ResetAllGameInfo();
					ServerManager.Instance.SFSmanager.resetSmartfox();
					Application.LoadLevel("startScene");
				}else{
					D.Log("noerr");
				}
			}
		}
		
	}
	
	public void OpenKongWindowPressed(){
		KongManager.Instance.openWindow();
	}
	
	class KongResponseObj{
		public bool success = false;
		public int user_id = 0;
		public string username = string.Empty;
		public string lh_userid = string.Empty;
		public string lh_password = string.Empty;
	}
	
	/// <summary>
	/// Fields read from a link reply; KongLinkResponse does not fill username.
	/// </summary>
	class KongLinkResponseObj{
		public bool success = false;
		public int user_id = 0;
		public string newpass = string.Empty;
		public string username = string.Empty;
	}
}
