/*
 * Static facade over two preference stores. The static constructor asks LocalSettings once for an
 * IPrefs backend. Every setter writes to that backend when it exists and always writes to Unity
 * PlayerPrefs as well. Getters and HasKey read only from the backend when it exists, and fall back
 * to PlayerPrefs otherwise.
 */
using UnityEngine;

using taldavio.Local;

public class PlayerData : MonoBehaviour
{
	/// <summary>
	/// Null when no backend is provided; every call then uses PlayerPrefs alone.
	/// </summary>
	private static IPrefs prefs;
	
	static PlayerData()
	{
		prefs = LocalSettings.getPrefsManager();
	}
	
	public static void SetInt(string key, int val)
	{
		if (prefs != null)
		{
			prefs.SetInt(key, val);
		}
		
		PlayerPrefs.SetInt(key, val);
	}

	public static int GetInt(string key, int defaultVal = 0)
	{
		if (prefs != null)
		{
			return prefs.GetInt(key, defaultVal);
		}
		
		return PlayerPrefs.GetInt(key, defaultVal);
	}
	
	public static void SetFloat(string key, float val)
	{
		if (prefs != null)
		{
			prefs.SetFloat(key, val);
		}
		
		PlayerPrefs.SetFloat(key, val);
	}
	
	public static float GetFloat(string key, float defaultVal = 0.0f)
	{
		if (prefs != null)
		{
			return prefs.GetFloat(key, defaultVal);
		}
		
		return PlayerPrefs.GetFloat(key, defaultVal);
	}
	
	public static bool HasKey(string key)
	{
		if(prefs != null)
		{
			return prefs.HasKey(key);
		}
		
		return PlayerPrefs.HasKey(key);
	}
	
	public static string GetString(string key, string defaultVal = null)
	{
		if (prefs != null)
		{
			return prefs.GetString(key, defaultVal);
		}
		
		return PlayerPrefs.GetString(key, defaultVal);
	}
	
	public static void SetString(string key, string val)
	{
		if (prefs != null)
		{
			prefs.SetString(key, val);
		}
		
		PlayerPrefs.SetString(key, val);
	}
	
	/// <summary>
	/// Clears both stores, matching the dual writes done by the setters.
	/// </summary>
	public static void DeleteAll()
	{
		if(prefs != null)
		{
			prefs.DeleteAll();
		}
		
		PlayerPrefs.DeleteAll();
	}
}
