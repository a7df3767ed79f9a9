using System.Collections.Generic;
using JsonFx.Json;
using Database;

/// <summary>
/// The classes a player can own, from the "unitClassOwnable" file: each class with the class
/// line it belongs to (the ranks of one hero, recruit to legendary, listed in rank order).
/// </summary>
public static class Unit_ClassDB_Ownable{
	public static List<Unit_Class> Data;

	private static Dictionary<int, int> lineOfClass;

	public static void initData(){
		Data = new List<Unit_Class>();
		lineOfClass = new Dictionary<int, int>();

		DownloadManager.loadResourceFile("jsons/unitClassOwnable.json", "unitClassOwnable");
		string json_text = DownloadManager.getTextFromFile("unitClassOwnable");
		if(json_text == null){
			return;
		}
		OwnableImport[] imported = JsonReader.Deserialize<OwnableImport[]>(json_text);
		foreach(OwnableImport o in imported){
			Unit_Class c = Unit_ClassDB.getData(o.id);
			// A class that the class list does not know is left out.
			if(c == null || lineOfClass.ContainsKey(o.id)){
				continue;
			}
			Data.Add(c);
			lineOfClass.Add(o.id, o.classLine);
		}
	}

	/// <summary>
	/// Returns null for a class that cannot be owned.
	/// </summary>
	public static Unit_Class GetUnitClass(int id){
		if(Data == null){
			initData();
		}
		foreach(Unit_Class c in Data){
			if(c.id == id){
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Every rank of the class line of class ID, lowest rank first; empty for a class that
	/// cannot be owned.
	/// </summary>
	public static List<Unit_Class> GetUnitsOfSameClass(int id){
		if(Data == null){
			initData();
		}
		List<Unit_Class> same = new List<Unit_Class>();
		int line;
		if(!lineOfClass.TryGetValue(id, out line)){
			return same;
		}
		foreach(Unit_Class c in Data){
			if(lineOfClass[c.id] == line){
				same.Add(c);
			}
		}
		return same;
	}

	private class OwnableImport{
		public int id;
		public int classLine;
	}
}
