using System.Collections.Generic;
using JsonFx.Json;

namespace Database{
	/// <summary>
	/// The unit classes (names, rarity, move priority, placement) from the "unitClass" file.
	/// </summary>
	public static class Unit_ClassDB{
		private static Dictionary<int, Unit_Class> data;

		/// <summary>
		/// Returns null for an unknown id.
		/// </summary>
		public static Unit_Class getData(int id){
			if(data == null){
				initData();
			}
			Unit_Class c;
			data.TryGetValue(id, out c);
			return c;
		}

		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}

		private static void initData(){
			DownloadManager.jsonResetEvent += reset;

			data = new Dictionary<int, Unit_Class>();

			string json_text = DownloadManager.getTextFromFile("unitClass");
			if(json_text == null){
				return;
			}
			Unit_Class[] classes = JsonReader.Deserialize<Unit_Class[]>(json_text);
			// Dictionary.Add throws on a duplicate class id.
			for(int i = 0; i < classes.Length; i++){
				data.Add(classes[i].id, classes[i]);
			}
		}
	}
}
