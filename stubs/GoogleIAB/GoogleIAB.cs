// Stands in for Prime31's Google Play in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase):
// there is no Play Store here, so every purchase fails as unpaid and the inventory holds nothing. Only a
// test's own call to GoogleIAB.testSetPaid makes a product count as bought (the game-server stand-in reads
// the bought ones, as the game's store back end asks Google).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string developerPayload;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", developerPayload: " + developerPayload;
	}
}

public class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;

	internal static void purchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void purchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases);
	}
}

public class GoogleIAB
{
	private static readonly HashSet<string> paidByTest = new HashSet<string>();
	internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	/// <summary>For tests only: the next purchase of sku is answered as paid.</summary>
	public static void testSetPaid(string sku)
	{
		paidByTest.Add(sku);
	}

	public static void init(string publicKey)
	{
		Debug.Log("[GoogleIAB] init: no Play Store here, purchases answer unpaid");
	}

	public static void queryInventory(string[] skus)
	{
		skus = skus ?? new string[0];
		List<GooglePurchase> found = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		Debug.Log("[GoogleIAB] queryInventory of " + skus.Length + " products: " + found.Count + " owned");
		GoogleIABManager.queryInventorySucceeded(found);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!paidByTest.Remove(sku))
		{
			Debug.Log("[GoogleIAB] purchaseProduct " + sku + ": failed, unpaid");
			GoogleIABManager.purchaseFailed("Unable to buy item (response: 1:User canceled)");
			return;
		}
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.developerPayload = developerPayload;
		owned.Add(purchase);
		Debug.Log("[GoogleIAB] purchaseProduct " + sku + ": paid (set by a test)");
		GoogleIABManager.purchaseSucceeded(purchase);
	}
}
