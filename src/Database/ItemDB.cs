using System;
using System.Collections.Generic;
using UnityEngine;

namespace Database{
	/// <summary>
	/// Static database of all game items, item types, avatars and store products.
	/// </summary>
	public class itemDB{
		//All game Items
		public static Dictionary<int, List<ItemStruct>> items = new Dictionary<int, List<ItemStruct>>();
		/// <summary>
		/// Maps type ID to type name. It is filled by InitTypes and read by GetItemType, which
		/// throws on an unknown ID.
		/// </summary>
		public static Dictionary<int, string> itemTypes = new Dictionary<int, string>();
		private static Dictionary<int, string> itemAvatars = new Dictionary<int, string>();
		private static Dictionary<int, string> itemCategorys = new Dictionary<int, string>();

		/// <summary>
		/// Item ranks/tiers for stone inventory items
		/// </summary>
		public static Dictionary<int, string> stoneRanks = new Dictionary<int, string>();

		/// <summary>
		/// The iab store list.
		/// </summary>
		/// <description>
		/// We store all ISTORE iab import values inside this list.
		/// </description>
		public static List<StoreItem> iStoreList = new List<StoreItem>();	
		
		/// <summary>
		/// The google iab store list.
		/// </summary>
		/// <description>
		/// We store all GOOGLE iab import values inside this list.
		/// </description>
		public static List<StoreItem> googleStoreList = new List<StoreItem>();	

		/// <summary>
		/// The kredg iab store list.
		/// </summary>
		/// <description>
		/// We store all kredG iab import values inside this list.
		/// </description>
		public static List<StoreItem> kredStoreList = new List<StoreItem>();

		/// <summary>
		/// Stores all limited items
		/// </summary>
		public static List<LimItem> LimitedItems = new List<LimItem>();

		/// <summary>
		/// The pack gold list. Stores all halloween packs with id's associated for the normal and gold items.
		/// </summary>
		public static List<int> hallogoldPack = new List<int>();

		/// <summary>
		/// The pack normal list. Stores all halloween packs with id's associated for the normal items.
		/// </summary>
		public static List<int> hallonormalPack = new List<int>();

		/// <summary>
		/// Collection of GOOGLE iab import values
		/// </summary>
		public static GoogleIabImport[] googleitemimport;

		/// <summary>
		/// Collection of KredG iab import values
		/// </summary>
		private static KredIabImport[] kredItemImport;

		/// <summary>
		/// Accessed when we want to get all Item information
		/// </summary>
		private class OutterItemImport {
			public itemImport[] items;
			public LimItem[] LimItems;
		}

		public class LimItem{
			public int ID;
			public int iID;
			public int kID;
			public int endQ;
			public int free;
		}

		/// <summary>
		/// Holds all item information, and is put into the items dictionary after.
		/// </summary>
		private class itemImport {
			public int ID;
			public string name = string.Empty;
			public string dsc = string.Empty;
			public int t;
			public int rar;
			public int lv;
			public int cat;
			public int v1 = 0;
			public importStats[] a;
		}
		
		/// <summary>
		/// Used in Item import class, holds attributes for Item
		/// </summary>
		private class importStats {
			public int at;
			public int av;
		}

		/// <summary>
		/// Holds all info on all google iab  items.
		/// </summary>
        public class GoogleIabImport
        {
			public string productID = string.Empty;
			public string refName = string.Empty;
			public string resourceName = string.Empty;
			public int gold;
			public float usd;
			public string sku = string.Empty;
        }

        /// <summary>
        /// Holds all info on all kredG iab  items.
        /// </summary>
        public class KredIabImport
        {
            public string productID = string.Empty;
            public string refName = string.Empty;
            public string resourceName = string.Empty;
            public int gold;
            public float usd;
            public string sku = string.Empty;
			public string pricingTier = string.Empty;
			public string appleID = string.Empty;
        }

		/// <summary>
		/// Item avatar class
		/// </summary>
		private class ItemAvatar {
			public int itemID;
			public string name = string.Empty;
		}

		/// <summary>
		/// Item type class
		/// </summary>
		private class itemTypeImport {
			public int ID;
			public string name = string.Empty;
			public string desc = string.Empty;
		}

		/// <summary>
		/// Resets the data of the itemDB class
		/// </summary>
		public static void tryReset(){
            // Replaces the collections with new ones. LimitedItems, googleitemimport and the
            // halloween pack lists are not touched here.
            iStoreList = new List<StoreItem>();
            googleStoreList = new List<StoreItem>();
            kredStoreList = new List<StoreItem>();
            items = new Dictionary<int, List<ItemStruct>>();
			itemTypes.Clear();
			itemTypes = new Dictionary<int, string>();
			itemCategorys = new Dictionary<int, string>();
			itemAvatars.Clear();
			itemAvatars = new Dictionary<int, string>();
			stoneRanks.Clear();
			stoneRanks = new Dictionary<int, string>();
		}
		
		/// <summary>
		/// Gets the item Avatar.
		/// </summary>
		/// <returns>The item avatar name</returns>
		/// <param name="itemID">Item ID.</param>
		public static string GetItemAvatar(int itemID)
		{
			if (itemAvatars.ContainsKey(itemID))
			{
				return itemAvatars[itemID];
			}
			return null;
		}
		
		/// <summary>
		/// Retrieves the Google SKU with product ID
		/// </summary>
		/// <param name="productID">Product ID.</param>
        public static string GetGoogleSku(string productID)
        {
            if (googleitemimport != null && googleitemimport.Length >= 1)
            {
                for (int c = 0; c < googleitemimport.Length; c++)
                {
                    if (googleitemimport[c].productID == productID)
                    {
                        return googleitemimport[c].sku;
                    }
                }
            }
            return null;
        }
		
		/// <summary>
		/// Retrieves list of product iDs from Google Products
		/// </summary>
		/// <returns>List of Product IDs.</returns>
        public static string[] GetGoogleProductIDs()
        {
            if (googleitemimport != null && googleitemimport.Length >= 1)
            {
                string[] ids = new string[googleitemimport.Length];
                for (int c = 0; c < googleitemimport.Length; c++)
                {
                    ids[c] = googleitemimport[c].productID;
                }
                return ids;
            }
            return null;
        }

        /// <summary>
        /// Retrieves Google Products object from product ID
        /// </summary>
        /// <returns>Google Product object.</returns>
        public static GoogleIabImport GetGoogleStoreImportItem(string pID)
        {
            if (googleitemimport != null && googleitemimport.Length >= 1)
            {
                for (int c = 0; c < googleitemimport.Length; c++)
                {
                    if (googleitemimport[c].productID == pID)
                    {
                        return googleitemimport[c];
                    }
                }
            }
            return null;
        }

		/// <summary>
		/// Retrieves Google store object from product ID
		/// </summary>
		/// <returns>Google store Product object.</returns>
        public static StoreItem GetDROIDSTOREItem(string productID)
		{
			if(googleStoreList!=null && googleStoreList.Count>0){
				foreach(StoreItem sto in googleStoreList){
					if(sto.productID==productID){
						return sto;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves Apple Web Store object from product ID
		/// </summary>
		/// <returns>Apple Web Store Product object.</returns>
		public static StoreItem GetISTOREItem(string productID)
        {
            if (iStoreList != null && iStoreList.Count > 0)
            {
                foreach (StoreItem sto in iStoreList)
                {
                    if (sto.productID == productID)
                    {
                        return sto;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search of the kredIAP import. Returns null until addKredIAPImport has filled the
        /// array, and also when no product matches.
        /// </summary>
        public static KredIabImport getKredItemInfo(string productId)
        {
            if (kredItemImport == null)
            {
                return null;
            }
            for(int i = 0;kredItemImport.Length > i;i++)
            {
                if(kredItemImport[i].productID == productId)
                {
                    return kredItemImport[i];
                }
            }
            return null;
        }

		public static void initData(){
			//set our reset data
			tryReset();

			//We create different rank sets for every item piece.
			stoneRanks.Add(0, "Recruit");
			// Rank names are keyed 0 to 4 in ascending order. Add throws if they are already
			// present, which is why tryReset runs first.
			stoneRanks.Add(1, "Novice");
			stoneRanks.Add(2, "Elite");
			stoneRanks.Add(3, "Master");
			stoneRanks.Add(4, "Champion");

			//We clear our halloPac
			if(hallonormalPack.Count>0){
				hallonormalPack.Clear();
			}
			if(hallogoldPack.Count>0){
				hallogoldPack.Clear();
			}

			// Event 16 and event 23 both append to the same two lists, so when both events are
			// active the packs hold the IDs of both.
			if(EventManager.GetEventID(16) > 0){
				EventManager.EventObject halloServer = EventManager.GetEventInfo(EventManager.GetEventID(16));
				// Assumes the event object carries non-null n and g arrays, holding the normal and
				// gold pack item IDs.
				for(int h=0;h<halloServer.halloItems.n.Length;h++){	
					hallonormalPack.Add(halloServer.halloItems.n[h]);	
				}
				for(int h=0;h<halloServer.halloItems.g.Length;h++){	
					hallogoldPack.Add(halloServer.halloItems.g[h]);	
				}
			}

			if(EventManager.GetEventID(23) > 0){
				EventManager.EventObject halloServer2019 = EventManager.GetEventInfo(EventManager.GetEventID(23));
				for(int h=0;h<halloServer2019.halloItems.n.Length;h++){	
					hallonormalPack.Add(halloServer2019.halloItems.n[h]);	
				}
				for(int h=0;h<halloServer2019.halloItems.g.Length;h++){	
					hallogoldPack.Add(halloServer2019.halloItems.g[h]);	
				}
			}
			
			//Resource file path
			DownloadManager.loadResourceFile("jsons/itemList.json", "itemList");
			
			string s = DownloadManager.getTextFromFile("itemList");
			OutterItemImport ImportedTest = JsonFx.Json.JsonReader.Deserialize<OutterItemImport> (s);

			//Item avatars
			DownloadManager.loadResourceFile("jsons/itemAvatars.json", "itemAvatars");
			
			string si = DownloadManager.getTextFromFile("itemAvatars");
			ItemAvatar[] importedAvatars = JsonFx.Json.JsonReader.Deserialize<ItemAvatar[]> (si);
			
			foreach (ItemAvatar ia in importedAvatars)
			{
				// Add throws if the avatar JSON lists the same itemID twice.
				itemAvatars.Add(ia.itemID, ia.name);
			}
           
            //google iab import values (if this is google)
            if (Application.platform == RuntimePlatform.Android)
            {            
                DownloadManager.loadResourceFile("jsons/googleIAB.json", "googleIAB");
                string s2 = DownloadManager.getTextFromFile("googleIAB");
                // The Google product data is only loaded on Android. On other platforms
                // googleitemimport keeps its earlier value, which may be null.
                googleitemimport = JsonFx.Json.JsonReader.Deserialize<GoogleIabImport[]>(s2);

                if (googleitemimport != null)
                {
                    foreach (GoogleIabImport g in googleitemimport)
                    {
                        // The price is the USD float turned into a string with ToString, which
                        // uses the current culture's formatting.
                        googleStoreList.Add(new StoreItem(g.productID, g.refName, "test", g.usd.ToString(), "$", "$", "USD"));
                    }
                }
            }

			//Store all limItems
			if(ImportedTest.LimItems!=null){
				// Limited items are appended, never replaced, because tryReset does not empty this
				// list.
				foreach (LimItem lim in ImportedTest.LimItems)
				{
					LimitedItems.Add(lim);
				}
			}

			int i = 0;
			
			int strength = 0;
			int agility = 0;
			int Length = 0;
			int defense = 0;
			int heal = 0;
			int power = 0;
			int speed = 0;
			int luck = 0;

			int value = 0;

			for (; i < ImportedTest.items.Length; i++)
			{
				// Every stat is reset for each item, so an item with no attribute entries gets all
				// zeros rather than values left over from the item before it.
				strength = 0;
				agility = 0;
				Length = 0;
				defense = 0;
				heal = 0;
				power = 0;
				speed = 0;
				luck = 0;

				value = ImportedTest.items[i].v1;
				
				//Check if Item has stat quantity
				if (ImportedTest.items[i].a != null)
				{
					//Set stat quantity accordingly
					foreach (importStats a in ImportedTest.items[i].a)
					{
						// Attribute codes run 1 to 8: strength, agility, Length, defense, heal,
						// power, speed, luck. Unknown codes are ignored, and if a code repeats,
						// its last value wins.
						if (a.at == 1)
						{
							strength = a.av;
						}
						if (a.at == 2)
						{
							agility = a.av;
						}
						if (a.at == 3)
						{
							Length = a.av;
						}
						if (a.at == 4)
						{
							defense = a.av;
						}
						if (a.at == 5)
						{
							heal = a.av;
						}
						if (a.at == 6)
						{
							power = a.av;
						}
						if (a.at == 7)
						{
							speed = a.av;
						}
						if (a.at == 8)
						{
							luck = a.av;
						}
					}
				}
				
				//Our finalized Item structure object
				ItemStruct temp = new ItemStruct (ImportedTest.items[i].ID, ImportedTest.items[i].name, ImportedTest.items[i].dsc, ImportedTest.items[i].t,
				                                  ImportedTest.items[i].cat, strength, agility, Length, power, speed, defense, heal, ImportedTest.items[i].lv,
				                                  ImportedTest.items[i].rar, luck,
				                                  value);
				
				//Store the Item in our all items list
				if (items.ContainsKey(temp.category))
				{
					items[temp.category].Add(temp);
				}
				else
				{
					items.Add(temp.category, new List<ItemStruct>());
					items[temp.category].Add(temp);
				}
            }

			// Only categories 1 to 3 have names. GetCategory returns an empty string for any other
			// category, including the gem category 4.
			itemCategorys.Add(3, "accessory");
			itemCategorys.Add(2, "armor");
			itemCategorys.Add(1, "weapon");

			// Types load last. Add throws on a duplicate type ID.
			InitTypes();
		}//End Init

        private static void sortKredItemImportByPricingTier()
        {
            Array.Sort(kredItemImport,
                (KredIabImport kii1, KredIabImport kii2) =>
                {
                    int kii1PricingTier;
                    // If TryParse fails, the tier becomes 0, so entries with a missing or
                    // non-numeric tier sort ahead of every tier above zero. Array.Sort is not
                    // stable, so equal tiers may come out in any order.
                    int.TryParse(kii1.pricingTier,out kii1PricingTier);
                    int kii2PricingTier;
                    int.TryParse(kii2.pricingTier, out kii2PricingTier);
                    // Subtracting tiers is safe for small tier numbers. Values near int limits
                    // would overflow and flip the order.
                    return kii1PricingTier - kii2PricingTier;
                }
                );
        }
        
        private static void addKredIAPImport()
        {
            // The store list is built after sorting, so kredStoreList comes out in ascending
            // pricing-tier order. For example, gold 500 becomes the label "500 Crowns".
            DownloadManager.loadResourceFile("jsons/kredIAP.json", "kredIAP");
            string s2 = DownloadManager.getTextFromFile("kredIAP");
            kredItemImport = JsonFx.Json.JsonReader.Deserialize<KredIabImport[]>(s2);
            sortKredItemImportByPricingTier();
            foreach (KredIabImport k in kredItemImport)
            {
                kredStoreList.Add(new StoreItem(k.productID, k.refName, k.gold+" Crowns", k.usd.ToString(), string.Empty, string.Empty, string.Empty));
            }
        }
		
		/// <summary>
		/// Init the item types.
		/// </summary>
		private static void InitTypes()
        {
            
            DownloadManager.loadResourceFile("jsons/itemTypes.json", "itemTypes");
            string si = DownloadManager.getTextFromFile("itemTypes");

            itemTypeImport[] imported = JsonFx.Json.JsonReader.Deserialize<itemTypeImport[]> (si);

			for (int i = 0; i < imported.Length; i++)
			{
				itemTypes.Add(imported[i].ID, imported[i].name);
			}
		}

		/// <summary>
		/// Gets the limited item.
		/// </summary>
		/// <returns>The limited item.</returns>
		/// <param name="liID">Limited item ID.</param>
		public static LimItem GetLimitedItem(int liID){
			if(LimitedItems == null || LimitedItems.Count <= 0){
				return null;
			}
			foreach(LimItem lim in LimitedItems){
				if(lim.ID == liID){
					return lim;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the item count of gems available
		/// </summary>
		/// <returns>The gems.</returns>
		public static List<InvItemStruct> GetGems()
		{
			List<InvItemStruct> gems = new List<InvItemStruct>();
			
			// Expands each stack into single units. A stack of quantity 3 yields three entries of
			// quantity 1.
			foreach (InvItemStruct invIs in statHold.userInventory)
			{
				// A stack with quantity 0 or less adds nothing.
				for (int i = invIs.quantity; i > 0; i--)
				{
					if (invIs.item.category == 4)
					{
						gems.Add(new InvItemStruct(invIs.item, 1));
					}
				}
			}
			
			return gems;
		}
		/// <summary>
		/// Gets all items quantity except gems
		/// </summary>
		/// <returns> Item structure list without gems</returns>
		public static List<InvItemStruct> GetItemsExceptGems()
		{
			List<InvItemStruct> gems = new List<InvItemStruct>();

			// Same expansion as GetGems, but keeps every category except 4.
			foreach (InvItemStruct invIs in statHold.userInventory)
			{
				for (int i = invIs.quantity; i > 0; i--)
				{
					if (invIs.item.category != 4)
					{
						gems.Add(new InvItemStruct(invIs.item, 1));
					}
				}
			}
			return gems;
		}

		/// <summary>
		/// Get all items user has of given category by quantity
		/// </summary>
		/// <returns>The items.</returns>
		/// <param name="itemCat">Item cat.</param>
		public static List<InvItemStruct> GetInvItemsFIXED(int itemCat){
			List<InvItemStruct> invIS = new List<InvItemStruct>();
			
			foreach (InvItemStruct invIs in statHold.userInventory)
			{
				if (invIs.item.category == itemCat)
				{
					invIS.Add(new InvItemStruct(invIs.item, invIs.quantity));
				}
				else if (itemCat <= 0)
				{
					invIS.Add(new InvItemStruct(invIs.item, invIs.quantity));
				}
			}//End Foreach
			return invIS;
		}
		
		/// <summary>
		/// Gets the item type string.
		/// </summary>
		/// <returns>The item type string</returns>
		/// <param name="tID">Type ID.</param>
		public static string GetItemType(int tID){
			return itemTypes[tID];
		}
		
		/// <summary>
		/// Gets every item of given category by structure
		/// </summary>
		/// <returns>List of Item structures</returns>
		/// <param name="cat">Item cat.</param>
		public static List<ItemStruct> GetAllItemsFromCategory(int cat){
			List<ItemStruct> itemS = new List<ItemStruct>();
			
			// Always returns a new list, empty when the category is absent, so callers can change
			// it without touching the items table.
			if (!items.ContainsKey(cat))
			{
				return itemS;
			}
			
			if (items[cat].Count > 0)
			{
				foreach (ItemStruct Item in items[cat])
				{
					itemS.Add(Item);
				}
			}
			return itemS;
		}//End GetAll Items from C
		
		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <returns>The category.</returns>
		/// <param name="cID">Category ID.</param>
		public static string GetCategory(int cID){
			
			if (itemCategorys.ContainsKey(cID))
			{
				return itemCategorys[cID];
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// Gets the item's info from just an ID
		/// </summary>
		/// <returns>The item info by I.</returns>
		/// <param name="id">Identifier.</param>
		public static ItemStruct GetItemInfoByID(int id)
		{
			// Searches every category in dictionary order. If no item has the ID, it returns a
			// new, empty ItemStruct instead of null.
			foreach (int i in items.Keys)
			{
				foreach (ItemStruct Item in items[i])
				{
					if (Item.id == id)
					{
						return Item;
					}
				}
				
			}
			return new ItemStruct();
		}//End getItemById
		
		/// <summary>
		/// Gets the item's info from an Item ID and category ID
		/// </summary>
		/// <returns>The item info by I.</returns>
		/// <param name="id">Identifier.</param>
		public static ItemStruct GetItemInfoByID(int id, int cat)
		{
			// Limits the search to one category. An unknown category or ID gives a new, empty
			// ItemStruct.
			if (!items.ContainsKey(cat)) return new ItemStruct();
			
			
			foreach (ItemStruct Item in items[cat])
			{
				if (Item.id == id)
				{
					return Item;
				}
			}
			return new ItemStruct();
		}//End getItemById
		
	}//End Itemclass
}
