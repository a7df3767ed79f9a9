using System.Collections.Generic;
using JsonFx.Json;

namespace Database{
	/// <summary>
	/// The list of external data files: the current list ("unitExternalData", fetched by the start
	/// scene) and the list that ships with the game ("LocalUnitExternalData"), whose versions say
	/// which files the game already has.
	/// </summary>
	public static class Unit_ExternalDataDB{
		private static Dictionary<int, Unit_ExternalData> data;
		private static Dictionary<int, Unit_ExternalData> localData;

		/// <summary>
		/// Returns null for an unknown id.
		/// </summary>
		public static Unit_ExternalData getData(int id){
			Unit_ExternalData d;
			getAllData().TryGetValue(id, out d);
			return d;
		}

		public static Dictionary<int, Unit_ExternalData> getAllData(){
			if(data == null){
				DownloadManager.jsonResetEvent += reset;
				data = load("unitExternalData");
			}
			return data;
		}

		/// <summary>
		/// The shipped entry for an id, or null when the game has none.
		/// </summary>
		public static Unit_ExternalData getLocalData(int id){
			if(localData == null){
				DownloadManager.jsonResetEvent += resetLocal;
				localData = load("LocalUnitExternalData");
			}
			Unit_ExternalData d;
			localData.TryGetValue(id, out d);
			return d;
		}

		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}

		private static void resetLocal(){
			localData = null;
			DownloadManager.jsonResetEvent -= resetLocal;
		}

		/// <summary>
		/// A file that is not loaded gives an empty list. A later entry with the same id replaces
		/// an earlier one.
		/// </summary>
		private static Dictionary<int, Unit_ExternalData> load(string resourceName){
			Dictionary<int, Unit_ExternalData> d = new Dictionary<int, Unit_ExternalData>();
			string json_text = DownloadManager.getTextFromFile(resourceName);
			if(json_text == null){
				D.LogWarning("[Unit_ExternalDataDB] " + resourceName + " is not loaded");
				return d;
			}
			Unit_ExternalData[] entries = JsonReader.Deserialize<Unit_ExternalData[]>(json_text);
			if(entries != null){
				foreach(Unit_ExternalData e in entries){
					d[e.id] = e;
				}
			}
			return d;
		}
	}
}
