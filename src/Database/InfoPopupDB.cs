namespace Database{
	/// <summary>
	/// Info popup db .json class. Get info about popus. This class LOADS data.
	/// </summary>
	public class infoPopupDB{


		public static InfoPopup[] infoPopups;

		public class InfoPopup {
			public int ID;
			public string title;
			public string desc;
			public string imageFile;
		}

		/// <summary>
		/// Resets the data.
		/// </summary>
		public static void tryReset(){
			infoPopups = new InfoPopup[0];
		}

		/// <summary>
		/// Inits the data for reference
		/// </summary>
		public static void initData(){
			// Starts with an empty array so the old popups are dropped before the JSON is read
			// again.
			tryReset();
			
			DownloadManager.loadResourceFile("jsons/infoPopup.json", "infoPopup");
			string s = DownloadManager.getTextFromFile("infoPopup");
			infoPopups = JsonFx.Json.JsonReader.Deserialize<InfoPopup[]>(s);
		}

		/// <summary>
		/// Gets the info.
		/// </summary>
		/// <returns>The info.</returns>
		/// <param name="ID">Popup identifier.</param>
		public static InfoPopup GetInfo(int ID){
			// Linear search that returns the first popup with a matching ID. If initData has never
			// run, infoPopups is null and the foreach throws.
			foreach(InfoPopup p in infoPopups){
				if(p.ID == ID){
					return p;
				}
			}

			return null;
		}

	}//End class
}
