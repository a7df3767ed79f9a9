using System;
using System.Collections.Generic;
using System.Text;
using Database;

/// <summary>
/// Which classes the player has ever owned, kept as a bit mask: bit (classID % 32) of word
/// (classID / 32). The words travel in the user JSON (OwnedUnits), so a class stays unlocked
/// after its unit is sold or fused.
/// </summary>
public static class Unit_ClassDB_Owned{
	private static List<int> mask = new List<int>();

	/// <summary>
	/// Starts from the saved words; null starts with nothing owned.
	/// </summary>
	public static void Setup(List<int> savedMask){
		mask = new List<int>();
		if(savedMask != null){
			mask.AddRange(savedMask);
		}
	}

	public static void SetPlayerOwnedUnit(int classID, bool owned){
		if(classID < 0){
			return;
		}
		int word = classID / 32;
		int bit = classID % 32;
		while(mask.Count <= word){
			mask.Add(0);
		}
		if(owned){
			mask[word] |= (1 << bit);
		}else{
			mask[word] &= ~(1 << bit);
		}
	}

	public static bool HasPlayerOwnedUnit(int classID){
		if(classID < 0){
			return false;
		}
		int word = classID / 32;
		if(word >= mask.Count){
			return false;
		}
		return (mask[word] & (1 << (classID % 32))) != 0;
	}

	/// <summary>
	/// Whether the player has owned any rank of the class line that class ID belongs to.
	/// </summary>
	public static bool HasPlayerOwnedAnyUnitOfClassWithID(int classID){
		if(HasPlayerOwnedUnit(classID)){
			return true;
		}
		foreach(Unit_Class c in Unit_ClassDB_Ownable.GetUnitsOfSameClass(classID)){
			if(HasPlayerOwnedUnit(c.id)){
				return true;
			}
		}
		return false;
	}

	public static int[] GetUnitsPlayerHasOwnedAsIntArray(){
		return mask.ToArray();
	}

	public static void DebugMaskValues(){
		StringBuilder sb = new StringBuilder("[Unit_ClassDB_Owned] mask:");
		for(int i = 0; i < mask.Count; i++){
			sb.Append(" ").Append(i).Append("=").Append(Convert.ToString(mask[i], 2).PadLeft(32, '0'));
		}
		D.Log(sb.ToString());
	}
}
