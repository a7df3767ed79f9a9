/*
 * On scene start, clears stored battle data, disconnects the SmartFox client if it is connected,
 * then loads the start scene.
 */
using UnityEngine;

public class autoConnFail : MonoBehaviour {
	
	public SFSManager sfsManager;
	public Sfs2X.SmartFox smartfox;

	// Use this for initialization
	void Start () {
		D.Log("[AUTO CONN FAIL] scene load");
			smartfox = sfsManager.getSmartfox();
			BattleOverData.Clear();
			BattleLoadData.Clear();
		if(smartfox!=null){
			D.Log("smartfox exists",null);
			if(smartfox.IsConnected){
			
				D.Log("was connected, disconnected.");
				smartfox.Disconnect();
			}
		
		}
			Application.LoadLevel("startScene");
	}
}
