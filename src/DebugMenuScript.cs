/*
 * Appends each call's text to the SpriteText on this object and moves the object up by ten units.
 */
using System;
using UnityEngine;

public class DebugMenuScript : MonoBehaviour
{
	// Initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void AddText( String txt)
	{
		GetComponent<SpriteText>().text = GetComponent<SpriteText>().text + txt;
		transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
	}
}
