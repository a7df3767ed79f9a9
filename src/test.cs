/*
 * At start, sends a "cmd" extension request carrying the integer "thing" set to 5 through
 * SFSManager's SmartFox connection, then listens for extension responses.
 */
using UnityEngine;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

public class test : MonoBehaviour {
	
	public SFSManager man;
	public Sfs2X.SmartFox sf;

	void Start () {
		sf = man.getSmartfox();
		
		SFSObject testObj = new SFSObject();
		testObj.PutInt("thing", 5);
	
		sf.Send(new ExtensionRequest("cmd", testObj));
	
		sf.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ExtensionResponse);
		
	}
	
	public void ExtensionResponse(Sfs2X.Core.BaseEvent baseEvent){
		
	}
}
