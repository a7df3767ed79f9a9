/*
 * Lazily builds a table of in-app purchase items, keyed by product ID, from the "appleIAP" text
 * held by DownloadManager and serves lookups from it. The first getData or getAllData call
 * triggers initData, which also subscribes reset to the JSON reset event. reset drops the table
 * and unsubscribes, so the next lookup reloads it and subscribes once more. AppleIAPItem is the
 * read-only record stored for each product.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class AppleIAPDB{
	
	private static Dictionary<string, AppleIAPItem> data;
	
	/// <summary>
	/// Returns null when the id is not in the table.
	/// </summary>
	public static AppleIAPItem getData(string id){
		if(data == null){
			initData();
		}
		
		AppleIAPItem aii = null;
		if(data != null){
			data.TryGetValue(id, out aii);	
		}
		
		return aii;
	}
	
	/// <summary>
	/// Returns the shared dictionary itself, so any change a caller makes is seen by every later
	/// lookup until a reset.
	/// </summary>
	public static Dictionary<string, AppleIAPItem> getAllData(){
		if(data == null){
			initData();
		}
		
		return data;
	}
	
	private static void initData(){
		DownloadManager.jsonResetEvent += reset;
		
		data = new Dictionary<string, AppleIAPItem>();
		
		IAPImport[] skillActions = JsonReader.Deserialize<IAPImport[]>(DownloadManager.getTextFromFile("appleIAP"));

		for(int i = 0; i < skillActions.Length; i++){
			// A productID that appears twice in the JSON makes Dictionary.Add throw.
			data.Add(skillActions[i].productID, new AppleIAPItem(skillActions[i].productID, 
																skillActions[i].gold,
																skillActions[i].refName,
																skillActions[i].usd,
																skillActions[i].pricingTier,
																skillActions[i].appleID,
																skillActions[i].resourceName,
																skillActions[i].sku
																));
		}
	}
	
	private static void reset(){
		data = null;
		DownloadManager.jsonResetEvent -= reset;
	}
	
	private class IAPImport{
		public string productID = string.Empty;
		public int gold;
		public string refName = string.Empty;
		public float usd;
		public int pricingTier;
		public string appleID = string.Empty;
		public string resourceName = string.Empty;
		public string sku = string.Empty;	
	}
}


public class AppleIAPItem{
	public readonly string productID;
	public readonly int gold;
	public readonly string refName;
	public readonly float usd;
	public readonly int pricingTier;
	public readonly string appleID;
	public readonly string resourceName;
	public readonly string sku;
	
	public AppleIAPItem(string prodID, int goldAmount, string refName, float usd, int pricingTier, string appleID, string resourceName, string sku){
		productID = prodID;
		gold = goldAmount;
		this.refName = refName;
		this.usd = usd;
		this.pricingTier = pricingTier;
		this.appleID = appleID;
		this.resourceName = resourceName;
		this.sku = sku;
	}
}
