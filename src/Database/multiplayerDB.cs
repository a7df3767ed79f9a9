using UnityEngine;
using System;
using System.Collections.Generic;

/*
 *  Holds the data that populates our multiplayer buttons and leaderboard
 * 
 */
namespace Database{
	public class multiplayerDB  {

		public static MultiplayerMap[] multiMaps;

		// all leader data 
		public static Divisions[] divisions;

		/// <summary>
		/// All leaderboard data, includes all the different divisons
		/// </summary>
		public static LeaderInfo[] leaders;

        public class LeagueRewardImport
        {
            public int ID;
            public int itemID;
            public int keyID;
            public int shieldneed;
        }

		// Create our divisions for our game with level.ints relational to this
		public class Divisions{
			public int ID;
			public int minTrophies;
			public int maxTrophies;
			public int coinStealAmount;
			public string resource;
			public string name;
			public LeagueRewardImport Item_LimitedID; //Reward for reaching season division
		}

		public static void tryReset (){
			multiMaps = new MultiplayerMap[0];
			divisions = new Divisions[0];
			leaders = new LeaderInfo[0];
		}

		/// <summary>
		/// Initializes the data. Loads data from .json files.
		/// </summary>
		public static void InitData(){
			tryReset();
			
			DownloadManager.loadResourceFile("jsons/MultiplayerMaps.json", "MultiplayerMaps");
			string s = DownloadManager.getTextFromFile("MultiplayerMaps");
			multiMaps = JsonFx.Json.JsonReader.Deserialize<MultiplayerMap[]>(s);
			
			DownloadManager.loadResourceFile("jsons/divisions.json", "divisions");
			string s2 = DownloadManager.getTextFromFile("divisions");
			divisions = JsonFx.Json.JsonReader.Deserialize<Divisions[]>(s2);

			DownloadManager.loadResourceFile("Battle/Files/userLeaderboard.json", "userLeaderboard");
			string s3 = DownloadManager.getTextFromFile("userLeaderboard");
			leaders = JsonFx.Json.JsonReader.Deserialize<LeaderInfo[]>(s3);

			if(leaders!=null && leaders.Length>0){
				for(int i=0; i<leaders.Length;i++){
					// Player names from the leaderboard file pass through the word filter before
					// they are ever shown.
					leaders[i].n = BadwordsFilter.CheckForBadWords(leaders[i].n);
				}
			}
		}

		/// <summary>
		/// Gets the position change.
		/// </summary>
		/// <returns>The position change.</returns>
		/// <param name="preT">Pre t.</param>
		/// <param name="t">T.</param>
		/// <param name="division"> The division.</param>
		public static int GetPositionChange(int preT, int t, int division){
			int prePos = GetLeaderPosition(preT, division);
			int currentPos = GetLeaderPosition(t, division);
			// A positive result means the player moved up. For example, going from position 5 to
			// position 3 gives 2. If either lookup returns -10, the difference is meaningless.
			return prePos - currentPos;
		}//End get position change
		
		/// <summary>
		/// Gets the leaders position.
		/// </summary>
		/// <returns>The leader position.</returns>
		/// <param name="trophyCount">Trophy count.</param>
		/// <param name="division">ID</param>
		public static int GetLeaderPosition(int trophyCount, int division){
			// Assumes the users in each division are ordered by trophies, highest first. The
			// result is one plus the number of users above the first user whose trophies are at or
			// below trophyCount.
			int pos = 1;
			foreach(LeaderInfo x in leaders){	
				if(x.ID == division){
					if(x.u != null && x.u.Length>0){
						foreach(LeaderUser leader in x.u){
							if(trophyCount >= leader.t){
								return pos;
							}
							pos += 1;
						}
					}
				}
			}
			// -10 means the division was not found, it had no users, or trophyCount is below every
			// user.
			return -10;
		}//End get position
		
		//This gets the coin reward for players 
		public static int GetCoinReward(int troph){
			// GetDivision falls back to the first division, so an out-of-range trophy count still
			// yields a coin amount.
			int coinS = GetDivision(troph).coinStealAmount;
			//Stole a quarter if lost
			if(BattleOverData.wasVictory!=1){
				// Integer quarter on any result other than victory. For example, 10 coins gives 2.
				return coinS/4;
			}
			else{
				if(BattleLoadData.multiNmyPower > 0){
					// For example, an enemy power of 100 gives 100^0.7 ≈ 25.1, truncated to 25,
					// and the division's coins are added on top.
					return (int)Mathf.Pow((float) BattleLoadData.multiNmyPower, 0.7f) + coinS;
				}
				else{
					return 0;
				}
			}
		}

		/// <summary>
		/// Gets the current division by trophies
		/// </summary>
		/// <returns>The division.</returns>
		/// <param name="trophies">Trophies.</param>
		public static Divisions GetDivision(int trophies){
			// Starts at index 0, so when no range matches, the first division is returned. If
			// ranges overlap, the last match wins. An empty divisions array makes the indexer
			// throw.
			int divInt = 0;
			for(int i=0;i<divisions.Length;i++){
				if(trophies >= divisions[i].minTrophies && trophies <= divisions[i].maxTrophies){
					divInt = i;
				}
			}
			if(divInt>=0){
				return divisions[divInt];
			}
			return null;
		}

		/// <summary>
		/// Gets the multiplayer refresh cost
		/// </summary>
		/// <returns>The refresh cost.</returns>
		public static int GetRefreshCost(){
			int s = statHold.userJson.pvpRef;
			multiplayerDB.Divisions div = GetDivision(statHold.userInfo.trophies);
			// The cost scales with both division ID and the refresh count. For example, division
			// ID 3 with pvpRef 2 gives 60.
			return (div.ID*10)* (s);
		}

		/// <summary>
		/// Gets the max shield steal (tends to be more than normal)
		/// </summary>
		/// <returns>The max shield steal.</returns>
		/// <param name="sh">Sh.</param>
		/// <param name="nsh">Nsh.</param>
		public static int GetMaxShieldSteal(int sh, int nsh){
			// This is an Elo-style curve. Equal shields give 35/(1+1+5) = 5. When sh exceeds nsh
			// by 400, it gives 35/16 ≈ 2.19, which becomes 2. The result never exceeds 5 and never
			// drops below 0.
			int f = (int) (35f/(1f + (Mathf.Pow( 10f,  ((float)sh - (float)nsh)/400f)) + 5f));
			return f;
		}
		
		/// <summary>
		/// Gets the max user units for given battle.
		/// </summary>
		/// <returns>The max units.</returns>
		public static int GetMaxUnits(int mapID){
			foreach(MultiplayerMap b in multiMaps){
				if(b.mapID == mapID){
					return b.maxUnits;
				}
			}
			// -10 means no map has that ID.
			return -10;
		}
		
		/// <summary>
		/// Gets a random map ID from the multiplayer maps.
		/// </summary>
		/// <returns>The random map ID.</returns>
		public static int GetRandomMapID(){
			// Range with int arguments excludes the upper bound, so the index is always valid. An
			// empty multiMaps makes the indexer throw.
			int ranIndex = UnityEngine.Random.Range(0, multiMaps.Length);
			return multiMaps[ranIndex].mapID;
		}

		public static List<MultiplayerMap> GetMapSelection(List<int> mapKeys){
			List<MultiplayerMap> lmM = new List<MultiplayerMap>();
			if(mapKeys != null){
				foreach(MultiplayerMap m in multiMaps){
					// Maps with reqKey 0 or below need no key and are always offered. Keyed maps
					// appear only when the player holds that key.
					if(mapKeys.Contains(m.reqKey) || m.reqKey <= 0){
						lmM.Add(m);
					}
				}
			}
			else{
				foreach(MultiplayerMap m in multiMaps){
					if(m.reqKey <= 0){
						lmM.Add(m);
					}
				}
			}
			return lmM;
		}

		/// <summary>
		/// Gets the division reward.
		/// </summary>
		/// <returns>The division reward.</returns>
		public static LeagueRewardImport GetDivisionReward(int divID){
			foreach(Divisions div in divisions){
				if(div.ID == divID){
					if(div.Item_LimitedID != null){
						return div.Item_LimitedID;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all available division reward information
		/// </summary>
		/// <returns>The division rewards.</returns>
		public static List<LeagueRewardImport> GetDivisionRewards(){
			List<LeagueRewardImport> allRewards = new List<LeagueRewardImport>();
			foreach(Divisions div in divisions){
				if(div.Item_LimitedID != null){
					// This writes into the shared reward object. Once this has run,
					// GetDivisionReward also returns shieldneed set to the division's minTrophies.
					div.Item_LimitedID.shieldneed = div.minTrophies;
					allRewards.Add(div.Item_LimitedID);
				}
			}
			return allRewards;
		}

	}//End class Multiplayer
	
}//End namespace
