using System.Collections.Generic;

/// <summary>
/// Shows the unit cap, where the next cap increase would take it, and buys that increase with gold
/// or crowns.
/// </summary>
public class AddUnitCapMenu : GameMenu 
{
	
	public UIProgressBar progress;
	public UIProgressBar progress_back;
	
	public UnityEngine.GameObject progressArrow;
	public UnityEngine.GameObject progressSliver;
	
	public SpriteText txtCurrentcap;
	public SpriteText txtNextCap;
	public SpriteText txtCost_gold;
	public SpriteText txtCost_crown;
	
	public UnityEngine.GameObject butt_buyGold;
	public UnityEngine.GameObject butt_buyCrown;
	
	/// <summary>
	/// Bar width and left edge in local units, used to place the arrow at the current progress.
	/// </summary>
	private float progLength = 935.0f;
	private float progStartX = -260.0f;
	
	public List<ItemStruct> boostItems = new List<ItemStruct>();
	private Dictionary<int, int> boostItems_gold = new Dictionary<int, int>();
	private Dictionary<int, int> boostItems_crown = new Dictionary<int, int>();
	
	private int maxBoostValue = 0;
	
	public ItemStruct nextItem = new ItemStruct();
	
	public void Setup()
	{
		// Clears earlier state so calling Setup again does not add duplicate keys to the
		// dictionaries.
		boostItems_gold.Clear();
		boostItems_crown.Clear();
		boostItems.Clear();
		nextItem = new ItemStruct();
		maxBoostValue = 0;
		
		butt_buyGold.SetActive(false);
		butt_buyCrown.SetActive(false);
		
		txtCurrentcap.Text = statHold.limitUnits.ToString();
		
		boostItems = Database.itemDB.GetAllItemsFromCategory(12);
		// A cap of 200 or more cannot be raised further, so the menu removes itself.
		if(statHold.limitUnits >= 200)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		if(boostItems.Count <= 0)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		
		// Get maxBoostValue, and create dictionaries of store items.
		foreach(ItemStruct i in boostItems)
		{
			// Sums the boost of every item in the category; with the 30 added below this gives the
			// highest reachable cap.
			maxBoostValue += i.val1;
			foreach(Database.storeDB.StoreImport store_i in Database.storeDB.GetAllStoreItemsByItemID(i.id))
			{
				// Store entries with a goldCost are priced in crowns and those with a silverCost
				// in gold; if one item has two entries of the same kind, Add throws.
				if(store_i.goldCost > 0)
				{
					boostItems_crown.Add(i.id, store_i.ID);
				}
				else if(store_i.silverCost > 0)
				{
					boostItems_gold.Add(i.id, store_i.ID);
				}
			}
		}
		
		// Go through the complete list of upgrades, and break on the first
		// item that we don't have.
		for(int i = 0; i < boostItems.Count; i++)
		{
			if(!statHold.UserHasItemsSimple(boostItems[i].id, 1))
			{
				nextItem = boostItems[i];
				break;
			}
		}
		if(nextItem == new ItemStruct())
		{
			// Could not find the next item? We shouldn't be here. Fail.
			return;
		}
		
		// We have all the information we need. Initialize the progress bars.
		// Current progress on the larger bar can be defined as...
		// (current limit / max limit available)
		
		float prog = (float)statHold.limitUnits / (float)(maxBoostValue + 30);
		progress.Value = prog;
		
		float newArrowX = progStartX + (progLength * prog);
		
		// For back progress, we want to append the new progress amount to the bar.
		// When the button is pressed, we also want to show the visual progress added
		// so we need the width to grow. Width scaling is about 6x bigger than usual
		// (933u / 150 = 6.22u), so we will multiply before setting the width of the
		// visual progress bar at the end.
		
		float prog_back = (float)nextItem.val1 / (float)(maxBoostValue + 30);
		// The back bar reaches past the front bar by the share the next item would add.
		progress_back.Value = prog + prog_back;
		
		// Example: a next item worth 15 out of 150 is 0.1, giving a sliver width of 46.6.
		prog_back = 466.0f * prog_back;
		float newBackWidth = prog_back;
		
		progressArrow.transform.localPosition = new UnityEngine.Vector3(newArrowX,
													progressArrow.transform.localPosition.y,
													progressArrow.transform.localPosition.z);
		progressSliver.transform.localPosition = new UnityEngine.Vector3(newArrowX,
													progressSliver.transform.localPosition.y,
													progressSliver.transform.localPosition.z);
		
		progressSliver.transform.localScale = new UnityEngine.Vector3(newBackWidth, 1.0f, 1.0f);
		
		// The sliver is placed and sized now but stays hidden.
		progressSliver.SetActive(false);
		
		// Setup numbers and buttons.
		
		int new_cap = (nextItem.val1 + statHold.limitUnits);
		txtNextCap.Text = new_cap.ToString();
		if(boostItems_gold.ContainsKey(nextItem.id))
		{
			butt_buyGold.SetActive(true);
			txtCost_gold.Text = Database.storeDB.GetStoreItem(boostItems_gold[nextItem.id]).silverCost.ToString();
		}
		if(boostItems_crown.ContainsKey(nextItem.id))
		{
			butt_buyCrown.SetActive(true);
			txtCost_crown.Text = Database.storeDB.GetStoreItem(boostItems_crown[nextItem.id]).goldCost.ToString();
		}
	}
	
	public void CancelPressed()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
	
	public void BuyPressedCrown()
	{
		if(statHold.limitUnits >= 200)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Error!", "You can't go above " + 200 + " units!", 50, 50, 1, 0, true);
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		// The cost is read back from the label; a missing or unparsable price gives zero and
		// nothing is bought.
		int cost = 0;
		int.TryParse(txtCost_crown.Text, out cost);
		if(cost == 0)
		{
			return;
		}
		// The popup reports how many crowns are missing and closes this menu.
		if(statHold.userCurrency.gem < cost)
		{
			int diff = cost - statHold.userCurrency.gem;
			HexworldMenuManager.Instance.OpenErrorPopupWithStore(
								"Cannot buy!",
								"You need " + diff + " more crowns. Visit the store?",
								"vault", 50, 50, 1, true);
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		ServerManager.Instance.StoreBuyItem(boostItems_crown[nextItem.id], 12, false);
	}
	public void BuyPressedGold()
	{
		if(statHold.limitUnits >= 200)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Error!", "You can't go above " + 200 + " units!", 50, 50, 1, 0, true);
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		int cost = 0;
		int.TryParse(txtCost_gold.Text, out cost);
		if(cost == 0)
		{
			return;
		}
		// The popup reports how much gold is missing and closes this menu.
		if(statHold.userCurrency.coin < cost)
		{
			int diff = cost - statHold.userCurrency.coin;
			HexworldMenuManager.Instance.OpenErrorPopupWithStore(
								"Cannot buy!",
								"You need " + diff + " more gold. Visit the store?",
								"vault", 50, 50, 1, true);
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		ServerManager.Instance.StoreBuyItem(boostItems_gold[nextItem.id], 12, false);
	}
}
