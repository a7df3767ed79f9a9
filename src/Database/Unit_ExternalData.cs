namespace Database{
	/// <summary>
	/// One file of the game's data or art: a JSON file (resourceType "json", loaded under
	/// resourceName) or an asset bundle of a character or map (fileName is the bundle, resourceName
	/// the prefab in it). version tells a newer file from an older one.
	/// </summary>
	public class Unit_ExternalData{
		public int id;
		public string fileName = string.Empty;
		public string resourceName = string.Empty;
		public string resourceType = string.Empty;
		public int version;
	}
}
