/*
 * Loads skill-group data from several JSON resources into static collections and answers lookups
 * over them. initData must run before any getter. It calls tryReset, then fills the group
 * dictionary, the item list, the class-link list, the attack replacements and the auto-train list.
 * Every getter scans those collections linearly. GetAllBattleSkills chains the lookups: each class
 * link picks a group, that group's level-1 item gives a skill ID, and SkillDB resolves that ID.
 */
namespace Database
{
	using System.Collections.Generic;
	using System.Linq;
	using JsonFx.Json;
	using taldavio.Skills;
	
	public class passiveSkillDB
	{
		// ****
		//  This class is used to parse the available skill groups from the game database.
		//  These are retrieved from a json and parsed into database entries.  This should only
		//  contain methods and variables that deal with skill groups.
		//
		// ****

		// ------------------------------------------------------------
		// Public Static Variables that are loaded from the json
		// ------------------------------------------------------------
		public static Dictionary<int, PassiveGroup> groups = new Dictionary<int, PassiveGroup>();
		/// <summary>
		/// Item rows are kept in file order, and lookups return the first match, so a duplicate
		/// group/level pair hides any later row.
		/// </summary>
		public static List<PassiveGroupItem> items = new List<PassiveGroupItem>();
		/// <summary>
		/// Holds one entry per class-to-group link, so the same group can appear for several
		/// classes.
		/// </summary>
		public static List<PassiveGroupClass> classes = new List<PassiveGroupClass>();
		/// <summary>
		/// This field has no initializer, so it stays null until tryReset or initData runs;
		/// GetAutoTrainedSkills needs one of them first.
		/// </summary>
		public static SkillGroupAuto[] skillGroupAutoList;
		
		// ------------------------------------------------------------
		// Private Static Variables that are used to help load data
		// ------------------------------------------------------------
		
		private static attackReplace[] replaceArr;
		
		// ------------------------------------------------------------
		// CLASS DEFINITIONS
		// ------------------------------------------------------------
		private class SkillGroup
		{
			public int ID;
			public string name = string.Empty;
			public string description = string.Empty;
			public int skillType;
			public int ignoreGroupID;
		}
		
		private class attackReplace
		{
			public int skillGroupItemID;
			public int attackSkillID;
			public int critSkillID;
		}
		
		/// <summary>
		/// JsonFx fills these public fields by name, so they must match the keys in
		/// skillGroupItem.json.
		/// </summary>
		public class SkillGroupItem
		{
			public int ID;
			public int skillGroupID;
			public int skillID;
			public int level;
			public int reqRank;
			public int silverCost;
			public int buildTime;
			public string displayText = string.Empty;
		}
		
		public class SkillGroupAuto
		{
			public int skillGroupItemID;
			public int classID;
		}
		
		private class SkillGroupClass
		{
			public int skillGroupID;
			public int classID;
			public int tier;
			public int priority;
			public int reqBuildingLevel;
		}
		
		// ------------------------------------------------------------
		// PUBLIC FUNCTIONS
		// ------------------------------------------------------------
		public static void tryReset()
		{
			groups = new Dictionary<int, PassiveGroup>();
			items = new List<PassiveGroupItem>();
			classes = new List<PassiveGroupClass>();
			// Empty arrays instead of null let CheckForAttackReplace and GetAutoTrainedSkills loop
			// over zero entries before initData has run.
			replaceArr = new attackReplace[0];
			skillGroupAutoList = new SkillGroupAuto[0];
		}

		public static void initData()		
		{
			// Clearing first keeps a second initData call from appending duplicate items and
			// links. It also stops groups.Add from throwing on IDs that are already present.
			tryReset();

			// Load skills from the json .text file!
			DownloadManager.loadResourceFile("jsons/skillGroup.json", "skillGroup");
			string partyString = DownloadManager.getTextFromFile("skillGroup");
			SkillGroup[] skillGroupArr = JsonReader.Deserialize<SkillGroup[]>(partyString);
			
			// The attack replacements are read from their own json file.
			DownloadManager.loadResourceFile("jsons/attackReplace.json", "attackReplace");
			string attackString = DownloadManager.getTextFromFile("attackReplace");
			replaceArr = JsonReader.Deserialize<attackReplace[]>(attackString);
			
			DownloadManager.loadResourceFile("jsons/skillGroupAuto.json", "skillGroupAuto");
			string autoString = DownloadManager.getTextFromFile("skillGroupAuto");
			skillGroupAutoList = JsonReader.Deserialize<SkillGroupAuto[]>(autoString);

			for (int i=0; i < skillGroupArr.Length; i++)
			{
				PassiveGroup grp = new PassiveGroup(skillGroupArr[i].ID,skillGroupArr[i].name,skillGroupArr[i].description, skillGroupArr[i].skillType,skillGroupArr[i].ignoreGroupID);

				// Dictionary.Add throws ArgumentException if two rows in skillGroup.json share an
				// ID.
				groups.Add(grp.ID,grp);
			}

			DownloadManager.loadResourceFile("jsons/skillGroupItem.json", "skillGroupItem");
			string itemString = DownloadManager.getTextFromFile("skillGroupItem");
			SkillGroupItem[] skillGroupItemArr = JsonReader.Deserialize<SkillGroupItem[]>(itemString);

			for (int i=0; i < skillGroupItemArr.Length; i++)
			{
				PassiveGroupItem item = new PassiveGroupItem(skillGroupItemArr[i].ID, skillGroupItemArr[i].skillGroupID, skillGroupItemArr[i].skillID,
					skillGroupItemArr[i].level,skillGroupItemArr[i].reqRank,skillGroupItemArr[i].silverCost,skillGroupItemArr[i].buildTime, skillGroupItemArr[i].displayText);

				items.Add(item);				
			}

			DownloadManager.loadResourceFile("jsons/skillGroupClass.json", "skillGroupClass");
			string classString = DownloadManager.getTextFromFile("skillGroupClass");
			SkillGroupClass[] skillGroupClassArr = JsonReader.Deserialize<SkillGroupClass[]>(classString);

			for (int i=0; i < skillGroupClassArr.Length; i++)
			{
				// Each row becomes a class-to-group link carrying its tier, which GetMaxTier and
				// GetAllBattleSkills read later.
				PassiveGroupClass passClass = new PassiveGroupClass(skillGroupClassArr[i].skillGroupID, 
                    skillGroupClassArr[i].classID, skillGroupClassArr[i].tier);

				classes.Add(passClass);				
			}
		}
		
		public static List<int> GetAutoTrainedSkills(int classID)
		{
			List<int> skills = new List<int>();
			
			for (int i = 0; i < skillGroupAutoList.Length; i++)
			{
				if (skillGroupAutoList[i].classID == classID)
				{
					// This returns skill group item IDs, not skill IDs. For example, rows (item
					// 10, class 3) and (item 12, class 3) give [10, 12] for classID 3, and an
					// unmatched class gives an empty list.
					skills.Add(skillGroupAutoList[i].skillGroupItemID);
				}
			}
			
			return skills;
		}
		
		public static List<int> CheckForAttackReplace(int sgiID)
		{
			// Returns [attackSkillID, critSkillID] from the first matching row, or null when the
			// item has no replacement, so callers must check for null.
			foreach (attackReplace ar in replaceArr)
			{
				if (ar.skillGroupItemID == sgiID)
					return new List<int>(){ar.attackSkillID, ar.critSkillID};
			}
			
			return null;
		}
		
		public static PassiveGroupItem GetPassiveItem(int skillGroupID, int level)
		{
			foreach(PassiveGroupItem thisP in items)
			{
				if (thisP.skillGroupID == skillGroupID && thisP.level == level)
				{
					return thisP;
				}
			}
			
			// When no item matches, a freshly constructed PassiveGroupItem is returned instead of
			// null.
			return new PassiveGroupItem();
		}
		
		public static int GetPassiveItemID(int skillGroupID, int level)
		{
			foreach(PassiveGroupItem thisP in items)
			{
				if (thisP.skillGroupID == skillGroupID && thisP.level == level)
				{
					return thisP.ID;
				}
			}
			
			// -10 means no item exists for this group and level.
			return -10;
		}
		
		public static List<PassiveGroupClass> GetPassivesForClass(int cID)
		{
			List<PassiveGroupClass> passList = new List<PassiveGroupClass>();
			
			foreach (PassiveGroupClass pgc in classes)
			{
				if (pgc.classID == cID)
					passList.Add(pgc);
			}
			
			return passList;
		}
		
		public static PassiveGroup GetAGroup(int pgID)
		{
			// The dictionary indexer throws KeyNotFoundException for a group ID that initData did
			// not load.
			return groups[pgID];
		}
		
		public static int GetMaxRank(int pgID)
		{
			int maxRank = 0;
			
			foreach (PassiveGroupItem pgi in items)
			{
				// Counts the group's item rows without reading their level values, so a group with
				// rows for levels 1 to 5 gives 5.
				if (pgID == pgi.skillGroupID)
					maxRank++;
			}
			
			return maxRank;
		}
		
		public static int GetMaxTier(int classID)
		{
			int maxTier = 0;
			
			foreach (PassiveGroupClass pgc in classes)
			{
				// Because maxTier starts at 0, a class with no links, or with only tiers at or
				// below 0, returns 0.
				if (maxTier < pgc.tier && pgc.classID == classID)
					maxTier = pgc.tier;
			}
			
			return maxTier;
		}
		
		public static List<Skill> GetAllBattleSkills(int nmyClassID, int skilltype)
		{
			List<Skill> activeSkills = new List<Skill>();
			
			foreach (PassiveGroupClass pgc in classes)
			{
				if (pgc.classID == nmyClassID)
				{
					// Throws if a class link names a group that is missing from groups.
					PassiveGroup pg = GetAGroup(pgc.skillGroupID);
					
					if (pg.skillType == skilltype)
					{
						// Add the first skill of that group to the enemy
						int itemID = GetPassiveItemID(pg.ID, 1);
						
						foreach (PassiveGroupItem pi in items)
						{
							// If the group has no level-1 item, itemID is -10 and nothing matches
							// unless some item has ID -10, so the group adds no skill.
							if (pi.ID == itemID)
							{
								activeSkills.Add(SkillDB.getData(pi.skillID));
								// The break keeps the result to one skill per group even when item
								// IDs repeat.
								break;
							}
						}
					}
				}
			}
			
			return activeSkills;
		}
	}
}
