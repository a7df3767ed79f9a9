/*
 * On start, shows the disconnect code and reason stored in DisconnectManager.
 */
using UnityEngine;

public class KickScene : MonoBehaviour {
	
	public SpriteText txtHead;
	public SpriteText txtBody;
	// Use this for initialization
	void Start () {
		txtHead.Text = "Error:" + DisconnectManager.failConnectCode;
		txtBody.Text = DisconnectManager.failConnectReason;
	}
}
