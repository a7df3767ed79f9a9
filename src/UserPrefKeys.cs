using System.Collections.Generic;

/// <summary>
/// The player's tutorial and "menu seen" flags. They are kept in PlayerData; the ones with a
/// client key ID are also kept on the server as hidden user keys, so they follow the account to a
/// new device: LoginKeySync copies the server's keys into PlayerData at login, and SetInt sends a
/// changed flag to the server once logged in.
/// </summary>
public static class UserPrefKeys
{
	private static Dictionary<string, int> clientKeyIDs = null;

	public static void Setup()
	{
		clientKeyIDs = new Dictionary<string, int>();
		clientKeyIDs.Add("tutorial_batt_001", 1045);
		clientKeyIDs.Add("tutorial_batt_002", 1046);
		clientKeyIDs.Add("tutorial_batt_003", 1047);
		clientKeyIDs.Add("MapTut_001", 1048);
		clientKeyIDs.Add("MapTut_002", 1049);
		clientKeyIDs.Add("ShopTut", 1050);
		clientKeyIDs.Add("promoteTutorial", 1051);
		clientKeyIDs.Add("FirstUnitDeadTuT", 1052);
		clientKeyIDs.Add("hasSeenIntro", 1061);
		clientKeyIDs.Add("IPH_multi_Opened", 1062);
		clientKeyIDs.Add("IPH_store_Opened", 1063);
		clientKeyIDs.Add("IPH_promo_Opened", 1064);
		clientKeyIDs.Add("IPH_train_Opened", 1065);
		clientKeyIDs.Add("IPH_inv_Opened", 1066);
	}

	private static int getClientKeyID(string key)
	{
		if (clientKeyIDs == null)
		{
			Setup();
		}
		int id;
		if (clientKeyIDs.TryGetValue(key, out id))
		{
			return id;
		}
		return 0;
	}

	public static bool HasKey(string key)
	{
		return PlayerData.HasKey(key);
	}

	public static int GetInt(string key, int defaultVal = 0)
	{
		return PlayerData.GetInt(key, defaultVal);
	}

	public static void SetInt(string key, int val)
	{
		PlayerData.SetInt(key, val);

		int keyID = getClientKeyID(key);
		if (keyID == 0 || !statHold.HasLoggedIn)
		{
			return;
		}
		if (statHold.GetUserKey(keyID).quantity == val)
		{
			return;
		}
		statHold.AddToUserKey(new KeyStruct(keyID, val));
		ServerManager.Instance.addClientKey(keyID, val);
	}

	/// <summary>
	/// A flag that the server holds as set (quantity above 0) is set here too; the server never
	/// clears a flag that is set on this device.
	/// </summary>
	public static void LoginKeySync(KeyStruct[] keys)
	{
		if (clientKeyIDs == null)
		{
			Setup();
		}
		foreach (KeyStruct k in keys)
		{
			foreach (KeyValuePair<string, int> kv in clientKeyIDs)
			{
				if (kv.Value == k.id && k.quantity > 0 && PlayerData.GetInt(kv.Key, 0) < k.quantity)
				{
					PlayerData.SetInt(kv.Key, k.quantity);
				}
			}
		}
	}
}
