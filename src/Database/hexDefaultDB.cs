/*
 * Loads default hex rows from HexWorlds.json and returns the flag of the first row with a given
 * node id, or 0 when none matches.
 */
namespace Database
{
    using JsonFx.Json;

    public class hexDefaultDB
    {
		public static defaultHexStruct[] dhs;

		public static HexImport[] defaultHexs;
		
		public static void tryReset()
		{
			dhs = new defaultHexStruct[0];
			defaultHexs = new HexImport[0];
		}

        public static void initData()
        {
            tryReset();

            dhs = null;
            defaultHexs = null;
            
            DownloadManager.loadResourceFile("jsons/HexWorlds.json", "HexWorlds");
			string jsonString = DownloadManager.getTextFromFile("HexWorlds");
			defaultHexs = JsonReader.Deserialize<HexImport[]>(jsonString);
        }

        public static int GetDefaultHexFlag(int nodeID)
        {
            foreach(HexImport i in defaultHexs)
            {
                if(i.nodeID == nodeID)
                {
                    return i.flag;
                }
            }

            return 0;
        }

        /// <summary>
        /// Row shape of HexWorlds.json; the lookup here reads only nodeID and flag.
        /// </summary>
        public class HexImport
        {
            public int id;
            public int nodeID;
            public int mapID;
            public int zone;
            public int flag;
        }
    }
}
