namespace Database
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using JsonFx.Json;

    public class storeDB
    {
		// ****
		//  This class stores all the baked products that the store has for sale.  This
		//  class has various "get" functions which allow other classes to pull the info of 
		//  an item from the json or item id.
		// ****

		// ------------------------------------------------------------
		// PUBLIC VARIABLES
		// ------------------------------------------------------------

		public static List<StoreBadgeState> DefaultIAPBadges = new List<StoreBadgeState>();
		/// <summary>
		/// Each entry is one item listed in one store, so an item can show up several times with
		/// different storeIDs.
		/// </summary>
		public static StoreImport[] storeItems;
		
		// this contains a map of [sku]product_id to save on event control looping through all items
		public static Dictionary<string,int> eventControlledSkus = new Dictionary<string, int>();
		
		// ------------------------------------------------------------
		// CLASS DEFINITIONS
		// ------------------------------------------------------------
		public class StoreBadgeState
		{
			public string sku = string.Empty;
			public string anim = string.Empty;
			
			public StoreBadgeState (string sk, string an)
			{
				sku = sk;
				anim = an;   
			}
		}
		
		public class StoreImport
		{
			public int ID;         //--- the default ID field
			public int storeID;  // refers to the id of the base store
			public int itemID;  // refers to the item id from the items npc
			public int goldCost; // store cost per item in gold
			public int silverCost; // store cost per item in silver
			public int sellGoldPrice; // how much the random spawn economy will sell this item back for in gold at shops w/o credit
			public int sellSilverPrice; // how much the random spawn economy will sell this item back for in silver at shops w/o credit
			public int isSellable; // whether the item can be sold back for credit or not
			public int category; // pigeonholes the item into a type of store.  0: will show up in all stores. 1: random economy item stores, 2: sale store items
		}
			
		 
		// ------------------------------------------------------------
		// PUBLIC FUNCTIONS
		// ------------------------------------------------------------
		public static void tryReset()
		{
			// Badges are rebuilt on reset as well, so lookups still work before initData runs.
			storeItems = new StoreImport[0];
			eventControlledSkus = new Dictionary<string, int>();
			SetDefaultBadges();
		}
       /// <summary>
       /// Used to initialize the store data structures.
       /// </summary>
        public static void initData()
        {
            //used to reset all standing data on init
            tryReset();
			
			//---------------------------------------------
			// LOAD THE STORE
			//---------------------------------------------
			DownloadManager.loadResourceFile("jsons/store.json", "store");
			string itemString = DownloadManager.getTextFromFile("store");
			storeItems = JsonReader.Deserialize<StoreImport[]>(itemString);

			// The sku is mapped to a product ID so the event code can look it up without scanning
			// every store item.
			eventControlledSkus.Add("t12_pack",947);
			
			DefaultIAPBadges = new List<StoreBadgeState>();

			SetDefaultBadges();
        }
		
		private static void SetDefaultBadges()
		{
			DefaultIAPBadges = new List<StoreBadgeState>();
			DefaultIAPBadges.Add(new StoreBadgeState("t10_hard", "5%"));
			DefaultIAPBadges.Add(new StoreBadgeState("t20_hard", "10%"));
			DefaultIAPBadges.Add(new StoreBadgeState("t50_hard", "20%"));
			DefaultIAPBadges.Add(new StoreBadgeState("t60_hard", "40%"));
		}

		/// <summary>
		/// Gets the store badge state from the SKU.  Only works on products that have
		/// a default badge.
		/// </summary>
		/// <returns>
		/// The store badge state.
		/// </returns>
		public static StoreBadgeState GetStoreBadgeState(string sku)
		{
			foreach (StoreBadgeState bs in DefaultIAPBadges)
			{
				if (bs.sku == sku)
				{
					return bs;
				}
			}

			return null;

		}
		
		public static int GetItemID(int storeItemID)
		{
			foreach(StoreImport si in storeItems)
			{
				if(si.ID == storeItemID)
				{
					return si.itemID;
				}	
			}
			
			return -10;
		}
		
		public static List<StoreImport> GetAllStoreItemsByItemID(int iid)
		{
			List<StoreImport> storeList = new List<StoreImport>();
			
			foreach(StoreImport si in storeItems)
			{
				if(si.itemID == iid)
				{
					storeList.Add(si);
				}	
			}
			
			return storeList;
		}
		
		public static StoreImport GetStoreItem(int sID)
		{
			foreach(StoreImport si in storeItems)
			{
				if(si.ID == sID)
					return si;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the first row that matches both the item and the store.
		/// </summary>
		public static StoreImport GetStoreItem(int itemID, int storeID)
		{
			foreach(StoreImport si in storeItems)
			{
				if( si.storeID == storeID
					&& si.itemID == itemID)
					return si;
			}
			
			return null;
		}
		
		public static int GetStoreItemID(int itemID, int storeID)
		{
			foreach(StoreImport si in storeItems)
			{
				if( si.storeID == storeID
					&& si.itemID == itemID)
					return si.ID;
			}
			
			return -10;
		}
	}
}
