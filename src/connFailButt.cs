using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X;

public class connFailButt : MonoBehaviour {
	
	public GameObject blinder;
	
	/// <summary>
	/// Position the button moves to once the automatic reconnect has had its chance. It sits behind
	/// the error popup.
	/// </summary>
	Vector3 putPos = new Vector3 (131,-93,162);//position of button for auto reconnect. always place it behind the error pop up
	float waitTime = 0.5f;

	private Dictionary<int,string> errorMsg = new Dictionary<int, string>();//datastores error message for reconnection fails only because login fails massively heavy from the server

	public SpriteText txtDebug,txtCodeError;

	public Sfs2X.SmartFox smartfox;

	// Use this for initialization
	void Start () {

		//code 800 - 808. datastores 8 error messages with its own corresponding codes
		//example: 800 - "Uh-oh! Looks like there's a problem! Contact us online to get this problem fixed!"
		errorMsg.Add(800,"Uh-oh! Looks like there's a problem! Contact us online to get this problem fixed!");
		errorMsg.Add(801, 	"Some kinda spirits must be messin' wif the waves! Try to connect again, Sire?");
		errorMsg.Add(802, 	"Where's my bloody loot, Sire? Ugh! Try to reconnect?");
		errorMsg.Add(804, 	"Damn Jackals must be messin' with the wires! Try again, Sire!");
		errorMsg.Add(805, 	"Zzz… Zzz… Yawn! Sorry sire, connection took a little nap. Try again?");
		errorMsg.Add(806, 	"Oy, whaddya mean we can't connect? Sorry Sire! Care to try again?");
		errorMsg.Add(807, 	"Sorry Sire, couldn't quite log-in! Try again, I'm sure we'll get through!");
		errorMsg.Add(808, 	"Lost? Whaddya mean 'Lost'?! It can't bleeding run off! Sigh. Sorry, Sire! Try again?");

		smartfox = ServerManager.Instance.SFSmanager.getSmartfox();
    
		D.LogWarning("ERROR STUFF: " + DisconnectManager.failConnectCode);
		// Only codes with a stored message are shown and then cleared. Other codes stay set and
		// only the reason text is shown.
		if(DisconnectManager.failConnectCode > 0 && errorMsg.ContainsKey(DisconnectManager.failConnectCode)){
			txtCodeError.Text = errorMsg[DisconnectManager.failConnectCode];

			if(!string.IsNullOrEmpty(DisconnectManager.failConnectReason)){
				txtDebug.Text = DisconnectManager.failConnectReason;
			}

			DisconnectManager.failConnectCode = 0;
		}else if(!string.IsNullOrEmpty(DisconnectManager.failConnectReason)){

			txtDebug.Text = DisconnectManager.failConnectReason ;
			}
		
		
		// Resets each singleton that exists, so no stale menus survive into the start scene.
		if (HexworldMenuManager.CanReset()){
			HexworldMenuManager.Instance.ResetInstance();
		}


		if (HexWorldMainManager.CanReset()){

			HexWorldMainManager.Instance.ResetInstance();

		}

		if (CombatMenu.CanReset()){

			UI46_CombatMenu.instance.ResetInstance();
		}


		if (MenuManager.CanReset()){

			MenuManager.Instance.ResetInstance();
		}


		BattleOverData.Clear();
		BattleLoadData.Clear();
		if(smartfox!=null){
			D.Log("smartfox exists",null);
			if(smartfox.IsConnected){

				D.Log("was connected, disconnected.");
				smartfox.Disconnect();
			}
		}

		// Automatic reconnect is tried once per flag reset. Until then the button is moved off
		// screen and a connect listener replaces all existing listeners. smartfox must not be null
		// here.
		if(statHold.hasTriedReconnect == false){
			smartfox.RemoveAllEventListeners();
			smartfox.AddEventListener(SFSEvent.CONNECTION, new EventListenerDelegate(this.onConnect));
			this.gameObject.transform.Translate(new Vector3(-9999,-9999,-9999));
		}else{
			this.gameObject.transform.position = putPos;
		}
	
	
	}
	
	// Update is called once per frame
	void Update () {


		// The timer starts at 0.5 s. The first retry fires when it goes below 0.
		waitTime -= Time.deltaTime;

		
		// The blinder is hidden once the retry has been made and the timer has gone 0.2 s below
		// zero.
		if(waitTime < -.2f && blinder != null && statHold.hasTriedReconnect == true){
			blinder.SetActive(false);
		}


		// A retry sets waitTime to 5, so the button returns about 9 s after the retry if no
		// connection is made.
		if(waitTime < 0 && !statHold.hasTriedReconnect){
			waitTime = 20;//prevent the code from going to this part again
			statHold.hasTriedReconnect = true;
			autoRetry();
		}else if(waitTime < -4 && stopTrying == false){
			stopTrying = true;
			this.gameObject.transform.position = putPos;	
		}
	}



	bool stopTrying = false;

	void autoRetry(){//retries the reconnect by simply pointing it what host address and port to connect to.
		HostData hostData = HostInfo.getHostData();
		string hostAdd = hostData.host;
		int hostPort = hostData.port;	
		statHold.hasTriedReconnect = true;	
		waitTime = 5;//wait 5 seconds b4 trying the code again if necessary. Change this if you prefer to wait more and less seconds for retry.
		stopTrying = false;		
		

		// A connection that is still live is dropped before connecting again.
		if(!smartfox.IsConnected){
			smartfox.Connect(hostAdd,hostPort);
		}else{
			smartfox.Disconnect();
			smartfox.Connect(hostAdd,hostPort);
		}
	}
	
	
	
	public void RetryPressed(){
		Application.LoadLevel("startScene");
	}
	
	/// <summary>
	/// On a successful reconnect the client is reset and the start scene is reloaded.
	/// </summary>
	public void onConnect(BaseEvent e) {

		e.ToString();
		D.Log("<<reconnect: SUCCESS!" +  e.ToString());
		ServerManager.Instance.SFSmanager.resetSmartfox();
		Application.LoadLevel("startScene");
	}


}
