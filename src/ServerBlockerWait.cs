/*
 * Shows a blocker after 0.8 seconds while awaiting a server response, destroys itself once
 * statHold.serverHasResponded is set, and loads HexWorld after 13 seconds.
 */
using UnityEngine;

public class ServerBlockerWait : MonoBehaviour
{
	float timePassed;
	public GameObject visualBlocker;
	public SpriteText displayText;
	
	private bool isShown;
	
	void Awake()
	{
		visualBlocker.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timePassed> 0.8f && isShown == false)
		{
			isShown = true;
			visualBlocker.SetActive(true);
		}
		timePassed += Time.deltaTime;
		
		
		if(statHold.serverHasResponded)
		{
			Destroy(this.gameObject);
			return;
		}
		
		if(timePassed> 13.0f)
		{
			
			Application.LoadLevel("HexWorld");
			// Pushing the timer far negative stops the load from repeating on later frames.
			timePassed = -100;
		}
	}
}
