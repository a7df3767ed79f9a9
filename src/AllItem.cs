/*
 * Drives an inventory screen that lists a unit's items for one equipment category and lets the
 * player inspect, equip, unequip and sell them. Setup counts how many copies of each item are
 * equipped across all user units. A category sort method then calls PopulateItemList, which
 * subtracts those counts from inventory quantities, ranks the rows and queues them. LoadItemUpdate
 * builds one queued row every 0.1 seconds and wires each row's click to ItemSelected, which fills
 * the info panel and decides which buttons show. EquipPressed handles equip and unequip, keeps the
 * equip counts in step and asks the parent menu to rebuild the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllItem : SubMenu
{ 
	public UIButton cancelButt;
	public UIListItem lastselected;
	public PackedSprite buttWep;
	public PackedSprite buttArm;
	public PackedSprite buttA1;
	public PackedSprite buttA2;
	public PackedSprite emptyWep;
	public PackedSprite emptyArm;
	public PackedSprite emptyA1;
	public PackedSprite emptyA2;
	public SpriteText txtWarn;
	public SpriteText txtTypeRank;
	public SpriteText txtIPHTop;
	
	public UIScrollList itemList;		
	/// <summary>
	/// Last category passed to PopulateItemList; UnitSelected and the list reset after equipping
	/// reuse it.
	/// </summary>
	private int categorySelected;
	
	private Object allitemObject;
	private GameObject anItem;
	public GameObject infoPart;
	/// <summary>
	/// -10 means no item is picked; the sell paths act only when this is above zero, and
	/// UnitSelected restores it.
	/// </summary>
	public int pickedItem = -10;
	public GameObject buttUnequip;
	public GameObject buttEquip;
	public PackedSpriteSelector actual_item;
	
	public PackedSpriteSelector unitWep;
	public PackedSpriteSelector unitArm;
	public PackedSpriteSelector unitHelm;
	public PackedSpriteSelector unitA2;
	
	public SpriteText txtIname;
	public SpriteText txtDesc;
	public PackedSprite rank;
	UnitStruct selectedUnit;
	bool itemUsable = true;
	bool itemEquipped;
	
    AllCharMenu par;
	
	/// <summary>
	/// Maps an item id to how many of the player's units hold it in some slot; Setup builds it and
	/// EquipTrack adjusts it.
	/// </summary>
	Dictionary<int, int> equipTracker;
	
	/// <summary>
	/// Rows waiting to be built by LoadItemUpdate, in display order; replaced on every list
	/// rebuild.
	/// </summary>
	private List<PushItem> loadItemIDQue;
	
	void Awake()
	{
		// Both phone qualities use the smaller phone row prefab; every other quality uses the
		// standard list row.
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA )
		{
			allitemObject = Resources.Load("IPhone/AllItemLI_IPhone");
		}
		else
		{
			allitemObject = Resources.Load("prefabs/ListItems/allItemListItem");
		}
	}
	
	public void Setup(AllCharMenu par, int focusCat)
	{
		txtWarn.Text = string.Empty;
		loadItemIDQue = new List<PushItem>();
        this.par = par;
		
		// The four slot images start hidden, and SetTopImages shows the ones the selected unit
		// fills; the check on unitWep guards the whole group.
		if(unitWep != null)
		{
			unitWep.gameObject.SetActive(false);
			unitArm.gameObject.SetActive(false);
			unitHelm.gameObject.SetActive(false);
			unitA2.gameObject.SetActive(false);
		}
		
		HexworldMenuManager.Instance.allCharMenu.statPanel.CloseInfo();
		
		
		// Empty-slot placeholders are used only in non-phone layouts; they start hidden and
		// SetTopImages reveals the ones for empty slots.
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
		{
			emptyWep.Hide(true);
			emptyArm.Hide(true);
			emptyA1.Hide(true);
			emptyA2.Hide(true);
		}
		
		
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
		{
			this.infoPart.SetActive(false);
			this.actual_item.SetSprite ("none");
		}
		
		// Rebuilt from scratch on each Setup: every slot in any user unit with an id above zero
		// counts once. Two units both holding item 12 as their weapon give equipTracker[12] = 2.
		equipTracker = 
			new Dictionary<int, int>();
		foreach(UnitStruct us in statHold.userUnits)
		{
			if(us.itemW > 0 ) {
				EquipTrack (us.itemW, true);
			}
			
			if(us.itemArm > 0 ) {
				EquipTrack (us.itemArm, true);
			}
			
			if(us.itemA1 > 0 ) {
				EquipTrack (us.itemA1, true);
			}
			
			if(us.itemA2 > 0 ) {
				EquipTrack (us.itemA2, true);
			}
		}
		
		if(par.selectedUnit != null)
		{
			// The unit is read only when the parent's selected entry has exactly one UnitListItem;
			// otherwise selectedUnit keeps its previous value.
			if(par.selectedUnit.GetComponentsInChildren<UnitListItem>(true).Length == 1) {
				selectedUnit = par.selectedUnit.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo;
			}
			
			SetTopImages();
		}
		
		// Category codes used throughout: 1 weapon, 2 armor, 3 accessory, 5 stone, 6 head; any
		// other value falls back to weapons.
		if(focusCat == 1) {
			SortWep();
		}
		else if(focusCat == 2) {
			SortArmor();
		}
		else if(focusCat == 6) {
			SortHelmet();
		}
		else if(focusCat == 5) {
			SortStone();
		}
		else if(focusCat == 3) {
			SortItem();
		}
		else  {
			SortWep();
		}
	}
	
	/// <summary>
	/// Shows each slot's equipped item image, or on non-phone layouts the empty placeholder, where
	/// an id of zero or less means empty. It only ever switches things on, so callers hide
	/// everything first, as Setup and UnitSelected do.
	/// </summary>
	void SetTopImages()
	{
		if(unitWep == null) {
			return;
		}
		
		if(selectedUnit.itemW > 0) {
			unitWep.gameObject.SetActive(true);
			
			// The sprite is set only when the database returns a name; otherwise the slot keeps
			// whatever sprite it had.
			string wepImgName = Database.itemDB.GetItemAvatar(selectedUnit.itemW);
			if(!string.IsNullOrEmpty(wepImgName))
				unitWep.SetSprite (wepImgName);
		}
		else {
			if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
				emptyWep.Hide(false);
		}
		
		if(selectedUnit.itemArm > 0) {
			unitArm.gameObject.SetActive(true);
			
			string armImgName = Database.itemDB.GetItemAvatar(selectedUnit.itemArm);
			
			if(!string.IsNullOrEmpty(armImgName))
				unitArm.SetSprite (armImgName);
		}
		else {
			if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
				emptyArm.Hide(false);
		}
		
		if(selectedUnit.itemA1 > 0) {
			unitHelm.gameObject.SetActive (true);
			
			string helmImgName = Database.itemDB.GetItemAvatar(selectedUnit.itemA1);
			
			if(!string.IsNullOrEmpty(helmImgName))
				unitHelm.SetSprite (helmImgName);
			
		}
		else {
			if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
				emptyA1.Hide(false);
		}
		
		if(selectedUnit.itemA2 > 0) {
			unitA2.gameObject.SetActive(true);
			
			string A2ImgName = Database.itemDB.GetItemAvatar(selectedUnit.itemA2);
			
			if(!string.IsNullOrEmpty(A2ImgName))
				unitA2.SetSprite (A2ImgName);
		}
		else {	
			if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
				emptyA2.Hide(false);
		}
	}
	
    /// <summary>
    /// True shows unequip and hides equip; false hides only unequip and leaves the equip button for
    /// ItemSelected to decide.
    /// </summary>
    public void SetUnequip(bool b)
    {
        if(b == true)
        {
            if(buttUnequip != null) 
                this.buttUnequip.SetActive(true);
            this.buttEquip.SetActive(false);
        }
        else
        {
            if(buttUnequip != null) 
                this.buttUnequip.SetActive(false);
        }
    }
	
	public void UnitUpdateDone(UnitStruct us)
	{
		UnitSelected(us);
	}
	
	/// <summary>
	/// Switching units drops the current pick and stat preview, rebuilds the list for the same
	/// category, then hides all slot images before SetTopImages redraws them.
	/// </summary>
	public void UnitSelected(UnitStruct us)
	{
		this.SetUnequip(false);
		HexworldMenuManager.Instance.allCharMenu.statPanel.ClearDisplayBonus();
		
		if(infoPart != null) infoPart.SetActive(false);
		pickedItem = -10;
	    this.txtWarn.Text = string.Empty;
		selectedUnit = us;
		this.PopulateItemList(categorySelected);
		
		
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA )
		{
			unitWep.gameObject.SetActive(false);
			unitArm.gameObject.SetActive(false);
			unitHelm.gameObject.SetActive(false);
			unitA2.gameObject.SetActive(false);
			
			emptyWep.Hide(true);
			emptyArm.Hide(true);
			emptyA1.Hide(true);
			emptyA2.Hide(true);
		}
		
        SetTopImages();
	}
	
	/// <summary>
	/// Rebuilds the list for one category for selectedUnit; does nothing when no unit is selected.
	/// </summary>
	void PopulateItemList(int slotCategory, bool show_duplicate_items = true)
	{
		if(selectedUnit != default(UnitStruct)) {
			
			if(buttWep != null) {
				buttWep.SetState(0);
				buttArm.SetState(0);
				buttA1.SetState(0);
				buttA2.SetState(0);
				
				// Highlights the tab for the category; category 5 has no tab, so all four tabs
				// stay in state 0.
				if(slotCategory == 1)
					buttWep.SetState(1);
				else if(slotCategory == 3)
					buttA2.SetState(1);
				else if(slotCategory == 2)
					buttArm.SetState (1);
				else if(slotCategory == 6)
					buttA1.SetState(1);
			}
			
			// A fresh queue and the cancelled pending LoadItemUpdate stop rows from the previous
			// category being added into the new list.
			loadItemIDQue = new List<PushItem>();
			
			if(this.IsInvoking ("LoadItemUpdate")) {
				this.CancelInvoke ("LoadItemUpdate");
			}
			
			categorySelected = slotCategory;
	        if (itemList.Count > 0)
	        {
	         	itemList.ClearList(true);
	        }
			
			List<InvItemStruct> itemsBeingCheckedForEquipped;
			itemsBeingCheckedForEquipped = Database.itemDB.GetInvItemsFIXED(slotCategory);			

			PushItem loadingItemAvatar = null;
			for(int i = 0; i < itemsBeingCheckedForEquipped.Count; i++)
			{
				// Shown quantities are copies no unit has equipped. Inventory quantity 3 with a
				// tracker count of 2 leaves 1, so one row is built; quantity 2 with a count of 2
				// leaves 0 and no row.
				if(equipTracker.ContainsKey(itemsBeingCheckedForEquipped[i].item.id))
				{
					InvItemStruct iis = itemsBeingCheckedForEquipped[i];
					iis.quantity = (iis.quantity - equipTracker[itemsBeingCheckedForEquipped[i].item.id]);
					
					// An item this unit wears is queued ahead of the sorted rows, so it appears
					// first even when its free count is zero. Only the last match in list order is
					// kept.
					if(selectedUnit.itemW == itemsBeingCheckedForEquipped[i].item.id
						|| selectedUnit.itemArm == itemsBeingCheckedForEquipped[i].item.id
						|| selectedUnit.itemA1 == itemsBeingCheckedForEquipped[i].item.id
						|| selectedUnit.itemA2 == itemsBeingCheckedForEquipped[i].item.id)
					{
						loadingItemAvatar = new PushItem(itemsBeingCheckedForEquipped[i].item.id, itemsBeingCheckedForEquipped[i].item.category, true, true);
					}
					
					itemsBeingCheckedForEquipped[i] = iis;
				}
			}
			
			// Rows are split into those the class rank allows and those it does not; the second
			// group is queued after the first.
			Dictionary<PushItem, int> sortedDictUsable = new Dictionary<PushItem, int>();
			Dictionary<PushItem, int> sortedDictNonusable= new Dictionary<PushItem, int>();
			List<int> runningNonDupCheck = 
				new List<int>();
			//check for equiped duplicate loads
			bool addedOneWeapon = false;
			ClassStruct currentUnitClass = Database.classDB.GetClassInfoByID(this.selectedUnit.classID);
			
			for(int i = 0; i < itemsBeingCheckedForEquipped.Count; i++)
			{
				ItemStruct currentItemInfo = itemsBeingCheckedForEquipped[i].item;
				// Item level is zero-based while class rank is one-based, hence the +1: a level 2
				// item needs rank 3.
				int cRank = currentItemInfo.level + 1;
				
                int category = currentItemInfo.category;
                if (category == 7 || category == 8 || category == 9) {
                    // Ignore the skill categories. Gonna leave this hardcoded for now.
                    continue;
                }
				
				//if structs exists if id is >0, if there are some in the quantity then add them individually to list only if there isnt a duplicate
				if(itemsBeingCheckedForEquipped[i].item != default(ItemStruct) && itemsBeingCheckedForEquipped[i].item.id > 0)
				{
					if(itemsBeingCheckedForEquipped[i].quantity > 0)
					{
						// One row per free copy, so three free copies give three rows unless
						// show_duplicate_items is false.
						for(int c = itemsBeingCheckedForEquipped[i].quantity; c > 0; c--)
						{
							bool usable = false;
							bool canEquip = false;
							bool isEquiped = selectedUnit.HasItem(itemsBeingCheckedForEquipped[i].item.id);
							// Items whose type the class cannot use produce no row at all.
							bool canUse = currentUnitClass.CanUseItem(currentItemInfo.type);
							
							if(canUse == true)
							{
							
							if(!addedOneWeapon && isEquiped) {
								usable = false;
								addedOneWeapon = true;
							}
							
							if(usable == true) {
								canEquip = true;
							}
							// Rank decides the group. With class rank 2, a level 1 item (cRank 2)
							// goes into the first group and a level 2 item (cRank 3) into the
							// second.
							if(currentUnitClass.rank >= cRank) {
								canEquip = true;
							}
							
							if(canEquip)
							{
								// With duplicates hidden, runningNonDupCheck lets only the first
								// copy of each id through, in either group.
								if(!show_duplicate_items)
								{
									if(runningNonDupCheck.Contains (itemsBeingCheckedForEquipped[i].item.id))
										continue;
								}
								// The rank value stored with each entry is the key handed to
								// Helper.Sorter.
								sortedDictUsable.Add(new PushItem
									(itemsBeingCheckedForEquipped[i].item.id, 
									category,
									usable,
									canEquip),
									cRank);
							}
							else
							{
								if(!show_duplicate_items)
								{
									if(runningNonDupCheck.Contains (itemsBeingCheckedForEquipped[i].item.id))
										continue;
							  	}
								
								sortedDictNonusable.Add(new PushItem
									(itemsBeingCheckedForEquipped[i].item.id, 
									category,
									usable,
									canEquip),
									cRank);
							}
							
							//required for nonduplicate item checks  
							if(!show_duplicate_items)
									runningNonDupCheck.Add(itemsBeingCheckedForEquipped[i].item.id);
							}
						}
					}	
				}
			}
			
			// Queue order: the unit's own equipped item, then the first group, then the second.
			if (loadingItemAvatar != null) {
				loadItemIDQue.Add(loadingItemAvatar);
			}
			
			foreach(PushItem x in Helper.Sorter.Dictionary<PushItem>(sortedDictUsable , false))
			{
				loadItemIDQue.Add(x);
			}
			
			foreach(PushItem x in Helper.Sorter.Dictionary<PushItem>(sortedDictNonusable , true))
			{
				loadItemIDQue.Add(x);
			}
			
			// The first row is built at once, then one more every 0.1 seconds until LoadItemUpdate
			// finds the queue empty.
			if(loadItemIDQue.Count > 0)
				this.InvokeRepeating("LoadItemUpdate", 0.0f, 0.1f);
		}
	}
	
	/// <summary>
	/// Saves unit equipment through the server before playing the back sound and returning to the
	/// parent menu.
	/// </summary>
	public void BackPressed()
	{
		ServerManager.Instance.SaveUnitEquipment(true);
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_back);
		par.BackPressed ();
    }
 
	/// <summary>
	/// Runs when a list row is clicked. It ignores a click on the row already selected and reads
	/// the new row's item and flags. It then moves the sell button to that row, previews the item's
	/// stats and decides whether the equip button shows.
	/// </summary>
	public void ItemSelected()
	{
		if(lastselected != null) {
			if(itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true).Length == 1) {
				if(itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0] == lastselected)
				{
					return;
				}
			}
		}
		
		txtWarn.Text = string.Empty;
		itemUsable = false;
		
		if(actual_item != null ) {
			actual_item.SetSprite ("none");
		}
		
		this.infoPart.SetActive(true);
		bool resetBottom = true;
		
		ItemStruct item;
		item = default(ItemStruct);
		
		itemList.gameObject.SetActive(true);
	    if (itemList.LastClickedControl != null)
	    {
			// A row must hold exactly one AllItemListItem and one UIListItem; otherwise the click
			// is logged and dropped.
			if(itemList.LastClickedControl.gameObject.GetComponentsInChildren<AllItemListItem>(true).Length != 1 ||
				itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true).Length != 1) {
			 	D.LogError ("LIST INDEX ERROR!");
				return;
			}
			
			item = itemList.LastClickedControl.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].itemInfo;
	        
			//force select on keyed lastClikedControl
			itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0].selected = true;
			
			itemUsable = itemList.LastClickedControl.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].isUsable;
			itemEquipped = itemList.LastClickedControl.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].isEquipped;
			
			if(txtTypeRank != null) {
				// The rank name is looked up with the same one-based offset used for class ranks.
				this.txtTypeRank.Text = Database.classDB.unitRanks[item.level+1] + " " + Database.itemDB.GetItemType(item.type);
			}
			
			if(lastselected != null && itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0] != lastselected)	
			{
				lastselected.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].TryToEnableSellButt(false);
				lastselected.selected = false;
			}
			
	        lastselected = itemList.LastClickedControl.gameObject.GetComponentsInChildren<UIListItem>(true)[0];
			lastselected.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].TryToEnableSellButt(true);
			
			if(itemEquipped)
			{
				infoPart.SetActive(true);
				buttEquip.SetActive(false);
				this.SetUnequip(true);
			}
			else
			{
				this.SetUnequip(false);
			}
	    }
	 	else if (itemList.SelectedItem != null)
	    {
			// Fallback when no click is recorded: the scroll list's own selection is used instead.
			itemList.SelectedItem.gameObject.SetActive(true);
			itemList.SelectedItem.gameObject.GetComponent<UIListItem>().selected = true;
			item = itemList.SelectedItem.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].itemInfo;	
			
			itemUsable = itemList.SelectedItem.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].isUsable;
			
			itemEquipped = itemList.SelectedItem.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].isEquipped;
			
			if(lastselected != null)
			{ 
				lastselected.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].TryToEnableSellButt(false);
				lastselected.selected = false;
			}
			
			lastselected = itemList.SelectedItem.gameObject.GetComponent<UIListItem>();
			lastselected.gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].TryToEnableSellButt(true);
				
			if(itemEquipped)
			{
				infoPart.SetActive(true);
				buttEquip.SetActive(false);
				this.SetUnequip(true);
			}
			else
			{
				this.SetUnequip(false);
			}
	    }
		
		if(resetBottom)
		{
			// Only attack, defense, skill, range, magic resistance, crit, dodge and hit feed the
			// preview; the other stat slots are zero.
			StatStruct color = new StatStruct(0,item.attack,item.defense,0,item.skill,0,
				item.range,item.magRes,item.plusCrit,item.dodge,item.plusHit,0);
			
			HexworldMenuManager.Instance.allCharMenu.statPanel.DisplayItemBonus(color, item.category);
		}
		
		this.pickedItem = item.id;
		
		string weapon_name = Database.itemDB.GetItemAvatar(item.id);
		if(!string.IsNullOrEmpty(weapon_name) && actual_item != null) {
			
			actual_item.SetSprite (weapon_name);
		}
		
		// Categories 4 and 5 never get an equip button; other categories need a selected unit and
		// an item not already equipped.
		if(item.category == 4 || item.category == 5 ) 
		{
			buttEquip.SetActive(false);
		} 
		else 
		{
			if(this.selectedUnit == default(UnitStruct)) {
				buttEquip.SetActive(false);
			}
			else if(!itemEquipped) {
				buttEquip.SetActive(true);
			}
		}
		
		// Runs after the button logic so it can override it. A level 2 item needs rank 3, so a
		// rank 2 class sees the warning and loses the button.
		if(Database.itemDB.GetItemInfoByID(item.id).level + 1 > Database.classDB.GetClassInfoByID(selectedUnit.classID).rank)
		{
			txtWarn.Text = "Cannot Equip. You need to promote first.";
			buttEquip.gameObject.SetActive(false);
		}
		
			// A row flagged unusable also hides the button.
			if(!this.itemUsable)
			{
				buttEquip.SetActive(false);
			}
		
		if(string.IsNullOrEmpty(item.name) == false && txtIname != null)
			txtIname.Text = item.name;
		
		if(string.IsNullOrEmpty (item.desc) == false && txtDesc != null)
			txtDesc.Text = item.desc;
		
		if(rank != null) {
			rank.PlayAnim(Database.classDB.GetRankLetter(item.level+1));
		}
	}
	
	/// <summary>
	/// Each sort method clears the unequip button and the info panel before rebuilding, so no
	/// selection from the old category stays on screen.
	/// </summary>
	public void SortWep ()
	{
		this.SetUnequip(false);
		this.infoPart.SetActive(false);

        PopulateItemList(1);
		
		if(txtIPHTop != null)
			txtIPHTop.Text = "Weapon";
	}
	
	public void SortItem ()
	{
		this.SetUnequip(false);
		this.infoPart.SetActive(false);

        PopulateItemList(3);
		
		if(txtIPHTop != null)
			txtIPHTop.Text = "Accessory";
	}
	
	public void SortArmor ()
	{
		this.SetUnequip(false);
		this.infoPart.SetActive(false);

        PopulateItemList(2);
		
		if(txtIPHTop != null)
			txtIPHTop.Text = "Armor";
	}
	
	public void SortHelmet()
	{
		this.SetUnequip(false);
		this.infoPart.SetActive(false);

        PopulateItemList(6);
		
		if(txtIPHTop != null)
			txtIPHTop.Text = "Head";
	}
	
	public void SortStone()
	{
		this.SetUnequip(false);
		this.infoPart.SetActive(false);

        // Stones set no header text.
        PopulateItemList(5);
	}
	
	/// <summary>
	/// Sells only when an item is picked.
	/// </summary>
	public void ISell()
	{
		if(pickedItem > 0)
	        SellPressed(pickedItem);
	}
	
	/// <summary>
	/// Equipped items are refused with a warning. Otherwise the sale is sent for pickedItem, then
	/// unit equipment is saved.
	/// </summary>
	public void SellPressed(int itemID)
	{
			if(itemEquipped) {
				txtWarn.Text = "Cannot Sell. Unequip First!";
				return;
			}

			if(pickedItem > 0)
			{
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_collect_gold));
			ServerManager.Instance.SellItem(pickedItem, 0);
			ServerManager.Instance.SaveUnitEquipment(false);
			}
	}
	
	/// <summary>
	/// Hides the info panel and item image; only the PHONE quality, not PHONE_NON_RETINA, also
	/// hides the equip button.
	/// </summary>
	void ClearBottom()
	{
		if(this.infoPart != null)
			infoPart.SetActive(false);
	
		if(actual_item != null)
			actual_item.SetSprite("none");
		
		if(statHold.RetinaQuality != statHold.Quality.PHONE)
		{
		}
		else
		{
			buttEquip.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reactivates every row and clears the info panel on reaching the selected row. It removes the
	/// first row that is not equipped and carries pickedItem's id, then stops. A row without
	/// exactly one AllItemListItem aborts the walk.
	/// </summary>
	public void LoopAroundReset()
	{
		this.itemList.gameObject.SetActive (true);
		for(int i = 0; i < itemList.Count; i++)
		{
			itemList.GetItem (i).gameObject.SetActive (true);
			
			if(itemList.GetItem (i).gameObject.GetComponentsInChildren<AllItemListItem>(true).Length != 1) {
				D.LogError ("list broken");
				return;
			}
			
			if(lastselected != null && itemList.GetItem(i).gameObject.GetComponentsInChildren<UIListItem>(true)[0] == lastselected) {
				ClearBottom();
			}
			
			if(!itemList.GetItem(i).gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].isEquipped && 
				itemList.GetItem(i).gameObject.GetComponentsInChildren<AllItemListItem>(true)[0].itemInfo.id == pickedItem ) {
				itemList.RemoveItem(i, true);
				break;
			}
		}
	}
	
	/// <summary>
	/// EquipPressed toggles, so the same call unequips an item the unit holds.
	/// </summary>
	public void RemovePressed()
	{
		EquipPressed ();
	}
	
	/// <summary>
	/// If the unit already has pickedItem, it is unequipped and its count drops by one. Otherwise
	/// it is given only when item level + 1 does not exceed the class rank. Either way the parent
	/// menu rebuilds the inventory view on categorySelected.
	/// </summary>
	public void EquipPressed()
	{
		if(this.selectedUnit.HasItem(pickedItem))
		{
				statHold.UnequipItem(selectedUnit.id, pickedItem);
				EquipTrack (pickedItem, false);
				
				if(HexworldMenuManager.Instance.allCharMenu != null) {
				HexworldMenuManager.Instance.allCharMenu.resetUnitList(AllCharMenu.subCharMenuType.inventory, categorySelected);
					
				}
		}
		else
		{
			
			if(Database.itemDB.GetItemInfoByID(pickedItem).level + 1 <= Database.classDB.GetClassInfoByID(selectedUnit.classID).rank)
			{
				statHold.GiveUnitItem(selectedUnit.id, pickedItem);
				EquipTrack(pickedItem, true);
				HexworldMenuManager.Instance.allCharMenu.ResetUnit(this.selectedUnit.id);
			}
			else
			{
				txtWarn.Text = "Cannot Equip. You need to promote first.";
			}
			
			
			if(HexworldMenuManager.Instance.allCharMenu != null) {
				HexworldMenuManager.Instance.allCharMenu.resetUnitList(AllCharMenu.subCharMenuType.inventory, categorySelected);
			}
		}
	}
    
	/// <summary>
	/// Counts rise by one per equip and fall by one per unequip. A count can reach zero and stays
	/// as a key, which PopulateItemList then subtracts as zero.
	/// </summary>
	public void EquipTrack(int itemID, bool isEquipped)
	{
		if(isEquipped)
		{
			if(equipTracker.ContainsKey(itemID)) {
				int localT = equipTracker[itemID] + 1;
				equipTracker[itemID] = localT;
			}
			else {
				equipTracker.Add(itemID, 1);
			}
		}
		else
		{
			if(equipTracker.ContainsKey(itemID)) {
				equipTracker[itemID]--;
			}
			else
			{
				D.LogWarning (">>>>>>>>>>>>>>>> > > >> >> > ERROR, TRYING TO REMOVE UN-TRACKED ITEM!");
			}
		}
	}
	
	/// <summary>
	/// Tells whether a copy of the item is still free; untracked ids and ids missing from the
	/// inventory count as free. With quantity 2, two equipped returns false and one equipped
	/// returns true.
	/// </summary>
	public bool CheckFreeItems(int iID)
	{
		if(equipTracker.ContainsKey(iID)) {
			foreach(InvItemStruct iis in statHold.userInventory)
			{
				if(iis.item.id == iID)
				{
					if(equipTracker[iID] < iis.quantity)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// Item Load Update
	private void LoadItemUpdate()
	{
		if(loadItemIDQue.Count > 0)
		{
			// The head of the queue is removed only after its row is added, so a row that fails
			// setup is attempted again on the next tick.
			PushItem pu = loadItemIDQue[0];
			
			anItem = (GameObject)Instantiate(allitemObject);
			
			if(anItem != null)
			{
				if(anItem.GetComponentsInChildren<UIListItem>(true).Length != 1) {
					D.LogError("LIST BROKEN!");
				}
				
				UIListItem uli = anItem.GetComponentsInChildren<UIListItem>(true)[0];
				
				if(uli != null) 
				{
					// Rows whose usable flag is false are dimmed to 60 percent: white (1,1,1)
					// becomes (0.6,0.6,0.6) and alpha is unchanged.
					if(pu.usable == false)
					{
						Color c = uli.Color;
						
						c.r *= 0.6f;
						
						c.g *= 0.6f;
						
						c.b *= 0.6f;
						
						uli.SetColor(c);
					}
					
					// Clicking the row calls ItemSelected on this menu by name.
					uli.scriptWithMethodToInvoke = this;
					
					uli.methodToInvoke = "ItemSelected";
					
					AllItemListItem aili = anItem.GetComponentsInChildren<AllItemListItem>(true)[0];
					
					if(aili != null) 
					{
						aili.Setup(Database.itemDB.GetItemInfoByID(pu.itemID, pu.cat), pu.equipped, pu.usable, this);
						itemList.AddItem(anItem);
						loadItemIDQue.RemoveAt(0);
					}
				}
			}
		}
		else
		{
			this.CancelInvoke("LoadItemUpdate");
		}
	}
	
	/// <summary>
	/// Updates the list's top and bottom arrows every frame.
	/// </summary>
	void Update()
	{
		Global.UpdateListArrows(this.itemList, top_arrow, bottom_arrow);
	}
	#region FIELDS
	/// <summary>
	/// Queue entry for one row to build: item id, category, and the two flags passed to the row's
	/// Setup.
	/// </summary>
	class PushItem {
		public int itemID;
		public int cat;
		public bool equipped;
		public bool usable;
		
		public PushItem (int itemID, int cat, bool equipped, bool usable)
		{
			this.itemID = itemID;
			this.cat = cat;
			this.equipped = equipped;
			this.usable = usable;
		}
	}
	
	public PackedSprite top_arrow;
	public PackedSprite bottom_arrow;
	#endregion
}
