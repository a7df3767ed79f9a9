/*
 * Runs a shop with two columns of packs. Setup copies the normal and gold pack item IDs and fills
 * the two scroll lists with one entry per column every 0.2 seconds. Each buy method checks the
 * token count, buys a limited item, sells three tokens and hides both buy buttons for half a
 * second. UpdateTokenText shows the quantities of items 4121 and 4122, and Update brings the
 * buttons back and refreshes the list arrows every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChristmasBuyMenu : MonoBehaviour
{
	// PUBLIC VARIABLES //
	public SpriteText txtToken;
	public SpriteText txtTokenGold;
	int toks;
	int goldToks;
	
	public UIScrollList rewardList;
	public UIScrollList rewardListGold;
	
	/// <summary>
	/// Seconds until the buy buttons reappear; 0 means they are showing.
	/// </summary>
	float buttHideWait = 0;
	public GameObject buyStandardButt;
	public GameObject buyGoldButt;
	
	public PackedSprite top_arrowL, bottom_arrowL;
	public PackedSprite top_arrowR, bottom_arrowR;
	
	List<int> normIDs;
	List<int> goldIDs;
	
	public gachaEffect gacha_Effect;
	
	public void Setup()
	{
		gacha_Effect.SetParent(this);
		UpdateTokenText();
		
		normIDs = new List<int>();
		goldIDs = new List<int>();
		
		foreach(int i in Database.itemDB.hallonormalPack)
		{
			normIDs.Add(i);
		}
		
		foreach(int i in Database.itemDB.hallogoldPack)
		{
			goldIDs.Add(i);
		}
		
		
		// Starts at once and repeats every 0.2 s. With 5 normal and 3 gold IDs the lists fill over
		// 5 ticks, and the invoke cancels itself on the last one.
		InvokeRepeating("AddToList", 0, 0.2f);
	}
	
	public void UpdateTokenText()
	{
		toks = 0;
		goldToks = 0;
		
		InvItemStruct item = statHold.GetUserItem(4121);
		InvItemStruct goldItem = statHold.GetUserItem(4122);
		// An item the user doesn't have equals default(InvItemStruct), which leaves the count at
		// 0.
		if(item != default(InvItemStruct))
		{
			toks = item.quantity;
		}
		
		if(goldItem != default(InvItemStruct))
		{
			goldToks = goldItem.quantity;
		}
		
		txtToken.Text = toks.ToString();
		txtTokenGold.Text = goldToks.ToString();
	}
	
	public void ConvertTokens()
	{
		D.Log("converting");
		// Needs at least 10 of item 4121; it then buys limited item 219 and sells 10 of item 4121.
		if(statHold.GetUserItem(4121).quantity >= 10)
		{
			
			ServerManager.Instance.BuyLimitedItem(219, null);//vault item
			ServerManager.Instance.SellItem(4121, 10);
			
		}
		else
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Can't convert!","You need 10 easter eggs", 50, 50, 1, 0, true);
		}
	}
	
	public void StorePressed()
	{
		HexworldMenuManager.Instance.OpenStoreMenu("vault", 50, 50, 1);
		CloseMenu();
	}
	
	public void TestBuyPack()
	{
		// Needs at least 3 tokens. It logs the event, buys the pack, sells 3 tokens and hides the
		// buy buttons for 0.5 s.
		if(statHold.GetUserItem(4121).quantity >= 3)
		{
			Dictionary<string, object> eventObj = new Dictionary<string, object>();
			eventObj.Add("type", 1);
			A.addEvent("easterTokenUsed", eventObj);
			ServerManager.Instance.BuyLimitedItem(220, null);//vault item
			ServerManager.Instance.SellItem(4121, 3);
			DisableBuyButts();
			UpdateTokenText();
		}
		else
		{
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't buy!","You need 3 eggs to buy a easter pack. Visit the store?", 
				"vault", 50, 50, 1, false);
		}
	}
	
	public void TestBuyPackGold()
	{
		if(statHold.GetUserItem(4122).quantity >= 3)
		{
			Dictionary<string, object> eventObj = new Dictionary<string, object>();
			eventObj.Add("type", 2);
			A.addEvent("easterTokenUsed", eventObj);
			ServerManager.Instance.BuyLimitedItem(221, null);//vault item
			ServerManager.Instance.SellItem(4122, 3);
			DisableBuyButts();
			UpdateTokenText();
		}
		else
		{
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't buy!","You need 3 golden eggs to buy a golden pack. Visit the store?", 
				"vault", 50, 50, 1, false);
		}
	}
	
	private void PlayEffect(UIScrollList aList, int index)
	{
	}
	
	void AddToList()
	{
		// Stops the repeating invoke once the component has been destroyed; Unity's overloaded ==
		// makes a destroyed object compare equal to null.
		if(gameObject == null || this == null)
		{
			CancelInvoke("AddToList");
			return;
		}
		
		if(normIDs.Count > 0)
		{
			// Both columns use the same list item prefab, and only the ID passed to Setup differs.
			// IDs are taken from the front of each list, so the pack order is kept.
			GameObject itemListing = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/HalloweenPackListItem"));
			HalloweenPackListItem itemList = itemListing.GetComponentInChildren<HalloweenPackListItem>();
			
			itemList.Setup(normIDs[0]);
			rewardList.AddItem(itemListing);
			normIDs.RemoveAt(0);
		}
		
		if(goldIDs.Count > 0)
		{
			GameObject itemListing2 = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/HalloweenPackListItem"));
			HalloweenPackListItem itemList2 = itemListing2.GetComponentInChildren<HalloweenPackListItem>();
			
			itemList2.Setup(goldIDs[0]);
			rewardListGold.AddItem(itemListing2);
			goldIDs.RemoveAt(0);
		}
		
		
		if(normIDs.Count <= 0  && goldIDs.Count <= 0)
		{
			CancelInvoke("AddToList");
		}
	}
	
	void Update()
	{
		if(buttHideWait > 0)
		{
			buttHideWait -= Time.deltaTime;
			
			// The buttons come back on the frame the timer crosses zero, about 0.5 s after a
			// purchase.
			if(buttHideWait <= 0)
			{
				buyStandardButt.SetActive(true);
				buyGoldButt.SetActive(true);
			}
		}
		
		Global.UpdateListArrows(rewardList, top_arrowL, bottom_arrowL);
		Global.UpdateListArrows(rewardListGold, top_arrowR, bottom_arrowR);
	}
	
	private void DisableBuyButts()
	{
		buyStandardButt.SetActive(false);
		buyGoldButt.SetActive(false);
		buttHideWait = 0.5f;
	}
	
	
	public void CloseMenu()
	{
		// Cancels the list filling before destroying, so AddToList is not called again.
		if(IsInvoking("AddToList"))
		{
			CancelInvoke("AddToList");
		}
		Destroy(gameObject);
	}
}
