// Stand-in for the portal SDK for Unity (mobile API). There is no portal here: the
// player is a guest (user id 0, no auth token), the portal button and window only log, and
// stats and analytics are written to the log (see stubs/Analytics).
using UnityEngine;

public class SollenexAPI
{
	public class SettingsData
	{
		public bool Debug;
		public bool ButtonCalcScreenCoordinates;
		public string ApiDomain;
	}

	public class MobileApi
	{
		public bool nativeRendering;
		public int x, y, size;
		public bool buttonShown;

		public void ButtonSetNativeRendering(bool on) { nativeRendering = on; }
		public void ButtonSetX(int v) { x = v; }
		public void ButtonSetY(int v) { y = v; }
		public void ButtonSetSize(int v) { size = v; }
		public void ButtonShow() { buttonShown = true; }

		/// <summary>No portal window here: the request is logged.</summary>
		public void OpenPortal() { UnityEngine.Debug.Log("[portal] portal window requested (no portal here)"); }
	}

	public class ServicesApi
	{
		public long GetUserId() { return 0; }
		public string GetUsername() { return "Guest"; }
		public string GetGameAuthToken() { return string.Empty; }
		public bool IsGuest() { return true; }
	}

	public class StatsApi
	{
		public void Submit(string name, long value)
		{
			UnityEngine.Debug.Log("[portal] stat " + name + " = " + value);
		}
	}

	public static SettingsData Settings = new SettingsData();

	private static SollenexAPI api;

	public long gameId;
	public string apiKey;
	public bool paused;
	public MobileApi Mobile = new MobileApi();
	public ServicesApi Services = new ServicesApi();
	public StatsApi Stats = new StatsApi();
	public PortalAnalytics Analytics = new PortalAnalytics();

	private string listenerObject;
	private string listenerMethod;

	public static SollenexAPI Initialize(long gameId, string apiKey)
	{
		SollenexAPI a = GetAPI();
		a.gameId = gameId;
		a.apiKey = apiKey;
		return a;
	}

	public static SollenexAPI GetAPI()
	{
		if (api == null)
		{
			api = new SollenexAPI();
		}
		return api;
	}

	/// <summary>
	/// The SDK's events go to METHOD on the object named OBJECT; here the only one is READY, sent
	/// at once.
	/// </summary>
	public void SetEventListener(string gameObjectName, string methodName)
	{
		listenerObject = gameObjectName;
		listenerMethod = methodName;
		GameObject go = GameObject.Find(listenerObject);
		if (go != null)
		{
			go.SendMessage(listenerMethod, "KONG_API_EVENT_READY");
		}
	}

	public void MessageReceived(string eventName) { }
	public void OnPause() { paused = true; }
	public void OnResume() { paused = false; }
}
