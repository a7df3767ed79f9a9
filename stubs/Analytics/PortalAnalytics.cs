// Stand-in for the analytics back end of the portal SDK (SollenexAPI.GetAPI().Analytics):
// nothing is sent anywhere; each event is written to the log with the common properties that the
// game's callback supplies.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PortalAnalytics
{
	private Func<Dictionary<string, object>> commonProps;

	public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback)
	{
		commonProps = callback;
	}

	public void AddEvent(string eventName, Dictionary<string, object> props)
	{
		Dictionary<string, object> all = new Dictionary<string, object>();
		if (commonProps != null)
		{
			Dictionary<string, object> common = commonProps();
			if (common != null)
			{
				foreach (KeyValuePair<string, object> kv in common) all[kv.Key] = kv.Value;
			}
		}
		if (props != null)
		{
			foreach (KeyValuePair<string, object> kv in props) all[kv.Key] = kv.Value;
		}
		UnityEngine.Debug.Log("[analytics] " + eventName + " " + JsonConvert.SerializeObject(all));
	}

	public void StartPurchase(string sku, int quantity, Dictionary<string, object> props)
	{
		Dictionary<string, object> all = props != null ? new Dictionary<string, object>(props) : new Dictionary<string, object>();
		all["sku"] = sku;
		all["quantity"] = quantity;
		AddEvent("purchase_start", all);
	}

	public void FinishPurchase(string result, string sku, Dictionary<string, object> props)
	{
		Dictionary<string, object> all = props != null ? new Dictionary<string, object>(props) : new Dictionary<string, object>();
		all["sku"] = sku;
		all["result"] = result;
		AddEvent("purchase_finish", all);
	}
}
