using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Google billing events' listener (the "googlelistener" object of the hex world): a paid purchase is
/// handed on to the server, which gives its crowns; the other events are logged. QueryInventoryCheck asks
/// again for the inventory of the Google products.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
	}

	public void QueryInventoryCheck()
	{
		GoogleIAB.queryInventory(Database.itemDB.GetGoogleProductIDs());
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		ServerManager.Instance.GoldPurchaseGoogle(purchase.developerPayload, Database.itemDB.GetGoogleStoreImportItem(purchase.productId));
	}

	void purchaseFailedEvent(string error)
	{
		Debug.Log("purchaseFailedEvent: " + error);
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases)
	{
		Debug.Log("queryInventorySucceededEvent: " + purchases.Count + " purchases");
	}
}
