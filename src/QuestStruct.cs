/*
 * Holds a quest's title and text, its coin, gem, lumber and ore rewards, and its hex. It also
 * holds the start and give keys, the battle map, the unit cap and a preload list. The constructor
 * stores each argument. Equality here is by reference.
 */
using UnityEngine;

public class QuestStruct{
	
	public int isMain;				//is it main quest?
	
	public int id;							//quest id
	public string title = string.Empty; 						//name of quest
	public string longText = string.Empty; 					//full description

	public int rewardCoin;					//coin reward
	public int rewardGem;					//gem reward
    public int rewardLumber;                //lumber reward
    public int rewardOre;                   //ore raward

	public int hexID;						//hexID of quest
	public int startKey;					//all quest items
	public int giveKey;

	public int conquerHex;
	public int battleMapID;
	public int maxUnits;
	public bool isComplete;					//is quest complete?

	public int[] preload;					//the things we should load
	
	public QuestStruct(int iid, string ititle, string ilongText, int irewardCoin, int irewardGem,  int irewardLumber, int irewardOre, int iIsMain, int iHexID, int iStartkey, int iGiveKey, int iconquerHex, int ibattleMapID, int maxUnits, int[] preload){
		id = iid;
		title = ititle;
		longText = ilongText;

	
		conquerHex = iconquerHex;
		battleMapID = ibattleMapID;
		this.maxUnits = maxUnits;
		
		rewardCoin = irewardCoin;			
		rewardGem = irewardGem;		

        rewardLumber = irewardLumber;
        rewardOre = irewardOre;
		
		// The array is kept by reference, so later changes to the caller's array show up here.
		this.preload = preload;
		isMain = iIsMain;
		hexID = iHexID;
		startKey = iStartkey;
		giveKey = iGiveKey;
		// Every new quest starts incomplete, because isComplete is not a constructor parameter.
		isComplete = false;
	}
	
	/// <summary>
	/// A null left side is handled first, so Equals is never called on null, and two nulls compare
	/// equal. This class does not override Equals, so the check falls back to object identity. Two
	/// separately built quests with the same ID are therefore not equal.
	/// </summary>
	public static bool operator == (QuestStruct q1, QuestStruct q2){
        if (object.ReferenceEquals(q1, null))
        {
            return object.ReferenceEquals(q2, null);
        }
        return q1.Equals(q2);
    }
	/// <summary>
	/// Mirrors == so the result is always its negation, including the null cases.
	/// </summary>
	public static bool operator != (QuestStruct q1, QuestStruct q2){
        if (object.ReferenceEquals(q1, null))
        {
            return !object.ReferenceEquals(q2, null);
        }
        return !q1.Equals(q2);
			
	}
}
