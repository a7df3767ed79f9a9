using System.Collections.Generic;

/// <summary>
/// An analytics back end that A hands its events to (see LocalSettings.getAnalyticsObj).
/// </summary>
public interface IAnalytics
{
	void init(bool loadDev);
	void addEvent(string eventName, Dictionary<string, object> obj);
}
