using UnityEngine;

/// <summary>
/// The game's access to the portal SDK on mobile: who is signed in, stats, the portal window
/// and purchase tracking. The first use creates the object that SollenexGameObject names as the
/// API's event listener; that script on it starts the portal API and receives its events.
/// </summary>
public class KongManager
{
	private static KongManager instance;

	public static KongManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new KongManager();
			}
			return instance;
		}
	}

	private KongManager()
	{
		GameObject go = GameObject.Find("Sollenex");
		if (go == null)
		{
			go = new GameObject("Sollenex");
			go.AddComponent<SollenexGameObject>();
			GameObject.DontDestroyOnLoad(go);
		}
	}

	/// <summary>
	/// A guest has no portal account, so only a non-guest counts as logged in.
	/// </summary>
	public bool isLoggedIn()
	{
		return !SollenexAPI.GetAPI().Services.IsGuest();
	}

	/// <summary>
	/// 0 while nobody is logged in.
	/// </summary>
	public long getKongID()
	{
		if (!isLoggedIn())
		{
			return 0;
		}
		return SollenexAPI.GetAPI().Services.GetUserId();
	}

	public string getUsername()
	{
		return SollenexAPI.GetAPI().Services.GetUsername();
	}

	public string getGameAuthToken()
	{
		return SollenexAPI.GetAPI().Services.GetGameAuthToken();
	}

	public void submitStat(string statName, long val)
	{
		SollenexAPI.GetAPI().Stats.Submit(statName, val);
	}

	public void openWindow()
	{
		SollenexAPI.GetAPI().Mobile.OpenPortal();
	}

	/// <summary>
	/// Tells the portal of a purchase that the game's server has already confirmed.
	/// </summary>
	public void trackPurchase(string sku, int quantity)
	{
		SollenexAPI.GetAPI().Analytics.StartPurchase(sku, quantity, null);
		SollenexAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", sku, null);
	}
}
