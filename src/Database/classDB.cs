/*
 * Loads unit class definitions, class rank modifiers, avatars, class property rows and property
 * modifiers from JSON resources into static tables. It also fills fixed tables of rank names, rank
 * letters, rank colours and short enemy-name forms. initData must run before any lookup: it calls
 * tryReset, fills the fixed tables, reads the rank, class and avatar files, then calls
 * LoadClassMods. The lookups scan these static arrays linearly and return a default value when no
 * row matches. GetOvrValue combines class rank bounds, unit stats, fusion maximum bonuses from
 * fuseBonusDB and passive ranks into one integer score.
 */
namespace Database
{
	using System.Collections.Generic;

	using JsonFx.Json;

	using UnityEngine;

	public class classDB
	{
		/// <summary>
		/// One entry per row of classList.json, in file order, built by initData from the
		/// deserialized rows.
		/// </summary>
		public static ClassStruct[] classInfo;

		/// <summary>
		/// Rows from unitClassModifier.json; GetClassPropertyMods filters them by class.
		/// </summary>
		public static importClassMod[] importedClassMods;

		/// <summary>
		/// Rows from unitProperty.json; GetClassProperties filters them by class.
		/// </summary>
		public static importClassProperty[] importedClassProperty;

        /// <summary>
        /// Rows from unitClassRank.json, searched by ID in GetOvrMods and GetRankMod.
        /// </summary>
        public static classDB.importClassRank[] ClassRankMods;

		/// <summary>
		/// Rank number to display name, with keys 1 to 6 once initData has run.
		/// </summary>
		public static Dictionary<int, string> unitRanks = new Dictionary<int, string>();

		public static Dictionary<int, string> rankLetters = new Dictionary<int, string>();

		public static Dictionary<int, string> unitAvatars = new Dictionary<int, string>();

        public static Dictionary<int, string> unitAvatarsSmall = new Dictionary<int, string>();

		/// <summary>
		/// Rank number to colour, keys 1 to 6, with alpha fixed at 1.
		/// </summary>
		public static Dictionary<int, Color> unitRankColors = new Dictionary<int, Color>();

		/// <summary>
		/// Maps a full enemy name word to its abbreviated form.
		/// </summary>
		public static Dictionary<string, string> nmyNameShort = new Dictionary<string, string>();

		/// <summary>
		/// Replaces every table with a new empty instance, and the arrays with zero-length ones
		/// rather than null.
		/// </summary>
		public static void tryReset()
		{
			nmyNameShort = new Dictionary<string, string>();
            classInfo = new ClassStruct[0];
            importedClassMods = new importClassMod[0];
            importedClassProperty = new importClassProperty[0];
            ClassRankMods = new importClassRank[0];
            unitRanks = new Dictionary<int, string>();
            rankLetters = new Dictionary<int, string>();
            unitAvatars = new Dictionary<int, string>();
            unitRankColors = new Dictionary<int, Color>();
            unitAvatarsSmall = new Dictionary<int, string>();
		}

		public static void initData()
		{
            // Clearing first matters because the dictionaries are filled with Add, which throws on
            // a key that is already present, so a second call without the reset would fail.
            tryReset();

			unitRanks.Add(1, "Recruit");
			unitRanks.Add(2, "Novice");
			unitRanks.Add(3, "Elite");
			unitRanks.Add(4, "Master");
			unitRanks.Add(5, "Champion");
			unitRanks.Add(6, "Legendary");
			rankLetters.Add(1, "R");
			rankLetters.Add(2, "N");
			rankLetters.Add(3, "E");
			rankLetters.Add(4, "M");
			rankLetters.Add(5, "C");
			rankLetters.Add(6, "L");
			nmyNameShort.Add("Skeleton", "Ske.");
			nmyNameShort.Add("Arctic", "Arc.");
			nmyNameShort.Add("Southpaw", "Spaw.");
			nmyNameShort.Add("Corrupt", "Cor.");
			nmyNameShort.Add("Jackal", "Jac.");
			nmyNameShort.Add("Shard", "S.");
			// Each resource is loaded under a key and then read back as text by that same key, so
			// the two strings must match.
			DownloadManager.loadResourceFile("jsons/unitClassRank.json", "unitClassRank");
			string jsonString = DownloadManager.getTextFromFile("unitClassRank");
			ClassRankMods = JsonReader.Deserialize<importClassRank[]>(jsonString);
			unitRankColors.Add(1, new Color(0.43f, 0.33f, 0.15f, 1f));
			unitRankColors.Add(2, new Color(0.83f, 0.51f, 0.06f, 1f));
			unitRankColors.Add(3, new Color(0.25f, 0.58f, 0.3f, 1f));
			unitRankColors.Add(4, new Color(0.25f, 0.52f, 0.8f, 1f));
			unitRankColors.Add(5, new Color(0.66f, 0.48f, 0.87f, 1f));
			unitRankColors.Add(6, new Color(0.7f, 0.16f, 0.16f, 1f));
			DownloadManager.loadResourceFile("jsons/classList.json", "classList");
			string classJson = DownloadManager.getTextFromFile("classList");
			Database.classDB.importClass[] classes = JsonReader.Deserialize<importClass[]>(classJson);
			DownloadManager.loadResourceFile("jsons/avatarList.json", "avatarList");
			string avatarJson = DownloadManager.getTextFromFile("avatarList");
			Database.classDB.importAvatar[] avatars = JsonReader.Deserialize<importAvatar[]>(avatarJson);
			// Avatar ids must be unique, since Add throws on a repeated id.
			foreach (Database.classDB.importAvatar importAvatar in avatars)
			{
				unitAvatars.Add(importAvatar.id, importAvatar.avatar);
				unitAvatarsSmall.Add(importAvatar.id, importAvatar.avatar_small);
			}
			// classInfo keeps the same order and length as the JSON array.
			classInfo = new ClassStruct[classes.Length];
			for (int i = 0; i < classes.Length; i++)
			{
				List<int> list = new List<int>();
				// A class row without allItemArray gets an empty item list rather than null.
				if (classes[i].allItemArray != null)
				{
					foreach (int item in classes[i].allItemArray)
					{
						list.Add(item);
					}
				}
				// Fields are passed positionally, so their order must match the ClassStruct
				// constructor parameters.
				ClassStruct classStruct = new ClassStruct(classes[i].id, classes[i].name, classes[i].avatar, classes[i].attackSkillID, classes[i].critSkillID, classes[i].ext, classes[i].maxHP, classes[i].att, classes[i].def, (float)classes[i].mag, classes[i].jump, classes[i].skill, classes[i].movement, (float)classes[i].crit, (float)classes[i].dodge, classes[i].range, (float)classes[i].wepHit, (float)classes[i].speed, classes[i].lvlmaxHP, (float)classes[i].lvlatt, (float)classes[i].lvldef, (float)classes[i].lvlmag, (float)classes[i].lvljump, (float)classes[i].lvlskill, (float)classes[i].lvlmovement, (float)classes[i].lvlcrit, (float)classes[i].lvldodge, classes[i].lvlrange, (float)classes[i].lvlwepHit, (float)classes[i].lvlspeed, classes[i].unitType, classes[i].race, list, classes[i].rank, classes[i].desc, classes[i].quickDesc);
				classInfo[i] = classStruct;
			}
			// The modifier and property tables load last, after the class table.
			LoadClassMods();
		}

        /// <summary>
        /// Returns (ovrMin, ovrMax) from the first rank row whose ID equals rank. With no match it
        /// returns the default pair (0, 0), which makes max - min zero in the GetOvrValue formulas.
        /// </summary>
        public static KeyValuePair<int, int> GetOvrMods(int rank)
        {
            foreach(importClassRank i in ClassRankMods)
            {
                if (i.ID == rank)
                {
                    KeyValuePair<int, int> topReturn = new KeyValuePair<int, int>(i.ovrMin, i.ovrMax);
                    return topReturn;
                }
            }
            return new KeyValuePair<int,int>();
        }

        /// <summary>
        /// which selects the field: 1 gives expMod, 2 gives expMod2 (both stored as int and widened
        /// to float), and 3 gives expMod3. An unknown rank or any other which value falls through
        /// to -10.
        /// </summary>
        public static float GetRankMod(int rank, int which)
        {
            foreach(importClassRank i in ClassRankMods)
            {
                if (i.ID == rank && which == 1)
                {
                    return i.expMod;
                }
                if (i.ID == rank && which == 2)
                {
                    return i.expMod2;
                }
                if (i.ID == rank && which == 3)
                {
                    return i.expMod3;
                }
            }
            return -10f;
        }

        /// <summary>
        /// Returns "none" for ranks outside the table rather than throwing.
        /// </summary>
        public static string GetRankLetter(int rank)
        {
            if(rankLetters.ContainsKey(rank))
            {
                return rankLetters[rank];
            }

            return "none";
        }

		/// <summary>
		/// Called only at the end of initData; fills importedClassMods and importedClassProperty.
		/// </summary>
		private static void LoadClassMods()
		{
            // Load class modifiers from JSON
			DownloadManager.loadResourceFile("jsons/unitClassModifier.json", "unitClassModifier");
			string jsonString = DownloadManager.getTextFromFile("unitClassModifier");
			importedClassMods = JsonReader.Deserialize<importClassMod[]>(jsonString);

			// Load class properties from JSON
			DownloadManager.loadResourceFile("jsons/unitProperty.json", "unitProperty");
			string jsonString2 = DownloadManager.getTextFromFile("unitProperty");
			importedClassProperty = JsonReader.Deserialize<importClassProperty[]>(jsonString2);
		}

        /// <summary>
        /// Fixed mapping of race ids 1 to 9 to lower-case names; any other id yields "NA".
        /// </summary>
        public static string GetRaceName(int rID)
        {
            if (rID == 1)
            {
                return "human";
            }

            if (rID == 2)
            {
                return "rose elf";
            }

            if (rID == 3)
            {
                return "barghest";
            }

            if (rID == 4)
            {
                return "mirror";
            }

            if(rID == 5)
            {
                return "jackal";
            }

            if(rID == 6)
            {
                return "arctic jackal";
            }

            if(rID == 7)
            {
                return "ursoc";
            }

            if(rID == 8)
            {
                return "southpaw";
            }

            if(rID == 9)
            {
                return "undead";
            }

            return "NA";
        }

        /// <summary>
        /// Prepends the text form of GetRarityColor(r) to the rarity name for r from 1 to 5; any
        /// other value returns an empty string.
        /// </summary>
        public static string GetRarityString(int r)
        {
            if(r == 1)
            {
                return classDB.GetRarityColor(r) + "Common";
            }

            if(r == 2)
            {
                return classDB.GetRarityColor(r) + "Uncommon";
            }

            if(r == 3)
            {
                return classDB.GetRarityColor(r) + "Rare";
            }

            if(r == 4)
            {
                return classDB.GetRarityColor(r) + "Mythic";
            }

            if(r == 5)
            {
                return classDB.GetRarityColor(r) + "LIMITED";
            }

            return string.Empty;
        }

        /// <summary>
        /// Unknown rarities fall back to white, which is the same value rarity 2 returns.
        /// </summary>
        public static Color GetRarityColor(int r)
        {
            if (r == 1)
            {
                return new Color(0.74f, 0.441f, 0.28f, 1f);
            }

            if (r == 2)
            {
                return new Color(1f, 1f, 1f, 1f);
            }

            if (r == 3)
            {
                return new Color(1f, 0.84f, 0.4f, 1f);
            }

            if (r == 4)
            {
                return new Color(0.49f, 1f, 1f, 1f);
            }

            if (r == 5)
            {
                return new Color(1f, 0.41f, 0.41f, 1f);
            }

            return Color.white;
        }

        /// <summary>
        /// Scores a unit, with ai expected as 0 or 1 and acting as a switch. With ai 1 the score is
        /// a1 plus a3. a1 is the stat gain over base, relative to the class's maximum fusion bonus,
        /// plus a level share, mapped into the rank's ovrMin..ovrMax band. a3 comes from unlocked
        /// passive ranks. With ai 0 only the level curve a2 counts.
        /// </summary>
        public static int GetOvrValue(UnitStruct us, int ai = 0)
        {
            int min, max;
            // The rank comes from the class table, so a class id missing from classInfo uses the
            // rank of the default ClassStruct.
            int rank = classDB.GetClassInfoByID(us.classID).rank;

            KeyValuePair<int, int> mods = classDB.GetOvrMods(rank);
            min = mods.Key;
            max = mods.Value;

            StatStruct withItems = us.GetStatsWithItems();
            StatStruct baseStat = us.GetStatsBase();
            StatStruct maxStat = fuseBonusDB.GetMaxBonus(us.classID);

            // Each stat total takes maxHP at one eighth, truncated, and adds att, def, skill and
            // truncated mag. For example, maxHP 80, att 5, def 4, skill 3 and mag 2.7 give 10 + 5
            // + 4 + 3 + 2 = 24.
            int part1 = (int)(withItems.maxHP / 8f) + withItems.att + withItems.def + withItems.skill + (int)withItems.mag;
            int part2 = (int)(baseStat.maxHP / 8f) + baseStat.att + baseStat.def + baseStat.skill + (int)baseStat.mag;
            int part3 = (int)(maxStat.maxHP / 8f) + maxStat.att + maxStat.def + maxStat.skill + (int)maxStat.mag;

            int lvl = 0;

            // The level is derived from exp and rank by one of two calculators, chosen by ai.
            if (ai == 1)
            {
                lvl = statHold.GetCappedLevel(us.exp, rank);
            }
            else
            {
                lvl = taldavio.Battle.Characters.CharAttributes.getCalculatedLevel(us.exp, rank);
            }

            // zer is the span between the maximum-bonus total and the base total; it is forced to
            // 1 when they are equal, which avoids dividing by zero.
            float zer = part3 - part2;

            if (zer == 0)
            {
                zer = 1f;
            }

            // The stat share takes three quarters of the band and the level share one quarter.
            // Worked example with ai 1, min 0, max 40, part1 - part2 = 10, zer 20 and lvl 20: 0.5
            // * 0.75 * 40 = 15, plus 1^1.2 * 0.25 * 40 = 10, plus min + 1 = 1, gives 26.
            int a1 = ((int)(ai * (float)((part1 - part2) / zer * 0.75f * (max - min) + (float)(Mathf.Pow((float)lvl / 20f, 1.2f) * 0.25f * (max - min) + (min+1)))));
            if (ai == 0)
            {
                a1 = 0;
            }
            
            // Abs(ai - 1) is 1 for ai 0 and 0 for ai 1, so this level-only curve counts only when
            // ai is 0. For lvl 10 it gives 6 + 4.5 + 10 = 20.5, truncated to 20.
            int a2 = (int)(Mathf.Abs(ai - 1f) * (0.6f * lvl + 0.045 * Mathf.Pow((float)lvl, 2f) + 10));

            int a3 = 0;
            int a3_1 = 0;
            int a3_2 = 0;
            if (ai == 1)
            {
                // Over the class's passive groups, sums each group's maximum rank into a3_1 and
                // the unit's current rank into a3_2; locked groups count as rank 0.
                List<PassiveGroupClass> myPassives = passiveSkillDB.GetPassivesForClass(us.classID);
                foreach (PassiveGroupClass i in myPassives)
                {
                    int currRank = 0;
                    int maxRank = passiveSkillDB.GetMaxRank(i.skillGroupID);
                    if (us.SkillIsUnlocked(i.skillGroupID))
                    {
                        currRank = us.getSkillRank(i.skillGroupID);
                    }

                    a3_1 += maxRank;
                    a3_2 += currRank;
                }

                // This is the fraction of passive ranks unlocked, raised to the power 1.6 and
                // scaled to 100. If the class has no passives, a3_1 is 0 and a3 stays 0.
                if (a3_1 > 0)
                {
                    a3 = (int)(100f * Mathf.Pow(((float)a3_2 / (float)a3_1), 1.6f));
                }
                
            }

            int topReturn = a1 + a2 + a3;

            return topReturn;
        }

        /// <summary>
        /// Scores a class without a particular unit: builds a temporary UnitStruct for class id cs
        /// with the fixed arguments shown and delegates to the first overload.
        /// </summary>
        public static int GetOvrValue(int cs, int ai)
        {
            UnitStruct temp = new UnitStruct(-10, "temp", cs, 0, 0, 0, 0, 0, 0, 1, false);
            return GetOvrValue(temp, ai);
        }

        /// <summary>
        /// Variant taking the three stat blocks, rank and level directly. It weights stats 0.8 and
        /// level 0.2 with a linear level term, and uses a different ai 0 curve. Here ai defaults to
        /// 1 rather than 0.
        /// </summary>
        public static int GetOvrValue(StatStruct baseStat, StatStruct myStat, StatStruct maxStat, int tempRank, int lvl, int ai = 1)
        {
            KeyValuePair<int, int> mods;
            int min, max;
            
            mods = classDB.GetOvrMods(tempRank);
            min = mods.Key;
            max = mods.Value;

            int part1 = (int)(myStat.maxHP / 8f) + myStat.att + myStat.def + myStat.skill + (int)myStat.mag;
            int part2 = (int)(baseStat.maxHP / 8f) + baseStat.att + baseStat.def + baseStat.skill + (int)baseStat.mag;
            int part3 = (int)(maxStat.maxHP / 8f) + maxStat.att + maxStat.def + maxStat.skill + (int)maxStat.mag;

            float zer = part3 - part2;
            if (zer == 0)
            {
                zer = 1f;
            }

            int a1 = (int)(ai * (float)((part1 - part2) / zer * 0.8f * (max - min) + (float)(lvl / 20f * 0.2f * (max - min) + (min+1))));
            // The exponent is 1 + lvl / 11 truncated, so the curve jumps at multiples of 11. For
            // example, lvl 10 gives 10 + 5 + 8 = 23, while lvl 11 gives 121 + 5.5 + 8 = 134.5,
            // truncated to 134.
            int a2 = (int)(Mathf.Abs(ai - 1) * (Mathf.Pow((float)lvl, (float)(1 + (int)(lvl / 11f))) + (lvl * 0.5f + 8f)));

            int topReturn = (a1 ) + a2;
            
            return topReturn;
        }

		/// <summary>
		/// Linear scan returning the first class with the id, or default(ClassStruct) when none
		/// matches.
		/// </summary>
		public static ClassStruct GetClassInfoByID(int id)
		{
			foreach (ClassStruct classStruct in classInfo)
			{
				if (classStruct.id == id)
				{
					return classStruct;
				}
			}
			return default(ClassStruct);
		}

		/// <summary>
		/// True when itemType appears in the class's usableItemIDs; an unknown class is checked
		/// against the default ClassStruct.
		/// </summary>
		public static bool ItemAlowedForClass(int classID, int itemType)
		{
			ClassStruct classInfoByID = classDB.GetClassInfoByID(classID);
			foreach (int usableItemID in classInfoByID.usableItemIDs)
			{
				if (itemType == usableItemID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects the propertyID of every property row for the class, in file order. Duplicates
		/// are kept, and an unknown class gives an empty list.
		/// </summary>
		public static List<int> GetClassProperties(int classID)
		{
			List<int> list = new List<int>();
			foreach (importClassProperty importClassProperty in importedClassProperty)
			{
				if (importClassProperty.classID == classID)
				{
					list.Add(importClassProperty.propertyID);
				}
			}
			return list;
		}

		/// <summary>
		/// Maps propertyID to modifier for the class; Add throws if two rows share both classID and
		/// propertyID.
		/// </summary>
		public static Dictionary<int, int> GetClassPropertyMods(int classID)
		{
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			foreach (importClassMod importClassMod in importedClassMods)
			{
				if (importClassMod.classID == classID)
				{
					dictionary.Add(importClassMod.propertyID, importClassMod.modifier);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Row shape of avatarList.json; avatar_small feeds unitAvatarsSmall.
		/// </summary>
		private class importAvatar
		{
			public int id;

			public string avatar = string.Empty;

			public string avatar_small = string.Empty;
		}

        /// <summary>
        /// Row shape of classList.json, filled by JsonReader and copied into a ClassStruct by
        /// initData.
        /// </summary>
        private class importClass
		{
            public int attackSkillID;
			public int critSkillID;
			public int id;
			public string name = string.Empty;
			public string avatar = string.Empty;
			public int ext;
			public int unitType;
			public int maxHP;
			public int att;
			public int def;
			public int jump;
			public int skill;
			public int movement;
			public int range;
			public int lvlmaxHP;
			public int lvlrange;
			public float mag;
			public float crit;
			public float dodge;
			public float wepHit;
			public float speed;
			public float lvlmag;
			public float lvlcrit;
			public float lvldodge;
			public float lvlwepHit;
			public float lvlspeed;
			public float lvlatt;
			public float lvldef;
			public float lvljump;
			public float lvlskill;
			public float lvlmovement;
			public int race;
			public int[] allItemArray;
			public int rank;
			public string desc = string.Empty;
			public string quickDesc = string.Empty;
		}

		/// <summary>
		/// Row shape of unitClassRank.json; ID is the rank number matched by GetOvrMods and
		/// GetRankMod.
		/// </summary>
		public class importClassRank{
			public int ID = 0;
			public string name = string.Empty;
			public int rankOrder = 0;
			public int expMod = 0;
			public int expMod2 = 0;
			public int ovrMin = 0;
			public int ovrMax = 0;
			public float expMod3 = 0;
		}

		/// <summary>
		/// Row shape of unitClassModifier.json.
		/// </summary>
		public class importClassMod
		{
			public int ID;
			public int classID;
			public int propertyID;
			public int modifier;
		}


		public class UseItem
		{
			public int classID;
			public int weaponTypeID;
		}

		/// <summary>
		/// Row shape of unitProperty.json.
		/// </summary>
		public class importClassProperty
		{
			public int ID;
			public int classID;
			public int propertyID;
		}
	}
}
