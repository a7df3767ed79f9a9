/*
 * Fades a UI button out and then destroys its own object. Start moves it 2 units along z from the
 * UICamera, and each Update lowers alpha by 0.015, so full opacity reaches zero after about 67
 * frames.
 */
using UnityEngine;

public class WhiteFlash : MonoBehaviour {
	private Camera camFocus;
	private float flashSpeed = .015f;
	private bool playEffect;
	public UIButton  myImg;
	// Use this for initialization
	void Start () {
		camFocus = GameObject.Find("UICamera").GetComponent<Camera>();
		if(camFocus == null){
			Die();
			return;
		}
		transform.position = new Vector3(camFocus.gameObject.transform.position.x,camFocus.gameObject.transform.position.y, camFocus.gameObject.transform.position.z + 2);
		playEffect = true;
	}
	void Update(){
		if(playEffect){
			myImg.SetColor(myImg.color - new Color (0,0,0,flashSpeed));
			if(myImg.color.a <= 0){
				playEffect = false;
				Die ();
			}
		}
	}
	private void Die(){
		D.LogWarning("flash end");
		Destroy(gameObject);
	}
	
}
