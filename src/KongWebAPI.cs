/*
 * Bridges the game to a web page's JavaScript store and stats API and to a game backend. A single
 * persistent KongWebManager object is created on demand. On Awake it starts a coroutine that POSTs
 * for an item catalog and asks the page to initialise, after which the page calls
 * OnSollenexAPILoaded with user id, name and auth token. Purchases and inventory checks run as
 * page JavaScript that answers through SendMessage into purchaseCallback or
 * inventoryCheckCallback. Either path can start consumeItem, which grants gold only after the
 * backend confirms success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using taldavio.Local;

public class KongWebAPI : MonoBehaviour 
{
	/// <summary>
	/// Catalog load state; the catalog getters return null or -1 unless this is Okay, so they
	/// cannot be relied on before the fetch coroutine has finished.
	/// </summary>
	public enum IAPJsonStatus {Uninitialized, Okay, Error};
	
	private string api_key ="YOUR_SOLLENEX_API_KEY";
	
	/// <summary>
	/// These defaults stay 0 and "Guest" until OnSollenexAPILoaded overwrites them; the id is also
	/// sent to the backend in consumeItem.
	/// </summary>
	private int kong_userid = 0;
	private string kong_username = "Guest";
	
	private string gameAuthToken = string.Empty;
	
	private IAPJsonStatus iapJsonStatus = IAPJsonStatus.Uninitialized;
	
	public string getGameAuthToken(){
		return gameAuthToken;
	}
	public int getKongID(){
		return kong_userid;
	}
	public string getAPIKey(){
		return api_key;
	}
	
	
	
	
	private static KongWebAPI instance;
	
	private bool isSollenex = false;
	

	
	
	
	/// <summary>
	/// Set by fetchIAPJsonString and only read by the getters after validateIAPJson has marked it
	/// Okay.
	/// </summary>
	private Dictionary<string, object> iapJson = null;
	
	/// <summary>
	/// The object name must stay KongWebManager, because the page's SendMessage calls address this
	/// name. AddComponent runs Awake at once, which sets instance, so Instance returns the new
	/// component in the same call.
	/// </summary>
	public static void create()
	{
		D.Log("KongWebAPI.create()");
		if (instance != null) return;

		GameObject go = new GameObject("KongWebManager");
		go.AddComponent<KongWebAPI>();
	}
	//---------------------------------------
	public static KongWebAPI Instance
	{
		get
		{
			if (instance == null) create();
			return instance;
		}
	}
	
	
	
	//---------------------------------------
	public void Awake()
	{
		// Keeps one manager: a second copy destroys its whole GameObject, and the survivor
		// persists across scene loads so page callbacks still find it.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		initKong();//does nothing if not kong
	}

	//---------------------------------------
	public void Start()
	{
		D.Log("[k] Sollenex web api mono starts.");
	}

	
	
	//---------------------------------------
	IEnumerator fetchIAPJsonString()
	{
		string uri_string = "http://www.sollenex.com/api/items.json"; // .com for production.
		
		WWWForm form = new WWWForm();
		form.AddField("api_key",api_key);

		WWW www = new WWW(uri_string,form);
		
		D.Log("[k] Sollenex IAP json fetch attempt.");
		
		// Waits at most 10 seconds of Time.deltaTime, which follows Time.timeScale; after a
		// timeout the loop stops and whatever text is present is still parsed and validated.
		float elapsedTime = 0.0f;
		
		while (!www.isDone)
		{
			if(www.error != null)
			{ 
				D.Log("[k] kong iap fetch www error: " + www.error);
			}
			
			elapsedTime += Time.deltaTime;

			if (elapsedTime >= 10)
			{
				D.LogError("[k] fetch iap json string time out:" + www.error);
				break;
			}	
			
			yield return null;
		}
		
		if(www.error != null)
		{ 
			D.Log("[k] kong iap fetch www error2: " + www.error);
		}
		
		D.Log("[k] Sollenex IAP json fetch return:" + www.text);
			
		iapJson = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
		
		validateIAPJson();
		
		D.Log("[k] Sollenex IAP json loaded:" + iapJsonStatus.ToString());
		
	}
	//---------------------------------------
	public void validateIAPJson()
	{
		//do a quick verification that we've received the data correctly
		if(iapJson != null && iapJson.ContainsKey("success"))
		{
			object output;
			bool tbool = iapJson.TryGetValue("success", out output);		
			UnityEngine.Debug.Log("s " + output.ToString());
			// tbool is overwritten by bool.TryParse of the value's text, so a JSON true (text
			// "True") or the string "true" in any case gives Okay; a failed parse leaves it false
			// and falls through to Error.
			bool.TryParse(output.ToString(), out tbool);
			if(tbool == true)
			{
				//success!
				iapJsonStatus = IAPJsonStatus.Okay;
				return;
			}
		}

		iapJsonStatus = IAPJsonStatus.Error;
		
	}
	//---------------------------------------
	public string getIAPStringValue(string key, int idx, string key2)
	{
		// Returns the string under key2 in element idx of the array stored at key, e.g. key
		// "items" with idx 0 reads items[0][key2]; a missing key, a missing key2 or a non-string
		// value gives null.
		if( iapJsonStatus != IAPJsonStatus.Okay)
		{
			return null;
		}
		
		if(!iapJson.ContainsKey(key))
		{
			return null;
		}
		
		object output;
		if(iapJson.TryGetValue(key, out output))
		{
			object output2;
			Dictionary<string,object>[] items = output as Dictionary<string,object>[];
			if(items[idx].TryGetValue(key2, out output2))
			{
				return output2 as string;
			}
		}
		
		return null;
	}
	//---------------------------------------
	public int getIAPItemCount()
	{
		// -1 means the catalog is not loaded or has no items array, which keeps it distinct from a
		// genuine count of 0.
		if( iapJsonStatus != IAPJsonStatus.Okay)
		{
			return -1;
		}
		
		object output;
		if(iapJson.TryGetValue("items", out output))
		{
			Dictionary<string,object>[] items = output as Dictionary<string,object>[];
			return items.Length;
		}
		
		return -1;
	}	
	//---------------------------------------
	private void initKong()
	{	
		// The fetch and the page initialisation run independently; the typeof guard makes the page
		// script do nothing when the support object is absent, so OnSollenexAPILoaded is then
		// never called.
		StartCoroutine(fetchIAPJsonString() );
		
		D.Log("initKong()");
		Application.ExternalEval(@"if(typeof(sollenexUnitySupport) != 'undefined'){ sollenexUnitySupport.initAPI('KongWebManager', 'OnSollenexAPILoaded');};");
	}
	//---------------------------------------
	public void submitStat(string name, int val)
	{
		D.Log("kongstats.submit '" + name + "' : " +  val);
		// Sends the stat to the page's stats API by name and value; nothing comes back to Unity.
		Application.ExternalCall("sollenex.stats.submit", name, val);
	}
	//---------------------------------------
	public void OnSollenexAPILoaded(string userInfo)
	{
		isSollenex = true;
		D.Log("Kong API Loaded");
		// userInfo is id|name|token, e.g. "42|player|xyz" sets id 42, name player and token xyz; a
		// non-numeric id leaves kong_userid at 0.
		string[] userInfoParams = userInfo.Split('|');
		
		int.TryParse(userInfoParams[0], out kong_userid);
		kong_username = userInfoParams[1];
		gameAuthToken = userInfoParams[2];
		
		
		D.Log("UserID: " + kong_userid);
		D.Log("username: " + kong_username);
		D.Log("gameAuthToken received: " + !string.IsNullOrEmpty(gameAuthToken));
		
	}
	//---------------------------------------
	public void startPurchase(string itemName = "testitm"){
		// Backslashes are doubled before quotes are escaped so the item name stays inside the
		// single-quoted JavaScript literal, e.g. it's becomes it\'s; the other order would double
		// the backslash added for the quote.
		string safeItemName = (itemName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
		
		//start purchase
		Application.ExternalEval(@"sollenex.mtx.purchaseItems(['" + safeItemName + @"'] , onPurchaseResult)");
		
		// Defines the page-level onPurchaseResult handler, which reports 'done' or 'canceled' back
		// to purchaseCallback on the KongWebManager object.
		Application.ExternalEval(@"
function onPurchaseResult(res)
{
	//sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'purchaseCallback', res.success);

	if(res.success)
	{
		sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'purchaseCallback', 'done');
	}
	else
	{
		sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'purchaseCallback', 'canceled');
	}
	
}
			");
		
	}
	
	//VVV THESE ONLY WORK IN BROWSER :(
	//---------------------------------------
	public void purchaseCallback(string s)
	{
		D.Log("purchase callback :" + s);
		
		// Only a completed purchase reaches the backend; 'canceled' is logged and ignored.
		if(s == "done")
		{
			StartCoroutine(consumeItem(gameAuthToken, kong_userid, statHold.userID) );		
		}
	}
	//---------------------------------------
	public void startInventoryCheck()
	{
		// The page replies with the number of items the user holds, or 'err' when the request
		// fails.
		Application.ExternalEval(@"
sollenex.mtx.requestUserItemList(null, onUserItems);
function onUserItems(result){
	if( result.success )
	{
		sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'inventoryCheckCallback', result.data.length);
	}
	else
	{
		sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'inventoryCheckCallback', 'err');
	}
}

		");	
	}
	//---------------------------------------
	public void inventoryCheckCallback(string s)
	{
		D.Log("inv callback :" + s);
		int items = 0;
		// 'err' fails to parse and does nothing; any positive count starts a single consumeItem,
		// not one per item.
		if( int.TryParse(s, out items) )
		{
			if(items > 0)
			{
				StartCoroutine(consumeItem(gameAuthToken, kong_userid, statHold.userID) );
			}
		}
	}	
	//---------------------------------------
	IEnumerator consumeItem(string auth_token, int kongID, int userID)
	{
		// The dev flag is sent as 1 or 0 from LocalSettings.devSettings, and the auth token is
		// URL-escaped since it goes into the query string.
		string isDev = LocalSettings.devSettings ? "1" : "0";

		string uri_string = "http://lh.game-backend.example/consumeKreds.php?game_auth_token=" + WWW.EscapeURL(auth_token ?? string.Empty) + "&kongID=" + kongID + "&userID=" + userID + "&dev=" + isDev;
		D.Log("[k] consume item attempt: kongID=" + kongID + " userID=" + userID + " dev=" + isDev);
		
		WWW www = new WWW(uri_string);
		
		float elapsedTime = 0.0f;
		
		while (!www.isDone)
		{
			elapsedTime += Time.deltaTime;

			if (elapsedTime >= 10)
			{
				D.LogError("consumeItem time out!");
				break;
			}	
			
			yield return null;
		}
		
		// Gold is granted only when the request finished within 10 seconds and the response
		// reports success; a timed-out request is rejected even if it later completes.
		if(!www.isDone || !parseConsumeKredsResponse(www.text))
		{
			D.LogError("consumeItem was not confirmed by the server.");
			yield break;
		}
		
		TransactionData tempData = new TransactionData("gold", "kwp buy1", "kwp buy2", "kwp buy3", 1, 10000);
		ServerManager.Instance.GoldPurchasedWebPlayer(tempData);
	}
	//---------------------------------------
	bool parseConsumeKredsResponse(string s)
	{
		D.Log("cosumeKreds output:" + s);
		
		Dictionary<string,object> results = JsonReader.Deserialize<Dictionary<string,object>>(s);

		if(results == null)
		{
			return false;
		}
		
		//make sure it worked
		bool bSuccess = false;
		object output;
		// Unparseable text, a missing success key or a null value all count as failure; otherwise
		// the value's text must parse as a bool, so true or "true" succeeds.
		if(!results.TryGetValue("success", out output) || output == null)
		{
			return false;
		}
		bool.TryParse( output.ToString(), out bSuccess);

		
		return bSuccess;
	}
	//---------------------------------------	
	bool parseInventoryCheckResponse(string s)
	{
		D.Log("inventory json output:" + s);
		// Counts as success whenever the key success is present, whatever its value.
		Dictionary<string,object> results = JsonReader.Deserialize<Dictionary<string,object>>(s);
		
		if(results == null)
		{
			return false;
		}
		//make sure it worked

		return results.ContainsKey("success");
	}
	
}
