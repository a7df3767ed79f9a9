using System.Collections.Generic;

using taldavio.Local;

/// <summary>
/// Analytics: events go to the back end that LocalSettings names; the common data is the set of
/// properties sent along with every event (the back end asks for it through getCommonData).
/// </summary>
public static class A
{
	private static IAnalytics analytics = null;
	private static Dictionary<string, object> commonData = new Dictionary<string, object>();

	public static void init()
	{
		if (analytics != null)
		{
			return;
		}
		analytics = LocalSettings.getAnalyticsObj();
		if (analytics != null)
		{
			analytics.init(LocalSettings.devSettings);
		}
	}

	/// <summary>
	/// Events sent before init have no back end and are dropped.
	/// </summary>
	public static void addEvent(string eventName, IDictionary<string, object> data)
	{
		if (analytics == null)
		{
			return;
		}
		Dictionary<string, object> d = data as Dictionary<string, object>;
		if (d == null && data != null)
		{
			d = new Dictionary<string, object>(data);
		}
		analytics.addEvent(eventName, d);
	}

	/// <summary>
	/// A later value for the same key replaces the earlier one.
	/// </summary>
	public static void addCommonData(string key, object val)
	{
		commonData[key] = val;
	}

	public static Dictionary<string, object> getCommonData()
	{
		return commonData;
	}
}
