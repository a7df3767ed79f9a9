using UnityEngine;

/// <summary>
/// All handlers are empty, so this component has no effect.
/// </summary>
public class tutCloseButt : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnMouseOver ()
	{
	}
}
