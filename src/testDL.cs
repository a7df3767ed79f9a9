using UnityEngine;

public class testDL : MonoBehaviour {

	public int gee;
	
	// Use this for initialization
	void Start () {
		// Only jumps straight to the PreStart scene.
		Application.LoadLevel("PreStart");
	}
}
