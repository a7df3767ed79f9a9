/*
 * Implements IPrefs by forwarding to P31Prefs. The getters check hasKey first and return the
 * caller's default for missing keys; for example, GetInt("x", 5) returns 5 when x was never set.
 */
namespace taldavio.Local
{
	public class PrefsManager : IPrefs
	{
		public void SetInt(string key, int val)
		{
			P31Prefs.setInt(key, val);
		}

		public int GetInt(string key, int defaultVal = 0)
		{
			if (!P31Prefs.hasKey(key))
			{
				return defaultVal;
			}
			
			return P31Prefs.getInt(key);
		}
		
		public void SetFloat(string key, float val)
		{
			P31Prefs.setFloat(key, val);
		}
		
		public float GetFloat(string key, float defaultVal = 0f)
		{
			if (!P31Prefs.hasKey(key))
			{
				return defaultVal;
			}
			
			return P31Prefs.getFloat(key);
		}

		public bool HasKey(string key)
		{
			return P31Prefs.hasKey(key);
		}
		
		public string GetString(string key, string defaultVal = null)
		{
			if (!P31Prefs.hasKey(key))
			{
				return defaultVal;
			}
			
			return P31Prefs.getString(key);
		}
		
		public void SetString(string key, string val)
		{
			P31Prefs.setString(key, val);
		}

		public void DeleteAll()
		{
			// DeleteAll is passed to P31Prefs.removeAll, the one call here whose name differs from
			// the interface method.
			P31Prefs.removeAll();
		}
	}
}
