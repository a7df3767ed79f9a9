/*
 * Fills the PVP event progress menu. Setup finds the live PVP event and destroys the menu when
 * there is none, then loads phone or tablet list row prefabs by display quality and shows the
 * current kill count. It walks the event's reward tiers to set the progress bar and the next-tier
 * texts, then adds one list row per reward item, picking the row prefab by item category. The two
 * button handlers close the menu or open the multiplayer menu.
 */
using UnityEngine;

using System.Collections.Generic;


public class event_COH_progress : GameMenu
{
	public SpriteText txtInstructions;
	public SpriteText txtKillCount;
    public SpriteText txtTimeLeft;
    public SpriteText txtNextRewardTier;
	public SpriteText txtNextRewardItem;
    
    /// <summary>
    /// Kills needed for the next unreached tier; it stays 0 when every tier is reached, so the tier
    /// text then shows "next: 0".
    /// </summary>
    private int killNext = 0;
    private int currKills = 0;

    public UIProgressBar progressBar;
    public UIScrollList rewardItemList;

    private Object rewardUnitPrefab;
    private Object rewardItemPrefab;
    private Object rewardStoreItemPrefab;

    private EventManager.EventObject myEventObj;
#region INIT
    public void Setup()
    {
        myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.PVP_EVENT));
        if (myEventObj == null)
        {
            Destroy(this.gameObject);
            return;
        }

        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            rewardItemPrefab = Resources.Load("IPhone/event/eventItemListItem_IPhone");
        }
        else
        {
            rewardItemPrefab = Resources.Load("prefabs/ListItems/eventItemListItem");
        }

        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            rewardUnitPrefab = Resources.Load("IPhone/event/eventUnitListItem_IPhone");
        }
        else
        {
            rewardUnitPrefab = Resources.Load("prefabs/ListItems/eventUnitListItem");
        }

        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            rewardStoreItemPrefab = Resources.Load("IPhone/event/eventStoreListItem_IPhone");
        }
        else
        {
            rewardStoreItemPrefab = Resources.Load("prefabs/ListItems/eventStoreListItem");
        }


        if (EventManager.eventKills != null)
        {
            if (EventManager.eventKills.ContainsKey(myEventObj.ID))
            {
                currKills = EventManager.eventKills[myEventObj.ID];
                txtKillCount.Text = currKills.ToString();
            }
        }

        List<int> killsForPrize = new List<int>();
        List<int> topTierNeeded = new List<int>();

        List<ItemStruct> rewardItems = new List<ItemStruct>();
        
        bool foundNext = false;


        // Clears earlier rows so that running Setup again does not duplicate them.
        if(rewardItemList.Count > 0)
            rewardItemList.ClearList(true);

        if (myEventObj.pvpRew != null)
        {
            for (int k = 0; k < myEventObj.pvpRew.Length; k++)
            {
                // The first tier in array order with more kills than currKills sets killNext, the
                // bar and the item name. For example, tiers 10, 25 and 50 with 30 kills give
                // killNext 50 and a bar value of 0.6.
                if (!foundNext)
                {
                    if (currKills < myEventObj.pvpRew[k].kills)
                    {
                        if (myEventObj.pvpRew[k].kills > killNext)
                        {
                            foundNext = true;
                            killNext = myEventObj.pvpRew[k].kills;

                            if (progressBar != null)
                            {
                                float percentComplete = (float)currKills / (float)killNext;
                                progressBar.Value = percentComplete;
                            }
                            if (txtNextRewardItem != null)
                            {
                                txtNextRewardItem.Text = "next: " + Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(myEventObj.pvpRew[k].liID).iID).name;
                            }
                        }
                    }
                }

                // These lists keep the tier order of pvpRew, and idx below reads them at the same
                // position as rewardItems.
                killsForPrize.Add(myEventObj.pvpRew[k].kills);
                topTierNeeded.Add(myEventObj.pvpRew[k].topReq);

                if (txtNextRewardTier != null)
                {
                    txtNextRewardTier.Text = "next: " + killNext;
                }

                rewardItems.Add(Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(myEventObj.pvpRew[k].liID).iID));
            }
        }
        int idx = 0;
        foreach (ItemStruct pItem in rewardItems)
        {
            GameObject listItemGO = null;

            int killsNeeded = killsForPrize[idx];
            // A reached tier is passed as 0 kills needed.
            if (currKills >= killsNeeded) {
                killsNeeded = 0;
            }

            // Categories 1 to 6 use the item row; 7, 9 and 10 use the store row; 8 uses a unit row
            // built from the tavern unit whose ID is val1. Any other category adds no row.
            if (pItem.category >= 1 && pItem.category <= 6)
            {
                listItemGO = (GameObject)Instantiate(rewardItemPrefab);
                listItemGO.GetComponentInChildren<eventItemListItem>().Setup(pItem,killsNeeded,topTierNeeded[idx]);
            }
            else if(pItem.category == 7 || pItem.category == 9 || pItem.category == 10)
            {
                Database.storeDB.StoreImport pStoreItem = Database.storeDB.GetStoreItem(Database.storeDB.GetStoreItemID(pItem.id,1));
                listItemGO = (GameObject)Instantiate(rewardStoreItemPrefab);
                if (listItemGO != null)
                {
                    listItemGO.GetComponentInChildren<eventStoreListItem>().Setup(pItem, killsNeeded, topTierNeeded[idx]);
                }
            }
            else if (pItem.category == 8)
            {
                TavernUnitStruct pTavUnit = statHold.GetFromTavID((int)pItem.val1);

                if (pTavUnit != default(TavernUnitStruct))
                {
                    // Tavern units with a non-positive tavID are skipped, and idx is advanced
                    // before continue to keep it aligned with the tier lists.
                    if (pTavUnit.tavID <= 0)
                    {
                        idx++;
                        continue;
                    }
                    listItemGO = (GameObject)Instantiate(rewardUnitPrefab);
                    listItemGO.SetActive(true);

                    listItemGO.GetComponentInChildren<eventUnitListItem>().Setup(pTavUnit.classID, pTavUnit.name, pTavUnit.unitLevel,	killsNeeded,topTierNeeded[idx]);
                }
            }

            if (listItemGO != null)
            {
                EzListSaver.AddToList(rewardItemList, listItemGO);
            }

            idx++;
        }
    }
#endregion



    public void CancelPressed()
    {
        Destroy(this.gameObject);
    }

	public void BattlePressed()
	{
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10,true,50f,50f,1);
	}
}
