using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Drives browser-side purchases through Application.ExternalEval. The JS callbacks reach this
/// object by SendMessage on the GameObject named 'KredPurchaseWrapper', so that name must stay in
/// step with create().
/// </summary>
public class KredPurchaseWrapper : MonoBehaviour {

	private bool wasFirstTimePack = false;
	private static KredPurchaseWrapper _this;	//make a singleton for easy cross compatibility
	
	public static KredPurchaseWrapper Instance
	{
	    get
		{
			if (_this == null) {
				_this = new KredPurchaseWrapper();	
			}
			
		    return _this;
		}
	}
	
	public int current_cost = 0;
	private string current_item_name;
	
	public void Awake()
	{
	  // The first instance wins and later duplicates destroy their whole GameObject. The return
	  // skips DontDestroyOnLoad for them, so only the kept instance survives scene loads and can
	  // receive callbacks.
	  if (_this != null && _this != this) 
      { 
           Destroy(this.gameObject);
           return; 
	  } 
      else 
      { 
           _this = this; 
      } 
      DontDestroyOnLoad(this.gameObject);
	}
	
	public static void create()
	{
		D.Log ("[kwab] KredPurchaseWrapper.create()");
		// At most one named object is made, which keeps SendMessage targeting unambiguous.
		if (_this != null) {
			return;	
		}
		new GameObject("KredPurchaseWrapper").AddComponent<KredPurchaseWrapper>();
	}
	
	/// <summary>
	/// Backslashes must be escaped before quotes, or the backslash added in front of a quote would
	/// itself get doubled. Example: a\b'c becomes a\\b\'c. Null is passed through unchanged.
	/// </summary>
	private static string escapeForJs( string value )
	{
		if (value == null) {
			return value;
		}
		return value.Replace("\\", "\\\\").Replace("'", "\\'");
	}
	
	//purchases iap from the local user
	public void startPurchase( string itemName = "testitm")
	{
		// Only one pending purchase is tracked. A second start before the callback overwrites the
		// name that purchaseCallback reports.
		current_item_name = itemName;
		
		Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("iap_attempt_id", itemName);
        data.Add("type", "Crown Pack");                                            
        data.Add("real_currency_type", "USD");                                     
        // Reports whatever was assigned to current_cost before this call; this defaults to 0.
        data.Add("real_currency_cost", current_cost);                                
        data.Add("sku", itemName);                                                  
        data.Add("discount_percent", null);                                      
        data.Add("context_of_offer", "storeFront");
		
        SollenexAPI.GetAPI().Analytics.StartPurchase(itemName, 1, data);
		
		// The escaped name is embedded in single-quoted JS literals in both evaluated strings
		// below.
		string safeName = escapeForJs(itemName);
		
		//http://developers.sollenex.com/docs/javascript/item-procurement/requestitempurchase
		//Start a purchase via a call to the sollenex API
		Application.ExternalEval (
			"sollenex.mtx.purchaseItems(['" + safeName + "'] , onPurchaseResult)"
		);
		
		//this callback fires when we close the purchase window and will continue the native code flow
		Application.ExternalEval (
			"function onPurchaseResult(res){" +
    			"if(res.success){" +
        			"sollenexUnitySupport.getUnityObject().SendMessage('KredPurchaseWrapper', 'purchaseCallback', 'done_" + safeName + "');"+
    			"}else{" +
        			"sollenexUnitySupport.getUnityObject().SendMessage('KredPurchaseWrapper', 'purchaseCallback', 'canceled');" +
    			"}"+
			"}");
	}
	
	//callback from JS to know wheter the buying process has stopped (canceled or sucess)
	public void purchaseCallback( string s )
	{
		// Only "canceled" or "false" count as failure. Any other string, normally 'done_' plus the
		// item name, is treated as success.
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		if (s == "canceled" || s == "false") {
			data.Add("iap_attempt_id", current_item_name);
			SollenexAPI.GetAPI().Analytics.FinishPurchase("FAIL", current_item_name, data);
			return;
		}
		
		data.Add("iap_attempt_id", current_item_name);
		
		SollenexAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", current_item_name, data);
		
		if (IAP.isSpecialPack("done_", s)) {
			specialIAPPackage();
		}
		// This is a substring test on the whole callback string, so any item name containing
		// t12_pack triggers this purchase.
		if (s.Contains("t12_pack")) {
			ServerManager.Instance.StoreBuyItem(947, 4, false);	//buy the hero
		}
		
		//now consume the kreds!
		SollenexWebApiBehavior.Instance.StartCoroutine(consumeItem(SollenexWebApiBehavior.Instance.gameAuthToken,
		                           (int)SollenexWebApiBehavior.Instance.kongUID,
		                           statHold.userID));
	}
	
	/// <summary>
	/// The flag is set and cleared within this same call, so every call marks the pack bought and
	/// buys item 876.
	/// </summary>
	private void specialIAPPackage() {
		wasFirstTimePack = true;
		if (wasFirstTimePack){
			statHold.newPlayPackBought = true;
			ServerManager.Instance.StoreBuyItem(876, 4, false);	//buy the hero
			wasFirstTimePack=false;
		}
	}
	
	//called after login to check if there are consumable items
	public void startInventoryCheck()
	{
		// The callback receives the item count, or -10 when the request fails.
		Application.ExternalEval ("sollenex.mtx.requestUserItemList(null, onUserItems2);");
		
		Application.ExternalEval (
		"function onUserItems2(result){" +
		    "if( result.success ){" +
		        "sollenexUnitySupport.getUnityObject().SendMessage('KredPurchaseWrapper', 'inventoryCheckCallback', result.data.length);" +
		    "}else{" +
		        "sollenexUnitySupport.getUnityObject().SendMessage('KredPurchaseWrapper', 'inventoryCheckCallback', -10);" +
		    "}" +
		"}");
	}
	
	public void inventoryCheckCallback(int count)
	{
		// Zero and the -10 failure value both skip consumption.
		if (count > 0) {
			SollenexWebApiBehavior.Instance.StartCoroutine(consumeItem(SollenexWebApiBehavior.Instance.gameAuthToken,
			                           (int)SollenexWebApiBehavior.Instance.kongUID,
			                           statHold.userID));
		}
	}
	
	/*
		send a web request with the users kong/user iDs and game credentials to know that we're dealing with legit information!
		The php side of things will consume the items and give you the kreds back.
		The response to this webrequest should provide the gold for buying that reported much gold.
	*/
	IEnumerator consumeItem( string auth_token , int kongID, int userID)
	{
		string isDev = taldavio.Local.LocalSettings.devSettings ? "1" : "0";
		string uri_string = string.Empty;
		uri_string = "http://api.studio.example/consumeKreds.php?game_auth_token="+
			auth_token+
				"&kongID="+kongID+
				"&userID="+userID+
				"&dev="+isDev;
		WWW kreds_consumed_req = new WWW(uri_string);

		// Polls for at most 10 seconds of frame time. After that the code continues with whatever
		// the request holds.
		float elapsedTime = 0.0f;
		
		while (!kreds_consumed_req.isDone) {
		  elapsedTime += Time.deltaTime;
		  if (elapsedTime >= 10.0f) {
			D.Log("[kwab] consumeItem time out!");
		    break;
		  }
		  yield return null;
		}
		
		var anData = new Dictionary<string, object> ();
		anData.Add ("userID", userID);
		anData.Add ("kongID", kongID);
		anData.Add ("did_complete", true);
		if (!string.IsNullOrEmpty(kreds_consumed_req.text)){
			anData.Add ("text", kreds_consumed_req.text);
		}
		if (!string.IsNullOrEmpty(kreds_consumed_req.error)) {
			anData.Add("error", kreds_consumed_req.error);	
		}
		A.addEvent ("kred_attempt", anData);

		
		// Gold is granted only when the response has success true and a positive "gold" value.
		if (parseConsumeKredsResponse(kreds_consumed_req.text)) {

			Dictionary<string, object> goldResp = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(kreds_consumed_req.text);
			if ( goldResp != null ){
				int igold = 0;
				if( goldResp.ContainsKey("gold") ){
				    // The cast assumes JsonFx deserialized the number as an int.
				    igold = (int)goldResp["gold"];
				}
				if( igold > 0 ){
					TransactionData tempData = new TransactionData("gold", "kwp buy1", "kwp buy2", "kwp buy3", 1, igold); 
					ServerManager.Instance.GoldPurchasedWebPlayer (tempData);
				}
			}
		}
	}
	
	/*
		response from server when you consume kreds!
		if its true, buy the stuff
		if false, tell the user that their item purchase didnt work
	*/
	private bool parseConsumeKredsResponse( string s )
	{
		//{"success" : true, "status" : "successfully consumed user iap's purchases"}
		
		Dictionary<string, object> userInfo = JsonReader.Deserialize<Dictionary<string, object>>(s);

		if (userInfo == null)
			return false;

		
		// The response must contain a boolean "success" key, or this lookup throws.
		return (bool)userInfo["success"];
	}
	
	//response from the inventory check
	private bool parseInventoryCheckResponse( string s )
	{
		//{"success" : true, "status" : "successfully consumed user iap's purchases"}
		
		Dictionary<string, object> userInfo = JsonReader.Deserialize<Dictionary<string, object>>(s);

		if (userInfo == null)
			return false;

		
		// This checks only that the key exists, not its value.
		return userInfo.ContainsKey("success");
	}
}
