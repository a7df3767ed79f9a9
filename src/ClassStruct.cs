using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static data for a unit class: base stats plus the per-level increments added on top.
/// </summary>
public struct ClassStruct{
	private StatStruct statBase;				//stat info for unit as base
	public int id;							
	public int extData;						//maxHP, att, def, mag, jump, skill, movement, 'above', range
	public int unitType;					//class type (KNIGHT, MERCENARY, ARCHER, MAGE, THIEF, ROBIN_HOOD)
    public int race;						//race enum
	public int rank;						//rank of the class - D-F, C-C, A-A
	public string name;						//character name
	public string avatar;					//path for packedsprite avatar
	public string desc;
    public string quickDesc;                // quick description to be shown in battle windows
	public List<int> usableItemIDs;			//the item IDs (by type) that they can use
	public int attackSkillID;				//link to skill database
	public int critSkillID;					//link to skill database
	public float lvlmaxHP;					//scalar for lvl increments
	public float lvlatt;
	public float lvldef;
	public float lvlmag;
	public float lvljump;
	public float lvlskill;
	public float lvlmovement;
	public float lvlcrit;
	public float lvldodge;
	public float lvlrange;
	public float lvlwepHit;
	public float lvlspeed;

	public ClassStruct(int id, string name, string avatar, int attackSkillID, int critSkillID, int extData, int maxHP, int att, int def, float mag, int jump, int skill, int movement, float crit, float dodge, int range, float wepHit, float speed, int lvmaxHP, float lvatt, float lvdef, float lvmag, float lvjump, float lvskill, float lvmovement, float lvcrit, float lvdodge, int lvrange, float lvwepHit, float lvspeed, int unitType, int race, List<int> usableItems, int rank, string desc, string quickDesc = ""){
		this.id = id;
		this.name = name;
		this.avatar = avatar;
		this.extData = extData;
		this.attackSkillID = attackSkillID;
		this.critSkillID = critSkillID;

        //store the base stats in a single structure
		statBase = new StatStruct(maxHP, att, def, jump, skill, movement, range, mag, crit, dodge, wepHit, speed);

		lvlmaxHP = lvmaxHP;
		lvlatt = lvatt;
		lvldef = lvdef;
		lvlmag = lvmag;
		lvljump = lvjump;
		lvlskill = lvskill;
		lvlmovement = lvmovement;
		lvlcrit = lvcrit;
		lvldodge = lvdodge;
		lvlrange = lvrange;
		lvlwepHit = lvwepHit;
		lvlspeed = lvspeed;

		this.unitType = unitType;
		this.race = race;
		this.rank = rank;
		this.desc = desc;
		this.quickDesc = quickDesc;

		usableItemIDs = new List<int>();
		// The list passed in replaces the new one, so the struct shares the caller's list and may
		// hold null.
		usableItemIDs = usableItems;
	}
	
	public StatStruct GetUnitStatsBase(){
        return statBase;
	}

	/// <summary>
	/// A null usable list means the class can use no item.
	/// </summary>
	public bool CanUseItem(int itemType){
        //check if it can use the particular item of item type given
		if (usableItemIDs != null){
			foreach(int t in this.usableItemIDs){
				if (t ==  itemType){return true;}
			}
		}
        //if it can't return false
		return false;
	}

	/// <summary>
	/// Each stat is base plus ceil(increment × level). Example: base att 10, lvlatt 1.5, level 3
	/// gives 10 + ceil(4.5) = 15. Fractional stats are also rounded up to whole steps.
	/// </summary>
	public StatStruct GetUnitStatsByLevel(int lvl){
        StatStruct toReturn = 
            new StatStruct(statBase.maxHP + (int)Mathf.Ceil(lvlmaxHP * lvl),
                          statBase.att + (int)Mathf.Ceil(lvlatt * lvl),
                          statBase.def + (int)Mathf.Ceil(lvldef * lvl),
                          statBase.jump + (int)Mathf.Ceil(lvljump * lvl),
                          statBase.skill + (int)Mathf.Ceil(lvlskill * lvl),
                          statBase.movement + (int)Mathf.Ceil(lvlmovement * lvl),
                          statBase.range + (int)Mathf.Ceil(lvlrange * lvl),
                          statBase.mag + (int)Mathf.Ceil(lvlmag * lvl),
                          statBase.crit + (int)Mathf.Ceil(lvlcrit * lvl),
                          statBase.dodge + (int)Mathf.Ceil(lvldodge * lvl),
                          statBase.wepHit + (int)Mathf.Ceil(lvlwepHit * lvl),
                          statBase.speed + (int)Mathf.Ceil(lvlspeed * lvl));
        return toReturn;
	}
}
