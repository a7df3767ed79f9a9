using UnityEngine;
using System.Collections.Generic;

/**
 * This class mainly listens to iOS plugin events like login events
 * and records session starts to analytics.
 * */
public class IOSListener : MonoBehaviour {

	private void Awake() {
		// Kept across scene loads so plugin events still find this object.
		DontDestroyOnLoad(gameObject);
	}
	
	void OnApplicationPause(bool paused){
		// Only a resume counts as a session start; pausing sends no event.
		if(!paused){
			GameSettings.isFromBackground = true;
			
			// Send session starts event.
			Dictionary<string, object> parms = new Dictionary<string, object>();				
			parms.Add("is_from_background", true);
			A.addEvent("session_starts", parms);
		}
	}
	
	// Social Events
    private void playerAuthenticated () {
        UserData.connectedToGameCenter = true;
    }

    /// <summary>
    /// A failed authentication is ignored and the Game Center flag keeps its earlier value.
    /// </summary>
    private void playerFailedToAuthenticate (string error) {
    }

    private void playerLoggedOut() {
        UserData.connectedToGameCenter = false;
    }

    private void loadPlayerDataFailed(string error) {
        Debug.Log("************************* loadPlayerDataFailed: " + error);
    }

    private void urbanAirshipRegistrationSucceeded() {
        UserData.uaEnabled = true;
    }
}
