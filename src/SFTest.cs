using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
/// <summary>
/// Test harness that connects to a SmartFoxServer, sends a login with custom parameters and shows
/// one display object for each stage it reaches.
/// </summary>
public class SFTest : MonoBehaviour {
	
	public static SmartFox smartfox;
	public GameObject[] displayObjs;

	// Use this for initialization
	void Awake () {
		// Runs in Awake so every display object is hidden before Start begins showing the stage
		// markers.
		hideDisplayObjects();
	}
	void Start(){
		showDisplayObject(0);
		smartfox = new SmartFox(true); // create the smartfox object
		smartfox.AddLogListener(LogLevel.DEBUG, OnDebugMessage); // add a listener to the smartfox to check for debug messages
		D.bLog("connecting...");
		// The listener is added before Connect so the connection result always has a handler.
		smartfox.AddEventListener(SFSEvent.CONNECTION, OnConnection); // add a listener to the smartfox to check to see when your connection event happens
		showDisplayObject(1);
		Debug.Log("4&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&");
		smartfox.Connect("game.example",9933); // connect to the smartfox server
	}
	/// <summary>
	/// Indexes past the array end are ignored, so with fewer display objects the later stages show
	/// nothing.
	/// </summary>
	void showDisplayObject(int index){
		if(displayObjs == null){
			return;
		}
		if(displayObjs.Length <= index){
			return;
		}
		displayObjs[index].SetActiveRecursively(true);
	}
	void hideDisplayObjects(){
		foreach(GameObject go in displayObjs){
			go.SetActiveRecursively(false);
		}
	}
	void Update () {}
	
	#region SFS-EVENTS
	/*Subscribing to any Event dispatched by the SmartFox API is done
	 * through the builtin AddEventListener(EventName, CallbackFunction) function.
	 */
	/// <summary>
	/// This method handles server side logging. For that, we 
	/// suscribe to the smartfox.AddLogListener event during the start method and this 
	/// class will receive debug logs each time that evt is fired
	/// </summary>
	/// <param name="evt"></param>
	public void OnDebugMessage(BaseEvent evt) {
		string message = (string) evt.Params["message"];
		D.bLog("[SFS DEBUG] " + message);
	}
	/// <summary>
	/// this handles the onconnection event. during the start loop we call smartfox.addeventlistener
	/// </summary>
	/// <param name="e"></param>
	private void OnConnection(BaseEvent e){
		  bool success = (bool)e.Params["success"];
		  if(success){
			  D.bLog("connected");
			  // The login listener is registered only once connected, just before the login
			  // request goes out.
			  smartfox.AddEventListener(SFSEvent.LOGIN, OnLogin);
			  smartfox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
			  ISFSObject data = new SFSObject();
				data.PutInt("lt", 4);
				data.PutInt("userID", 0);
				data.PutUtfString("p", "alskdjf;ladskf");
				data.PutUtfString("v","lksdjf");
			  // User name and password are empty; the credentials travel in the extra data object,
			  // sent to the "Lionheart" zone.
			  smartfox.Send( new LoginRequest(string.Empty, string.Empty,"Lionheart", data));
			  showDisplayObject(2);
		  }else{
			  D.bLog("not connected");
			  showDisplayObject(3);
		  }
	}
	/// <summary>
	/// ERROR ABOT LOGIN
	/// </summary>
	/// <param name="e"></param>
	private void OnLoginError(BaseEvent e){
		  D.bLog("login error");

		  showDisplayObject(4);
	}
	/// <summary>
	/// successfully logged in, we get here. createthe character...
	/// </summary>
	/// <param name="e"></param>
	private void OnLogin(BaseEvent e){
		D.bLog("login successful");

		showDisplayObject(5);

	}
	#endregion

	#region Additional-Callbacks

	/// <summary>
	/// SmartFox queues events until ProcessEvents is called; without this call none of the handlers
	/// here would run.
	/// </summary>
	void FixedUpdate() {
	    // As Unity is not thread safe, we process the queued up callbacks on every frame
	    if (smartfox != null) smartfox.ProcessEvents();
	}
	#endregion
	
	
	#region END
	private void OnApplicationQuit() {
	        D.bLog("app quitting");
	    	// Listeners are removed first so disconnecting fires no callbacks into the quitting
	    	// app.
	    	if (smartfox != null) smartfox.RemoveAllEventListeners();
	        if (smartfox != null && smartfox.IsConnected) {
		        smartfox.Disconnect();
	        }
	    }
	#endregion
}
