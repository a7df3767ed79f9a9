/*
 * Phone popup listing the items a pack purchase gave, with the repeat cost and a buy-again button.
 * Start hides that button and Update reveals it after 0.8 seconds. Leaving always returns to the
 * hot store tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreRewardItem_IPhone : GameMenu
{
	public UIScrollList itemList;
	public SpriteText txtCostAgain;
	public SpriteText txtItemType;


	int thisPackID;
	public PackedSprite costIcon;

	public GameObject buyButt;


	float buyButtWaitTime;

	void Start()
	{
		buyButt.SetActive(false);
	}

	public void Setup(List<ItemStruct> newItems, int thisPack)
	{
		D.LogWarning("[BUY BUG CHECK] ITEM MENU IS OPEN");

		thisPackID = thisPack;
		foreach(ItemStruct newItem in newItems)
		{
			GameObject go;
			go = (GameObject)Instantiate(Resources.Load("IPhone/itemListItem_IPhone"));
			go.GetComponentInChildren<ItemListItem>().Setup(newItem);
			itemList.AddItem(go);
		}
		
		int goldCost = 0;
		// The store item is looked up without first checking the pack ID.
		Database.storeDB.StoreImport thisItem = Database.storeDB.GetStoreItem(thisPack);
		if(thisItem.goldCost > 0)
		{
			goldCost = thisItem.goldCost;
		}
		else if(thisItem.silverCost > 0)
		{
			goldCost = thisItem.silverCost;
			costIcon.PlayAnim(1);
		}

		if(txtItemType != null)
			txtItemType.Text = Database.itemDB.GetItemInfoByID(thisItem.itemID).name;
		
		txtCostAgain.Text = goldCost.ToString();
	}

	public void Update()
	{
		if(buyButtWaitTime < 0.8f)
		{
			buyButtWaitTime += Time.deltaTime;
			if(buyButtWaitTime >= 0.8f)
			{
				buyButt.SetActive(true);
			}
		}
	}

	public void ViewPressed()
	{
	}
	
	public void LeavePressed()
	{

		CloseMenu();
		HexworldMenuManager.Instance.OpenStoreMenu("hot");
	}
	
	public void AgainPressed()
	{
		buyButt.SetActive(false);
		// The popup stays open after buying again; only the button is hidden.
		ServerManager.Instance.StoreBuyItem(thisPackID, 7);
	}
}
