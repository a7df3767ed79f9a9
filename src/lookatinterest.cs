/*
 * Turns this object to face interestObj every frame, and does nothing while it is unset.
 */
using UnityEngine;

public class LookAtInterest : MonoBehaviour {
	public Transform interestObj;
	void Update () {
		if(interestObj == null){
			return;
		}
        transform.LookAt(interestObj);
	}
}
