// Stands in for Prime31's P31Prefs (iCloud key-value store plugin): there is no iCloud here, so the store is
// reported unavailable and the values are kept through the engine's PlayerPrefs.
using UnityEngine;

public class P31Prefs
{
	public static bool iCloudDocumentStoreAvailable
	{
		get { return false; }
	}

	public static bool hasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void removeAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void setInt(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
	}

	public static int getInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void setFloat(string key, float val)
	{
		PlayerPrefs.SetFloat(key, val);
	}

	public static float getFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public static void setString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
	}

	public static string getString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
}
