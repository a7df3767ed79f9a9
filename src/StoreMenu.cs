/*
 * Store screen that fills one scroll list with purchasable entries for a chosen category. Setup
 * picks phone or tablet prefabs, wires the back button and loads event replacements when an event
 * is active, then calls Sort. The category buttons call Sort again with a category name. Sort
 * rebuilds the list in three passes: an optional new-player pack, platform store products for the
 * all and vault views, and the regular store items, some swapped for event versions. Update clears
 * the result text after a countdown and refreshes the list arrows each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class StoreMenu : GameMenu
{

    public UIScrollList itemList;
    public SpriteText txtResult;
    public SpriteText txtStoreHead;
    public SpriteText txtStoreDesc;
    public UIButton cancelButt;

    public float resShowCount;
    /// <summary>
    /// Prefab for regular entries, chosen in Setup; Sort instantiates it, so Setup has to run
    /// before the first Sort.
    /// </summary>
    Object storelistitem_prefab;
    public UIRadioBtn bHero, bVault, bItem, bStone;
    public PackedSprite left_arrow, right_arrow;

	/// <summary>
	/// Event versions of store items. This stays empty unless event 6 is active when Setup runs,
	/// and then no item is replaced.
	/// </summary>
	List<EventManager.StoreItemEvent> eventItems = new List<EventManager.StoreItemEvent>();

    public void Setup(string focus)
    {
        Backdrop.make(this.gameObject, this, Backdrop.MultiplayerMenu);
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			storelistitem_prefab = Resources.Load("IPhone/StoreListItem_IPhone");
		}
		else
		{
			storelistitem_prefab = Resources.Load("prefabs/ListItems/StoreListItem");
		}

        //set back button on this menu
        if (cancelButt != null && HexWorldMainManager.Instance.UIref != null)
        {
            // Points the button at the main UI object and names the method it calls there.
            cancelButt.scriptWithMethodToInvoke = HexWorldMainManager.Instance.UIref;
            cancelButt.methodToInvoke = "BackToMain";
        }


        if (EventManager.GetEventID(6) > 0)
            eventItems = EventManager.GetStoreEventItems();


        Sort(focus);
    }

    public void backdropClicked()
    {
        LeaveStore();
    }

    public void LeaveStore()
    {
        HexWorldMainManager.Instance.UIref.BackButtPressed();
    }

    /// <summary>
    /// Values are turned into the strings Sort compares against, so renaming one changes which
    /// branch matches.
    /// </summary>
    enum StoreMenuType
    {
        hot,
        item,
        hero,
        vault,
        all
    }

    /// <summary>
    /// Unrecognised names, including all, keep the current header and highlighted tab and only
    /// rebuild the list.
    /// </summary>
    public void Sort(string cat)
    {

        // True for both the hero and vault views; it controls only whether the new-player pack is
        // added.
        bool isHeroStore = false;

        if (cat == "item")
        {
            if (bStone != null)
                bStone.SetState(0);
            txtStoreHead.Text = "Stones";
            txtStoreDesc.Text = "Stones are needed to promote your heroes to stronger ranks.";
        }
        else if (cat == "hero")
        {
            isHeroStore = true;

            if (bHero != null)
                bHero.SetState(0);

            txtStoreHead.Text = "Heroes";
            txtStoreDesc.Text = "Buy new heroes to aid you in battle.";
        }
        else if (cat == "vault")
        {
            isHeroStore = true;

            if (bVault != null)
                bVault.SetState(0);

            txtStoreHead.Text = "Vault";
            txtStoreDesc.Text = "Crowns and coins can be used to purchase heroes and items.";
        }
        else if (cat == "hot")
        {
            if (bItem != null)
                bItem.SetState(0);

            txtStoreHead.Text = "Gear";
            txtStoreDesc.Text = "New items for your heroes to equip.";
        }


        // Emptied first, so a repeated sort rebuilds the list instead of appending to it.
        itemList.ClearList(true);


        //put the new player pack in, if avail
        if (isHeroStore && !statHold.newPlayPackBought && UserPrefKeys.GetInt("ShopTut", 0) >= 1)
        {
            // Adds at most one entry, the first store item with this item ID. It appears only
            // after the shop tutorial counter reaches 1 and before the pack is bought.
            for (int sI = 0; sI < Database.storeDB.storeItems.Length; sI++)
            {
                if (Database.storeDB.storeItems[sI].itemID == 2733)
                { //newplaypack id
                    GameObject go2;
                    if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                    {
                        go2 = (GameObject)Instantiate(Resources.Load("IPhone/storeListItemNewPack_IPhone"));
                    }
                    else
                    {
                        go2 = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/storeListItemNewPack"));
                    }
                    var si = Database.storeDB.storeItems[sI];
                    go2.GetComponentInChildren<StoreListItemSpecial>().Setup(si);
                    itemList.AddItem(go2);
                    break;
                }
            }
        }


        if ((cat == "all" || cat == "vault") && Database.itemDB.googleStoreList != null && Database.itemDB.googleStoreList.Count > 0)
        {

            for (int gsI = 0; gsI < Database.itemDB.googleStoreList.Count; gsI++)
            {
                var gsIems = Database.itemDB.googleStoreList[gsI];
                // These three product IDs are never listed here.
                if (gsIems.productID == "com.sollenex.mobile.lionhearttactics.t07_pack" || gsIems.productID == "com.sollenex.mobile.lionhearttactics.t07_nbp" || gsIems.productID == "com.sollenex.mobile.lionhearttactics.google.t07_nbp")
                    continue;

                var itemSKU = Database.itemDB.GetGoogleSku(gsIems.productID);

                // A product whose SKU is tied to an event is listed only while that event reports
                // the SKU enabled; SKUs with no event link always pass.
                if (!string.IsNullOrEmpty(itemSKU) && Database.storeDB.eventControlledSkus.ContainsKey(itemSKU))
                {
                    if (!EventManager.EventSkuIsEnabled(Database.storeDB.eventControlledSkus[itemSKU]))
                        continue;
                }

                GameObject holder;
                if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                {
                    holder = (GameObject)Instantiate(Resources.Load("IPhone/StoreListItem2_IPhone"));
                }
                else
                {
                    holder = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/StoreListItem2"));
                }

                holder.GetComponentInChildren<StoreListItem2>().Setup(gsIems);

                itemList.AddItem(holder);
            }
        }


        Database.storeDB.StoreImport si2 = null;
        EventManager.StoreItemEvent si_event = null;


        // Regular items come only from store 1. Event-controlled items, the new-player pack added
        // above and ID 946 are skipped.
        for (int i = 0; i < Database.storeDB.storeItems.Length; i++)
        {
            if (Database.storeDB.storeItems[i].storeID != 1)
                continue;

            // Items whose ID appears as a value in the event SKU map are never listed in this
            // pass.
            if (Database.storeDB.eventControlledSkus.ContainsValue(Database.storeDB.storeItems[i].ID))
                continue;

            //remove standard newbie skeleton pack if needed
            if (Database.storeDB.storeItems[i].itemID == 2706 && UserPrefKeys.GetInt("ShopTut", 0) >= 1)
                continue;

            if (Database.storeDB.storeItems[i].itemID == 2733)
                continue;

            if (Database.storeDB.storeItems[i].ID == 946)
                continue;

            si2 = Database.storeDB.storeItems[i];
            si_event = null;

            // The first event whose replaceID matches swaps in the event's own store item and
            // passes the event along. The category checks below still use the original item's
            // category.
            if (eventItems.Count > 0)
            {
                foreach (EventManager.StoreItemEvent e in eventItems)
                {
                    if (e.replaceID == Database.storeDB.storeItems[i].ID)
                    {
                        si2 = Database.storeDB.GetStoreItem(e.ID);
                        si_event = e;
                        break;
                    }
                }
            }


            // Category numbers per view are hot 1, hero 2, item 3 and vault 4; all takes every
            // item that survived the filters.
            if (cat == "hot" && Database.storeDB.storeItems[i].category == 1)
            {
                GameObject go = (GameObject)Instantiate(storelistitem_prefab);
                go.GetComponentInChildren<StoreListItem>().Setup(si2, si_event);
                itemList.AddItem(go);
                continue;
            }
            else if (cat == "item" && Database.storeDB.storeItems[i].category == 3)
            {
                GameObject go = (GameObject)Instantiate(storelistitem_prefab);
                go.GetComponentInChildren<StoreListItem>().Setup(si2, si_event);
                itemList.AddItem(go);
                continue;
            }
            else if (cat == "hero" && Database.storeDB.storeItems[i].category == 2)
            {
                GameObject go = (GameObject)Instantiate(storelistitem_prefab);
                go.GetComponentInChildren<StoreListItem>().Setup(si2, si_event);
                //give set storebtn an obvious ID
                if (si2.ID == 1) //forestborn
                {
                    // Only the first StoreItemBlock found, inactive ones included, is renamed.
                    go.GetComponentsInChildren<StoreItemBlock>(true)[0].myButt.gameObject.name = "tutBuyWoodHeroButton";
                }
                itemList.AddItem(go);
                continue;
            }
            else if (cat == "vault" && Database.storeDB.storeItems[i].category == 4)
            {
                GameObject go = (GameObject)Instantiate(storelistitem_prefab);
                go.GetComponentInChildren<StoreListItem>().Setup(si2, si_event);
                itemList.AddItem(go);
                continue;
            }
            else if (cat == "all")
            {
                GameObject go = (GameObject)Instantiate(storelistitem_prefab);
                go.GetComponentInChildren<StoreListItem>().Setup(si2, si_event);
                itemList.AddItem(go);
                continue;
            }
        }
    }

    void Update()
    {
        // resShowCount is set from outside. Once it drops to zero or below the result text is
        // cleared, and it then stays non-positive until set again.
        if (resShowCount > 0)
        {
            resShowCount -= Time.deltaTime;
            if (resShowCount <= 0)
            {
                txtResult.Text = "";
            }
        }

        Global.UpdateListArrows(itemList,left_arrow,right_arrow);
    }

    public void StoreHotSort()
    {
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
        Sort(StoreMenuType.hot.ToString());
    }

    public void StoreVaultSort()
    {
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
        Sort(StoreMenuType.vault.ToString());
    }

    /// <summary>
    /// Shows the hot (gear) view, the same as StoreHotSort; stones come from StoreStoneSort.
    /// </summary>
    public void StoreItemsSort()
    {
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
        Sort(StoreMenuType.hot.ToString());
    }

    public void StoreStoneSort()
    {
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
        Sort(StoreMenuType.item.ToString());
    }

    public void StoreHeroesSort()
    {
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_1);
        Sort(StoreMenuType.hero.ToString());
    }

    public void StoreEarnSort()
    {
    }


    #region TESTING BLAH

    /// <summary>
    /// Test purchase: fetches a value from a development server and starts a test purchase with it.
    /// </summary>
    public void StoreFakePurchase()
    {
        StartCoroutine(StoreFakePurchaseRoutine());
    }

    IEnumerator StoreFakePurchaseRoutine()
    {

        string uri_string = "http://devserver.example/admin/verify/prepurchase.php";

        var form = new WWWForm();
        form.AddField("userID", statHold.userID);
        WWW www = new WWW(uri_string, form);

        float elapsedTime = 0f;

        // Polls once per frame. After 10 seconds of waiting it shows a popup and stops waiting.
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 10f)
            {
                HexworldMenuManager.Instance.OpenErrorPopup("Error 1", "Failed to contact server, please try again.", 50f, 50f, 1, 0, true);
                break;
            }
            yield return null;
        }

        // Also fires after a timeout, since the request is still unfinished then, and on any
        // transport error.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Error 2", "Failed to contact server, please try again.", 50f, 50f, 1, 0, true);
            yield break;
        }

        // A body of exactly "error" is the server's failure reply.
        if (www.text == "error")
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Error 3", "Server error, please try again.", 50f, 50f, 1, 0, true);
            yield break;
        }

        // The reply text goes to the purchase call as its second argument, with the fixed test
        // product ID.
        GoogleIAB.purchaseProduct("android.test.purchased", www.text);
    }
    #endregion
}
