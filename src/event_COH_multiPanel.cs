/*
 * Shows the live PVP event's kill count in a text field when a positive PVP timestamp is stored in
 * PlayerPrefs.
 */
using UnityEngine;


public class event_COH_multiPanel : MonoBehaviour
{
	public SpriteText txtKillCount;
    
	// Use this for initialization
	void Start ()
	{
		// HandleEventSetup stores a positive value here only for a PVP event with time left; 0 or
		// -10 skips the display.
		if (PlayerPrefs.GetInt("clashOfHeros_event", 0) > 0)
		{
	        if (EventManager.eventKills != null)
	        {
	            if (EventManager.eventKills.ContainsKey(EventManager.GetEventID(EventManager.EVENT_TYPE.PVP_EVENT)))
	            {
					int end = (EventManager.EventRewards.Length - 1);

					txtKillCount.Text = string.Empty + EventManager.eventKills[EventManager.GetEventID(EventManager.EVENT_TYPE.PVP_EVENT)];
	            }
	        }
		}
	}
}
