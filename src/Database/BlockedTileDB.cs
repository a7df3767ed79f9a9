/*
 * Lazily builds, for each map id, a table from a tile to the tiles it is blocked from, read from
 * the "blockedTiles" JSON held by DownloadManager. getData triggers initData on first use, and
 * initData subscribes reset to the JSON reset event. reset clears the table and unsubscribes, so
 * the next call reloads it. addBlockedTile creates the per-map and per-tile containers as they are
 * needed.
 */
using UnityEngine;
using taldavio.Skills;
using System.Collections.Generic;
using taldavio.Battle.Tile;
using JsonFx.Json;

namespace Database{
	public class BlockedTileDB{
		
		private static Dictionary<int, Dictionary<TileID, List<TileID>>> data;
		
		/// <summary>
		/// Returns null when the map id or the tile has no entry; otherwise returns the list of
		/// tiles blocked from tid.
		/// </summary>
		public static List<TileID> getData(int mapID, TileID tid){
			List<TileID> tidB = null;
			if(data == null){
				initData();
			}
			
			if(data == null){
				return null;
			}
			
			Dictionary<TileID, List<TileID>> tempMap;
			
			data.TryGetValue(mapID, out tempMap);
			
			if(tempMap == null){
				return null;
			}
			
			tempMap.TryGetValue(tid, out tidB);
				
			return tidB;
		}
		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}
		
		private static void initData(){
			DownloadManager.jsonResetEvent += reset;
			
			data = new Dictionary<int, Dictionary<TileID, List<TileID>>>();
			
			string s = DownloadManager.getTextFromFile("mapData");
			
			BlockedTilesImport[] btis = JsonReader.Deserialize<BlockedTilesImport[]>(DownloadManager.getTextFromFile("blockedTiles"));
			
			for(int i = 0; i < btis.Length; i++){
				// Each record is stored in both directions: map 3 with (1,2)-(1,3) puts (1,3)
				// under (1,2) and (1,2) under (1,3), so a lookup from either tile finds the other.
				addBlockedTile(btis[i].mapID, new TileID(btis[i].tile1x, btis[i].tile1z), new TileID(btis[i].tile2x, btis[i].tile2z));
				addBlockedTile(btis[i].mapID, new TileID(btis[i].tile2x, btis[i].tile2z), new TileID(btis[i].tile1x, btis[i].tile1z));
			}
		}
		
		private static void addBlockedTile(int mapID, TileID t1, TileID t2){			
			Dictionary<TileID, List<TileID>> tiles;
			if(data.ContainsKey(mapID)){
				data.TryGetValue(mapID, out tiles);
			} else {
				tiles = new Dictionary<TileID, List<TileID>>();
				data.Add(mapID, tiles);
			}
			
			List<TileID> blockedTiles;
			if(tiles.ContainsKey(t1)){
				tiles.TryGetValue(t1, out blockedTiles);
			} else {
				blockedTiles = new List<TileID>();
				tiles.Add(t1, blockedTiles);
			}
			
			// A repeated record appends the same tile again, because the list does not remove
			// duplicates.
			blockedTiles.Add(t2);
		}
		
		
		private class BlockedTilesImport{
			public int mapID;
			public int tile1x;
			public int tile1z;
			public int tile2x;
			public int tile2z;	
		}
	}
}
