// Stands in for the Google billing plugin's event listener behaviour (the "googlelistener" scene object):
// it logs the billing events and, on QueryInventoryCheck, asks again for the inventory last queried.
using System.Collections.Generic;
using UnityEngine;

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
		GoogleIAB.queryInventory(GoogleIAB.lastQueriedSkus);
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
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
