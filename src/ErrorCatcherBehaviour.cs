using System;
using UnityEngine;

public class ErrorCatcherBehaviour : MonoBehaviour {
	/// Update is called once per frame
	void Update () {
		// The try block is empty, so the catch never runs.
		try {
		
		} catch (Exception exception) {
			if (exception !=null) {
				D.Log("Unhandled Exception: "+exception.ToString());
				return;
			}
		}
	}
}
