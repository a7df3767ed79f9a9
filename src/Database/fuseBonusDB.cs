/*
 * Holds class progression tables loaded from JSON: maximum stat bonuses, promotion item
 * requirements, promotion targets, and fusion bonuses with time and coin cost. initData resets,
 * loads the first three files, then calls MakeFuseList to load fuseBonus.json. Every getter scans
 * its array for the first row with a matching classID and returns an empty, null or zero value
 * when none matches. GetMaxBonus supplies the part3 total in classDB.GetOvrValue.
 */
namespace Database
{
    using System.Collections.Generic;

    using JsonFx.Json;

    public class fuseBonusDB
    {
		public static bonusMaxImport[] bonusMax;
		public static fuseBonusImport[] fuseBonus;
		public static PromoItemImport[] promoteItems;
		public static PromoInfoImport[] promoInfo;
		
		/// <summary>
		/// Arrays become zero-length rather than null, so the getters find nothing after a reset
		/// instead of throwing.
		/// </summary>
		public static void tryReset()
		{
			bonusMax = new bonusMaxImport[0];
			fuseBonus = new fuseBonusImport[0];
			promoteItems = new PromoItemImport[0];
			promoInfo = new PromoInfoImport[0];
		}
		public static void initData()
		{
			tryReset();
			DownloadManager.loadResourceFile("jsons/bonusMax.json", "bonusMax");
			string jsonString = DownloadManager.getTextFromFile("bonusMax");
			bonusMax = JsonReader.Deserialize<bonusMaxImport[]>(jsonString);
			
			DownloadManager.loadResourceFile("jsons/itemPromotion.json", "itemPromotion");
			string jsonString2 = DownloadManager.getTextFromFile("itemPromotion");
			promoteItems = JsonReader.Deserialize<PromoItemImport[]>(jsonString2);
			
			DownloadManager.loadResourceFile("jsons/PromoInfo.json", "PromoInfo");
			string jsonString3 = DownloadManager.getTextFromFile("PromoInfo");
			promoInfo = JsonReader.Deserialize<PromoInfoImport[]>(jsonString3);
			
			MakeFuseList();
		}
		/// <summary>
		/// Expands promotion rows into a flat list with each itemID repeated quantity times, adding
		/// all rows of the class. For example, rows (item 7, quantity 3) and (item 9, quantity 1)
		/// give [7, 7, 7, 9]. A quantity of zero or less adds nothing.
		/// </summary>
		public static List<int> GetPromoItemsNeeded(int classID)
		{
			List<int> list = new List<int>();
			foreach (PromoItemImport promoItemImport in promoteItems)
			{
				if (promoItemImport.classID == classID)
				{
					for (int i = 0; i < promoItemImport.quantity; i++)
					{
						list.Add(promoItemImport.itemID);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the first promotion row for the class, or null when there is none.
		/// </summary>
		public static PromoInfoImport GetPromoInfo(int classID)
		{
			foreach (PromoInfoImport promoInfoImport in promoInfo)
			{
				if (promoInfoImport.classID == classID)
				{
					return promoInfoImport;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads fuseBonus.json into fuseBonus, replacing the whole array; initData calls it last.
		/// </summary>
		public static void MakeFuseList()
		{
			DownloadManager.loadResourceFile("jsons/fuseBonus.json", "fuseBonus");
			string jsonString = DownloadManager.getTextFromFile("fuseBonus");
			fuseBonus = JsonReader.Deserialize<fuseBonusImport[]>(jsonString);
		}

		/// <summary>
		/// Returns 0 for a class without a fusion row, which looks the same as a stored time of
		/// zero.
		/// </summary>
		public static int GetFusionTime(int classID)
		{
			fuseBonusImport[] array = fuseBonus;
			foreach (fuseBonusImport fuseBonusImport in array)
			{
				if (fuseBonusImport.classID == classID)
				{
					return fuseBonusImport.fusionTime;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns 0 for a class without a fusion row, which looks the same as a stored cost of
		/// zero.
		/// </summary>
		public static int GetFusionCost(int classID)
		{
			fuseBonusImport[] array = fuseBonus;
			foreach (fuseBonusImport fuseBonusImport in array)
			{
				if (fuseBonusImport.classID == classID)
				{
					return fuseBonusImport.coinCost;
				}
			}
			return 0;
		}

		/// <summary>
		/// Copies the first matching row into a StatStruct, passing 0 as the last argument; without
		/// a match every field is zero.
		/// </summary>
		public static StatStruct GetFusionBonus(int classID)
		{
			StatStruct topReturn = new StatStruct(0, 0, 0, 0, 0, 0, 0, 0f, 0f, 0f, 0f, 0f);
			foreach (fuseBonusImport fuseBonusImport in fuseBonus)
			{
				if (fuseBonusImport.classID == classID)
				{
					topReturn = new StatStruct(fuseBonusImport.maxHP, fuseBonusImport.att, fuseBonusImport.def, fuseBonusImport.jump, fuseBonusImport.skill, fuseBonusImport.movement, fuseBonusImport.range, fuseBonusImport.mag, fuseBonusImport.crit, fuseBonusImport.dodge, fuseBonusImport.wepHit, 0f);
					break;
				}
			}
			return topReturn;
		}

		/// <summary>
		/// Same shape as GetFusionBonus, but reads the bonusMax rows.
		/// </summary>
		public static StatStruct GetMaxBonus(int classID)
		{
			StatStruct topReturn = new StatStruct(0, 0, 0, 0, 0, 0, 0, 0f, 0f, 0f, 0f, 0f);
			foreach (bonusMaxImport bonusMaxImport in bonusMax)
			{
				if (bonusMaxImport.classID == classID)
				{
					topReturn = new StatStruct(bonusMaxImport.maxHP, bonusMaxImport.att, bonusMaxImport.def, bonusMaxImport.jump, bonusMaxImport.skill, bonusMaxImport.movement, bonusMaxImport.range, bonusMaxImport.mag, bonusMaxImport.crit, bonusMaxImport.dodge, bonusMaxImport.wepHit, 0f);
					break;
				}
			}
			return topReturn;
		}
		/// <summary>
		/// Row shape of itemPromotion.json; one class may have several rows, and all of them count.
		/// </summary>
		public class PromoItemImport
		{
			public int classID;
			public int itemID;
			public int quantity;
		}
        /// <summary>
        /// Row shape of bonusMax.json. Lookups match only classID, so the first row wins when a
        /// class has several.
        /// </summary>
        public class bonusMaxImport
        {
            public int classID;
            public int rank;
            public int maxHP;
            public int att;
            public int def;
            public int jump;
            public int skill;
            public int movement;
            public int range;
            public float mag;
            public float crit;
            public float dodge;
            public float wepHit;
        }
        public class fuseBonusImport
        {
            public int classID;
            public int rank;
            public int maxHP;
            public int att;
            public int def;
            public int jump;
            public int skill;
            public int movement;
            public int range;
            public int fusionTime;
            public int coinCost;
            public float mag;
            public float crit;
            public float dodge;
            public float wepHit;
        }
        /// <summary>
        /// Row shape of PromoInfo.json.
        /// </summary>
        public class PromoInfoImport
        {
            public int classID;
            public int toClassID;
            public int promotionTime;
        }
    }
}
