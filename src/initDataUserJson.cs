using UnityEngine;

/// <summary>
/// These classes tend to serve as helper classes for reading JSONs and then parsing that
/// holds the data
/// These are combination lists.  Since lists cannot be Serialized properly in parsing
/// JSON, these classes need to be used instead.
/// 
/// </summary> 

//an extension of the userstatstruct as defined in the statHold.cs class.
public class initDataUserJson
{
	/// <summary>
	/// The profile is read from JSON by field name, so renaming a field breaks the loading of
	/// profiles that were already saved.
	/// </summary>
	public int[] OwnedUnits;
	public long lastSessTime;
	public BorrowUnitUID[] borrowedUnits;
	public NextDungResets[] resetDungs;
	public EDungReset[] eDungRests;
	public int pvpwon;
	public int currSspent;
	public int currSbought;
	public int currHspent;
	public int currHbought;
	public int totUSDspent;
	public int pvpRef;
	public int pvpRDay;
	public int pvpLUID;
	public int valPVP;
	public int valTokens;
	public int valBlock;
	public int valVic;
	public int eastToken;
	public int eastGToken;
	public string spinday = string.Empty;
	public string newRew = string.Empty;
	
	/// <summary>
	/// The profile keeps arrays of these small classes because lists do not come through this JSON
	/// parsing intact.
	/// </summary>
	public class BorrowUnitUID
	{
		public int uID;
		public long aTime;
	}
	
	public class NextDungResets
	{
		public int hID;
		public double t;
	}
	
	public class EDungReset
    {
			public int eID;
			/// <summary>
			/// -10 is the default when the field is missing from the saved JSON.
			/// </summary>
			public int b = -10;
    }

}
