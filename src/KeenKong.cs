/*
 * Forwards events to the Analytics member of the object GetAPI returns, and registers setupCommon
 * as its callback for shared properties, which come from A.getCommonData.
 */
using System.Collections.Generic;

public class KeenKong : IAnalytics
{

    public void init(bool loadDev)
    {
        SollenexAPI.GetAPI().Analytics.SetCommonPropsCallback(setupCommon);
    }
	public void addEvent(string eventName,Dictionary<string,object> obj)
	{
		SollenexAPI.GetAPI().Analytics.AddEvent(eventName,obj);
	}

	public Dictionary<string,object> setupCommon()
	{
        return A.getCommonData();
	}

	
}
