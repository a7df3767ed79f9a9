/*
 * Loads gem recipes from RecipeList.json and turns each row into a gemRecipeObject holding the
 * product item, three required items, and gold and silver costs. Lookups scan the recipe list in
 * file order: by recipe id, by product id, by first required item, or by matching three given
 * items in any order. A lookup that finds nothing returns -10, null or an empty list, depending on
 * the method.
 */
namespace Database
{
	using System.Collections.Generic;

	using JsonFx.Json;

	public class gemrecipeDB
	{
		public class gemRecipeObject
		{
			public int ID;
			public int giveID;
			public List<int> reqItemID = new List<int>();
			public int goldCost;
			public int silvCost;
			/// <summary>
			/// reqItemID always gets exactly three entries, in the order ritem1, ritem2, ritem3.
			/// </summary>
			public gemRecipeObject(int ID, int giveID, int ritem1, int ritem2, int ritem3, int gCost, int sCost)
			{
                this.ID = ID;
				this.giveID = giveID;
				this.reqItemID.Add(ritem1);
				this.reqItemID.Add(ritem2);
				this.reqItemID.Add(ritem3);
				this.goldCost = gCost;
				this.silvCost = sCost;
			}
		}
		private class gemRecipeImport
		{
			public int ID;
			public int giveItemID;
			public int startKey;
			public int goldCost;
			public int silverCost;
			public int collectTime;
			public int reqItem1;
			public int reqItem2;
			public int reqItem3;
		}
		private static gemrecipeDB.gemRecipeImport[] gemRecipeList;

		private static List<gemrecipeDB.gemRecipeObject> recipes = new List<gemrecipeDB.gemRecipeObject>();

        public static void tryReset()
        {
            gemRecipeList = new gemRecipeImport[0];
            recipes = new List<gemRecipeObject>();
        }

		/// <summary>
		/// recipes is appended to, so resetting first keeps repeated calls from doubling it.
		/// </summary>
		public static void initData()
		{
            tryReset();
			
			DownloadManager.loadResourceFile("jsons/RecipeList.json", "RecipeList");
			string jsonString = DownloadManager.getTextFromFile("RecipeList");

            gemRecipeList = JsonReader.Deserialize<gemRecipeImport[]>(jsonString);
			foreach (gemrecipeDB.gemRecipeImport gemRecipeImport in gemRecipeList)
			{
				recipes.Add(new gemrecipeDB.gemRecipeObject(gemRecipeImport.ID, gemRecipeImport.giveItemID, gemRecipeImport.reqItem1, gemRecipeImport.reqItem2, gemRecipeImport.reqItem3, gemRecipeImport.goldCost, gemRecipeImport.silverCost));
			}
		}

		/// <summary>
		/// Returns -10 when no recipe has that id.
		/// </summary>
		public static int GetGiveItem(int rID)
		{
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				if (gemRecipeObject.ID == rID)
				{
					return gemRecipeObject.giveID;
				}
			}
			return -10;
		}

		/// <summary>
		/// Returns the recipe's own list rather than a copy, so changes made by the caller alter
		/// the stored recipe; returns null when the id is unknown.
		/// </summary>
		public static List<int> GetRecipeNeedItems(int rID)
		{
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				if (gemRecipeObject.ID == rID)
				{
					return gemRecipeObject.reqItemID;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the id of the first recipe that produces the item, or -10.
		/// </summary>
		public static int GetRecipe(int giveItemID)
		{
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				if (gemRecipeObject.giveID == giveItemID)
				{
					return gemRecipeObject.ID;
				}
			}
			return -10;
		}

		/// <summary>
		/// Uses the first recipe whose first required item is mainItemID and returns item info for
		/// its second and third required items; if no recipe matches, the list is empty.
		/// </summary>
		public static List<ItemStruct> GetNeededItemCombo(int mainItemID)
		{
			List<ItemStruct> list = new List<ItemStruct>();
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				if (gemRecipeObject.reqItemID[0] == mainItemID)
				{
					if (gemRecipeObject.reqItemID.Count >= 1)
					{
						list.Add(itemDB.GetItemInfoByID(gemRecipeObject.reqItemID[1]));
					}
					if (gemRecipeObject.reqItemID.Count >= 2)
					{
						list.Add(itemDB.GetItemInfoByID(gemRecipeObject.reqItemID[2]));
					}
					break;
				}
			}
			return list;
		}

		/// <summary>
		/// Matches the three inputs in any order. Each recipe slot is claimed by at most one input,
		/// tried as it1, it2, it3, and an input that has already matched is skipped. For example,
		/// recipe [5, 5, 9] accepts (5, 5, 9) or (9, 5, 5), but (5, 9, 9) fails because only one
		/// slot holds 9. Returns the product of the first matching recipe, or -10.
		/// </summary>
		public static int TryItemResult(int it1, int it2, int it3)
		{
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				bool found1 = false;
				bool found2 = false;
				bool found3 = false;
				for (int i = 0; i < gemRecipeObject.reqItemID.Count; i++)
				{
					if (!found1 && gemRecipeObject.reqItemID[i] == it1)
					{
						found1 = true;
					}
					else if (!found2 && gemRecipeObject.reqItemID[i] == it2)
					{
						found2 = true;
					}
					else if (!found3 && gemRecipeObject.reqItemID[i] == it3)
					{
						found3 = true;
					}
				}
				if (found1 && found2 && found3)
				{
					return gemRecipeObject.giveID;
				}
			}
			return -10;
		}

		/// <summary>
		/// Returns a new list holding the same recipe objects, so adding or removing entries does
		/// not change recipes.
		/// </summary>
		public static List<gemrecipeDB.gemRecipeObject> GetAllRecipes()
		{
			List<gemrecipeDB.gemRecipeObject> list = new List<gemrecipeDB.gemRecipeObject>();
			foreach (gemrecipeDB.gemRecipeObject gemRecipeObject in recipes)
			{
				list.Add(gemRecipeObject);
			}
			return list;
		}
	}
}
