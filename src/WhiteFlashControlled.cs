/*
 * A flash that starts hidden until a caller runs StartFlash(decayRate). Each frame then subtracts
 * decayRate from alpha, and the object is destroyed at zero; for example, 0.05 takes 20 frames.
 */
using UnityEngine;

public class WhiteFlashControlled : MonoBehaviour {
	private float flashSpeed = .015f;
	private bool playEffect;
	public UIButton  myImg;
	// Use this for initialization
	void Awake () {
		myImg.Hide(true);
	}
	public void StartFlash(float decayRate){
		flashSpeed = decayRate;
		myImg.Hide(false);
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
		Destroy(gameObject);
	}
	
}
