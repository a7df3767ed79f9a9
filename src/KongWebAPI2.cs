/*
 * Keeps one persistent bridge object between the game and JavaScript on the hosting web page.
 * Awake asks the page to initialise and reply through SendMessage to OnSollenexAPILoaded; that
 * reply and OnSollenexUserSignedIn each split an "id|name|token" string into the user ID, name and
 * auth token fields. Those fields are read by consumeItem, a coroutine started from
 * purchaseCallback or inventoryCheckCallback, which calls a web endpoint and, on a success reply,
 * reports a gold purchase to ServerManager. Separately, fetchIAPJsonString loads item JSON into
 * iapJson and validateIAPJson sets iapJsonStatus, which gates the two IAP getters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class KongWebAPI2 : MonoBehaviour
{
	/// <summary>
	/// Stays Uninitialized until validateIAPJson runs; the IAP getters return their failure values
	/// unless it is Okay.
	/// </summary>
	public enum IAPJsonStatus
	{
		Uninitialized,
		Okay, Error
		
	}
		
	/// <summary>
	/// Filled from the third '|'-separated field by the two user-info callbacks and empty until one
	/// of them runs.
	/// </summary>
	private string gameAuthToken = string.Empty;
	private string kong_username="Guest";
	/// <summary>
	/// Parsed from the first field with int.TryParse, which writes 0 when the text is not an
	/// integer, so 0 means either no reply yet or an unparsable ID.
	/// </summary>
	private int kong_userid;
    private IAPJsonStatus iapJsonStatus = IAPJsonStatus.Uninitialized;

	
	
	private static KongWebAPI2 instance;
    /// <summary>
    /// Top-level object of the item JSON; null until fetchIAPJsonString deserializes a response.
    /// </summary>
    private Dictionary<string, object> iapJson;

	public string getGameAuthToken()
	{
		return gameAuthToken;
	}
	public int getKongID()
	{
		return kong_userid;
	}
	/// <summary>
	/// Only builds the GameObject: AddComponent runs Awake on the new component at once, and Awake
	/// assigns instance, so the Instance getter can return it in the same call.
	/// </summary>
	public static void create()
	{
		if(instance != null)
		{
			return;
		}
		
		// The name must stay "KongWebManager" because the page scripts built in initKong,
		// showLoginLightBox and startPurchase address SendMessage to an object with exactly this
		// name.
		GameObject goManager = new GameObject("KongWebManager");
		goManager.AddComponent<KongWebAPI2>();
	}
	public static KongWebAPI2 Instance
	{
		get
		{
			if(instance == null)
			{
				create();
			}
			return instance;
		}
	}
	public void Awake()
	{
		
		if(instance != null && instance != this)
		{
			DestroyObject(gameObject);
		}
		instance = this;
		// Survives scene loads so page callbacks arriving later still find the object by name.
		DontDestroyOnLoad(gameObject);
		
		// The page's reply comes later through SendMessage, not as a return value, so the user
		// fields are not set when Awake finishes.
		initKong();
	}
	
	public void Start()
	{
		D.Log("[k] Sollenex web api mono starts.");
	}
	/// <summary>
	/// Polls the request once per frame and stops waiting once accumulated Time.deltaTime reaches
	/// 10 seconds; after that it parses whatever text the request holds.
	/// </summary>
	IEnumerator fetchIAPJsonString()
	{

		string uri_string = "http://www.sollenex.com/api/items.json";
		
		WWW www = new WWW(uri_string);

        D.Log("[k] Sollenex IAP json fetch attempt.");
		float elapsedTime = 0f;
		
		while(!www.isDone)
		{
            
			if(www.error != null)
			{
				D.Log("[k] kong iap fetch www error: " + www.error);
			}
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= 10f)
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

        // validateIAPJson must run after every deserialize so iapJsonStatus describes the current
        // iapJson.
        iapJson = JsonFx.Json.JsonReader.Deserialize<Dictionary<String, object>>(www.text);
        validateIAPJson();

        D.Log("[k] Sollenex IAP json loaded:" + iapJsonStatus.ToString());
	}
	
	public void validateIAPJson()
	{
        if(iapJson != null && iapJson.ContainsKey("success")){
            object suc;
            bool stat = iapJson.TryGetValue("success", out suc);
            Debug.Log("s " + suc.ToString());
            // The stat set by TryGetValue is overwritten here, so only the parsed value decides: a
            // success value whose string form is "True" or "true" gives Okay.
            bool.TryParse(suc.ToString(), out stat);
            if(stat){
                iapJsonStatus = IAPJsonStatus.Okay;
                return;
            }
        }
        // Reached when iapJson is null, has no "success" key, or its value does not parse as true.
        iapJsonStatus = IAPJsonStatus.Error;
    }

    /// <summary>
    /// Treats the value under key as an array of dictionaries and returns entry idx's key2 value
    /// when it is a string; status not Okay, a missing key or key2, or a non-string value give
    /// null. idx must be a valid index into that array. Example: ("items", 0, "name") gives the
    /// first item's name.
    /// </summary>
    public string getIAPStringValue(string key, int idx, string key2)
    {
        if(iapJsonStatus != IAPJsonStatus.Okay){
            return null;
        }
        if(!(iapJson.ContainsKey(key))){
            return null;
        }
        object obj;
        if(iapJson.TryGetValue(key, out obj)){
            object tryInnerValue;
            Dictionary<String, object>[] idx_dic = obj as Dictionary<String, object>[];
            if(idx_dic[idx].TryGetValue(key2, out tryInnerValue)){
                return tryInnerValue as string;
            }   
        }
        return null;
    }

    /// <summary>
    /// Returns the length of the "items" array, or -1 when status is not Okay or "items" is absent,
    /// so callers can tell no data from zero items.
    /// </summary>
    public int getIAPItemCount()
    {
        if(iapJsonStatus != IAPJsonStatus.Okay){
            return -1;
        }
        object obj;
        if(iapJson.TryGetValue("items", out obj)){
            object tryInnerValue;
            Dictionary<String, object>[] idx_dic = obj as Dictionary<String, object>[];
            return idx_dic.Length;
        }
        return -1;
    }
	
	private void initKong()
	{		
		D.LogWarning("initKong()");
		// The typeof guard makes the script do nothing on a page without the support object, in
		// which case OnSollenexAPILoaded is never called.
		Application.ExternalEval("if(typeof(sollenexUnitySupport) != 'undefined'){ "
		                                  + "sollenexUnitySupport.initAPI('KongWebManager', 'OnSollenexAPILoaded');"			
		                                  + "};");
	}
	
	public void submitStat(string name, int val)
	{

		D.LogWarning(">>> KONGSTATS.submit '" + name + "' : " + val);
		// ExternalCall invokes the named page function with name and val as its arguments.
		Application.ExternalCall("sollenex.stats.submit", name, val);
	}

	public void showLoginLightBox(){
		// The login listener is registered before the registration box opens so the login event is
		// caught; on login it sends "id|name|token" to OnSollenexUserSignedIn.
		Application.ExternalEval("sollenex.services.addEventListener('login', function(){\n"
                                    + "\t\t\t\tvar services = sollenex.services;\n"
                                    + "\t\t\t\tvar params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');\n"
                                    + "\t\t\t\tsollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'OnSollenexUserSignedIn', params);\n"
                                    + "\t\t\t\t});");
        Application.ExternalEval("sollenex.services.showRegistrationBox();");
	}

    
    /// <summary>
    /// Expects at least three '|'-separated fields, since indexes 1 and 2 are read unchecked.
    /// Example: "42|player|abc" sets the ID to 42, the name to "player" and the token to "abc".
    /// </summary>
    public void OnSollenexAPILoaded(string userInfo)
    {
    	D.Log("[k] Kong API Loaded");
        string[] parameters = userInfo.Split('|');
        int.TryParse(parameters[0], out kong_userid);            
        kong_username = parameters[1];
        gameAuthToken = parameters[2];
    }
	
	/// <summary>
	/// Parses the same "id|name|token" format as OnSollenexAPILoaded, then lets the start scene
	/// move on.
	/// </summary>
	public void OnSollenexUserSignedIn(string userInfo)
	{	
		D.Log("[k] Kong User Logged In");
		string[] parameters = userInfo.Split('|');
        int.TryParse(parameters[0], out kong_userid);            
        kong_username = parameters[1];
        gameAuthToken = parameters[2];

        D.Log("UserID: " + kong_userid);
		D.Log("username: " + kong_username);
        D.Log("gameAuthToken: " + (string.IsNullOrEmpty(gameAuthToken) ? "none" : "***"));
        
        attemptCallProceed(); //calls the proceed method in kongWeb check at the start scene..

	}
    /// <summary>
    /// Finds the KongWebCheck object by name and calls proceed; if the scene has no such object or
    /// component, sign-in only updates the fields.
    /// </summary>
    private void attemptCallProceed()
    {
        GameObject kongWebCheck = GameObject.Find("KongWebCheck");
        if(kongWebCheck != null){
            KongWebCheck sc = kongWebCheck.GetComponent<KongWebCheck>();
            if(sc != null){
                sc.proceed();
            }
        }
    }

	public void startPurchase(string itemName="testitm")
    {

        // Asks the page to buy a one-item list, with onPurchaseResult as the handler defined in
        // the next script; success sends "done_" plus the item name to purchaseCallback, anything
        // else sends "canceled". Example: itemName "gems" sends "done_gems".
        Application.ExternalEval("sollenex.mtx.purchaseItems(['" + itemName + "'] , onPurchaseResult)");
        Application.ExternalEval("function onPurchaseResult(res){" +
                                 "if(res.success){" +
                                 "sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'purchaseCallback', 'done_"+itemName+"');" +
                                 "}else{" +
                                 "sollenexUnitySupport.getUnityObject().SendMessage('KongWebManager', 'purchaseCallback', 'canceled');" +
                                 "}" +
                                 "}");

    }
    
    public void purchaseCallback(string s)
    {
        D.Log("purchase callback :" + s);
        // "canceled" and "false" end the flow; any other string counts as a completed purchase.
        if(s == "canceled" || s=="false"){
            return;
        }
        // The special-pack check runs before consumeItem starts, so its flag is set whether or not
        // the consume call later succeeds.
        if(IAP.isSpecialPack("done_", s)){
            specialIAPPackage(); //locally set special IAP pack bool
        }
        StartCoroutine(consumeItem(gameAuthToken, kong_userid, statHold.userID  /*userid should be same as the one used for making kred purchases*/ ));
    }
    /// <summary>
    /// Sets statHold.newPlayPackBought and forwards a fixed StoreBuyItem request to ServerManager.
    /// </summary>
    private void specialIAPPackage()
    {
        D.Log("[k] special IAP package success");
        D.Log("BUYING FIRSTTIMEPACK");
        statHold.newPlayPackBought = true;
        ServerManager.Instance.StoreBuyItem(876, 4);
    }

    public void startInventoryCheck() // not in use, purchase does it for us
    {
    }
    
    public void inventoryCheckCallback(string s)
    {
        
        D.Log("inv callback :" + s);
        int balance = 0;
        // Only a string that parses to a positive integer starts consumeItem; non-numeric, zero or
        // negative input does nothing.
        if(Int32.TryParse(s,out balance)){
            if(balance > 0){
            	StartCoroutine(consumeItem(gameAuthToken, kong_userid, statHold.userID  /*userid should be same as the one used for making kred purchases*/ ));
            }
        }
    }


	/// <summary>
	/// Sends the token, both IDs and a dev flag to the consume endpoint, waits up to about 10
	/// seconds, passes the reply text and error to A.addEvent as "kred_attempt", and grants gold
	/// through ServerManager only when the reply parses with success true.
	/// </summary>
	IEnumerator consumeItem(string auth_token, int kongID, int userID)
	{
        // LocalSettings.devSettings becomes "1" or "0" in the query string.
        var isDev = taldavio.Local.LocalSettings.devSettings ? "1" : "0";
		string uri_string = "http://api.example/consumeKreds.php?"+
                            "game_auth_token="+auth_token+
                            "&kongID="+kongID+
                            "&userID="+userID +
                            "&dev=" + isDev;
		D.Log("[k] consume item attempt: kongID=" + kongID + " userID=" + userID);
		WWW www = new WWW(uri_string);
			
		float elapsedTime = 0f;
		while(!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= 10f)
			{
				D.LogError("consumeItem time out!");
				break;
			}
			yield return null;
		}
		Dictionary<string,object> anData = new Dictionary<string, object>();
		anData.Add("userID",userID);
		anData.Add("kongID",kongID);
		anData.Add("did_complete",true);
		if(!string.IsNullOrEmpty(www.text)){
			anData.Add("text",www.text);
		}
		if(!string.IsNullOrEmpty(www.error)){
			anData.Add("error",www.error);
		}
		A.addEvent("kred_attempt",anData);
        
		if(parseConsumeKredsResponse(www.text))
		{
		    TransactionData tempData = new TransactionData("gold", "kwp buy1", "kwp buy2", "kwp buy3", 1, 10000);
            ServerManager.Instance.GoldPurchasedWebPlayer(tempData);
		}
	}
	
	/// <summary>
	/// Returns false when the text deserializes to null; otherwise the reply must contain "success"
	/// holding a boolean, as the key lookup and cast require.
	/// </summary>
	private bool parseConsumeKredsResponse(string s)
	{
		D.Log("cosumeKreds output:" + s);
        var jobj = JsonFx.Json.JsonReader.Deserialize<Dictionary<String, object>>(s);
        if (jobj == null) return false;
        return (bool)jobj["success"];
	}
    
    /// <summary>
    /// Unlike parseConsumeKredsResponse, only checks that a "success" key exists, not its value.
    /// </summary>
    private bool parseInventoryCheckResponse(string s)
    {
        D.Log("inventory json output:" + s);

         var jobj = JsonFx.Json.JsonReader.Deserialize<Dictionary<String, object>>(s);
        if (jobj == null) return false;
        return (jobj.ContainsKey("success"));
    }
}
