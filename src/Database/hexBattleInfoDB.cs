/*
 * Loads map names and descriptions from hexBattleInfo.json and fills a fixed table of zone names
 * for ids 0 to 10. Map lookups scan for the first row with the map id and return an empty string
 * when none matches.
 */
namespace Database
{
    using System.Collections.Generic;

    using JsonFx.Json;

    public class hexBattleInfoDB
    {
        private static hexBattleImport[] importedData;

		private static Dictionary<int, string> zoneNames = new Dictionary<int, string>();

        public static void tryReset()
        {
            importedData = new hexBattleImport[0];
            zoneNames = new Dictionary<int, string>();
        }

		public static void initData()
		{
			// Resetting first is needed because zoneNames is filled with Add, which throws on keys
			// already present.
			tryReset();
			DownloadManager.loadResourceFile("jsons/hexBattleInfo.json", "hexBattleInfo");
			string jsonString = DownloadManager.getTextFromFile("hexBattleInfo");
			importedData = JsonReader.Deserialize<hexBattleImport[]>(jsonString);
			zoneNames.Add(0, "none");
			zoneNames.Add(1, "The Summerlands");
			zoneNames.Add(2, "Midland");
			zoneNames.Add(3, "The Wolflands");
			zoneNames.Add(4, "Stormfur Bay");
			zoneNames.Add(5, "The Splinterpeaks");
			zoneNames.Add(6, "Shadowmoore");
			zoneNames.Add(7, "Westpass");
			zoneNames.Add(8, "The Queenswoode");
			zoneNames.Add(9, "Queen's Landing");
			zoneNames.Add(10, "Event");
		}

		public static string GetMapName(int mapID)
		{
			foreach (Database.hexBattleInfoDB.hexBattleImport hexBattleImport in importedData)
			{
				if (hexBattleImport.mapID == mapID)
				{
					return hexBattleImport.name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Uses the dictionary indexer, so a zone id outside 0 to 10 throws KeyNotFoundException
		/// instead of returning a default.
		/// </summary>
		public static string GetZoneName(int zone)
		{
			return zoneNames[zone];
		}

		public static string GetMapDesc(int mapID)
		{
			foreach (Database.hexBattleInfoDB.hexBattleImport hexBattleImport in importedData)
			{
				if (hexBattleImport.mapID == mapID)
				{
					return hexBattleImport.desc;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Row shape of hexBattleInfo.json, matched on mapID.
		/// </summary>
		private class hexBattleImport
		{
			public int mapID;

			public string desc;

			public string name;
		}
	}
}
