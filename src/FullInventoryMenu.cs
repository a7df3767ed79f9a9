/*
 * Shows the player's inventory one category at a time, builds the list a row at a time across
 * frames, shows details for the selected item, and sends sell requests. Setup counts how many
 * units hold each item ID, and SortWep then fills the first category. Each Sort method clears the
 * detail panel and calls PopulateItemList, which splits matching stacks into an unequipped and an
 * equipped pending list and empties the visible list. Update then drains those lists into rows,
 * and each row calls ItemSelected when tapped. Sell requests go to ServerManager, and SellSuccess
 * updates the matching row. sellButtActiveTimer hides the sell button for a short time after each
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullInventoryMenu: GameMenu 
{
	public BulkScrollList itemList;
    public UIScrollList consumeList;
    private UnityEngine.Object itemListObject;
	
	public GameObject buttSell;
	public GameObject infoPart;

    public GameObject confirmSellAll;
    public GameObject buttSellAll;
	
	private GameObject anItem;
	/// <summary>
	/// Unequipped stacks waiting to become rows, sorted by ascending level. Update takes from the
	/// end, so the highest-level rows are created first.
	/// </summary>
	private List<InvItemStruct> putItemList=new List<InvItemStruct>();
    /// <summary>
    /// Equipped stacks waiting to become rows. This list is not sorted, and Update drains it only
    /// after putItemList is empty, so equipped rows come after all unequipped ones.
    /// </summary>
    private List<InvItemStruct> putItemEquippedList = new List<InvItemStruct>();
	private InvItemStruct selectedItem=new InvItemStruct();
	
	/// <summary>
	/// Seconds left until Update shows buttSell again. Sell actions set it to 0.3. SellSuccess sets
	/// it to -10 so the button stays hidden, because Update only counts down positive values.
	/// </summary>
	private float sellButtActiveTimer=0;
	
	public PackedSprite rankImg;
	
    public SpriteText txtItem_name;
    public SpriteText txtItem_type;
    public SpriteText txtItem_sellPrice;
    public SpriteText txtItem_desc;
    public SpriteText txtStats;

    public SpriteText txtSellAllInfo;
	
	public PackedSpriteSelector avatar;
    public PackedSpriteSelector topImgWep;
    public PackedSpriteSelector topImgArm;
    public PackedSpriteSelector topImgA1;
    public PackedSpriteSelector topImgA2;
    public PackedSpriteSelector topImgStone;
    public PackedSpriteSelector topImgCraft;

	public PackedSprite left_arrow;
	public PackedSprite right_arrow;
    /// <summary>
    /// Maps an item ID to the number of unit slots that hold it, across the four slots checked in
    /// Setup. Two units with the same weapon give a count of 2. The map is filled only in Setup.
    /// </summary>
    private Dictionary<int,int> equippedList=new Dictionary<int,int>();
    /// <summary>
    /// Time since the last row was created, reset to zero after each row.
    /// </summary>
    private float listTimer=0;
	
	/// <summary>
	/// The highlighted row. It is used to deselect the old row and to drop a repeated ItemSelected
	/// call for the same row.
	/// </summary>
	private UIListItem lastselected;

    int UpgradingItemID = 0;

	public void Setup ()
	{
        confirmSellAll.SetActive(false);

		Backdrop.make(this.gameObject, this, Backdrop.Exclusive); // Backdrop

        //default sprite
        topImgWep.SetSprite("sword-wyrmstriker");
        topImgArm.SetSprite("armour-recruitplate");
        topImgA1.SetSprite("head-boarcowl");
        topImgA2.SetSprite("trink-magic");
        topImgStone.SetSprite("stone-king-epic");
        topImgCraft.SetSprite("crafting-oakwood");

        //going through userunits and determining which are equipped
        foreach (UnitStruct us in statHold.userUnits)
        {
            // Slots with an ID of 0 or less are empty and are not counted.
            if (us.itemW > 0)
            {
                EquipTrack(us.itemW);
            }
            if (us.itemArm > 0)
            {
                EquipTrack(us.itemArm);
            }
            if (us.itemA1 > 0)
            {
                EquipTrack(us.itemA1);
            }
            if (us.itemA2 > 0)
            {
                EquipTrack(us.itemA2);
            }
        }
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            itemListObject = Resources.Load("prefabs/ListItems/FullInvListItem");
        }
        else
        {
            itemListObject = Resources.Load("prefabs/ListItems/FullInvListItem");
        }
	    // The order matters here. equippedList and itemListObject must both be ready before
	    // SortWep, because PopulateItemList splits stacks by equippedList and Update builds rows
	    // from itemListObject.
	    buttSell.SetActive(false);
		SortWep();
        avatar.gameObject.SetActive(false);

        SetupConsumableSection();
	}

    /// <summary>
    /// Merges every category 11 stack with a positive quantity into a single "Health Boost" row
    /// carrying the summed quantity. Stacks of 3 and 2 give one row of 5. Other fields come from
    /// the last matching stack, and no row is added when the total is 0.
    /// </summary>
    private void SetupConsumableSection()
    {
        if (consumeList != null)
        {
            consumeList.ClearList(true);
        }

        UnityEngine.Object consumable_item_list;
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            consumable_item_list = Resources.Load("prefabs/ListItems/consumableItemListItem");
        }
        else
        {
            consumable_item_list = Resources.Load("prefabs/ListItems/consumableItemListItem");
        }

        int total_cons = 0;
        InvItemStruct current_cons_iis = new InvItemStruct();
        foreach (InvItemStruct iis in statHold.userInventory)
        {
            if (iis.item.category == 11 && iis.quantity > 0 ) //pots
            {
                current_cons_iis = iis;
                total_cons += iis.quantity;
            }
        }
        if (total_cons > 0)
        {
            GameObject anItem = null;
            anItem = (GameObject)Instantiate(consumable_item_list);
            current_cons_iis.item.name = "Health Boost";
            current_cons_iis.quantity = total_cons;
            anItem.GetComponentInChildren<consumableItemListItem>().Setup(current_cons_iis);
            consumeList.AddItem(anItem);
        }
        
    }

    /// <summary>
    /// Adds one holder for itemID; a new key starts at 1.
    /// </summary>
    public void EquipTrack(int itemID)
    {
        if (equippedList.ContainsKey(itemID))
        {
            equippedList[itemID] += 1;
        }
        else
        {
            equippedList.Add(itemID, 1);
        }
    }

	
	public void backdropClicked(){
		Destroy(this.gameObject);
	}

    /// <summary>
    /// Stacks with zero quantity are skipped, and a stack goes to the equipped list if any unit
    /// holds its ID.
    /// </summary>
    public void PopulateItemList(int cat) // 1 wep, 2 arm, 3 item
    {
        putItemList.Clear();
        putItemEquippedList.Clear();
        if ((statHold.userInventory != null) && (statHold.userInventory.Count > 0))
        {
            foreach (InvItemStruct iis in statHold.userInventory)
            {
                if (iis.item.category == cat && (iis.quantity > 0))
                {
                    if (equippedList.ContainsKey(iis.item.id))
                    {
                        putItemEquippedList.Add(iis);
                    }
                    else
                    {
                        putItemList.Add(iis);
                    }

                }
            }
        }
        if (putItemList.Count > 0)
        {
            // Insertion sort on item.level. Only strictly greater levels swap, so equal levels
            // keep their inventory order. For example, levels [5,2,7] become [2,5,7].
            for (int i = 0; i < putItemList.Count; i++)
            {
                for (int j = i; j > 0; j--)
                {
                    if (putItemList[j - 1].item.level > putItemList[j].item.level)
                    {
                        InvItemStruct swapIt = putItemList[j - 1];
                        putItemList[j - 1] = putItemList[j];
                        putItemList[j] = swapIt;
                    }
                }
            }
        }

        // Only the visible rows are cleared here; Update recreates them from the pending lists
        // over the next frames.
        if (itemList.Count > 0)
        {
            itemList.ClearList(true);
        }
    }

	public void ItemSelected(InvItemStruct iis, bool isSellable=true, bool equipLocked=false)
	{
        if (lastselected != null && itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true).Length == 1 && itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0] == lastselected)
        {
            //this is being called again from disable of uilistitem and making it call twice
            return;
        }
		infoPart.SetActive (true);
		selectedItem=iis;
		// The sell button is shown first and then hidden again below if the item cannot be sold.
		ItemStruct theItem=iis.item;
		
		buttSell.SetActive(true);
		txtItem_name.Text=theItem.name;
		txtItem_desc.Text=theItem.desc;

        txtStats.SetColor(Color.green);
        txtStats.Text = string.Empty;
        if (theItem.category != 5) // not a stone
        {
            txtStats.Text = theItem.GetStatString();
        }
        
        avatar.gameObject.SetActive(true);
        string INVLegendFolder2 = Database.itemDB.GetItemAvatar(iis.item.id);
        if (!string.IsNullOrEmpty(INVLegendFolder2))
        {
            if (avatar != null)
            {
                avatar.SetSprite(INVLegendFolder2);
            }
        }

        //SELL PRICE
        int storeItemID = Database.storeDB.GetStoreItemID(iis.item.id, 2);
        // A store ID of 0 or less means the item has no store entry, so no price is shown;
        // otherwise the entry's sellSilverPrice is shown.
        if (storeItemID <= 0)
        {
            txtItem_sellPrice.Text = string.Empty;
        }
        else
        {
            int sellval = Database.storeDB.GetStoreItem(storeItemID).sellSilverPrice;
            txtItem_sellPrice.Text = sellval.ToString();
        }
        // When the item cannot be sold, a red message replaces the stats and the price, and the
        // sell button is hidden. equipLocked picks the message saying all copies are in use.
        if (!isSellable)
        {
            txtStats.SetColor(Color.red);
            if (equipLocked)
            {
                txtStats.Text = "Cannot sell! All are in use";
            }
            else
            {
                txtStats.Text = "Cannot sell";
            }
            
            txtItem_sellPrice.Text = string.Empty;
            buttSell.SetActive(false);
        }
        
		// selection animation
		itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0].selected=true;
		// Moves the highlight. The clicked row becomes selected, and the previous row is
		// deselected unless it is the same row. The clicked row is then remembered for the
		// duplicate check above.
		if(lastselected != null && itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0] != lastselected)
			lastselected.selected=false;
		lastselected=itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0];

        // The rank letter is looked up with level plus one.
        rankImg.PlayAnim(Database.classDB.GetRankLetter(iis.item.level+1));
	}

	/// <summary>
	/// Hides and blanks the detail panel. Every Sort method calls it before repopulating, so no
	/// stale selection stays on screen.
	/// </summary>
	private void ItemSelectedNone()
	{
		infoPart.SetActive(false);
		buttSell.SetActive(false);
        avatar.gameObject.SetActive(false);
		txtItem_desc.Text=string.Empty;
        txtItem_name.Text = string.Empty;
        txtItem_type.Text = string.Empty;
		txtItem_sellPrice.Text=string.Empty;
        txtStats.Text = string.Empty;
	}

    /// <summary>
    /// Runs when the sell-all confirmation is accepted. It sells the stack minus the equipped
    /// copies, so a stack of 5 with 2 equipped sells 3.
    /// </summary>
    public void SellAllPressedInner()
    {
        confirmSellAll.SetActive(false);
        int storeItemID = Database.storeDB.GetStoreItemID(selectedItem.item.id, 2);
        int quantity_to_sell = selectedItem.quantity;
        if (equippedList.ContainsKey(selectedItem.item.id))
        {
            quantity_to_sell -= equippedList[selectedItem.item.id];
        }
        if (storeItemID <= 0)
        {
            D.Log("store item not found for id: " + selectedItem.item.id);
        }
        else
        {
            ServerManager.Instance.SellItem(selectedItem.item.id, quantity_to_sell);

            buttSell.SetActive(false);
            sellButtActiveTimer = 0.3f;
        }
    }

    public void NoSellAllPressed()
    {
        confirmSellAll.SetActive(false);
    }

    /// <summary>
    /// Opens the confirmation only while buttSell is visible and the item has a store entry. The
    /// quantity shown is worked out the same way as in SellAllPressedInner.
    /// </summary>
    public void SellAllPressed()
    {
        int storeItemID = Database.storeDB.GetStoreItemID(selectedItem.item.id, 2);
        int quantity_to_sell = selectedItem.quantity;
        if (equippedList.ContainsKey(selectedItem.item.id))
        {
            quantity_to_sell -= equippedList[selectedItem.item.id];
        }
        if (buttSell.activeInHierarchy && storeItemID > 0)
        {
            confirmSellAll.SetActive(true);
            Color c = new Color(0.63f, 1, 0.44f);
            txtSellAllInfo.Text =  Color.white + "Sell  " + c + quantity_to_sell + Color.white + "  of  " + c + selectedItem.item.name + Color.white + "?";
            buttSell.SetActive(false);
            sellButtActiveTimer = 0.3f;
        }
    }

    public void SellPressed()
    {
        // Checking that the button is visible blocks repeated taps during the 0.3 second hide that
        // follows each request.
        if (buttSell.activeInHierarchy)
        {
            int storeItemID = Database.storeDB.GetStoreItemID(selectedItem.item.id, 2);
            if (storeItemID <= 0)
            {
                D.Log("store item not found for id: " + selectedItem.item.id);
            }
            else
            {
                ServerManager.Instance.SellItem(selectedItem.item.id, 0);

                buttSell.SetActive(false);
                sellButtActiveTimer = 0.3f;
            }

        }
    }

    public void TestUpgradeItem()
    {
    }

    public void TestUpgradeItemResponse()
    {
        ServerManager.Instance.SellItem(4203, 1);
        int chance = UnityEngine.Random.Range(0, 100);
        D.LogWarning("TEST ITEM UPGRADE CHANCE: " + chance);
        if (UnityEngine.Random.Range(0, 100)<30)//fail one fThird of times
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Upgrade Failed!", string.Empty, 50, 50, 1);
            return;
        }

        ServerManager.Instance.SellItem(UpgradingItemID, 1);
        UpgradingItemID = 0;

        ServerManager.Instance.StoreBuyItem(78, 1);
    }

	public void BackPressed()
	{
		Destroy(this.gameObject);
	}
	
	public void SortWep()
	{
		ItemSelectedNone();
        PopulateItemList(1);
	}
	
	public void SortItem()
	{
		ItemSelectedNone();
		PopulateItemList(3);
	}
	
	public void SortArmor()
	{
		ItemSelectedNone();
		PopulateItemList(2);
	}

    public void SortHelmet()
    {
        ItemSelectedNone();
        PopulateItemList(6);
    }

    public void SortStone()
    {
        ItemSelectedNone();
        PopulateItemList(5);
    }

    public void SortCraft()
    {
        ItemSelectedNone();
        PopulateItemList(17);
    }

    /// <summary>
    /// Called when the server reports a sale. It finds the row with this item ID, and
    /// SellSuccessUpdate returns the quantity still held, which also refreshes selectedItem.
    /// </summary>
    public void SellSuccess(int itemID, int times)
    {
        itemList.gameObject.SetActive(true);
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList.GetItem(i).gameObject.GetComponentsInChildren<FullInvListItem>(true)[0]!=null && itemList.GetItem(i).gameObject.GetComponentsInChildren<FullInvListItem>(true)[0].myIIS.item.id == itemID)
            {

                int temp = itemList.GetItem(i).gameObject.GetComponentsInChildren<FullInvListItem>(true)[0].SellSuccessUpdate(times);
                if (selectedItem.item.id == itemID)
                {
                    selectedItem.quantity = temp;
                }
                // When no unequipped copies remain (quantity at or below the equipped count eNum),
                // the sell button stays hidden. For example, 3 held with 2 equipped, after selling
                // 1, leaves 2, which is at or below 2.
                if (temp <= itemList.GetItem(i).gameObject.GetComponentsInChildren<FullInvListItem>(true)[0].eNum)
                {
                    buttSell.SetActive(false);
                    sellButtActiveTimer = -10f;
                }

                // An empty stack removes its row, clears the panel and the selection, and stops
                // the search.
                if (temp <= 0)
                {
                    itemList.RemoveItem(i, true);
                    ItemSelectedNone();
                    sellButtActiveTimer = -10f;
                    selectedItem = new InvItemStruct();
                    return;
                }
            }
        }
    }
	
	private void Update()
	{
		Global.UpdateListArrows(itemList, left_arrow, right_arrow);
		// Counts down the sell button hide time and shows the button again once it expires, if an
		// item is selected.
		if(sellButtActiveTimer >0)
		{
			sellButtActiveTimer-= Time.deltaTime;
			if (sellButtActiveTimer <= 0)
			{
				if (selectedItem != new InvItemStruct())
				{buttSell.SetActive(true);}
			}
		}
		
		// Creates one row about every 0.02 seconds, taking unequipped stacks first. eNum tells the
		// row how many copies are in use.
		if(putItemList.Count>0)
		{
			listTimer+=Time.deltaTime;
			if(listTimer > 0.02f)
			{
                int eNum = 0;
                if (equippedList.ContainsKey(putItemList[putItemList.Count - 1].item.id))
                {
                    eNum = equippedList[putItemList[putItemList.Count - 1].item.id];
                }
                //create item
				anItem = (GameObject)Instantiate(itemListObject);
                anItem.GetComponentInChildren<FullInvListItem>().Setup(putItemList[putItemList.Count - 1], this, eNum);
				itemList.AddItem(anItem);
                //remove from prep list
				putItemList.RemoveAt(putItemList.Count-1);
				listTimer=0;
			}
		}
        else if (putItemEquippedList.Count > 0)
        {
            listTimer += Time.deltaTime;
            if (listTimer > 0.02f)
            {
                int eNum = 0;
                if (equippedList.ContainsKey(putItemEquippedList[putItemEquippedList.Count - 1].item.id))
                {
                    eNum = equippedList[putItemEquippedList[putItemEquippedList.Count - 1].item.id];
                }
                //create item
                anItem = (GameObject)Instantiate(itemListObject);
                anItem.GetComponentInChildren<FullInvListItem>().Setup(putItemEquippedList[putItemEquippedList.Count - 1], this, eNum);
                itemList.AddItem(anItem);
                //remove from prep list
                putItemEquippedList.RemoveAt(putItemEquippedList.Count - 1);
                listTimer = 0;
            }
        }
	}
}
