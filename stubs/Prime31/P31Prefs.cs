// Stands in for Prime31's P31Prefs (the iCloud key-value store plugin): there is no iCloud here, so the store
// is a file of its own beside the engine's PlayerPrefs (icloudprefs.json), kept apart from them as on a device.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class P31Prefs
{
	public static bool iCloudDocumentStoreAvailable
	{
		get { return true; }
	}

	static string FilePath
	{
		get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(StandIn.Engine.PlayerPrefsPath)), "icloudprefs.json"); }
	}

	static Dictionary<string, object> Load()
	{
		return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
	}

	static void Set(string key, object val)
	{
		Dictionary<string, object> store = Load();
		store[key] = val;
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(store));
	}

	static object Get(string key)
	{
		object val;
		return Load().TryGetValue(key, out val) ? val : null;
	}

	public static bool hasKey(string key)
	{
		return Load().ContainsKey(key);
	}

	public static void removeAll()
	{
		File.Delete(FilePath);
	}

	public static void setInt(string key, int val)
	{
		Set(key, val);
	}

	public static int getInt(string key)
	{
		object val = Get(key);
		return val is long || val is double ? System.Convert.ToInt32(val) : 0;
	}

	public static void setFloat(string key, float val)
	{
		Set(key, val);
	}

	public static float getFloat(string key)
	{
		object val = Get(key);
		return val is long || val is double ? System.Convert.ToSingle(val) : 0f;
	}

	public static void setString(string key, string val)
	{
		Set(key, val);
	}

	public static string getString(string key)
	{
		return Get(key) as string ?? string.Empty;
	}
}
