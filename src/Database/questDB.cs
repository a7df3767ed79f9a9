namespace Database
{
	using UnityEngine;
	using System.Collections.Generic;
	using JsonFx.Json;
	using taldavio.Battle.Tile;

	public class questDB
	{
		// ***
		// This class stores and retrieves information for quests that the player can run
		// in the world map.  Loads from a json
		// ***
		
		// --------------------------------------------------
		// Storage Variables
		// --------------------------------------------------

		public static List<QuestKeyStruct> questKeys = new List<QuestKeyStruct>(); //holds all the potential keys that can be awarded from quests
		public static Dictionary<int, QuestRewardStructs> rewards = new Dictionary<int, QuestRewardStructs>(); //holds all the quest reward structs pulled from the quest get function.
		public static QuestStruct[] quests;
		public static CutsceneConvo[] cutConvo; // holds all the convo data for the quest's cutscenes
		public static Dictionary<int,string> AvatarPose = new Dictionary<int, string> ();
		public static UserTip[] impTip; // Holds all the possible input tips to be displayed
		public static UnitPlacement[] questUnitPlaces;
		public static Dictionary<int,int> ResetDungeonRewards = new Dictionary<int, int> ();

		// ------------------------------------------------------------
		// CLASS DEFINITIONS
		// ------------------------------------------------------------
		private class questImport
		{
			public int[] preload;
			public int ID = -10;
			public string name = string.Empty;
			public string longText = string.Empty;
			public int isMain = -10;
			public int hexID = -10;
			public int rewardSilver = -10;
			public int rewardGold = -10;
			public int rewardLumber = -10;
			public int rewardOre = -10;
			public int startKey = -10;
			public int giveKey = -10;
			public int conquerHex = -10;
			public int battleMapID = -10;
			public int maxUnits = -10;
		}
		
		private class questRewardItem
		{
			public int questID = -10;
			public int itemID = -10;
			public int quantity = -10;
			
		}
		
		private class questRewardUnit
		{
		    public int questID = -10;
		    public int classID = -10;
			public int level = -10;
			public int exp = -10;
			public int alive = -10;
			public int weapon = -10;
			public int armour = -10;
		    public int accessory1 = -10;
		    public int accessory2 = -10;
		    public string name = string.Empty;
		}
		
		private class questKeyImport
		{
			public int questID = -10;			
			public int keyID = -10;
			public int quantity = -10;
		}
		
		public class CutsceneConvo
		{
			public int ID = -10; //used for the specific convo's numbering in the JSON, used when querying the next convo for the node
			public string convo = string.Empty;
			public int leftPose = -10;
			public int rightPose = -10;
			public int nextID = -10; //used to determine if this convo has another convo in its node.  
									 //IE if this convo is set to 2, call the convo with ID = 2 and load the rightPose and leftPose for the information to load the next convo pair.
			public int sideTalking = -10; // used to determine which convo is displayed, left side or right side if we want to start at the right, for counterpoints etc
			public int battleID = -10; //the quest ID this convo belongs to
			public int beforeAfter = -10; //whether the convo plays before or after the battle
		}
		
		public class UnitPlacement
		{
			public int classID = -10;
			public int x = -10;
			public int y = -10;
			public int questID = -10;
		}
		
		public class UserTip
		{
			public int questID = -10;
			public string tip = string.Empty;
		}
		
		public static void tryReset()
		{
			questKeys = new List<QuestKeyStruct>();
			rewards = new Dictionary<int, QuestRewardStructs>();
			quests = new QuestStruct[0];
			cutConvo = new CutsceneConvo[0];
			impTip = new UserTip[0];
			questUnitPlaces = new UnitPlacement[0];
			AvatarPose = new Dictionary<int, string>();
			ResetDungeonRewards = new Dictionary<int,int>();
		}
		
		public static int[] GetQuestPreload(int qID)
		{
			foreach (QuestStruct qs in quests)
			{
				if (qs.id == qID)
				{
					return qs.preload;
				}
			}
			
			return null;
		}
		
		public static void initData()
		{	
			// Reset first so the fixed AvatarPose and ResetDungeonRewards adds below do not throw
			// on duplicate keys when this runs again.
			tryReset();
	
			// Preload the AvatarPoses
			AvatarPose.Add (1, "archer-battle");
			AvatarPose.Add (2, "archer-normal");
			AvatarPose.Add (3, "archer-shocked");
			AvatarPose.Add (4, "blight-normal");
			AvatarPose.Add (5, "dancer-normal");
			AvatarPose.Add (6, "guard-battle");
			AvatarPose.Add (7, "guard-normal");
			AvatarPose.Add (8, "halberdier-normal");
			AvatarPose.Add (9, "hero-battle");
			AvatarPose.Add (10, "hero-normal");
			AvatarPose.Add (11, "hero-shocked");
			AvatarPose.Add (12, "jackal-normal");
			AvatarPose.Add (13, "mirrorarcher-normal");
			AvatarPose.Add (14, "mirrorknight-door");
			AvatarPose.Add (15, "mirrorknight-normal");
			AvatarPose.Add (16, "mirrorlord-normal");
			AvatarPose.Add (17, "morden-battle");
			AvatarPose.Add (18, "morden-horn");
			AvatarPose.Add (19, "morden-impale");
			AvatarPose.Add (20, "morden-normal");
			AvatarPose.Add (21, "morland-corrupt");
			AvatarPose.Add (22, "morland-normal");
			AvatarPose.Add (23, "priest-battle");
			AvatarPose.Add (24, "priest-normal");
			AvatarPose.Add (25, "rogue-normal");
			AvatarPose.Add (26, "sage-normal");
			AvatarPose.Add (27, "shardofblades");
			AvatarPose.Add (28, "skeletonarcher-normal");
			AvatarPose.Add (29, "thief-normal");
			AvatarPose.Add (30, "thief-sarcastic");
			AvatarPose.Add (31, "ursoc-normal");
			AvatarPose.Add (32, "villager-normal");
			AvatarPose.Add (33, "warrior-normal");
			AvatarPose.Add (34, "wizard-normal");
			AvatarPose.Add (35, "none");
			AvatarPose.Add (36, "banditguard-normal");
			AvatarPose.Add (37, "bandits-normal");
			AvatarPose.Add (38, "blackrose-normal");
			AvatarPose.Add (39, "deathknight-normal");
			AvatarPose.Add (40, "howler-normal");
			AvatarPose.Add (41, "ltfang-normal");
			AvatarPose.Add (42, "warrior-battle");
			AvatarPose.Add (43, "merchant-normal");
			AvatarPose.Add (44, "banditpriest-normal");
			AvatarPose.Add (45, "frostwitch-normal");
			AvatarPose.Add (46, "flamemancer-normal");
			AvatarPose.Add (47, "fireskeleton-normal");
			AvatarPose.Add (48, "ursus-king");
			AvatarPose.Add (49, "poisoner-avatar");
			
			
			//--------------------------------------------------------
			//Add all the Dungeon Soul Rewards to the Reward holder
			ResetDungeonRewards.Add(349, 83);
			ResetDungeonRewards.Add(352, 84);
			ResetDungeonRewards.Add(355, 85);
			ResetDungeonRewards.Add(358, 86);
			ResetDungeonRewards.Add(361, 87);
			ResetDungeonRewards.Add(364, 88);
			ResetDungeonRewards.Add(367, 89);
			ResetDungeonRewards.Add(370, 90);
			ResetDungeonRewards.Add(373, 91);
			ResetDungeonRewards.Add(376, 92);
			ResetDungeonRewards.Add(379, 67);
			ResetDungeonRewards.Add(382, 68);
			ResetDungeonRewards.Add(385, 69);
			ResetDungeonRewards.Add(388, 70);
			ResetDungeonRewards.Add(391, 71);
			ResetDungeonRewards.Add(394, 72);
			ResetDungeonRewards.Add(397, 73);
			ResetDungeonRewards.Add(400, 74);
			ResetDungeonRewards.Add(403, 75);
			ResetDungeonRewards.Add(406, 76);
			ResetDungeonRewards.Add(409, 77);
			ResetDungeonRewards.Add(412, 78);
			ResetDungeonRewards.Add(415, 79);
			ResetDungeonRewards.Add(418, 80);
			ResetDungeonRewards.Add(421, 81);
			ResetDungeonRewards.Add(424, 82);
			ResetDungeonRewards.Add(445, 95);
			ResetDungeonRewards.Add(448, 96);
			ResetDungeonRewards.Add(451, 97);
			ResetDungeonRewards.Add(454, 98);
			ResetDungeonRewards.Add(457, 99);
			ResetDungeonRewards.Add(460, 100);
			ResetDungeonRewards.Add(463, 101);
			ResetDungeonRewards.Add(466, 102);
			ResetDungeonRewards.Add(583, 222);
			ResetDungeonRewards.Add(586, 223);
			ResetDungeonRewards.Add(589, 224);
			ResetDungeonRewards.Add(590, 225);
			ResetDungeonRewards.Add(593, 226);
			ResetDungeonRewards.Add(596, 227);
			ResetDungeonRewards.Add(599, 228);
			ResetDungeonRewards.Add(600, 229);
			ResetDungeonRewards.Add(603, 318);
			ResetDungeonRewards.Add(606, 292);
			ResetDungeonRewards.Add(609, 293);
			ResetDungeonRewards.Add(612, 294);
			ResetDungeonRewards.Add(615, 319);
			ResetDungeonRewards.Add(618, 320);
			ResetDungeonRewards.Add(621, 295);
			ResetDungeonRewards.Add(624, 296);
			ResetDungeonRewards.Add(627, 297);
			ResetDungeonRewards.Add(630, 298);
			ResetDungeonRewards.Add(633, 299);
			ResetDungeonRewards.Add(636, 300);
			ResetDungeonRewards.Add(639, 301);
			ResetDungeonRewards.Add(642, 302);
			ResetDungeonRewards.Add(645, 303);
			ResetDungeonRewards.Add(648, 304);
			ResetDungeonRewards.Add(649, 305);
			
			// The event hook is handed this dictionary and may change it, so it has to run after
			// the fixed entries are added.
			if (EventManager.ResetEventDungeonIsActive())
			{
				EventManager.GetResetEventDungeonRewards(ResetDungeonRewards);
	        }
			
			//--------------------------------------------------------
			// LOAD INPUT TIPS
			// ---------------------------------------------------------	
			DownloadManager.loadResourceFile("jsons/userTips.json", "userTips");
			string tempString = DownloadManager.getTextFromFile("userTips");
			impTip = JsonReader.Deserialize<UserTip[]>(tempString);

			//and load the json...
			DownloadManager.loadResourceFile("jsons/QuestList.json", "QuestList");
			string partyString = DownloadManager.getTextFromFile("QuestList");
			questImport[] tempQuestArr = JsonReader.Deserialize<questImport[]>(partyString);

			// Unit placements are loaded here, independently of the quests, and are only read
			// later by the placement lookups.
			QuestStruct[] initQuest = new QuestStruct[tempQuestArr.Length];
			
			// Load the Quest Unit Placements
			DownloadManager.loadResourceFile("jsons/questUnitPlacement.json", "questUnitPlacement");
			string unitPlacementString = DownloadManager.getTextFromFile("questUnitPlacement");
			questUnitPlaces = JsonReader.Deserialize<UnitPlacement[]>(unitPlacementString);
			
			//initialize the individual quest structs
			for (int j=0; j < tempQuestArr.Length; j++)
			{
				initQuest[j] = new QuestStruct(tempQuestArr[j].ID, tempQuestArr[j].name, tempQuestArr[j].longText, 
					tempQuestArr[j].rewardSilver, tempQuestArr[j].rewardGold, tempQuestArr[j].rewardLumber, 
                    tempQuestArr[j].rewardOre, tempQuestArr[j].isMain, 
					tempQuestArr[j].hexID, tempQuestArr[j].startKey, tempQuestArr[j].giveKey, tempQuestArr[j].conquerHex, 
					tempQuestArr[j].battleMapID, tempQuestArr[j].maxUnits, tempQuestArr[j].preload);
			}
			
			//now fold the array into the quests holder
			quests = initQuest;

			//--------------------------------------------------------
			// Add Quest Keys
			// ---------------------------------------------------------	
			DownloadManager.loadResourceFile("jsons/QuestKeyList.json", "QuestKeyList");
			string questKeyString = DownloadManager.getTextFromFile("QuestKeyList");
			questKeyImport[] tempQuestKeyArr = JsonReader.Deserialize<questKeyImport[]>(questKeyString);

			
			for (int i = 0; i < tempQuestKeyArr.Length; i++)
				questKeys.Add(new QuestKeyStruct(tempQuestKeyArr[i].questID,tempQuestKeyArr[i].keyID,tempQuestKeyArr[i].quantity));


			//--------------------------------------------------------
			// Add Quest Reward Items
			// --------------------------------------------------------			
			DownloadManager.loadResourceFile("jsons/questRewardItems.json", "questRewardItems");
			string questRewardItemString = DownloadManager.getTextFromFile("questRewardItems");
			questRewardItem[] questRewardItemArr = JsonReader.Deserialize<questRewardItem[]>(questRewardItemString);

			//--------------------------------------------------------
			// Add Quest Reward Units
			// --------------------------------------------------------			
			DownloadManager.loadResourceFile("jsons/questRewardUnits.json", "questRewardUnits");
			string questRewardUnitString = DownloadManager.getTextFromFile("questRewardUnits");
			questRewardUnit[] questRewardUnitArr = JsonReader.Deserialize<questRewardUnit[]>(questRewardUnitString);

			//and for the cutscenes and Dialogs
			//this is a big one.
			DownloadManager.loadResourceFile("jsons/cutscene2.json", "cutscene2");
			string cutsceneString = DownloadManager.getTextFromFile("cutscene2");
			cutConvo = JsonReader.Deserialize<CutsceneConvo[]>(cutsceneString);

			//--------------------------------------------------------
			//cycle through the quests and initialize each item array into the rewards array.
			foreach (questImport imp in tempQuestArr)
			{
				List<InvItemStruct> itemQuant = new List<InvItemStruct> ();
				List<UnitStruct> unitQuant = new List<UnitStruct> ();

				foreach (questRewardItem questItem in questRewardItemArr)
				{
					if (questItem.questID == imp.ID)				//we have a match!
					{
						itemQuant.Add(new InvItemStruct(Database.itemDB.GetItemInfoByID (questItem.itemID),questItem.quantity));
					}
				}

				foreach (questRewardUnit questUnit in questRewardUnitArr)
				{
					if (questUnit.questID == imp.ID)
					{
						// The class ID is passed both as the first argument and as the class, so
						// the unit's first field equals its class.
						UnitStruct newUnit = new UnitStruct(questUnit.classID, questUnit.name, questUnit.classID, 
					                                        questUnit.level, questUnit.exp, questUnit.weapon, 
					                                        questUnit.armour, questUnit.accessory1, 
					                                        questUnit.accessory2, questUnit.alive, false);
						unitQuant.Add(newUnit);
					}
				}

				QuestRewardStructs quest = new QuestRewardStructs(itemQuant, unitQuant);

				// Throws if QuestList.json repeats a quest ID.
				rewards.Add(imp.ID, quest);
			}			
		}

		#region Utility Functions
		public static List<int> GetTutClassesForQuest(int qID)
		{
			List<int> uIDs = new List<int>();
			
			foreach (UnitPlacement up in questUnitPlaces)
			{
				if (up.questID == qID)
				{
					uIDs.Add(up.classID);
				}
			}
			
			return uIDs;
		}
		
		public static TileID GetQuestUnitPlace(int classID, int qID)
		{
			foreach (UnitPlacement up in questUnitPlaces)
			{
				if (up.classID == classID && up.questID == qID)
				{
					TileID tID = new TileID(up.x,up.y);
					
					return tID;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Ratios your power vs the dungeon's power as follows
		/// 200%+ : Impossible
		/// 160-200: Futile
		/// 140-160: Hopeless
		/// 125-140: Challenging
		/// 110-125: Hard
		///  80-110: Normal
		///  65-80: Easy
		///  40-65: Weak
		///  0-40: Feeble
		/// </summary>
		public static string GetDifficultyRating(int myPower, int nmyPower)
		{
			// Adding 25 to both powers keeps the division defined at zero power and evens out
			// small values. For example, 0 against 0 gives 25/25 = 100%, which is Normal, and 100
			// against 175 gives 200/125 = 160%, which is Futile.
			float result = (float)(((float)(nmyPower + 25) / (float)(myPower + 25)) * 100f);
			
			if (result >= 200)
				return "Impossible";
			else if (result >= 160)
				return "Futile";
			else if (result >= 140)
				return "Hopeless";
			else if(result >= 125)
				return "Challenging";
			else if(result >= 110)
				return "Hard";
			else if(result >= 80)
				return "Normal";
			else if(result >= 65)
				return "Easy";
			else if(result >= 40)
				return "Weak";
			else
				return "Feeble";
		}
		
		/// <summary>
		/// Gets a random user tip.. mainly for the mastery grind!
		/// </summary>
		/// <returns>
		/// The random user tip.
		/// </returns>
		public static string GetRandomUserTip()
		{
			if (impTip != null && impTip.Length > 0)
			{
				List<int> qIDs = statHold.GetCompletedQuestIDList(); //gets the questIDs only for the hexes completed.
				List<UserTip> avQuests = new List<UserTip>(); // stores the userTips for the current questIDs
				
				// cycle thru the userTips array of classes of the quests that are available, include
				// generic last ditch saying questID <= 0 to account for rarely used circumstances.
				for (int i = 0; i < impTip.Length; i++)
				{
					// Tips with a questID of 0 or less are generic and always count as available.
					if (qIDs.Contains(impTip[i].questID) || impTip[i].questID <= 0)
					{
						avQuests.Add(impTip[i]);
					}
				}
				
				if (avQuests.Count == 0)
					return string.Empty;
				
				//now take the avQuests object we built and give us a random thing from inside it.
				int randIndex = Random.Range(0,avQuests.Count);
				
				return avQuests[randIndex].tip;
			}
			else
			{
				return string.Empty;
			}
		}
		#endregion
		
		#region Quest Getters
		
		public static QuestStruct GetNextQuestInfo(QuestStruct currQuest)
		{
			foreach (QuestStruct qs in quests)
			{
				//need to get the Quest with the quest key with startKey of what the current completed quest giveKey is...
				if (qs.startKey == currQuest.giveKey)
				{
					return qs;
				}
			}
				
			return null;
			
		}
		
		public static List<QuestStruct> GetAllQuestsForHex(int hexID)
		{
			List<QuestStruct> quList = new List<QuestStruct>();
			
			foreach (QuestStruct qs in quests)
			{
				if (qs.hexID == hexID)
					quList.Add(qs);
			}
			
			return quList;
		}
		
		/// <summary>
		/// Returns (completed, total) for the quests on the hex. Event hexes get their progress
		/// from the event manager instead.
		/// </summary>
		public static KeyValuePair<int,int> GetRemainingHexQuests(int hexID)
		{
			// Special case for event hexes
			if (HexWorldMainManager.Instance.GetHexByID(hexID).IsEventNode())
			{
				return EventManager.GetEventNodeProgress(HexWorldMainManager.Instance.GetHexByID(hexID).nodeID);
			}
			
			KeyValuePair<int,int> nmbDivider = new KeyValuePair<int, int>(0,0);
			
			
			int total = 0;
			int current = 0;
			
			foreach (QuestStruct qs in quests)
			{
				if (qs.hexID == hexID)
				{
					// check to see if the hex has been completed
					if (QuestKeysCompleteCheck(qs.id, statHold.userKeys))
						current++;
					
					total++;
				}
			}
			
			nmbDivider = new KeyValuePair<int, int>(current, total);
			
			return nmbDivider;
		}
		
		/// <summary>
		/// Builds a list with one entry for each needed key copy. For example, quantity 2 of key 5
		/// gives [5,5]. Each held key stack with a quantity above 0 then crosses off only one
		/// entry, so two copies need two separate KeyStruct entries.
		/// </summary>
		public static bool QuestKeysCompleteCheck(int qID, List<KeyStruct> keys)
		{
			// An empty key list returns false even when the quest needs no keys at all.
			if (keys.Count <= 0)
				return false;
			
			List<int> needKeys = new List<int>();

			//make a list of the keys needed to complete this quest, allowing for multiple copies
			foreach (QuestKeyStruct qks in questKeys)
			{
				if (qks.questID == qID)
				{
					for (int i=0; i < qks.quantity; i++)
					{
						needKeys.Add(qks.ID);
					}	
				}
			}
								   	
			// iterate thru all the keys to check the needKeys off					       
			foreach (KeyStruct ks in keys)
			{	
				// Cycle thru all the possible keys remaining, if we find an entry, remove it from the list and move to next code key
				// if we quantity greater than zero, remove from the keys and move to next code key
				for (int i=0; i < needKeys.Count; i++)
				{
					if (ks.id == needKeys[i]
						&& ks.quantity > 0)
					{
						needKeys.RemoveAt(i);
						break;
					}
				}
			}
			
			// A quest with no key rows has nothing to cross off, so it counts as complete as long
			// as at least one key is held.
			if (needKeys.Count > 0)
				return false;
				
			return true;
		}
		
		public static bool HasConvo(int qID, int beforeAfter)
		{			
			foreach (CutsceneConvo cc in cutConvo)
			{
				//if the battle ID and before after information agree, there is a convo for this quest...
				if (cc.battleID == qID && cc.beforeAfter == beforeAfter)
				{
					return true;
				}
			}
			
			return false;
		}
				
		//This will get the first cutscene convo, querying via the quest ID and whether the Convo plays before or after the battle.
		public static CutsceneConvo GetQuestConvo(int qID, int ba)
		{
			foreach (CutsceneConvo cutc in cutConvo)
			{
				// The null check sits inside the loop, so a null cutConvo would already throw at
				// the foreach.
				if (cutConvo != null && cutc.battleID == qID && cutc.beforeAfter == ba)
				{
					return cutc;
				}
			}
			
			return null;
		}
		
		//gets the convo with the given ID, used to follow a convo's nextID.
		public static CutsceneConvo GetNextConvo(int convoID)
		{
			foreach (CutsceneConvo cutc in cutConvo)
			{
				if (cutc.ID == convoID)
				{
					return cutc;
				}
			}
			
			return null;
		}
		
		public static List<int> GetQuestKeys(int qID)
		{	
			List<int> keyList = new List<int>();
			
			foreach (QuestKeyStruct qks in questKeys)
			{
				if (qks.questID == qID)
				{
					keyList.Add(qks.ID);
				}
			}
			
			return keyList;
		}
		
		public static QuestRewardStructs GetQuestRewards(int qID)
		{
			// An unknown quest gets an empty reward object instead of null.
			if (rewards.ContainsKey(qID))
			{
				return rewards[qID];
			}
			
			else return new QuestRewardStructs();
		}
		
		public static QuestStruct GetQuestByID(int qID)
		{
			foreach (QuestStruct q in quests)
			{
				if (q.id == qID)
					return q;
			}
			
			return null;
		}
		#endregion
	}
}
