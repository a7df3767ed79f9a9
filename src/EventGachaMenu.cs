/*
 * Event gacha store menu. Setup fills a scroll list from the event's gacha entries, takes the
 * price from the store DB and starts a countdown. BuyPressed checks crowns and the unit limit,
 * picks a store item by weighted roll, hides the buy button for a moment, moves the effect over
 * the matching row and starts it. EffectComplete sends the purchase for the item BuyPressed
 * stored, so BuyPressed must run first. Update restores the buy button, refreshes the timer and
 * shows the again button while an object named "store rewardItem menu" exists; PurchaseAgain
 * destroys that object and buys again.
 */
using System;
using System.Collections.Generic;
using Database;
using UnityEngine;

public class EventGachaMenu : GameMenu
{
	public UIScrollList itemList;

	public SpriteText txtHeader;

	public SpriteText txtPrice;

	public SpriteText txtPriceAgain;

	public SpriteText txtD;

	public SpriteText txtH;

	public SpriteText txtM;

	public SpriteText txtS;

	public SpriteText txtD1;

	public SpriteText txtH1;

	public SpriteText txtM1;

	public SpriteText txtS1;

	private UnityEngine.Object storelistitem_prefab;

	public gachaEffect gachEffect;

	public GameObject buybutton;
	
	public GameObject againbutt;

	private double timeleft;

	private float tickUpdate;

	private float disableButtTime;

	private EventManager.GachaEventInfo[] esi;

	private List<storeDB.StoreImport> savedItemIDs = new List<storeDB.StoreImport>();

	private int holdPrice;

	private GameObject reward_go;

	public void Setup()
	{
		this.txtD.Text = string.Empty;
		this.txtD1.Text = string.Empty;
		this.txtH.Text = string.Empty;
		this.txtH1.Text = string.Empty;
		this.txtM.Text = string.Empty;
		this.txtM1.Text = string.Empty;
		this.txtS.Text = string.Empty;
		this.txtS1.Text = string.Empty;
		if (statHold.RetinaQuality == statHold.Quality.PHONE)
		{
			this.storelistitem_prefab = Resources.Load("IPhone/event/gachalistItem_IPhone");
		}
		else if (statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			this.storelistitem_prefab = Resources.Load("IPhone/event/gachalistItem_IPhone");
		}
		else
		{
			this.storelistitem_prefab = Resources.Load("eventMenu/gachalistItem");
		}
		EventManager.EventObject eventStoreObject = EventManager.GetEventStoreObject();
		// The effect gets this menu as its parent before any early exit below.
		this.gachEffect.SetParent(this);
		if (eventStoreObject != null && !string.IsNullOrEmpty(eventStoreObject.name))
		{
			this.txtHeader.Text = eventStoreObject.name;
		}
		// With no event or no gacha items the menu destroys itself; the header may already be set
		// by then.
		if (eventStoreObject == null || eventStoreObject.gachaItems == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		this.esi = eventStoreObject.gachaItems;
		if (this.esi != null)
		{
			for (int i = 0; i < this.esi.Length; i++)
			{
				GameObject row = UnityEngine.Object.Instantiate(this.storelistitem_prefab) as GameObject;
				storeDB.StoreImport storeItem = storeDB.GetStoreItem(this.esi[i].pID, 3);
				if (storeItem != null)
				{
					// Each entry found overwrites the price texts and holdPrice, so the last found
					// entry's gold cost is shown and checked.
					this.txtPrice.Text = storeItem.goldCost.ToString();
					this.txtPriceAgain.Text = storeItem.goldCost.ToString();
					this.holdPrice = storeItem.goldCost;
				}
				// A null is added when the store lookup fails.
				this.savedItemIDs.Add(storeItem);
				if (storeItem != null)
				{
					row.GetComponentInChildren<GachaListItem>().Setup(storeItem, this.esi[i].txt, this.esi[i].bIcon, this.esi[i].cur, this.esi[i].big);
					// Entries with big above zero are scaled to 1 on the non-phone qualities and
					// 0.65 on phone qualities.
					if(this.esi[i].big > 0)
					{
						if(statHold.RetinaQuality == statHold.Quality.NON_RETINA || statHold.RetinaQuality == statHold.Quality.RETINA)
						{
							row.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(1f,1f,1f);
						}
						else if(statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA || statHold.RetinaQuality == statHold.Quality.PHONE)
						{
							row.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(0.65f,0.65f,0.65f);
						}
					}
					this.itemList.AddItem(row);
				}
			}
		}
		this.timeleft = EventManager.GetTimeRemaining(eventStoreObject.type);
		// Starting at 1 passes the 0.3 threshold, so the first Update fills the timer at once.
		this.tickUpdate = 1f;
		againbutt.SetActive(false);
	}

	private void Update()
	{
		// The buy button comes back once the delay set in BuyPressed crosses zero.
		if (this.disableButtTime > 0f)
		{
			this.disableButtTime -= Time.deltaTime;
			if (this.disableButtTime <= 0f)
			{
				this.buybutton.SetActive(true);
			}
		}
		this.tickUpdate += Time.deltaTime;
		if (this.timeleft > 0.0)
		{
			this.timeleft -= (double)Time.deltaTime;
		}
		// About every 0.3 seconds days and hours are blanked at zero. Minutes and seconds are only
		// overwritten, never blanked.
		if (this.tickUpdate >= 0.3f)
		{
			TimeString timerStringPeices = statHold.GetTimerStringPeices((int)this.timeleft);
			if (timerStringPeices.day > 0)
			{
				this.txtD.Text = timerStringPeices.day.ToString();
				this.txtD1.Text = "D";
			}
			else
			{
				this.txtD.Text = string.Empty;
				this.txtD1.Text = string.Empty;
			}
			if (timerStringPeices.hour > 0)
			{
				this.txtH.Text = timerStringPeices.hour.ToString();
				this.txtH1.Text = "H";
			}
			else
			{
				this.txtH.Text = string.Empty;
				this.txtH1.Text = string.Empty;
			}
			if (timerStringPeices.min > 0)
			{
				this.txtM.Text = timerStringPeices.min.ToString();
				this.txtM1.Text = "M";
			}
			if (timerStringPeices.sec >= 0)
			{
				this.txtS.Text = timerStringPeices.sec.ToString();
				this.txtS1.Text = "S";
			}
			this.tickUpdate = 0f;
			// Searched by name on each refresh; the again button stays visible only while the
			// reward object exists.
			reward_go = GameObject.Find("store rewardItem menu");
			
			if(reward_go != null)
			{
				againbutt.SetActive(true);
			}
			
			if(reward_go == null && againbutt.activeInHierarchy)
			{
				againbutt.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each entry takes the inclusive range [nextMin, nextMin + weight], which is weight + 1
	/// values, and the next range starts right after it. Example: weights 2 and 5 give 1–3 and 4–9,
	/// and nextMin ends at 10. The integer Random.Range(1, 10) rolls 1–9, so the first entry wins 3
	/// in 9. -10 is returned when no range contains the roll, as with no entries.
	/// </summary>
	private int GetRandomItemValue()
	{
		int nextMin = 1;
		List<weightClass> list = new List<weightClass>();
		for (int i = 0; i < this.esi.Length; i++)
		{
			weightClass item = new weightClass(nextMin, nextMin + this.esi[i].weight, this.esi[i]);
			list.Add(item);
			nextMin += this.esi[i].weight + 1;
		}
		int roll = UnityEngine.Random.Range(1, nextMin);
		foreach (weightClass current in list)
		{
			if (roll >= current.min && roll <= current.max)
			{
				return current.holdE.pID;
			}
		}
		return -10;
	}
	
	public void PurchaseAgain()
	{
		this.againbutt.SetActive(false);
		
		reward_go = GameObject.Find("store rewardItem menu");
		if(reward_go != null)
		{
			Destroy(reward_go.gameObject);
			reward_go = null;
		}
		againbutt.SetActive(false);
		this.BuyPressed();
	}

	private storeDB.StoreImport holdItem;

	public void BuyPressed()
	{
		if (statHold.userCurrency.gem < this.holdPrice)
		{
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Not enough Crowns!", "Would you like to visit the store?", "vault", 50f, 50f, 1, false);
			return;
		}
		// Blocks buying once the unit count is above limitUnits.
		if(statHold.userUnits.Count >= statHold.limitUnits + 1)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Cannot Buy!", "Unit limit reached! Boost some to free up space.", 50f, 50f, 1, 0, true);
			return;
		}
		int randomItemValue = this.GetRandomItemValue();
		// A failed roll or a missing store item ends the purchase silently.
		if (randomItemValue < 0)
		{
			return;
		}
		this.holdItem = storeDB.GetStoreItem(randomItemValue, 3);
		if (this.holdItem == null)
		{
			return;
		}
		this.buybutton.SetActive(false);
		// The buy button stays hidden for 2.3 seconds, or 0.8 when the item's category is 9.
		this.disableButtTime = 2.3f;
		if (itemDB.GetItemInfoByID(this.holdItem.itemID).category == 9)
		{
			this.disableButtTime = 0.8f;
		}
		if (this.gachEffect != null)
		{
			this.itemList.gameObject.SetActive(true);
			// The effect moves onto the row whose item ID matches; with several matches the last
			// wins. It is then shifted -10 on its local z.
			for (int i = 0; i < this.itemList.Count; i++)
			{
				if (this.itemList.GetItem(i).gameObject.GetComponentInChildren<GachaListItem>().myItem.ID == this.holdItem.ID)
				{
					this.gachEffect.transform.position = this.itemList.GetItem(i).gameObject.GetComponentInChildren<GachaListItem>().transform.position;
					this.gachEffect.transform.Translate(new Vector3(0f, 0f, -10f));
				}
			}
			this.gachEffect.StartEffect();
		}
	}

	public void EffectComplete()
	{
		// holdItem is set only by BuyPressed, so this relies on a purchase having been started.
		ServerManager.Instance.StoreBuyItem(this.holdItem.ID, this.holdItem.category, true);
	}

	public void CancelPressed()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Inclusive [min, max] roll range that maps back to its gacha entry.
	/// </summary>
	private class weightClass
	{
		public int min;

		public int max;

		public EventManager.GachaEventInfo holdE;

		public weightClass(int m, int ma, EventManager.GachaEventInfo e)
		{
			this.min = m;
			this.max = ma;
			this.holdE = e;
		}
	}
}
