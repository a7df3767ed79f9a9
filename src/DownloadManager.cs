using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the game's data files (JSON text) and asset bundles by resource name, whether they came
/// from the game's own Resources or from a download.
///
/// A downloaded file is kept in persistentDataPath under its file name along with its version;
/// asking again for the same version reads that copy instead of downloading. When a download
/// fails, the kept copy is used, else the copy that ships in Resources/Battle/Files, and the file
/// still counts as done, so a wait for all files never hangs. A failed asset bundle download leaves
/// no bundle: getAssetBundle then gives null.
/// </summary>
public class DownloadManager : MonoBehaviour
{
	public const string LOCAL_FILES_PATH = "Battle/Files/";
	private const string VERSION_PREF = "dlVersion_";

	private class Entry
	{
		public bool done = false;
		public bool downloaded = false;		//finished with its content in hand
		public WWW www = null;
		public Coroutine routine = null;
	}

	/// <summary>
	/// Raised by reset: every data class that has read a file drops what it read.
	/// </summary>
	public static event Action jsonResetEvent;

	private static DownloadManager instance;
	private static Dictionary<string, string> texts = new Dictionary<string, string>();
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
	private static Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

	public static DownloadManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("DownloadManager");
				instance = go.AddComponent<DownloadManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	#region Files

	/// <summary>
	/// Forgets every file and finished download and tells the data classes to drop what they read.
	/// Downloads still running carry on.
	/// </summary>
	public static void reset()
	{
		texts.Clear();
		List<string> finished = new List<string>();
		foreach (KeyValuePair<string, Entry> kv in entries)
		{
			if (kv.Value.done) finished.Add(kv.Key);
		}
		foreach (string name in finished) entries.Remove(name);

		if (jsonResetEvent != null)
		{
			jsonResetEvent();
		}
	}

	/// <summary>
	/// Reads Resources/PATH as the file RESOURCENAME, unless a file of that name is already held
	/// (downloaded or loaded before), which is kept. A data file "X.json" is kept in Resources as
	/// the text asset "X.json.txt".
	/// </summary>
	public static void loadResourceFile(string path, string resourceName)
	{
		if (texts.ContainsKey(resourceName) && texts[resourceName] != null)
		{
			return;
		}
		string text = readResource(path);
		if (text == null)
		{
			D.LogError("[DownloadManager] no resource " + path + " for " + resourceName);
			return;
		}
		texts[resourceName] = text;
		D.Log("[DownloadManager] loaded " + resourceName + " from Resources/" + path);
	}

	/// <summary>
	/// The text of the file RESOURCENAME, or null when it is not held.
	/// </summary>
	public static string getTextFromFile(string resourceName)
	{
		string text;
		texts.TryGetValue(resourceName, out text);
		return text;
	}

	private static string readResource(string path)
	{
		TextAsset ta = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (ta == null)
		{
			return null;
		}
		return ta.text;
	}

	private static string keptFilePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Fetches URL as the file RESOURCENAME, or reads the kept copy of FILENAME when it has the
	/// same VERSION.
	/// </summary>
	public void downloadFile(string url, string resourceName, long version, string fileName)
	{
		Entry e = new Entry();
		entries[resourceName] = e;

		string kept = keptFilePath(fileName);
		if (PlayerData.GetString(VERSION_PREF + fileName, null) == version.ToString() && File.Exists(kept))
		{
			texts[resourceName] = File.ReadAllText(kept);
			e.done = true;
			e.downloaded = true;
			D.Log("[DownloadManager] loaded " + resourceName + " from the kept copy of " + fileName + " (version " + version + ")");
			return;
		}
		e.routine = StartCoroutine(fetchFile(e, url, resourceName, version, fileName));
	}

	private IEnumerator fetchFile(Entry e, string url, string resourceName, long version, string fileName)
	{
		e.www = new WWW(url);
		yield return e.www;

		if (string.IsNullOrEmpty(e.www.error))
		{
			texts[resourceName] = e.www.text;
			e.downloaded = true;
			try
			{
				File.WriteAllText(keptFilePath(fileName), e.www.text);
				PlayerData.SetString(VERSION_PREF + fileName, version.ToString());
			}
			catch (Exception ex)
			{
				D.LogWarning("[DownloadManager] could not keep " + fileName + ": " + ex.Message);
			}
			D.Log("[DownloadManager] downloaded " + resourceName + " from " + url);
		}
		else
		{
			D.LogWarning("[DownloadManager] download of " + url + " failed: " + e.www.error);
			string kept = keptFilePath(fileName);
			string local = null;
			if (File.Exists(kept))
			{
				texts[resourceName] = File.ReadAllText(kept);
				e.downloaded = true;
				D.Log("[DownloadManager] loaded " + resourceName + " from the kept copy of " + fileName);
			}
			else if ((local = readResource(LOCAL_FILES_PATH + fileName)) != null)
			{
				texts[resourceName] = local;
				e.downloaded = true;
				D.Log("[DownloadManager] loaded " + resourceName + " from Resources/" + LOCAL_FILES_PATH + fileName);
			}
			else
			{
				D.LogError("[DownloadManager] no copy of " + fileName + " for " + resourceName);
			}
		}
		e.done = true;
		e.routine = null;
	}

	#endregion

	#region Asset bundles

	/// <summary>
	/// Fetches the asset bundle at URL as RESOURCENAME.
	/// </summary>
	public void downloadAssetBundle(string url, string resourceName, int version, string fileName)
	{
		Entry e = new Entry();
		entries[resourceName] = e;
		e.routine = StartCoroutine(fetchBundle(e, url, resourceName, version));
	}

	private IEnumerator fetchBundle(Entry e, string url, string resourceName, int version)
	{
		e.www = new WWW(url);
		yield return e.www;

		if (string.IsNullOrEmpty(e.www.error) && e.www.assetBundle != null)
		{
			bundles[resourceName] = e.www.assetBundle;
			e.downloaded = true;
			D.Log("[DownloadManager] downloaded bundle " + resourceName + " (version " + version + ")");
		}
		else
		{
			D.LogWarning("[DownloadManager] bundle download of " + url + " failed: " + e.www.error);
		}
		e.done = true;
		e.routine = null;
	}

	/// <summary>
	/// A copy of the object ASSETNAME from the bundle RESOURCENAME, or null when that bundle or
	/// object is not held.
	/// </summary>
	public static GameObject getAssetBundle(string resourceName, string assetName)
	{
		AssetBundle bundle = getAssetBundleRaw(resourceName, assetName);
		if (bundle == null)
		{
			return null;
		}
		UnityEngine.Object asset = bundle.Load(assetName, typeof(GameObject));
		if (asset == null)
		{
			D.LogWarning("[DownloadManager] bundle " + resourceName + " has no " + assetName);
			return null;
		}
		return UnityEngine.Object.Instantiate(asset) as GameObject;
	}

	public static AssetBundle getAssetBundleRaw(string resourceName, string assetName)
	{
		AssetBundle bundle;
		bundles.TryGetValue(resourceName, out bundle);
		return bundle;
	}

	/// <summary>
	/// Unloads every held bundle (objects already made from them stay).
	/// </summary>
	public static void clearAssetBundles()
	{
		foreach (AssetBundle b in bundles.Values)
		{
			if (b != null)
			{
				b.Unload(false);
			}
		}
		bundles.Clear();
	}

	/// <summary>
	/// Stops every download still running and forgets it.
	/// </summary>
	public void cancelAllInProgress()
	{
		List<string> running = new List<string>();
		foreach (KeyValuePair<string, Entry> kv in entries)
		{
			if (!kv.Value.done) running.Add(kv.Key);
		}
		foreach (string name in running)
		{
			Entry e = entries[name];
			if (e.routine != null)
			{
				StopCoroutine(e.routine);
			}
			if (e.www != null)
			{
				e.www.Dispose();
			}
			entries.Remove(name);
		}
	}

	#endregion

	#region Progress

	public static bool areAllFilesDoneDownloading()
	{
		foreach (Entry e in entries.Values)
		{
			if (!e.done) return false;
		}
		return true;
	}

	/// <summary>
	/// Finished, whether or not it succeeded; a name never asked for counts as finished.
	/// </summary>
	public static bool isDone(string resourceName)
	{
		Entry e;
		if (!entries.TryGetValue(resourceName, out e))
		{
			return true;
		}
		return e.done;
	}

	/// <summary>
	/// Finished with the file or bundle in hand.
	/// </summary>
	public static bool isFileDownloaded(string resourceName)
	{
		Entry e;
		if (!entries.TryGetValue(resourceName, out e))
		{
			return texts.ContainsKey(resourceName) || bundles.ContainsKey(resourceName);
		}
		return e.done && e.downloaded;
	}

	/// <summary>
	/// From 0 to 1.
	/// </summary>
	public static float getProgress(string resourceName)
	{
		Entry e;
		if (!entries.TryGetValue(resourceName, out e) || e.done)
		{
			return 1f;
		}
		if (e.www == null)
		{
			return 0f;
		}
		return e.www.progress;
	}

	#endregion
}
