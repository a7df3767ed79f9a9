/*
 * Reuses the shared SmartFox client from an SFSManager to reach the world scene. When already
 * connected it loads hexWorldLoader asynchronously. Otherwise it connects to the host and port
 * from HostInfo, and on success logs in with the stored user id and credentials. After login it
 * loads hexWorldLoader if still connected; a failed connection returns to loginScreenTest. Each
 * handler removes itself on its first call.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class connectionCheck : MonoBehaviour {

    [SerializeField]
    public SFSManager sfsManager;
    private SmartFox smartfox;
    
	// Connection parameters
	private string host = "203.0.113.10";
	private int port = 9933;
	private string zoneName = "Lionheart";
	/// <summary>
	/// Sent to the server as "v" in the login data.
	/// </summary>
	private string clientVersion = "0.000001u";
	
	void Start () {
        // Start runs after the Awake of active objects in the scene, so the manager has created
        // the client by now.
        smartfox = sfsManager.getSmartfox();

        if (smartfox.IsConnected)
            Application.LoadLevelAsync("hexWorldLoader");
        else
        {
            // Added after SFSManager's Awake cleared all listeners, so these stay registered.
            smartfox.AddEventListener(SFSEvent.CONNECTION, OnConnectionRe);
            smartfox.AddEventListener(SFSEvent.LOGIN, OnLoginRe);
            // The game server is the one the settings name, as for the first connection.
            HostData hd = HostInfo.getHostData();
            host = hd.host;
            port = hd.port;
            smartfox.Connect(host, port);
        }
	}
	
	void OnConnectionRe(BaseEvent e) {
	
		bool success = (bool)e.Params["success"];
		
		D.Log("connected, success: "+success);

		smartfox.RemoveEventListener(SFSEvent.CONNECTION, OnConnectionRe);
		if (success)
		{
			
			ISFSObject loginData = new SFSObject();
			
			loginData.PutInt("lt", 4); // login type: standard with database
			loginData.PutInt("userID", statHold.userID);
			loginData.PutUtfString("p", statHold.userP);
			loginData.PutUtfString("v", clientVersion);
			
			D.Log("uname: "+statHold.userInfo.displayName);
			D.Log("z: "+zoneName);
			// The password goes both as the request argument and as "p" in loginData, beside the
			// numeric user id.
			smartfox.Send( new LoginRequest(statHold.userInfo.displayName, statHold.userP, zoneName, loginData) );
		}
		else
		{
			Application.LoadLevel("loginScreenTest");
		}
	}
	

	void OnLoginRe(BaseEvent e) {
		D.Log("logged in");
		smartfox.RemoveEventListener(SFSEvent.LOGIN, OnLoginRe);
		// Without a connection it only logs and stays in this scene.
		if (smartfox.IsConnected)
			Application.LoadLevel("hexWorldLoader");
		else
		{
			D.Log("logged in, but no longer connected!");
		}
	}
}
