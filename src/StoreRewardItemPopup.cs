/*
 * Popup listing the items a purchase produced, with the pack's type and repeat cost. Its buttons
 * view heroes, leave to the matching store tab, or buy the same pack again. Setup hides the
 * buy-again button, and Update reveals it after half a second, but only for a non-gacha popup with
 * a positive pack ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreRewardItemPopup : GameMenu
{
	public UIScrollList itemList;
	public SpriteText txtCostAgain;
	public SpriteText txtItemType;
	int thisPackID;
	public PackedSprite costIcon;

	public GameObject buyButt;

	public GameObject IPH_butts1;
	public GameObject IPH_butts2;


	float buyButtWaitTime;
	bool wasGacha;
	
	public void Setup(List<ItemStruct> newItems, int thisPack, bool wasGacha = false, string forceTitle="")
	{
		this.wasGacha = wasGacha;
		thisPackID = thisPack;
		foreach(ItemStruct newItem in newItems)
		{
			GameObject go;
			if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				go = (GameObject)Instantiate(Resources.Load("IPhone/rewardItemListItem_IPhone"));
			}
			else
			{
				go = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/rewardItemLI"));
			}

			go.GetComponentInChildren<ItemListItem>().Setup(newItem);
			itemList.AddItem(go);
		}
		
		int goldCost = 0;
		// Gold cost wins when positive; otherwise the silver cost is shown and the icon switches
		// to frame 1. With neither, 0 is shown.
		if(thisPack > 0)
		{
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
				txtItemType.Text =  Database.itemDB.GetItemInfoByID(thisItem.itemID).name;

			txtCostAgain.Text = goldCost.ToString();
		}

		if(wasGacha)
		{
			// On phones, a gacha result also hides both button groups.
			if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				IPH_butts1.SetActive(false);
				IPH_butts2.SetActive(false);
				buyButt.SetActive(false);
			}
		}

		// A non-empty forced title overrides the pack's item name.
		if(!string.IsNullOrEmpty(forceTitle) && txtItemType != null)
		{
			txtItemType.Text = forceTitle;
		}

		//hide buyagain button unless otherwise stated
		buyButt.SetActive(false);
	}

	public void Update()
	{
		if(buyButtWaitTime < 0.5f && !wasGacha)
		{
			buyButtWaitTime += Time.deltaTime;
			if(buyButtWaitTime >= 0.5f && thisPackID > 0)
			{
				buyButt.SetActive(true);
			}
		}
	}

	public void ViewPressed()
	{
		HexWorldMainManager.Instance.UIref.HeroesPressed();
	}
	
	public void LeavePressed()
	{

		if(wasGacha)
		{
			Destroy(gameObject);
			return;
		}


		string storeCat = "";
		if(thisPackID > 0)
		{
			Database.storeDB.StoreImport thisItem = Database.storeDB.GetStoreItem(thisPackID);
			// Categories 1, 3 and 4 map to hot, item and vault; any other leaves the name empty.
			switch(thisItem.category)
			{
			case 1:
				storeCat = "hot";
				break; 
			case 3:
				storeCat = "item";
				break; 
			case 4:
				storeCat = "vault";
				break; 
			}
			HexworldMenuManager.Instance.OpenStoreMenu(storeCat);
		}

		Destroy(gameObject);
	}
	
	public void AgainPressed()
	{
		buyButt.SetActive(false);
		if(thisPackID > 0)
		{
			// Buys the same pack again before the popup closes; with no pack ID, the popup only
			// closes.
			ServerManager.Instance.StoreBuyItem(thisPackID, 7);
		}
		Destroy(gameObject);
	}
}
