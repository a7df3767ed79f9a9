/*
 * On Start, moves anobj 5 units down along its local y axis.
 */
using UnityEngine;

public class sizeTestAndroid : MonoBehaviour {
	public GameObject anobj;
	// Use this for initialization
	void Start () {
		PrintInfo();
	}
	public void PrintInfo(){
		anobj.transform.Translate(new Vector3(0,-5,0));
	}
	
}
