/*
 * Builds and owns the battlefield for one map id. The constructor registers the instance as
 * BattleHelper.mapManager and gets the map GameObject, either preloaded, downloaded or loaded from
 * Resources. It then installs the map's far lightmaps, copies the map's tiles from TileData while
 * computing a border and grouping starting tiles per team, and creates a TileStatusManager. Battle
 * code then looks tiles up by TileID here, and setTilesChar records which character occupies them.
 */
using taldavio.Battle.Characters;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Database;
using UnityEngine;
using taldavio.Battle.Actions;
using taldavio.Battle.Tile;


namespace taldavio.Battle.Map
{
    public class MapManager : IMapManager
    {
        #region Fields
        private int mapID;
        private GameObject mapContainer;
        private GameObject map;
        private Dictionary<TileID, BattleTile> tiles = new Dictionary<TileID, BattleTile>();
        /// <summary>
        /// Starting tiles grouped by the team that may deploy on them, filled by initTiles; a team
        /// with no starting tiles has no entry.
        /// </summary>
        private Dictionary<int, ICollection<BattleTile>> availableStartingTiles = new Dictionary<int, ICollection<BattleTile>>();
        
        public GameMap gameMap;
        /// <summary>
        /// Bounding box of all tile coordinates from TileTools.getTileCoords; its y range holds the
        /// z coordinate.
        /// </summary>
        private Rect border;
        public TileStatusManager tsm;

        #endregion Fields
        #region Constructors
        public MapManager(int mapID) 
        {
            //ugly
            BattleHelper.mapManager = this;
            this.mapID = mapID;
            // instantiateMap must run first because it sets gameMap, which setupLightmaps reads;
            // initTiles needs TileData to already hold this map id.
            instantiateMap();
            setupLightmaps();
            initTiles();
            tsm = new TileStatusManager();
        }
        #endregion Constructors

        #region Methods


        public GameMap getGameMap() { return gameMap; }

        public Rect getBorder() { return border; }

        public void setupLightmaps()
        {
            D.LogWarning("GAMEMAP " + gameMap);
            // Array order follows gameMap.farLightmaps, so entry i here is built from lightmap i
            // there.
            LightmapData[] lightmapDataArray = new LightmapData[gameMap.farLightmaps.Length];
            for (int i = 0; i < lightmapDataArray.Length; i++)
            {
                LightmapData lmd = new LightmapData();
                lmd.lightmapFar = gameMap.farLightmaps[i];
                lightmapDataArray[i] = lmd;
            }
            LightmapSettings.lightmaps = lightmapDataArray;
            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional; // the lightmapsMode should be set as Non-Directional
            LightmapSettings.bakedColorSpace = ColorSpace.Gamma;
        }
     
        public Dictionary<TileID, BattleTile> getAllTiles() { return tiles; }

        public ICollection<BattleTile> getRemainingStartingTiles(int teamID)
        {
            ICollection<BattleTile> tiles;
            // Returns the stored set itself, not a copy, so callers that remove tiles change what
            // later calls see; a team with no starting tiles gives null.
            availableStartingTiles.TryGetValue(teamID, out tiles);
            return tiles;
        }

        public BattleTile getTile(TileID id) 
        {
            BattleTile tile;
            // TileID compares by X and Z, so a newly built id finds the tile; an id that is not on
            // the map gives null.
            tiles.TryGetValue(id, out tile);
            return tile;
        }

        //currently sets sizeXsize tile on the map with the char. used to set big units (size 3x3 for example) in the map.
        public void setTilesChar(TileID tid, int size, taldavio.Battle.Characters.Character ch)
        {
            // Integer half of the footprint: size 3 gives 1, so the loops cover a 3x3 block
            // centered on tid, while sizes 1 and 2 both give 0 and take the single-tile case,
            // where tid must be on the map.
            int size_offset = (size - 1) / 2;
            if (size_offset > 0)
            {
                //size not 1x1
                for (int x = -size_offset; x <= size_offset; x++)
                {
                    for (int z = -size_offset; z <= size_offset; z++)
                    {
                        TileID t = new TileID(tid.X + x, tid.Z + z);
                        BattleTile tile = BattleHelper.mapManager.getTile(t);
                        // Footprint cells that fall outside the map are skipped.
                        if (tile != null) tile.charOnTile = ch;
                    }
                }
            }
            else
            {
                //size 1x1
                BattleHelper.mapManager.getTile(tid).charOnTile = ch;
            }
        }

        #endregion Methods

        #region Implemented Methods

        private void initTiles()
        {
            //loading all tiles for the map
            TileData tiledata = TileData.Instance;
            // Copies TileData's dictionary for this map, so TileData.initMap must already have
            // loaded mapID.
            tiles = new Dictionary<TileID, BattleTile>(tiledata.getMapTiles(mapID));
            // The border starts as an empty Rect at the origin and only grows, so it always
            // includes 0: tiles at x 2 and 5 give xMin 0 and xMax 5.
            border = new Rect();
            foreach (KeyValuePair<TileID, BattleTile> pair in tiles)
            {
                TileID tid = pair.Key;
                if (TileTools.getTileCoords(tid, true).x > border.xMax)
                    border.xMax = TileTools.getTileCoords(tid, true).x;
                else if (TileTools.getTileCoords(tid, true).x < border.xMin)
                    border.xMin = TileTools.getTileCoords(tid, true).x;
                if (TileTools.getTileCoords(tid, true).z > border.yMax)
                    border.yMax = TileTools.getTileCoords(tid, true).z;
                else if (TileTools.getTileCoords(tid, true).z < border.yMin)
                    border.yMin = TileTools.getTileCoords(tid, true).z;
                if (pair.Value.startingTile)
                {
                    // Starting tiles go into a per-team HashSet created on first use, so each tile
                    // appears once per team.
                    if(!availableStartingTiles.ContainsKey(pair.Value.startingTeam))
                        availableStartingTiles.Add(pair.Value.startingTeam, new HashSet<BattleTile>());
                    ICollection<BattleTile> tl; availableStartingTiles.TryGetValue(pair.Value.startingTeam, out tl);
                    tl.Add(pair.Value);
                }
            }
        }

        private void instantiateMap()
        {
            //map container
            mapContainer = new GameObject("Map Container");
 
            // first let's try and fetch it from the gamemanager, we want prefabs to stay when battle is reloaded
            map = BattleHelper.gameManager.getPreloadedMap();
            D.Log("map 1 preload: " + map);
            if(map == null) //we didnt find any prefab match, lets try a hardcoded load (needed for TESTING without downloads)
            {
                D.Log("map 1 b");
                Database.Map m = Database.MapDB.getData(mapID);
                D.Log("map 1 c:  "+m.id + " ex: "+m.externalDataID + " dl: "+BattleHelper.downloadMap);
                  // The asset bundle file and resource names both come from the map's external
                  // data record.
                  if (BattleHelper.downloadMap == true)
                      
                  {
                      D.Log("ex: " + m.externalDataID + " ass: " + Unit_ExternalDataDB.getData(m.externalDataID).fileName + " res: " + Unit_ExternalDataDB.getData(m.externalDataID).resourceName);
                      map = DownloadManager.getAssetBundle(Unit_ExternalDataDB.getData(m.externalDataID).fileName,
                Unit_ExternalDataDB.getData(m.externalDataID).resourceName);
                      D.Log("post DL: " + map);
                  }
                  else
                  {
                      // Quality level 1 loads from the base Maps folder; any other level loads
                      // from its v2 subfolder.
                      string folder = CharQuality.quality == 1 ? String.Empty : "v2/";
                      D.Log("loading b: " + Unit_ExternalDataDB.getData(m.externalDataID).resourceName);
                      map = (UnityEngine.Object.Instantiate(Resources.Load("Battle/Prefabs/Maps/" + folder + Unit_ExternalDataDB.getData(m.externalDataID).resourceName))) as GameObject;
                  }
            }
            // The map is renamed and parented under the container, and gameMap is read from its
            // GameMap component; gameMap is left unset when no map was obtained.
            if (map != null)
            {
                map.name = "map";
                map.transform.parent = mapContainer.transform;
                gameMap = map.GetComponent<GameMap>();
            }
            else
            {
                D.LogError("[MapManager] instantiateMap failed!");
            }
        }

        public GameObject getMapGameObject() { return map; }

        public GameObject getMapContainerGameObject() { return mapContainer; }

        public int getMapID() { return mapID; }

        #endregion Implemented Methods

    }
}
