using System;
using System.Collections.Generic;
using UnityEngine;
using taldavio.Skills;

/// <summary>
/// One of the player's heroes (or an opponent's): class, exp, the four item slots (-10 or 0 is an
/// empty slot), HP, the skill group items it has trained, the stats that fusing has added, and its
/// timers (reviving, promoting, training), which count down to timeSecLeft on the
/// realtimeSinceStartup clock. The default value stands for "no such unit".
/// </summary>
public struct UnitStruct{
	public int id;
	public string name;
	public int classID;
	public int exp;
	public int itemW;
	public int itemArm;
	public int itemA1;
	public int itemA2;
	public int isAlive;
	public bool isProtector;
	public bool fuseLocked;

	public bool isTraining;
	public bool isPromoting;
	public bool rezInProgress;
	public bool rezReady;
	public int trainingHex;
	public int skillUpgradeID;
	public long timeSecLeft;

	/// <summary>
	/// Stats added on top of the class's stats for the unit's level, e.g. by fusing.
	/// </summary>
	public StatStruct bonusStats;

	/// <summary>
	/// The IDs of the skill group items the unit has trained (an item is one level of a skill
	/// group); an item can also replace the unit's attack (passiveSkillDB.CheckForAttackReplace).
	/// </summary>
	public List<int> skillItemReplaceHolder;

	private int level;
	private int currHP;
	private int hpTimeStamp;

	private bool ovrKept;
	private int ovrValue;
	private int ovrExp;
	private int ovrClassID;

	public UnitStruct(int aID, string aName, int aClassID, int aLevel, int aExp, int aMainhand, int aOffhand, int aHelm, int aArmor, int aIsAlive, bool aFuseLocked = false){
		id = aID;
		name = aName;
		classID = aClassID;
		level = aLevel;
		exp = aExp;
		itemW = aMainhand;
		itemArm = aOffhand;
		itemA1 = aHelm;
		itemA2 = aArmor;
		isAlive = aIsAlive;
		fuseLocked = aFuseLocked;
		isProtector = false;

		isTraining = false;
		isPromoting = false;
		rezInProgress = false;
		rezReady = false;
		trainingHex = -10;
		skillUpgradeID = 0;
		timeSecLeft = 0;

		bonusStats = new StatStruct();
		skillItemReplaceHolder = new List<int>();

		// Full health until told otherwise (GetCurrHP caps it at the unit's max HP).
		currHP = 999999;
		hpTimeStamp = 0;

		ovrKept = false;
		ovrValue = 0;
		ovrExp = 0;
		ovrClassID = 0;
	}

	public void SetName(string aName){
		name = aName;
	}

	#region Stats

	private int GetRank(){
		return Database.classDB.GetClassInfoByID(classID).rank;
	}

	/// <summary>
	/// The class's stats before any level.
	/// </summary>
	public StatStruct GetStatsBase(){
		return Database.classDB.GetClassInfoByID(classID).GetUnitStatsBase();
	}

	/// <summary>
	/// The class's stats at the unit's level (from its exp) plus the bonus stats.
	/// </summary>
	public StatStruct GetStatsForMyLevel(){
		int lvl = statHold.GetCappedLevel(exp, GetRank());
		return Database.classDB.GetClassInfoByID(classID).GetUnitStatsByLevel(lvl) + bonusStats;
	}

	/// <summary>
	/// GetStatsForMyLevel plus what the equipped items add.
	/// </summary>
	public StatStruct GetStatsWithItems(){
		StatStruct s = GetStatsForMyLevel();
		foreach(int itemID in new int[]{ itemW, itemArm, itemA1, itemA2 }){
			if(itemID > 0){
				s = s + Database.itemDB.GetItemInfoByID(itemID);
			}
		}
		return s;
	}

	public void AddStats(StatStruct s){
		bonusStats = bonusStats + s;
	}

	public bool HasItem(int itemID){
		return itemID > 0 && (itemW == itemID || itemArm == itemID || itemA1 == itemID || itemA2 == itemID);
	}

	/// <summary>
	/// The unit's rating (classDB.GetOvrValue). It is kept once worked out until the unit's exp or
	/// class changes or CalcNewOvrValue is called after its stats, items or skills changed.
	/// </summary>
	public int GetOvrValue(){
		if(ovrKept && ovrExp == exp && ovrClassID == classID){
			return ovrValue;
		}
		return Database.classDB.GetOvrValue(this, 1);
	}

	public void CalcNewOvrValue(){
		ovrKept = false;
		ovrValue = Database.classDB.GetOvrValue(this, 1);
		ovrExp = exp;
		ovrClassID = classID;
		ovrKept = true;
	}

	#endregion

	#region Health and timers

	public int GetCurrHP(){
		return Mathf.Min(currHP, GetStatsWithItems().maxHP);
	}

	/// <summary>
	/// HP is kept between 0 and the unit's max HP; TS is the server's time stamp of the value.
	/// </summary>
	public void SetHP(int hp, int ts = 0){
		currHP = Mathf.Clamp(hp, 0, GetStatsWithItems().maxHP);
		hpTimeStamp = ts;
	}

	/// <summary>
	/// Seconds until the running timer (revive, promotion or training) ends; below 0 once it has.
	/// </summary>
	public float GetTimeLeft(){
		return timeSecLeft - Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Alive and not busy reviving, promoting or training.
	/// </summary>
	public bool isTargettable(){
		return isAlive > 0 && !rezInProgress && !isPromoting && !isTraining;
	}

	#endregion

	#region Skills

	private static bool FindPassiveItem(int itemID, out PassiveGroupItem found){
		foreach(PassiveGroupItem pgi in Database.passiveSkillDB.items){
			if(pgi.ID == itemID){
				found = pgi;
				return true;
			}
		}
		found = new PassiveGroupItem();
		return false;
	}

	/// <summary>
	/// Trains a skill group item (an item already trained stays once).
	/// </summary>
	public void UnlockPassive2(int itemID){
		if(skillItemReplaceHolder == null){
			skillItemReplaceHolder = new List<int>();
		}
		if(!skillItemReplaceHolder.Contains(itemID)){
			skillItemReplaceHolder.Add(itemID);
			ovrKept = false;
		}
	}

	/// <summary>
	/// Trains every item of the list, as the server sends them for a unit it made.
	/// </summary>
	public void UnlockPassiveForced(List<int> itemIDs){
		if(itemIDs == null){
			return;
		}
		foreach(int itemID in itemIDs){
			UnlockPassive2(itemID);
		}
	}

	/// <summary>
	/// The highest trained level of the skill group, 0 when none is trained.
	/// </summary>
	public int getSkillRank(int skillGroupID){
		int rank = 0;
		if(skillItemReplaceHolder == null){
			return rank;
		}
		foreach(int itemID in skillItemReplaceHolder){
			PassiveGroupItem pgi;
			if(FindPassiveItem(itemID, out pgi) && pgi.skillGroupID == skillGroupID && pgi.level > rank){
				rank = pgi.level;
			}
		}
		return rank;
	}

	public bool SkillIsUnlocked(int skillGroupID){
		return getSkillRank(skillGroupID) > 0;
	}

	/// <summary>
	/// For each trained skill group of the given type (0 battle skill, 1 passive, 2 limit break),
	/// the skill of its highest trained level.
	/// </summary>
	private List<Skill> GetTrainedSkillsOfType(int skillType){
		Dictionary<int, PassiveGroupItem> best = new Dictionary<int, PassiveGroupItem>();
		if(skillItemReplaceHolder != null){
			foreach(int itemID in skillItemReplaceHolder){
				PassiveGroupItem pgi;
				if(!FindPassiveItem(itemID, out pgi) || !Database.passiveSkillDB.groups.ContainsKey(pgi.skillGroupID)){
					continue;
				}
				if(Database.passiveSkillDB.GetAGroup(pgi.skillGroupID).skillType != skillType){
					continue;
				}
				PassiveGroupItem held;
				if(!best.TryGetValue(pgi.skillGroupID, out held) || held.level < pgi.level){
					best[pgi.skillGroupID] = pgi;
				}
			}
		}
		List<Skill> skills = new List<Skill>();
		foreach(PassiveGroupItem pgi in best.Values){
			Skill s = Database.SkillDB.getData(pgi.skillID);
			if(s != null){
				skills.Add(s);
			}
		}
		return skills;
	}

	public List<Skill> GetSkillsForBattle(){
		return GetTrainedSkillsOfType(0);
	}

	public HashSet<Skill> GetPassivesForBattle(){
		return new HashSet<Skill>(GetTrainedSkillsOfType(1));
	}

	/// <summary>
	/// The skill ID of the unit's limit break, -10 when it has none.
	/// </summary>
	public int GetLimitBreakID(){
		int lbID = -10;
		int bestLevel = 0;
		if(skillItemReplaceHolder == null){
			return lbID;
		}
		foreach(int itemID in skillItemReplaceHolder){
			PassiveGroupItem pgi;
			if(!FindPassiveItem(itemID, out pgi) || !Database.passiveSkillDB.groups.ContainsKey(pgi.skillGroupID)){
				continue;
			}
			if(Database.passiveSkillDB.GetAGroup(pgi.skillGroupID).skillType == 2 && pgi.level > bestLevel){
				bestLevel = pgi.level;
				lbID = pgi.skillID;
			}
		}
		return lbID;
	}

	#endregion

	/// <summary>
	/// Equal when the unit's own values match (not its timers or trained items).
	/// </summary>
	public static bool operator == (UnitStruct s1, UnitStruct s2){
		return s1.id == s2.id && s1.name == s2.name && s1.classID == s2.classID && s1.exp == s2.exp
			&& s1.itemW == s2.itemW && s1.itemArm == s2.itemArm && s1.itemA1 == s2.itemA1 && s1.itemA2 == s2.itemA2
			&& s1.isAlive == s2.isAlive;
	}

	public static bool operator != (UnitStruct s1, UnitStruct s2){
		return !(s1 == s2);
	}
}
