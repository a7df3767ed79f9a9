
/*
 * Opens the server connection at scene load. Awake replaces the serialized host and port with
 * HostInfo data, and Start connects through SFSManager's SmartFox and listens for the CONNECTION
 * event. Success loads the login scene; failure loads the failure scene with code 806.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class ConnectionManager : MonoBehaviour {

	[SerializeField] private SFSManager sfsManager;
	private SmartFox smartfox;
	[SerializeField] private string host = "203.0.113.10";
	[SerializeField] private int port = 9964;
	private bool hasconnect=false;
	/// <summary>
	/// Ten-second watchdog. It counts down only until any CONNECTION event arrives, including a
	/// failed one.
	/// </summary>
	private float timer=10f;

    private void Awake()
    {
        D.LogWarning("[SCENE: connectionmanager]");
		HostData hd = HostInfo.getHostData();
		host  = hd.host;
		port =hd.port;
		D.Log("PORTUUUUU:  "+hd.host+ " port: "+hd.port);
		Application.runInBackground = false;
    }


	private void Start () {
		D.Log("[CONNECTION MANAGER] scene load");
        smartfox = sfsManager.getSmartfox();
        smartfox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		smartfox.Connect(host, port);
	}

	
    private void Update()
    {
		if(!hasconnect){
			timer-=Time.deltaTime;
		}
		if(timer<0){
			// Resetting to 1000 stops the timeout scene (code 805) from loading again on later
			// frames.
			timer=1000;
			DisconnectManager.loadFailConnectSceneWithCode("Reconnect time out (#805)", 805);
		}
    }

    /* Connection Events Functions */

    private void OnConnection(BaseEvent e)
    {
		hasconnect=true;
        bool success = (bool)e.Params["success"];
        D.LogWarning(("[ON CONNECTION eeeee]: " + success));
        if (!success)
        {
			DisconnectManager.loadFailConnectSceneWithCode("Connection Error (#806)", 806);
        }
        else
        {
			Application.LoadLevelAsync("loginScreenTest");
        }
    }
}
