/*
 * Lazily builds an id-keyed table of Map records (id, name, external data id) from the "mapData"
 * JSON held by DownloadManager. The first getData call runs initData, which subscribes reset to
 * the JSON reset event. reset clears the table and unsubscribes, so the next lookup reloads it.
 */
using JsonFx.Json;
using taldavio.Skills;
using System.Collections.Generic;
using taldavio.Battle.Tile;

namespace Database{
	public class Map{
		public int id;
		public string name;
		public int externalDataID;
		
		public Map(int id, string name, int externalDataID){
			this.id = id;
			this.name = name;
			this.externalDataID = externalDataID;
		}
	}

    /// <summary>
    /// The 'database' containing all of the maps.
    /// </summary>
    public static class MapDB{
		private static Dictionary<int, Map> data;

		/// <summary>
		/// Returns null for an id that is not present in mapData.
		/// </summary>
		public static Map getData(int id){
			if(data == null){
				initData();
			}
			
			Map map = null;
			if(data != null){
				data.TryGetValue(id, out map);	
			}

			return map;
		}
		
		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}
		
		private static void initData(){
			DownloadManager.jsonResetEvent += reset;
			
	    	data = new Dictionary<int, Map>();

			string json_text = DownloadManager.getTextFromFile("mapData");
			MapDataImport[] mapD = JsonReader.Deserialize<MapDataImport[]>(DownloadManager.getTextFromFile("mapData"));
			for(int i = 0; i < mapD.Length; i++){

				// A duplicate map id makes Add throw.
				data.Add(mapD[i].id, new Map(mapD[i].id, mapD[i].name, mapD[i].externalDataID));
			}
		}
		
		private class MapDataImport{
			public int id;
			public string name = string.Empty;
			public int externalDataID;
		}
	}
}
