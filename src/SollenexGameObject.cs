using System;
using UnityEngine;
using System.Collections.Generic;
// This is a simple MonoBehaviour that handles events from the Sollenex API for Unity.
// It includes the basics for setting up the API and event handling.
// This is not meant to be a comprehensive example and only exists to get the Unity client running at minimum.
public class SollenexGameObject : MonoBehaviour
{
	private static Dictionary<string, int> py;
	
	void Start(){
		SollenexAPI.Settings.Debug = true;
		SollenexAPI.Settings.ButtonCalcScreenCoordinates = true;
		SollenexAPI.Settings.ApiDomain = "m.kongbus.com";
		SollenexAPI kongAPI = SollenexAPI.Initialize(this.GetGameId(), this.GetAPIKey());			
		// The handler is named by string, so renaming HandleSollenexEvent breaks the link.
		kongAPI.SetEventListener("Sollenex", "HandleSollenexEvent");
		kongAPI.Mobile.ButtonSetNativeRendering(true);
		kongAPI.Mobile.ButtonSetX(10);
		kongAPI.Mobile.ButtonSetY(10);
		kongAPI.Mobile.ButtonSetSize(48);
		kongAPI.Mobile.ButtonShow();
	}

	/// <summary>
	/// Forwards focus changes so the API pauses and resumes along with the app.
	/// </summary>
	void OnApplicationFocus(bool focus){
		SollenexAPI api = SollenexAPI.GetAPI();
		
		if(focus){
			api.OnResume();
		}else{
			api.OnPause();
		}
	}
	
	// The event name is kept as a string instead of an enum as this code needs to work with the conditional aka precompiler.
	void HandleSollenexEvent(string eventName)
	{
		SollenexAPI api = SollenexAPI.GetAPI();
		switch(eventName)
		{
		case "KONG_API_EVENT_READY":
			Debug.Log("Sollenex API is ready");
			break;
		case "KONG_API_EVENT_USER_CHANGED":
			// User id and guest flag are refreshed on both user change and token change events.
			mUserId = api.Services.GetUserId();
			mGuest = api.Services.IsGuest();
			Debug.Log("user "+mUserId+" "+(mGuest?"is":"is not")+" a guest");
			break;
		case "KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED":
			mUserId = api.Services.GetUserId();
			mAuthToken = api.Services.GetGameAuthToken();
			mGuest = api.Services.IsGuest();
			Debug.Log("user "+mUserId+" "+(mGuest?"is":"is not")+" a guest");
			Debug.Log("game auth has changed to:" + mAuthToken);
			break;
		case "KONG_API_EVENT_OPENING_SOLLENEX":
			Debug.Log("Sollenex Window is opening");
			break;
		case "KONG_API_EVENT_CLOSED_SOLLENEX":
			Debug.Log("Sollenex Window is closed");
			break;
		case "KONG_API_EVENT_SERVICE_UNAVAILABLE":
			Debug.Log("Sollenex Service Unavailable");
			break;
		}
		
		// Every event, known or not, is handed back to the API after local handling.
		api.MessageReceived(eventName);
	}
	private String mAuthToken;
	private long mUserId;
	private bool mGuest;
	
	/// <summary>
	/// Reads the id by reflection from a MyGameConstants type and returns 0 when that type is
	/// absent.
	/// </summary>
	private long GetGameId()
	{
		Type t = Type.GetType("MyGameConstants");
		if(t == null)
		{
			return 0;
		}
		// Throws if the type exists but lacks the field or the field is not a long.
		return (long)t.GetField("SOLLENEX_GAME_ID").GetValue(null);
	}
	
	/// <summary>
	/// Same lookup for the key; returns an empty string when the type is absent.
	/// </summary>
	private string GetAPIKey()
	{
		Type t = Type.GetType("MyGameConstants");
		if(t == null)
		{
			return "";
		}
		return (string)t.GetField("SOLLENEX_API_KEY").GetValue(null);
	}
}
