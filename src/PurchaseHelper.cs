using UnityEngine;
using System.Collections.Generic;


public class PurchaseHelper : IIAPCallback {

	/// <summary>
	/// Sorts the store list by price, lowest first, using a selection sort before storing it. A
	/// price that fails to parse counts as 0, so it sorts to the front. A null list leaves
	/// iStoreList unchanged.
	/// </summary>
	public void productListReceivedEvent(List<StoreItem> items){
		if (items != null){
			
			//sort the list based on price
			for (int i = 0; i < items.Count; ++i)
			{
	            //init holding values
	            float mainHold = 0;
	            float testHold = 0;
	            float.TryParse(items[i].price, out mainHold);

	            float lowHold = mainHold;
	            // Only read when a lower price was found, and in that case the inner loop has
	            // already set it.
	            int swapPos = 0;

	            //first get lowest value on network
	            for (int j = i; j < items.Count; j++)
	            {
	                float.TryParse(items[j].price, out testHold);
	                // A strict less-than keeps the first of several equal low prices and leaves
	                // ties in their order.
	                if (testHold < lowHold)
	                {
	                    lowHold = testHold;
	                    swapPos = j;
	                }
	            }

	            //if there is a new low - swap the items, and grindy grind some more
	            if (lowHold < mainHold)
	            {
	                StoreItem tempHold = items[i];
	                items[i] = items[swapPos];
	                items[swapPos] = tempHold;
	            }
			}
			//ok the list should be in order now, set it.
			Database.itemDB.iStoreList = items;
		}
	}
	
	public void productListRequestFailed(string error){
		D.Log("[PURCHASE HELPER] error: " + error);
	}
	
	public void purchaseFailed(string error){
		D.Log("[PURCHASE HELPER] error: " + error);
	}
	
	public void purchaseCancelled(string error){
		D.Log("[PURCHASE HELPER] cancelled: " + error);
	}
	
	public void productPurchaseAwaitingConfirmationEvent (TransactionData transaction){
		D.Log("[PURCHASE HELPER] awaiting Confirm: " + transaction.receipt);
	}
	
	/// <summary>
	/// Only success is passed to the server; the other callbacks just log.
	/// </summary>
	public void purchaseSuccessful(TransactionData transaction){
		D.Log("[PURCHASE HELPER] success: " + transaction.receipt);
		ServerManager.Instance.GoldPurchased(transaction);
	}
}
