/*
 * Describes an enemy placed on a hex by class, level, quest enemy ID and mp. GetOvrValue builds a
 * throwaway unit of that class and level and asks the class database to score it.
 */
using UnityEngine;
using taldavio.Battle.Characters;

public struct HexEnemyStruct
{
    public int hexID;
    public int classID;

    public int level;
    public int questEnemyID;
	public int mp;

    public HexEnemyStruct(int hexID, int classID, int level, int questEnemyID, int mp)
    {
        this.hexID = hexID;
        this.classID = classID;
        this.level = level;
        this.questEnemyID = questEnemyID;
		this.mp = mp;
    }

    public int GetOvrValue()
    {
        
        // Experience total from the level below, using the class rank, so the temporary unit
        // starts at its level's threshold.
        int expN = (int)CharAttributes.GetExpNeededForNext(level - 1, Database.classDB.GetClassInfoByID(classID).rank);
		UnitStruct temp = new UnitStruct(-10,"temp",classID,level,expN,0,0,0,0,1,false);
		return Database.classDB.GetOvrValue(temp,0);
    }
}
