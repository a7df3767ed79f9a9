using UnityEngine;

public class LookAtCameraOnUpdate : MonoBehaviour {
	
	Transform t;
	
	// Use this for initialization
	void Start () {
		t = this.transform;
		
	}
	
	// Update is called once per frame
	void Update () {
		// Turns to face the main camera every frame. This needs a camera tagged MainCamera.
		t.LookAt(Camera.main.transform);
	}
}
