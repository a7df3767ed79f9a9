using UnityEngine;

/// <summary>
/// State of one building on the map.
/// </summary>
public struct BuildingStruct{
	public int type;								//(0-5), order set in BUILDINGTYPES class
	public int level;								//1 for default
	public float timeTillComplete;					//time until complete
	public bool isActive;							//is it done being built
	
	/// <summary>
	/// timeTillComplete takes an int here and is stored as a float.
	/// </summary>
	public BuildingStruct(int iType, int iLevel, int itimeTillComplete, bool iisActive){
		type = iType;
		level = iLevel;
		timeTillComplete = itimeTillComplete;
		isActive = iisActive;
	}
}
