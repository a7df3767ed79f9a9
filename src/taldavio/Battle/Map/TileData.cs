/*
 * Lazily created singleton that reads a map's tile list from a JSON text file into BattleTile
 * objects keyed by TileID, then serves them per map id. initMap must run before getMapTiles. Each
 * call rebuilds the whole cache, so only the most recently loaded map stays available.
 */
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;
using System.Collections;
using System.Collections.Generic;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Map
{
    class TileData
    {
        /// <summary>
        /// One JSON entry as initMap reads it: x and z are the coordinates, h the height, st an
        /// optional starting team whose presence marks a starting tile, sp the start preference and
        /// d the dodge value.
        /// </summary>
        class TileImport
        {
            public decimal h;
            public int x;
            public int z;
            public int? st;
            public int sp;
            public int d;
        }
        private TileData()
        {
        }

        private static TileData instance;

        public static TileData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TileData();
                }
                return instance;
            }
        }
        //stores all the loaded tiles for the map
        IDictionary<int, IDictionary<TileID, BattleTile>> tiles;
        /**
         * loads from file
         */
        public void initMap(int mapID)
        {
            tiles = new Dictionary<int, IDictionary<TileID, BattleTile>>();
            IDictionary<TileID, BattleTile> t = new Dictionary<TileID, BattleTile>();
            UnityEngine.Debug.Log("loading map_" + mapID + "_tiles");
            TileImport[] ti = JsonFx.Json.JsonReader.Deserialize<TileImport[]>(DownloadManager.getTextFromFile("map_" + mapID + "_tiles"));
            for (int j = 0; j < ti.Length; j++)
            {
                int newX = ti[j].x;
                int newZ = ti[j].z;
                decimal height = new decimal(0);
                height = ti[j].h;
                // An st of null means not a starting tile, and the team then defaults to 0.
                bool hasStartingTile = ti[j].st.HasValue;
                int startingTeam = 0;
                try
                {
                    startingTeam = ti[j].st ?? 0;
                }
                catch (KeyNotFoundException)
                {
                    hasStartingTile = false;
                }
                int startCharPreference = ti[j].sp;
                int dodge = ti[j].d;
                // Two entries with the same x and z make Dictionary.Add throw ArgumentException.
                t.Add(new TileID(newX, newZ), new BattleTile(new TileID(newX, newZ), hasStartingTile, startingTeam, height, mapID, startCharPreference, dodge));
            }
            tiles.Add(mapID, t);
        }

        public IDictionary<TileID, BattleTile> getMapTiles(int mapID)
        {
            IDictionary<TileID, BattleTile> tmp;
            // A map id that initMap did not load gives null.
            tiles.TryGetValue(mapID, out tmp);
            return tmp;
        }

    }
}
