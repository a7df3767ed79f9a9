/*
 * Keeps the client's session state in static fields: currency, hero roster, inventory, keys,
 * quests, open zones and the bookkeeping for the next battle. The helpers below change that state
 * in place. Most unit helpers scan userUnits for a matching id, read the entry into a local,
 * change it and write it back at the same index, and they change nothing when the id is absent.
 * Several unit timers store an end moment in Time.realtimeSinceStartup seconds rather than a
 * remaining count. StartFight turns the picked units, quest rewards and quest enemies into
 * ICharacter lists in BattleLoadData, then loads the battle scene. ResetAllGameInfo clears most of
 * this state and closes the server connection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using taldavio.Battle.Characters;
using taldavio.Skills;

using taldavio.Battle.Tile;


using taldavio.Battle;

using taldavio.Local;
using taldavio.Battle.Interfaces;

/// <summary>
/// Every member is static, so each scene reads and writes the same values until Reset or
/// ResetAllGameInfo replaces them.
/// </summary>
public class statHold{
	public const short halloweenTokenItemID =3254;
	public const short halloweenGoldTokenItemID=3255;
	
	public const short christmasTokenItemID=3463;
	public const short christmasGoldTokenItemID=3462;
	
	public const short easterTokenItemID=4121;
	public const short easterGoldTokenItemID=4122;
	
	public enum Quality{NONE,RETINA,NON_RETINA,PHONE,PHONE_NON_RETINA};
	
	public static CurrencyStruct initialPlayerCurrency; //container used to store player currency in init
	public static ISFSObject initData;                  //container to store init data responce from server
	public static Hex lastClickedHex;					//references to last printed clicked hex
	public static TavernUnitStruct[] tavernUnits;       //contrainer used to hold current units in tavern
	
	public static UserInfo userInfo;					//container for users additional info
	public static int userID;							//holds the userID
	public static string userP;							//holds the users pass (not for security)
	
	public static DateTime holdtime; 					//container used by gold pass on unit arena for fast timers
	public static int timeTicks = 0;						//seconds counted by TimeTracker
	
	/// <summary>
	/// Private so that zones are added only through AddOpenZone, which skips duplicates and also
	/// opens the zone on the map.
	/// </summary>
	private static List<int> openZones = new List<int>();		//list of open zones in a map
	public static CurrencyStruct userCurrency = new CurrencyStruct(0,0);	//holds users current currency
	public static bool HasLoggedIn = false;						//holds if the user has logged in
	
	public static	List<QuestStruct> activeQuests = new List<QuestStruct>();	//stores users active quests
	public static	List<int> QuestKeyTipUnlocked = new List<int>();			//stores quests the user has unlocked this session
	public static	List<KeyStruct> userKeys = new List<KeyStruct>();			//containter for user keys
	public static	List<InvItemStruct> userInventory = new List<InvItemStruct>();		//containter for users inventory
	public static	List<UnitStruct> userUnits = new List<UnitStruct>();			//containter for users hero roster
	public static	bool lastBattleWasQuest = false;		//used to check if last battle was quest or tier to unlock memres or not
	
	public static	int qualityNumb = 0;					//quality setting for graphcis
	public static	PurchaseHelper storeHelper = new PurchaseHelper();		//used to update users purcahse objects
	
	public static	List<int> multiOpponentHistory = new List<int>();		//holds last 5 previous opponents to not battle again for a time peroid
	public static	bool battleResponseGiven = false;							//check made before battle starts (., .,To check server valid before battle)
	public static	bool serverHasResponded = false;							//set to true after battle done sequence complete
	public static	Hex holdCalledHex;										//holds reference to the called hex
	public static	bool SollenexPanelEnabled = false;						//sets if user is on kong.com and enables the kong panel buttons
	
	public static	List<UnitStruct> holdPrebattUnits;	//holds the list of units sent to prebattle menu to return to that menu after unit info menu closes
	
	public static	int holdCurrQuest = 0;					//an attempt to hold battle questing over loaded level changes (currently still as 0)
	public static	bool firstTimeOnMap = false;			//is set to true if the player has not clicked a hex on map yet
	public static	bool lastBattWasRevenge = false;		//to check if the last battle was revenge or not
	public static	long loginTime = 0;						//holds user login time
	public static long lastLoginTime=0;					//previous user login time
	public static initDataUserJson userJson = new initDataUserJson();	//holds json import data for user json
	
	public static 	string versionNumb = string.Empty;		//holds the game version number
	public static	bool kongStatInit = false;				//checks if kong stat is init
	
	public static	DateTime startTime;						//holds start time for battle replay capture initialzation
	
	// For timed stats
	public static 	int attacker_begin_total_health = 0;
	/// <summary>
	/// StartFight zeroes attacker_begin_total_health, defender_start_total_health and
	/// defender_team_overall, then sums the picked units' current HP and each quest enemy's max HP
	/// and overall value into them. defenders_num_heroes and defenders_num_deaths are zeroed only
	/// in ResetAllGameInfo.
	/// </summary>
	public static 	int defender_start_total_health = 0;
	public static 	int defender_team_overall = 0;
	public static 	int attacker_num_heroes = 0;
	public static 	int defenders_num_heroes = 0;

	public static 	int defenders_num_deaths = 0;

	
	public static	bool newPlayPackBought = false;			//checks last battle if newplayer pack was boughtsoon after battle start (15 hour futher free block will be shown after battle end)
	public static	int combatGameSpeed = 1;				//used to hold battle speed preference
	
	public static int thiefStealMax = 7330;					//used by the thief class
	public static	int chatRoom = 0;						//holds chat room number for user
	/// <summary>
	/// CalculateNewHeroCap recomputes this as 30 plus the val1 bonus of each owned category-12
	/// item. ResetAllGameInfo does not touch it.
	/// </summary>
	public static	int limitUnits = 30;					//holds max number of heroes that user can have (this can increase based on another currency item)
	public static	bool hasTriedReconnect = false;			//checks if the user has tried to reconnect after a soft disconnect
	public static bool tutf=false;							//checks if tutorial mode that skips early tutorial is on or off
	public static bool TutorialOpen=false;					//check if tutorial open
	
	public static int holdPreTrophies = 0;			//holds last pvp trophy reward for battle result menu
	
	public static int lastMultiOppID = 0;			//last pvp opponent id for post battle ui switch for trophy results
	
	public static int maxLevel = 20;				//holds users max level cap
	
	public static int teamOvr = 0;					//tracks team ovr (data capture or other things)
	
	public static	bool newUserRewardsShown = false;		//checks if new user popup to get rewards posted on fb has been shown or not
	
	public static Quality RetinaQuality = Quality.NONE;
	
	public statHold(){}
	
	
	/// <summary>
	/// Calls Clear and then also assigns an empty string, so the field ends up empty whatever Clear
	/// leaves in Text.
	/// </summary>
	public static void TextfieldClearOnSelect(UITextField field)
	{
		field.Clear();
		field.Text = string.Empty;
	}
	
	
	/// <summary>
	/// Treats t as whole seconds after the Unix epoch and returns a UTC DateTime. For example, t =
	/// 60 gives one minute past midnight on the epoch day. A negative t gives a moment before the
	/// epoch.
	/// </summary>
	public static DateTime ConvertEpochTime(Int64 t){
		DateTime startT = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		startT=startT.AddSeconds(t);
		return startT;
	}
	
	/// <summary>
	/// Swaps only the seven collections for new empty ones and leaves currency, login flags and
	/// battle counters as they are. Anyone still holding one of the old lists keeps its old
	/// contents.
	/// </summary>
	public static void Reset()
	{

			openZones = new List<int>();
			tavernUnits = new TavernUnitStruct[0];
			activeQuests = new List<QuestStruct>();
			userKeys = new List<KeyStruct>();
			userInventory = new List<InvItemStruct>();
			userUnits = new List<UnitStruct>();
			QuestKeyTipUnlocked = new List<int>();
	}
	
	/// <summary>
	/// Builds the battle id as "ticks-userID-qID-random" and stores it in
	/// BattleLoadData.battleGUID. The random part comes from Range(0,123456), so it falls between 0
	/// and 123455.
	/// </summary>
	public static void SetBattleGID(int qID)
	{
		long t=DateTime.Now.Ticks;
		
		// Seeding sets Unity's shared generator, so every later UnityEngine.Random call in the
		// session follows from this tick value.
		UnityEngine.Random.seed = (int)t;
		int rn = UnityEngine.Random.Range(0,123456);
		
		string st = t.ToString()+"-"+userID.ToString()+"-"+qID.ToString()+"-"+rn.ToString();
					
		BattleLoadData.battleGUID = st;
	}
	
	
	/// <summary>
	/// The oldest entry is dropped only when the list already holds more than five. So adding to
	/// five entries gives six, and each later add removes one entry and appends one, staying at
	/// six. An oppID of zero or less is not stored, but it can still cause the oldest entry to be
	/// removed.
	/// </summary>
	public static void AddMultiHistory(int oppID)
	{
		D.LogWarning("adding multi history: "+oppID);
		if(multiOpponentHistory.Count > 5)
		{
			multiOpponentHistory.RemoveAt(0);
		}
		if(oppID > 0)
		{
			multiOpponentHistory.Add(oppID);
		}
	}
	
	/// <summary>
	/// Loads the downloaded image into altTex, which LoadImageIntoTexture resizes to the image's
	/// size, and writes it as PNG only if no file exists at filepath. An existing file is never
	/// overwritten. Both textures are destroyed before returning.
	/// </summary>
	public static void SaveWWWImageToLocal(WWW www,string filepath){
			Texture2D tex = new Texture2D (2048, 2048, TextureFormat.RGB24, false);	
			Texture2D altTex;					
			altTex = new Texture2D (1, 1, TextureFormat.RGB24, false);			
			www.LoadImageIntoTexture(altTex);
			if(!System.IO.File.Exists(filepath)){
				System.IO.File.WriteAllBytes(filepath,altTex.EncodeToPNG());
			}
			UnityEngine.Object.Destroy(tex);
			UnityEngine.Object.Destroy(altTex);
	}
	
	/// <summary>
	/// Returns true when the mouse pointer is over a UI object, or when any active touch is over
	/// one, checked by fingerId. With no EventSystem in the scene it always returns false.
	/// </summary>
	public static bool UI46_InputHitUI()
	{
		if (EventSystem.current == null) {
			return false;
		}
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return true;
		}
		if (Input.touchCount > 0){
			for (int i = 0; i < Input.touchCount; i++){
				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
				{
					return true;
				}
			}
		}
		
		return false;	
	}

	//gold pass instant time completion 
	public static int GetGemCostForTime(int sec)
	{
		// Gem cost grows as minutes to the power 0.7 and is truncated toward zero. For example,
		// 600 s gives 10^0.7 ≈ 5.01, so 5 gems, and 3600 s gives 60^0.7 ≈ 17.6, so 17. Anything
		// under 60 s costs 0.
		float gemCost = Mathf.Pow((sec/60.0f),.7f);
		
		int cost = (int)gemCost;
		
		return cost;
	}
	
	/// <summary>
	/// Only coin and gem are assigned to userCurrency; nothing else is notified here.
	/// </summary>
	public static void UpdateCurrencyHidden(CurrencyStruct acurr)
	{
		userCurrency.coin = acurr.coin;
		userCurrency.gem = acurr.gem;
	}

	/// <summary>
	/// Marks the first unit with this id as dead and sets its HP to 0 with timestamp 0. Later units
	/// with the same id are left alone because of the break.
	/// </summary>
	public static void KillUserUnit(int uID)
	{
		for(int i = 0;i < userUnits.Count;i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				u.isAlive = 0;
				u.SetHP(0,0);

				userUnits[i] = u;
				break;
			}
		}
	}
	
	/// <summary>
	/// The right cap moves to rightStartPos_x plus percent of distance, and the middle bar scales
	/// to 1 plus percent of midMaxScale_x. For example, percent 0.5, distance 100, start 10 and
	/// midMax 20 give a cap at x = 60 and a scale of 11. The ref parameters are not reassigned,
	/// only their transforms change.
	/// </summary>
	public static void SetBarProgress(ref GameObject mid, ref GameObject right, float percent, float midMaxScale_x, float rightStartPos_x, float distance)
	{
		//set new scales on the progress bars
		
		float newPos = ( distance * percent ) + rightStartPos_x;
		
		right.transform.localPosition = new Vector3(newPos, right.transform.localPosition.y, right.transform.localPosition.z);
		
		float newScaleX = ( midMaxScale_x * percent ) + 1.0f;
		
		mid.transform.localScale = new Vector3(newScaleX, mid.transform.localScale.y, 1.0f);
	}
	
	public static void SetLastClickedHex(Hex aHex)
	{
		if(lastClickedHex== null)
		{
			lastClickedHex = aHex;
		}
		else
		{
			lastClickedHex = aHex;
		}
	}

	/// <summary>
	/// Linear search, so the cost grows with the number of open zones.
	/// </summary>
	public static bool ZoneIsOpen(int z)
	{
		foreach (int zone in openZones)
		{
			if(zone == z)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The duplicate check keeps openZones free of repeats and stops the map's OpenZone from
	/// running twice. HexWorldMainManager.Instance must exist when a new zone is added.
	/// </summary>
	public static void AddOpenZone(int z)
	{
		if(ZoneIsOpen(z))
		{
			return;
		}
		
		openZones.Add(z);
		
		HexWorldMainManager.Instance.OpenZone(z);
	}

	/// <summary>
	/// After renaming, the character menu is refreshed for this unit. That needs
	/// HexworldMenuManager.Instance.allCharMenu to exist whenever the id is found.
	/// </summary>
	public static void ChangeUnitName(int uID,string st)
	{
		for( int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];	
				u.name = st;
				userUnits[i]=u;
				HexworldMenuManager.Instance.allCharMenu.ResetUnit(uID);
				return;
			}
		}
	}
	
	public static GameObject debugMenu;
	
	/// <summary>
	/// Both branches look up the "DebugOutput" object by name on each call and append txt on a new
	/// line. When no such object exists, nothing is written and debugMenu keeps its last value.
	/// </summary>
	public static void DebugMenuLog(string txt)
	{
		if(debugMenu == null && (GameObject.Find("DebugOutput") != null))
		{
			debugMenu = GameObject.Find("DebugOutput");
			UITextField uitext = debugMenu.GetComponent<UITextField>();
			
			uitext.Text = uitext.Text + "\n" + txt;
		}
		else if(GameObject.Find("DebugOutput")!=null)
		{
			debugMenu = GameObject.Find("DebugOutput");
			UITextField uitext = debugMenu.GetComponent<UITextField>();
			
			uitext.Text = uitext.Text + "\n" + txt;	
		}		
	}
	
	/// <summary>
	/// Any negative value is stored as 1, while 0 stays 0. For example, s = -5 leaves trophies at
	/// 1.
	/// </summary>
	public static void SetUserShield(int s)
	{
		statHold.userInfo.trophies = s;
		if(statHold.userInfo.trophies < 0){
				statHold.userInfo.trophies = 1;
		}
	}
	
	/// <summary>
	/// Adds s, then lifts a negative total to 1. For example, 10 trophies plus s = -15 gives -5,
	/// which becomes 1.
	/// </summary>
	public static void addUserShield(int s)
	{
		statHold.userInfo.trophies+=s;
		if(statHold.userInfo.trophies < 0){
				statHold.userInfo.trophies = 1;
		}
	}
	
	/// <summary>
	/// state 1 revives the unit: it ends any resurrection, clears the timer and calls
	/// SetHP(99999,0) as a full heal. state 0 kills it with 0 HP. Any other state value changes
	/// nothing.
	/// </summary>
	public static void SetUnitAlive(int uID,int state)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID && state == 1)
			{
				UnitStruct u = userUnits[i];	
				u.isAlive = state;
				u.rezInProgress = false;
				u.timeSecLeft = 0;
				u.SetHP(99999,0);
				
				userUnits[i]=u;
				break;
			}
			else if(userUnits[i].id == uID && state == 0)
			{
				UnitStruct u = userUnits[i];	
				u.isAlive = state;
				u.SetHP(0,0);
				u.timeSecLeft = 0;	
				userUnits[i]=u;
				break;
			}
		}
	}
	
	/// <summary>
	/// Guards against userUnits being null, unlike most other helpers here.
	/// </summary>
	public static bool UserHasUnit(int id)
	{
		if(userUnits != null)
		{
			foreach (UnitStruct u in userUnits)
			{
				if(u.id == id)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Matches only a unit that is training or resurrecting on hex hID. When none matches, it
	/// returns a default UnitStruct, so callers must tell that apart from a real unit.
	/// </summary>
	public static UnitStruct getUnitByTrainingHex(int hID)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].trainingHex == hID && (userUnits[i].isTraining || userUnits[i].rezInProgress ))
			{
				return userUnits[i];	
			}
		}
		return new UnitStruct();
	}
	
	/// <summary>
	/// Returns the HP the unit reports after SetHP has applied hp and ts, or 0 when no unit has
	/// this id.
	/// </summary>
	public static int SetUnitHP(int uID, int hp, int ts)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				
				u.SetHP(hp, ts);
				
				userUnits[i]=u;
				return userUnits[i].GetCurrHP();
		   }
		}
		return 0;
	}
	
	
	/// <summary>
	/// Resets each manager only when its CanReset allows it, clears the battle data and every
	/// listed database, then returns the listed statics to their starting values. maxLevel goes
	/// back to 20. userInfo, userID, loginTime, qualityNumb, limitUnits and similar fields keep
	/// their values.
	/// </summary>
	public static void ResetAllGameInfo()
	{
		if(HexworldMenuManager.CanReset())
		{
			HexworldMenuManager.Instance.ResetInstance();
		}
		
		if(HexWorldMainManager.CanReset())
		{
			HexWorldMainManager.Instance.ResetInstance();
		}
		
		if(CombatMenu.CanReset())
		{
			UI46_CombatMenu.instance.ResetInstance();
		}
		
		if(MenuManager.CanReset())
		{
			MenuManager.Instance.ResetInstance();
		}
		
		BattleOverData.Clear();
		BattleLoadData.Clear();
		
		Database.itemDB.tryReset();
		Database.classDB.tryReset();
		Database.infoPopupDB.tryReset();
		Database.questDB.tryReset();
		Database.multiplayerDB.tryReset();
		Database.hexDefaultDB.tryReset();
		Database.hexBattleInfoDB.tryReset();
		Database.gemrecipeDB.tryReset();
		Database.fuseBonusDB.tryReset();
		Database.passiveSkillDB.tryReset();
		Database.storeDB.tryReset();
		UnitNames.tryReset();
		
		
		initialPlayerCurrency = new CurrencyStruct(0,0);
		openZones = new List<int>();
		
		initData = new SFSObject();
		
		lastClickedHex = new Hex();
		
		tavernUnits = new TavernUnitStruct[0];
		userCurrency = new CurrencyStruct(0,0);
		HasLoggedIn = false;
		activeQuests = new List<QuestStruct>();
		QuestKeyTipUnlocked = new List<int>();
		userKeys = new List<KeyStruct>();
		userInventory = new List<InvItemStruct>();
		userUnits = new List<UnitStruct>();
		lastBattleWasQuest = false;
		storeHelper = new PurchaseHelper();
		multiOpponentHistory = new List<int>();
		battleResponseGiven = false;
		serverHasResponded = false;
		holdPrebattUnits = new List<UnitStruct>();
		holdCalledHex = new Hex();
		
		holdCurrQuest = 0;
		firstTimeOnMap = false;
		lastBattWasRevenge = false;
		
		attacker_begin_total_health = 0;
		defender_start_total_health = 0;
		defenders_num_deaths = 0;
		defender_team_overall = 0;
		attacker_num_heroes = 0;
		defenders_num_heroes = 0;
		
		newPlayPackBought = false;
		
		hasTriedReconnect = false;
		
		tutf=false;
		TutorialOpen=false;
		
		holdPreTrophies=0;
		lastMultiOppID = 0;
		
		maxLevel = 20;
		
		teamOvr=0;
		// Listeners are removed before Disconnect, so the handlers registered on this connection
		// do not receive the disconnection it causes.
		ServerManager.Instance.sf.RemoveAllEventListeners();
		ServerManager.Instance.sf.Disconnect();
	}
	
	/// <summary>
	/// Takes the level computed from exp and rank and clamps it to maxLevel. For example, a
	/// computed 25 with maxLevel 20 returns 20.
	/// </summary>
	public static int GetCappedLevel(int exp, int rank)
	{
		int level = 0;
		
		level = taldavio.Battle.Characters.CharAttributes.getCalculatedLevel(exp,rank);
		
		if(level > maxLevel)
		{
			level = maxLevel;
		}
		
		return level;
	}
	
	/// <summary>
	/// With isFusing set, only the unit's timer is cleared. Otherwise a unit that is promoting
	/// finishes: full HP, timer cleared, exp reset to 1, and its menu entry refreshed. A unit doing
	/// neither is left unchanged.
	/// </summary>
	public static void ProgressionComplete(int u1, bool isFusing)
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == u1 )
			{
				if(isFusing)
				{
					UnitStruct u = userUnits[i];
					u.timeSecLeft = 0;
					
					userUnits[i] = u;
				}
				else if(userUnits[i].isPromoting)
				{
					UnitStruct u = userUnits[i];
					u.isPromoting = false;
					u.SetHP(99999, 0);
					u.timeSecLeft = 0;
					u.exp = 1;
					userUnits[i] = u;
					HexworldMenuManager.Instance.allCharMenu.ResetUnit(u1);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Gives unit u1 the fusion bonus for u2's class. The bonus is scaled by mod when mod is above
	/// 1, added to u1's stats, and the overall value is recalculated. u2 is then removed from the
	/// menu and the roster.
	/// </summary>
	public static void FuseStarted(int u1, int u2, int time,float mod)
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == u1)
			{
				UnitStruct u = userUnits[i];
				// u2 has to be looked up here, before the second loop removes it. Otherwise
				// GetUnitInfoByID would return a default unit and the bonus would be taken from
				// the wrong class.
				StatStruct s = Database.fuseBonusDB.GetFusionBonus(GetUnitInfoByID(u2).classID);

				if(mod > 1)
				{
					float temp=0;
					
					float.TryParse(EventManager.GetEventInfo(EventManager.GetEventID(7)).text3, out temp);
					s*=mod;
				}	
				
				u.AddStats(s);
				u.CalcNewOvrValue();
				
				// Current HP rises by the bonus max HP, so the unit keeps the same missing HP it
				// had before. For example, 80 of 100 with a +20 bonus becomes 100 of 120.
				if(s.maxHP > 0)
				{
					int hp = u.GetCurrHP() + s.maxHP;
					u.SetHP(hp, 0);
				}
				
				userUnits[i] = u;
				break;
			}
		}
		
		// Every entry with id u2 that this loop reaches is removed from the roster, and the
		// character menu drops it by id.
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == u2)
			{
				HexworldMenuManager.Instance.allCharMenu.RemoveUnit(u2);
				userUnits.RemoveAt(i);
			}
		}
	}
	
	
	//sollenex join guild code
	
	public static string GetGuildJoinCode()
	{
			
		// Returns "guildID-joinCode", for example "12-abc" for guild 12 with join code "abc".
		// Returns null when guildID is negative.
		if (userInfo.guildInfo.guildID<0)
		{
			return null;
		}
		else
		{
			string code = "" + userInfo.guildInfo.guildID + "-" + userInfo.guildInfo.joinCode;
			return code;
		}
	}
	
	
	/// <summary>
	/// Matches the JSON stored under the PlayerPrefs key "fuseLockedUnits", an object with one
	/// "numbs" array of unit ids.
	/// </summary>
	private class fuseLockImport
	{
		public int[] numbs;
		
	}
	
	
	public static void PromotionStarted(int uID, int newClassID, int time)
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				// The promotion items are looked up for the unit's current class, before classID
				// is replaced below. Changing that order would charge the items of the new class.
				List<int> promItems = Database.fuseBonusDB.GetPromoItemsNeeded(u.classID);
				
				foreach(int iid in promItems)
				{
					// Removes one of each listed item id. An id that appears twice in the list
					// costs two.
					RemoveFromInventory(iid);
				}
				
				u.SetHP(99999, 0);
				u.isPromoting = true;
				
				u.classID = newClassID;
				u.CalcNewOvrValue();
				
				// Stores the end moment: seconds since startup plus time plus 1.
				u.timeSecLeft =(long)Time.realtimeSinceStartup+time+1;
				userUnits[i] = u;
				
				break;
			}
		}

	}
	
	/// <summary>
	/// Returns a default UnitStruct when the id is absent, which other helpers rely on instead of
	/// null.
	/// </summary>
	public static UnitStruct GetUnitInfoByID(int uID)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				return userUnits[i];	
			}
		}
		return new UnitStruct();
	}
	
	public static void AddUnitExp(int uID, int exp)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				u.exp += exp;
				userUnits[i]=u;
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the first tavern unit with this tavID, or a default struct when none matches.
	/// </summary>
	public static TavernUnitStruct GetFromTavID(int tavID)
	{
		foreach(TavernUnitStruct tav in tavernUnits)
		{
			if(tav.tavID == tavID)
			{
				return tav;	
			}
		}
		return new TavernUnitStruct();
	}
	
	public static void SetUserUnitProtector(int unitID, bool p)
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == unitID)
			{
				UnitStruct u = userUnits[i];
				u.isProtector = p;
				
				userUnits[i]=u;
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// For each position i, any later unit with a strictly higher overall value is swapped in. The
	/// roster ends in descending order of GetOvrValue, and units with equal values keep no fixed
	/// order. The unit menu list is rebuilt afterwards when it exists.
	/// </summary>
	public static void sortUserCharactersByPower()
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			for(int i2 = i; i2 < userUnits.Count;i2++)
			{
				if(userUnits[i2].GetOvrValue() > userUnits[i].GetOvrValue())
				{
					UnitStruct temp = userUnits[i2];
					userUnits[i2] = userUnits[i];
					userUnits[i] = temp;
				}	
			}
		}
		
		if(HexworldMenuManager.Instance.allCharMenu != null)
		{
			HexworldMenuManager.Instance.allCharMenu.resetUnitList(AllCharMenu.subCharMenuType.info, -10);
		}
	}
	
	/// <summary>
	/// Sums the overall value of the first six units in list order (indexes 0 to 5). It equals the
	/// top six only after sortUserCharactersByPower.
	/// </summary>
	public static int getTopUnitPower()
	{
		int p = 0;
		for(int i = 0; i<=5 && i<userUnits.Count; i++)
		{
			UnitStruct u = userUnits[i];
			p += u.GetOvrValue();
		}
		return p;
	}
	
	/// <summary>
	/// Marks the units at indexes 0 to 5 as protectors and every later one as not a protector. Each
	/// call goes through SetUserUnitProtector, which searches by id again.
	/// </summary>
	public static void setDefaultProtectors()
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			bool p = true;
			if( i > 5)
			{
				p = false;
			}
			SetUserUnitProtector(userUnits[i].id,p);
		}
	}
	
	public static void clearProtectors()
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			SetUserUnitProtector(userUnits[i].id,false);
		}
	}
	
	
	/// <summary>
	/// Updates the unit's fuseLocked flag, then merges the change into the locked-id list saved in
	/// PlayerPrefs. A lock adds uID once; an unlock removes every copy of uID. The list is written
	/// back, and an open fuse menu is told about the toggle.
	/// </summary>
	public static void SaveFuseLockedUnit(int uID, bool b)
	{
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				u.fuseLocked = b;
				userUnits[i]=u;
				break;
			}
		}
		
		List<int> nums = new List<int>();
		string jsonpull = PlayerPrefs.GetString("fuseLockedUnits", string.Empty);
		
		if(!string.IsNullOrEmpty(jsonpull))
		{	
			fuseLockImport im = JsonFx.Json.JsonReader.Deserialize<fuseLockImport>(jsonpull);
			bool alreadyInJson = false;
			
			foreach(int i in im.numbs)
			{
				nums.Add(i);
				
				if(i == uID)
				{
					alreadyInJson = true;
				}
			}
			
			if(b && !alreadyInJson)
			{
				nums.Add(uID);
			}
		}
		else if(b)
		{
			nums.Add(uID);	
		}
		
		// i2 is stepped back after each removal so the element shifted into that slot is also
		// checked.
		if(!b)
		{
			for(int i2 = 0; i2<nums.Count; i2++)
			{
				if(nums[i2] == uID)
				{
					nums.RemoveAt(i2);
					i2--;
				}
			}
		}
		
		// The JSON is built by hand. For example, nums [4,9] gives {"numbs":[4,9]} and an empty
		// list gives {"numbs":[]}. count puts a comma after every id except the last.
		string newSave = "{\"numbs\":[";
		int count=1;
		
		foreach(int i in nums)
		{

			newSave+=i.ToString();
			if(count < nums.Count)
			{
				newSave += ",";	
			}
			count++;
		}
		
		newSave+="]}";
		
		PlayerPrefs.SetString("fuseLockedUnits",newSave);
		
		if(GameObject.Find("fuse menu")!=null)
			{GameObject.Find("fuse menu").GetComponent<FuseMenu>().FuseLockToggled(uID,b);}
	}
	
	/// <summary>
	/// Reads only the saved PlayerPrefs list, not the fuseLocked flags in userUnits. It returns
	/// false when nothing has been saved.
	/// </summary>
	public static bool CheckFuseLockedUnits(int uID)
	{
		string jsonpull = PlayerPrefs.GetString("fuseLockedUnits", string.Empty);
		
		if(!string.IsNullOrEmpty(jsonpull))
		{	
			fuseLockImport im = JsonFx.Json.JsonReader.Deserialize<fuseLockImport>(jsonpull);
			bool alreadyInJson = false;
			
			foreach(int i in im.numbs)
			{
				if(i == uID)
				{
					alreadyInJson = true;
				}
			}
			
			if(alreadyInJson)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Sends the ids of all protector units with the power of the first six roster units, but only
	/// when at least three units are protectors. Otherwise it logs an error and nothing is sent.
	/// </summary>
	public static void updateProtectorsOnServer()
	{
		List<int> uids = new List<int>();
		
		foreach(UnitStruct u in userUnits)
		{
			if(u.isProtector)
			{
				uids.Add(u.id);		
			}
		}
		
		int p = getTopUnitPower();
		
		if(uids.Count >= 3)
		{
			ServerManager.Instance.SetDefaultUnits(uids, p);
		}
		else
		{
			D.LogError("DEFENDER SET: failed. not enough units set as protector!");
		}
	}
	
	public static void ForceAllUnitOvrRecalc()
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			UnitStruct u = userUnits[i];
			u.CalcNewOvrValue();
			userUnits[i]=u;
		}
	}
	
	
	/// <summary>
	/// Auto-trained passives for the class are unlocked on the unit before it joins the roster, and
	/// the class is recorded as owned.
	/// </summary>
	public static void AddToUserUnits(UnitStruct aUnit)
	{
		List<int> addSkill = Database.passiveSkillDB.GetAutoTrainedSkills(aUnit.classID);
						
		foreach(int i in addSkill)
		{
			aUnit.UnlockPassive2(i);
		}
		
		userUnits.Add(aUnit);
		Unit_ClassDB_Owned.SetPlayerOwnedUnit(aUnit.classID, true);
	}
	/// <summary>
	/// Same steps as the single-unit overload, for each element in array order. Unlocks are applied
	/// to the array elements themselves.
	/// </summary>
	public static void AddToUserUnits(UnitStruct[] aUnit)
	{
		for(int i = 0; i < aUnit.Length;i++)
		{
			List<int> addSkill = Database.passiveSkillDB.GetAutoTrainedSkills(aUnit[i].classID);
							
			foreach(int j in addSkill)
			{
				aUnit[i].UnlockPassive2(j);
			}
			
			userUnits.Add(aUnit[i]);
			Unit_ClassDB_Owned.SetPlayerOwnedUnit(aUnit[i].classID, true);
		}
	}
	
	/// <summary>
	/// Maps the item's category to a slot: 1 weapon, 2 armor, 6 active skill, 3 passive skill. It
	/// sets that slot to -10, the empty marker. Any other category clears no slot but still
	/// recalculates the overall value and refreshes the menu.
	/// </summary>
	public static void UnequipItem(int uID, int iID)
	{
		int cat = Database.itemDB.GetItemInfoByID(iID).category;
		for(int i = 0; i < userUnits.Count;i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				
				//weapon
				if(cat == 1)
				{
					u.itemW = -10;
				}
				//armor
				else if(cat == 2)
				{
					u.itemArm = -10;
				}
				//active skill
				else if(cat == 6)
				{
					u.itemA1 = -10;
				}
				//passive skill
				else if(cat == 3)
				{
					u.itemA2 = -10;
				}
				
				u.CalcNewOvrValue();
				
				userUnits[i] = u;
				HexworldMenuManager.Instance.allCharMenu.ResetUnit(uID);
				return;
			}
		}
	}
	
	/// <summary>
	/// Uses the same category-to-slot mapping as UnequipItem, but places iID in the slot. This path
	/// does not refresh the character menu.
	/// </summary>
	public static void GiveUnitItem(int uID, int iID)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				int cat = Database.itemDB.GetItemInfoByID(iID).category;
				UnitStruct u = userUnits[i];
				
				//weapon
				if(cat == 1)
				{
					u.itemW = iID;
				}
				//armor
				else if(cat == 2)
				{
					u.itemArm = iID;
				}
				//active skill
				else if(cat == 6)
				{
					u.itemA1 = iID;
				}
				//passive skill
				else if(cat == 3)
				{
					u.itemA2 = iID;
				}
				
				u.CalcNewOvrValue();
				
				userUnits[i]=u;
				return;
			}
		}
	}

	/// <summary>
	/// A key counts as held only when its quantity is above zero. GetUserKey below matches on id
	/// alone.
	/// </summary>
	public static bool UserHasKey(int keyID)
	{
		foreach (KeyStruct k in userKeys)
		{
			if(k.id == keyID && k.quantity > 0)
			{
				return true;
			}
		}
		return false;
	}
	
	public static KeyStruct GetUserKey(int kID)
	{
		foreach (KeyStruct k in userKeys)
		{
			if(k.id == kID)
			{
				return k;
			}
		}
		return new KeyStruct();
	}

	
	/// <summary>
	/// A matching id has its quantity replaced, not added to. For example, holding key 5 with
	/// quantity 2 and passing (5,1) leaves quantity 1. Every entry with that id is replaced, and
	/// the key is appended only when none matched.
	/// </summary>
	public static void AddToUserKey(KeyStruct aKey)
	{
		if(userKeys == null)
		{
			userKeys = new List<KeyStruct>();	
		}
		bool foundBeenHere = false;
		
		for(int i = 0; i < userKeys.Count; i++)
		{
			if(userKeys[i].id == aKey.id)
			{
				userKeys[i] = new KeyStruct(aKey.id,aKey.quantity);
				foundBeenHere = true;
			}
		}
		
		if(!foundBeenHere)
		{
			userKeys.Add(aKey);
		}
	}
	public static void AddToUserKeys(KeyStruct[] aKey)
	{
		if(userKeys == null)
		{
			userKeys = new List<KeyStruct>();	
		}
		for(int i = 0; i < aKey.Length; i++)
		{
			KeyStruct k = new KeyStruct(aKey[i].id,aKey[i].quantity);
			AddToUserKey(k);
		}
	}
	
	/// <summary>
	/// Returns the QuestKeyTipUnlocked list itself. The next UpdateActiveQuests clears and refills
	/// it, so a caller's reference sees those changes.
	/// </summary>
	public static List<int> GetCompletedQuestIDList()
	{
		List<int> returnQuestList = QuestKeyTipUnlocked;
		return returnQuestList;
	}
	
	//update active quest list by removing completed ones and updating map
	public static void UpdateActiveQuests()
	{
		// Both lists are rebuilt from scratch on each call, starting from every quest in the quest
		// database.
		activeQuests.Clear();
		QuestKeyTipUnlocked.Clear();
		
		foreach (QuestStruct q in Database.questDB.quests)
		{
			activeQuests.Add(q);
		}
		
		int sclear = 0;
		
		//remove complete quests
		for(int i = 0; i < activeQuests.Count;i++)
		{				
			// A quest whose keys are complete grants its giveKey with quantity 1, which overwrites
			// any held count. It is then logged as unlocked and dropped. i-- keeps the loop on the
			// element that moves into index i.
			if(Database.questDB.QuestKeysCompleteCheck(activeQuests[i].id,userKeys))
			{
				//add key for finishing mission (if listed in database)
				AddToUserKey(new KeyStruct(activeQuests[i].giveKey,1));
				QuestKeyTipUnlocked.Add(activeQuests[i].id);
				activeQuests.RemoveAt(i);
				i--;
				sclear++;
			}
		}
		
		// The count of completed quests goes to two achievement checks, as a truncated percentage
		// of 30 and of 61. For example, 15 completed quests give 50 and 24.
		int achP = (int)(((float)sclear/(float)30)*100);
		achievementHelper.CheckAchs(6,achP);
		
		achP = (int)(((float)sclear/(float)61)*100);
		achievementHelper.CheckAchs(17,achP);
		
		//remove quests that have starting keys that the user doesnt have
		for(int i = 0; i < activeQuests.Count;i++)
		{				
			//always on quest
			bool isOn = false;
			
			//start key check here
			if(activeQuests[i].startKey == 0 || activeQuests[i].startKey == 1)
			{
				isOn = true;	
			}
			
			// Keys granted in the completion pass above are already in userKeys, so a quest they
			// start stays active in this same call. Start keys 0 and 1 need no key.
			foreach (KeyStruct k in userKeys)
			{
				if(activeQuests[i].startKey == k.id && k.quantity > 0)
				{
					isOn = true;
				}
			}
			
			if(!isOn)
			{
				activeQuests.RemoveAt(i);
				i--;
			}
		}
		
		// Only quests whose hex exists on the current map are placed on it. The quest count
		// display is refreshed when the UI reference is set.
		foreach (QuestStruct q in activeQuests)
		{
			if(HexWorldMainManager.Instance.GetHexByID(q.hexID) != null)
			{
				HexWorldMainManager.Instance.GetHexByID(q.hexID).SetQuest(q);
			}
		}
		
		if(HexWorldMainManager.Instance.UIref!=null)
		{
			HexWorldMainManager.Instance.UIref.GetComponent<UIControl>().UpdateQuestNums();
		}
	}
	
	public static bool IsOnQuest(int qID)
	{
		for(int i = 0; i < activeQuests.Count;i++)
		{
			if(activeQuests[i].id==qID)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Adds to the quantity of the first entry with the same item id, or appends the entry. For
	/// example, holding 3 and adding 2 gives one entry of 5.
	/// </summary>
	public static void AddToUserInventory(InvItemStruct invItem)
	{
		for(int i = 0; i < userInventory.Count; i++)
		{
			if(userInventory[i].item.id == invItem.item.id)
			{
				InvItemStruct t = new InvItemStruct(invItem.item,userInventory[i].quantity+invItem.quantity);
				userInventory[i]=t;
				return;
			}
		}
		
		userInventory.Add(invItem);
	}
	
	/// <summary>
	/// Sums quantities, not entries, so one entry with quantity 4 counts as 4.
	/// </summary>
	public static int GetUserInventoryCount()
	{
		int invC = 0;
		foreach(InvItemStruct i in userInventory)
		{
			invC+=i.quantity;	
		}
		return invC;
	}
	
	/// <summary>
	/// Appends each entry without merging it into an entry that already has the same item id.
	/// </summary>
	public static void AddToUserInventory(InvItemStruct[] invArr)
	{
		for(int i = 0; i < invArr.Length;i++)
		{
			userInventory.Add(invArr[i]);
		}
	}

	/// <summary>
	/// Takes one from the first entry with this id and drops the entry when it reaches zero or
	/// below. Nothing happens when the item is absent.
	/// </summary>
	public static void RemoveFromInventory(int itemID)
	{
		for (int i = 0; i < userInventory.Count; i++)
		{
			if(userInventory[i].item.id == itemID)
			{
				InvItemStruct tempInv = userInventory[i];
				tempInv.quantity--;
				userInventory[i]= tempInv;
				if(userInventory[i].quantity <= 0)
				{
					userInventory.RemoveAt(i);
				}
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Writes each non-zero unit as two digits followed by a letter and a space, and skips zero
	/// units. For example, 3725 gives "01H 02M 05S " and 3605 gives "01H 05S ". Zero or negative
	/// input gives an empty string.
	/// </summary>
	public static string GetTimerStringFull(int secLeft)
	{
		
		TimeSpan ts = new TimeSpan(0,0,secLeft);
		string ret = string.Empty;
		if(ts.Days > 0)
		{
			if (ts.Days<10){
				ret+="0";
			}
				ret+=ts.Days+"D ";
		}
		if(ts.Hours > 0)
		{
			if (ts.Hours<10){
				ret+="0";
			}
			ret+=ts.Hours+"H ";
		}
		
		if(ts.Minutes >0)
		{
			if (ts.Minutes<10){
				ret+="0";
			}
				ret+=ts.Minutes+"M ";
		}
		
		if(ts.Seconds > 0)
		{
			if (ts.Seconds<10){
				ret+="0";
			}
			ret+=ts.Seconds+"S ";
		}
		return ret;		
	}
	
	/// <summary>
	/// Shows the largest non-zero unit followed by the next one down. For example, 90061 gives "01D
	/// 01H", 3725 gives "01H 02M" and 125 gives "02M 05S". With showSeconds false, 125 gives "02M
	/// ". Seconds alone show as "45S ". Negative input gives an empty string.
	/// </summary>
	public static string GetTimerString(int secLeft, bool showSeconds = true)
	{
		
		TimeSpan ts = new TimeSpan(0,0,secLeft);
		
		string ret = string.Empty;
		
		if(ts.Days > 0)
		{
			if (ts.Days<10){
				ret+="0";
			}
			ret+=ts.Days+"D ";
			// This test always passes, so the second unit shows even when it is zero. For example,
			// 86400 gives "01D 00H".
			if(ts.Hours >=0 )
			{
				if (ts.Hours<10){
					ret+="0";
				}
				ret+=ts.Hours+"H";
			}				
		}
		else if(ts.Hours > 0)
		{
			if (ts.Hours<10){
				ret+="0";
			}
			ret+=ts.Hours+"H ";
			
			if(ts.Minutes >=0 )
			{
				if (ts.Minutes<10){
					ret+="0";
				}
				ret+=ts.Minutes+"M";
			}
		}
		else if(ts.Minutes >0)
		{
			if (ts.Minutes<10){
				ret+="0";
			}
			ret+=ts.Minutes+"M ";
			
			if(ts.Seconds >= 0 && showSeconds)
			{
				if (ts.Seconds<10){
					ret+="0";
				}
				ret+=ts.Seconds+"S";
			}
		}	
		else if(ts.Seconds > 0)
		{
			if (ts.Seconds<10){
				ret+="0";
			}
			ret+=ts.Seconds+"S ";
		}
		return ret;			
	}
	
	/// <summary>
	/// Splits secLeft into days, hours, minutes and seconds. Negative components stay 0 because of
	/// the &gt; 0 checks.
	/// </summary>
	public static TimeString GetTimerStringPeices(int secLeft)
	{
		
		TimeSpan ts = new TimeSpan(0,0,0,secLeft);
		
		TimeString ret = new TimeString(0,0,0,0);
		
		if(ts.Days > 0)
		{
			ret.day = ts.Days;				
		}
		if(ts.Hours > 0)
		{
			ret.hour = ts.Hours;	
		}
		if(ts.Minutes >0)
		{
			ret.min = ts.Minutes;
		}	
		if(ts.Seconds > 0)
		{
			ret.sec = ts.Seconds;
		}
		
		return ret;
	}
		
	public static InvItemStruct GetUserItem(int iid)
	{
		foreach (InvItemStruct i in userInventory)
		{
			if(i.item.id == iid)
			{
				return i;
			}
		}
		return new InvItemStruct();
	}
	
	/// <summary>
	/// Checks a single inventory entry. Quantities split across two entries with the same id are
	/// not added together.
	/// </summary>
	public static bool UserHasItemsSimple(int iid,int q)
	{
		foreach (InvItemStruct i in userInventory)
		{
			if(i.item.id == iid && i.quantity >= q) //THIS ONE IS >=
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns one flag per required id, in the same order. Each unit of a held item can satisfy
	/// only one requirement, so repeated ids need enough quantity. For example, requiring [7,7]
	/// with one item 7 gives [true,false], and with two gives [true,true]. It returns early once
	/// every flag is true. An empty requirement list gives an empty result.
	/// </summary>
	public static List<bool> UserHasItems(List<int> reqItemList)
	{
		List<bool> hasReqs = new List<bool>();
		foreach(int q in reqItemList)
		{
			hasReqs.Add(false);
		}
		
		//cycle each user item quantity and find match first index in user item list
		foreach (InvItemStruct i in userInventory)
		{					
			for(int iq = 0; iq < i.quantity;iq++)
			{
				for(int ri=0;ri<reqItemList.Count; ri++)
				{
					if(!hasReqs[ri])
					{
						if(reqItemList[ri]==i.item.id)
						{
							hasReqs[ri] = true;
							if(!hasReqs.Contains(false))
							{
								return hasReqs;	
							}
							break;
						}
					}
				}
			}			
		}
		return hasReqs;
	}
	
	/// <summary>
	/// A forceTime of zero or less uses the class rank's resurrection time instead. The unit is
	/// marked dead and resurrecting, and its timer ends rezSec + 1 seconds from now. For example,
	/// forceTime 60 gives 60 + 5 + 1 = 66 seconds.
	/// </summary>
	public static void CreateRezTimer(int forceTime, int uID)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				
				int ur = Database.classDB.GetClassInfoByID(u.classID).rank;
				int rezSec = 0;
				if(forceTime <= 0)
				{
					rezSec = (int)Database.classDB.GetRankMod(ur,2);
				}
				else
				{
					rezSec = forceTime;	
				}
				//add a buffer so the timer labels stay consistent
				rezSec+=5;
				u.rezInProgress = true;
				u.rezReady = false;
				u.isAlive = 0;
				u.timeSecLeft = (long)Time.realtimeSinceStartup + rezSec + 1;
				userUnits[i]=u;
				break;
			}
		}
		
	}
   
	/// <summary>
	/// Stores the upgrade to apply and an end moment t + 1 seconds after the current time since
	/// startup.
	/// </summary>
	public static void StartUnitTraining(int uID,int skUpID,int t)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				u.isTraining = true;
				u.skillUpgradeID = skUpID;
				u.timeSecLeft = (long)Time.realtimeSinceStartup + t + 1;
				userUnits[i]=u;
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Each category-12 item held at least once adds its val1 once; extra copies add nothing. For
	/// example, owning items with val1 5 and 10 gives 45. When the category has no items,
	/// limitUnits keeps its current value.
	/// </summary>
	public static void CalculateNewHeroCap()
	{
		List<ItemStruct> heroCaps = Database.itemDB.GetAllItemsFromCategory(12);
		if(heroCaps.Count <= 0)
		{
			return;	
		}
		
		int addtoCurrCap = 0;
		
		foreach( ItemStruct i in heroCaps)
		{
			if(UserHasItemsSimple(i.id,1))
			{
				addtoCurrCap+=i.val1;	
			}
		}
		
		limitUnits = 30+addtoCurrCap;
	}

	
	/// <summary>
	/// Ends training: the passive itemID is unlocked, the training hex is set to the -10 marker and
	/// the timer is cleared. The menu refresh runs even when no unit matched.
	/// </summary>
	public static void FinishTraining(int uID, int itemID)
	{
		for(int i = 0; i < userUnits.Count; i++)
		{
			if(userUnits[i].id == uID)
			{
				UnitStruct u = userUnits[i];
				u.isTraining = false;
				u.UnlockPassive2(itemID);
				u.trainingHex = -10;
				u.timeSecLeft = 0; //finished time
				userUnits[i]=u;
				break;
			}
		}
		HexworldMenuManager.Instance.allCharMenu.ResetUnit(uID);
	}

	/// <summary>
	/// Loads the prefab from Resources on each call and returns its txtOutput component. Each call
	/// creates a new object named "txt menu".
	/// </summary>
	public static txtOutput OpenTextField()
	{
		GameObject tt = (GameObject)UnityEngine.Object.Instantiate(Resources.Load ("prefabs/Menus/txtOutput"));
		tt.name="txt menu";
		return tt.GetComponent<txtOutput>();
	}
	
	
	public const int limitItems=200;
	public const int limitUnitsUpperMax=200;
	
	
	
	/// <summary>
	/// Builds a level-1, living unit with id -1, zero exp and zeroed equipment, used for summon
	/// templates.
	/// </summary>
	public static UnitStruct makeUnitStructFromClassId(int classId, string charName="Summon") {
		UnitStruct us = new UnitStruct(
			-1,    //int aID,  -1 for NA
			charName, //string aName;
			classId,  //int aClassID;
			1,    //int aLevel;
			0,    //int aExp;
			0,    //int aMainhand;
			0,    //int aOffhand;
			0,    //int aHelm;
			0,    //int aArmor;
			1,    //int aIsAlive;
			false //bool aIsProtector;
			);
		return us;
	}
	
	/// <summary>
	/// Builds a battle character from a roster-style unit. Stats include items, skills come from
	/// the class's type-0 battle skill list, level is capped by GetCappedLevel, and tid may be
	/// null.
	/// </summary>
	public static ICharacter genSpawnCharData(UnitStruct uInfo, TileID tid = null)
	{
		StatStruct us = uInfo.GetStatsWithItems ();
		
		// Jump is halved as a decimal, so a jump of 3 becomes 1.5 with no rounding.
		decimal jumpPower = ((decimal)us.jump)/new decimal (2);
		
		CharAttributes attr = new CharAttributes
		(
			us.speed, 
			us.movement, 
			us.range, 
			uInfo.GetCurrHP(), 
			us.maxHP, 
			us.wepHit, 
			us.dodge, 
			us.def, 
			us.att, 
			(int)us.mag, 
			us.att, 
			0, 
			0f, 
			us.crit, 
			us.skill, 
			uInfo.exp,
			jumpPower,
			
			
			statHold.GetCappedLevel(uInfo.exp, Database.classDB.GetClassInfoByID(uInfo.classID).rank), //int aLevel,
			0 //int aMoveRes,
			);
			
		ClassStruct cs = Database.classDB.GetClassInfoByID (uInfo.classID);
		
		List<taldavio.Skills.Skill> sk = Database.passiveSkillDB.GetAllBattleSkills(uInfo.classID, 0);
		
		int lbID = uInfo.GetLimitBreakID ();
		
		HashSet<taldavio.Skills.Skill> pwSet = uInfo.GetPassivesForBattle ();
		taldavio.Skills.Skill attackSkill = Database.SkillDB.getData(cs.attackSkillID);
		taldavio.Skills.Skill critSkill = Database.SkillDB.getData(cs.critSkillID);
		
		// The first held item with an attack replacement wins. Its first skill id replaces the
		// attack, and a second id, when present, replaces the crit skill. Later items are not
		// checked.
		if(uInfo.skillItemReplaceHolder.Count > 0)
		{
			foreach(int itemID in uInfo.skillItemReplaceHolder)
			{
				List<int> attackReplaceTest = Database.passiveSkillDB.CheckForAttackReplace(itemID);
				if(attackReplaceTest != null && attackReplaceTest.Count > 0)
				{
					attackSkill = Database.SkillDB.getData(attackReplaceTest[0]);
					
					if(attackReplaceTest.Count >= 2)
					{
						critSkill =  Database.SkillDB.getData(attackReplaceTest[1]);
					}
					
					break;
				}
			}
		}

		
		List<int>props = Database.classDB.GetClassProperties(uInfo.classID);
		Dictionary<int,int>propMods = Database.classDB.GetClassPropertyMods(uInfo.classID);		
		ICharacter uChar = CharFactory.createChar(
			uInfo.id,                                                        //aId
			uInfo.name,								                         //aName
			tid,                                                             //aTileID
			0,                                                               //rank
			Database.classDB.GetClassInfoByID(uInfo.classID).extData,        //module data file or null
			attr,                                                            //attr
			sk,                                                              //skills
			Database.classDB.GetClassInfoByID(uInfo.classID).avatar,         //image name
			Database.classDB.GetClassInfoByID(uInfo.classID).name,           //classname
			uInfo.GetOvrValue(),											 //power
			"Dodge!",                                                        //dodge
			lbID,                                                            //lbID
			pwSet,                                                           //pwset
			attackSkill,   //by item changes attack                        //attack
			critSkill,
			props,
			propMods,
			uInfo.GetOvrValue(),
			Database.classDB.GetClassInfoByID(uInfo.classID).rank,
			classID:uInfo.classID, //to pass to battle result so client can award exp
			hasCombatAI: true,
			race:Database.classDB.GetClassInfoByID(uInfo.classID).race
			);
			
		
		return uChar;
	}

	/// <summary>
	/// Prepares a PvE battle. It sums attacker stats, records borrowed guild units, clears battle
	/// data and builds the character list from usable picked units, quest reward units and quest
	/// enemies. It then collects summons, records analytics, resets the managers and loads the
	/// battle scene. It reads Database.questDB for questID, so questID must name a known quest.
	/// </summary>
	public static void StartFight(List<UnitStruct> pickedUnits,int questID, Hex calledHex)
	{
		if(GameObject.Find ("prebattleselect menu")!=null){GameObject.DestroyImmediate(GameObject.Find ("prebattleselect menu"));}
			
		ServerManager.Instance.SendUserJson();
		teamOvr=0;
		attacker_begin_total_health = 0;
		defender_start_total_health = 0;
		defender_team_overall = 0;
		// Counts every picked unit, including ones the building loop later skips for being dead,
		// training or promoting.
		attacker_num_heroes = pickedUnits.Count;
		for(int i = 0; i < pickedUnits.Count; i++)
		{
			attacker_begin_total_health += pickedUnits[i].GetCurrHP();
			teamOvr+=pickedUnits[i].GetOvrValue();
		}
		
		// A picked team whose overall values total more than 4000 triggers achievement check 12.
		if(teamOvr > 4000)
		{
			//ACHIEVEMENT
			achievementHelper.CheckAchs(12,-10);
		}
		
		// Any picked unit that is another guild member's defender counts as borrowed from that
		// member. The user JSON is sent a second time only when at least one such unit was found.
		if(userInfo.guildInfo.guildID > 0)
		{
			bool needsUpdate = false;
			foreach(UnitStruct u in pickedUnits)
			{
				foreach(GuildUserStruct gu in userInfo.guildInfo.users)
				{
					if(gu.gDefender.id == u.id && gu.userID != userID)
					{
						// The borrow end is the login time plus seconds since startup plus the
						// borrow length.
						long end = loginTime+(long)Time.realtimeSinceStartup+GuildStathold.borrowTimeAmount;
						GuildStathold.lastGuildUnitCombatUsed = u;
						GuildStathold.AddGuildUserBorrowed(gu.userID, end);
						
						needsUpdate = true;
					}
				}
			}
			if(needsUpdate)
			{
				ServerManager.Instance.SendUserJson();
			}
				
		}
		
		ServerManager.Instance.SFSmanager.SetManagedDisconnect(false);	//Must do this in case the users Achievement or other messages are recieved after battle is over
		
		//hexclick sound
		
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_button));
		BattleOverData.Clear();
		BattleLoadData.Clear();
		
		BattleOverData.hexID = calledHex.id;
		BattleOverData.completedQuestID = questID;
		
		// The PvE play counter goes up before the battle is built and is also reported as common
		// analytics data.
		PlayerData.SetInt("num_pve_played", PlayerData.GetInt("num_pve_played") + 1);
		A.addCommonData("num_pve_played", PlayerData.GetInt("num_pve_played"));

		ServerManager.Instance.SetManagedDisconnect(false);	
		
		List<ICharacter> units = new List<ICharacter>();
		List<ICharacter> spawns = new List<ICharacter>();
		List<int> turnOrder = new List<int>();
		
		BattleOverData.wasVictory = -10;		//seems we switch 1 to 0 or visa versa from previous convention - so we set it to invalid and see how it turns out - it actually turns out valid

		turnOrder.Add(0);
		DummyTeam teamy = new DummyTeam(0,"player");
		
		// The skill data files are loaded before any character is built from skills.
		DownloadManager.loadResourceFile("Battle/Files/skillData.json", "skillData");
		DownloadManager.loadResourceFile("Battle/Files/skillActionData.json", "skillActionData");
		
		List<int> classIDsforSpawns = new List<int>();
		
		//picked units loop (default check)
		for(int pu = 0; pu < pickedUnits.Count; pu++)
		{
			UnitStruct u = pickedUnits[pu];
			
			// Dead, training or promoting units are left out of the battle, but their HP and
			// overall value are already in the totals above.
			if(u.isAlive != 0 && !u.isTraining && !u.isPromoting)
			{
				StatStruct us = u.GetStatsWithItems();
				
				decimal jumpPower = ((decimal)us.jump)/new decimal (2);
				
				CharAttributes attr = new CharAttributes
				(
					us.speed, 
					us.movement, 
					us.range, 
					u.GetCurrHP(), 
					us.maxHP, 
					us.wepHit, 
					us.dodge, 
					us.def, 
					us.att, 
					(int)us.mag, 
					us.att, 
					0, 
					0f, 
					us.crit, 
					us.skill, 
					u.exp,
					jumpPower,
					
					statHold.GetCappedLevel(u.exp,Database.classDB.GetClassInfoByID(u.classID).rank),
					
					0 //int aMoveRes,
					);
				
				ClassStruct cs = Database.classDB.GetClassInfoByID (u.classID);
				
				List<taldavio.Skills.Skill> sk = u.GetSkillsForBattle ();
				int lbID = u.GetLimitBreakID ();
				HashSet<taldavio.Skills.Skill> pwSet = u.GetPassivesForBattle ();
				
				taldavio.Skills.Skill attackSkill = Database.SkillDB.getData(cs.attackSkillID);
				taldavio.Skills.Skill critSkill = Database.SkillDB.getData(cs.critSkillID);
				
				if(u.skillItemReplaceHolder.Count > 0)
				{
					foreach(int itemID in u.skillItemReplaceHolder)
					{
						List<int> attackReplaceTest = Database.passiveSkillDB.CheckForAttackReplace(itemID);
						if(attackReplaceTest != null && attackReplaceTest.Count > 0)
						{
							attackSkill = Database.SkillDB.getData(attackReplaceTest[0]);
							
							if(attackReplaceTest.Count >= 2)
							{
								critSkill =  Database.SkillDB.getData(attackReplaceTest[1]);
							}
							
							break;
						}
					}
				}
				
				List<int>props = Database.classDB.GetClassProperties(u.classID);
				Dictionary<int,int>propMods = Database.classDB.GetClassPropertyMods(u.classID);
				
				// The starting tile comes from the quest's placement for this class.
				TileID tID = Database.questDB.GetQuestUnitPlace(u.classID, questID);
				
				ICharacter uChar = CharFactory.createChar(
					u.id,					                                              //aId
					u.name,			                                                      //aName
						tID,				                                          //aTileID
					0,                                                                    //rank
					Database.classDB.GetClassInfoByID(u.classID).extData,                 //module data file or null
					attr,					                                              //attr
					sk,	     	                                    //skills
					Database.classDB.GetClassInfoByID(u.classID).avatar,                  //image name
					Database.classDB.GetClassInfoByID(u.classID).name,                    //classname
					u.GetOvrValue(),											          //power
					"Dodge!",					                                          //dodge
					lbID,                                                                 //lbID
					pwSet,                                                                //pwset
					attackSkill,   //by item changes attack                                                   //attack
					critSkill,
					props,
					propMods,
					u.GetOvrValue(),
					Database.classDB.GetClassInfoByID(u.classID).rank,
					classID:u.classID, //to pass to battle result so client can award exp
					hasCombatAI: true,
					race:Database.classDB.GetClassInfoByID(u.classID).race
					);
				units.Add(uChar);
				
				//skills check
				
				taldavio.Skills.Skill limitBreak = Database.SkillDB.getData(lbID);
				// The limit-break skill is added to sk after createChar, so the spawn scan below
				// also sees summons granted by the limit break.
				if(limitBreak != null)
				{
					sk.Add(limitBreak); 
				}
				
				// Class ids that skills can summon are collected without duplicates, so each
				// summon template is built once.
				List<int> classIDsforSpawns2 = DownloadAssetsManager.getClassIDsFromSkills(sk);
				
				foreach(int c in classIDsforSpawns2)
				{
					if(!classIDsforSpawns.Contains(c))
					{
						classIDsforSpawns.Add(c);	
					}	
				}
				
			}
		}		
			
		
		//map reward check
		if(questID > 0)
		{
			// Reward units for the quest join the player's side with stats for their own level,
			// auto-trained passives and their class's move priority.
			QuestRewardStructs rewards = Database.questDB.GetQuestRewards(questID);
			if(rewards.rewardUnit !=null && rewards.rewardUnit.Count > 0)
			{
				
				foreach(UnitStruct u in rewards.rewardUnit)
				{
					StatStruct us = u.GetStatsForMyLevel();
					
					decimal jumpPower = ((decimal)us.jump)/new decimal (2);
					
					CharAttributes attr = new CharAttributes
					(
						us.speed, 
						us.movement, 
						us.range, 
						u.GetCurrHP(), 
						us.maxHP, 
						us.wepHit, 
						us.dodge, 
						us.def, 
						us.att, 
						(int)us.mag, 
						us.att, 
						0, 
						0f, 
						us.crit, 
						us.skill, 
						u.exp,
						jumpPower,
						
						statHold.GetCappedLevel(u.exp,Database.classDB.GetClassInfoByID(u.classID).rank),
						
						Database.Unit_ClassDB.getData(u.classID).movePriority //int aMoveRes,
						);
						
					List<int> addSkill = Database.passiveSkillDB.GetAutoTrainedSkills(u.classID);
					
					foreach(int i in addSkill)
					{
						u.UnlockPassive2(i);
					}
					
					ClassStruct cs = Database.classDB.GetClassInfoByID (u.classID);
					
					List<taldavio.Skills.Skill> sk = u.GetSkillsForBattle ();
					
					int lbID = u.GetLimitBreakID ();
					HashSet<taldavio.Skills.Skill> pwSet = u.GetPassivesForBattle ();
					
					List<int>props = Database.classDB.GetClassProperties(u.classID);
					Dictionary<int,int>propMods = Database.classDB.GetClassPropertyMods(u.classID);
					
					TileID tID = Database.questDB.GetQuestUnitPlace(u.classID, questID);
					
					// Reward units have no roster id, so they enter battle with id -10.
					ICharacter uChar = CharFactory.createChar(
						-10,		                                                          //aId
						u.name,	                                                              //aName
							tID,				                                          //aTileID
						0,                                                                    //rank
						Database.classDB.GetClassInfoByID(u.classID).extData,                 //module data file or null
						attr,					                                              //attr
						sk,                                     //skills
						Database.classDB.GetClassInfoByID(u.classID).avatar,                  //image name
						Database.classDB.GetClassInfoByID(u.classID).name,                    //classname
						u.GetOvrValue(),											          //power
						"dodge",					                                          //dodge
						lbID,                                                                 //lbID
						pwSet,                                                                //pwset
						Database.SkillDB.getData(cs.attackSkillID),                                                              //attack
						Database.SkillDB.getData(cs.critSkillID),               //critSkill  
						props,
						propMods,
						u.GetOvrValue(),
						Database.classDB.GetClassInfoByID(u.classID).rank,
						classID: u.classID,
						hasCombatAI: true,
						race:Database.classDB.GetClassInfoByID(u.classID).race
						);
					
					
					units.Add(uChar);
				}
			}
		}
		
		List<HexEnemyStruct> hexEnemy;
		
		//quest and hisorical enemies check
		if(questID > 0)
		{
			// Only the quest path loads enemies. A questID of zero or less leaves hexEnemy null.
			lastBattleWasQuest = true;
			hexEnemy = Database.enemyHexDB.GetEnemiesForQuest(questID);
		}
		else
		{
			hexEnemy = null;
		}
		
		// Each quest enemy is built from its class at its level, with full HP, zero exp and its
		// own move value. Its type-1 skills become passives.
		foreach(HexEnemyStruct he in hexEnemy)
		{
			
			ClassStruct cs = Database.classDB.GetClassInfoByID(he.classID);
			
			StatStruct us = cs.GetUnitStatsByLevel(he.level);
			
			List<taldavio.Skills.Skill> sk = Database.passiveSkillDB.GetAllBattleSkills(he.classID,0);

			List<taldavio.Skills.Skill> pw = Database.passiveSkillDB.GetAllBattleSkills(he.classID,1);
			
			HashSet<taldavio.Skills.Skill> pwSet = new HashSet<taldavio.Skills.Skill>();
			foreach(taldavio.Skills.Skill s in pw)
			{
				pwSet.Add(s);
			}
			int aiType = 0;
			bool hasAI=true; //default
			
			// -999 marks "no placement". When no quest placement fills it, the tile becomes null
			// below.
			TileID tID = new TileID(-999,-999);
			
			if(he.questEnemyID > 0)
			{
				Database.enemyHexDB.QuestEnemyPlacement qep = Database.enemyHexDB.GetNmyPlacement(he.questEnemyID);
				
				if(qep != null)
				{
					tID.X = qep.x;
					tID.Z = qep.y;
					
					aiType = qep.aggressive;
					
					// Only aggressive value 1 keeps combat AI on. Any other value from a found
					// placement turns it off.
					if(aiType != 1)
					{
						hasAI = false;	
					}
				}
			}
			
			if(tID.X == -999 && tID.Z == -999)
			{
				tID = null;
			}
			
			//roman numeral hacks
			
			string tname = cs.name;
			
			// Each space-separated word of the class name that has a short form in nmyNameShort is
			// replaced in the name. The shortened name is also stored back into cs.name.
			string[] snames = tname.Split(new char[]{' '});
			
			foreach(string s in snames)
			{
				if(Database.classDB.nmyNameShort.ContainsKey(s))
				{
					tname = tname.Replace(s,Database.classDB.nmyNameShort[s]);
				}
			}
			
			cs.name =tname;
			
			decimal jumpPower = ((decimal)us.jump)/new decimal (2);
			
			// These add to the defender totals that StartFight zeroed at the start, except
			// defenders_num_heroes, which keeps counting from its previous value.
			defender_start_total_health += us.maxHP;
			defender_team_overall += he.GetOvrValue();
			defenders_num_heroes++;
			
			List<int> props = Database.classDB.GetClassProperties(he.classID);
			Dictionary<int,int> propMods = Database.classDB.GetClassPropertyMods(he.classID);
			
			units.Add(
				CharFactory.createChar(
					he.questEnemyID,
					tname,
					tID,
					1,
					cs.extData,
					new CharAttributes
					(
						us.speed, 
						us.movement, 
						us.range, 
						us.maxHP,                                                            
						us.maxHP,                                                                   
						us.wepHit, 
						us.dodge, 
						us.def, 
						us.att, 
						(int)us.mag, 
						us.att, 
						0, 
						0f, 
						us.crit, 
						us.skill,
						0, //xp               
						jumpPower,
						he.level,
						he.mp
						)   ,
						sk,              //list<skills>
						cs.avatar,
						cs.name,//classname
						he.GetOvrValue(),
						"dodge",
						0,    
						pwSet,
						Database.SkillDB.getData(cs.attackSkillID),                                                          //attack
						Database.SkillDB.getData(cs.critSkillID),                                                          //critSkill
						props,
						propMods,
						he.GetOvrValue(),
						Database.classDB.GetClassInfoByID(he.classID).rank,
						classID: he.classID,
						hasCombatAI: hasAI,
						race: Database.classDB.GetClassInfoByID(he.classID).race
					)
					
					);
			
			//spawn check here
			List<int> classIDsforSpawns2 = DownloadAssetsManager.getClassIDsFromSkills(sk);
			
			foreach(int c in classIDsforSpawns2)
			{
				if(!classIDsforSpawns.Contains(c))
				{
					classIDsforSpawns.Add(c);	
				}	
			}
			
		}
		
		//summons passive check (from internal heroes in classic orientation not units)
		for(int c = 0; c < classIDsforSpawns.Count; c++)
		{
			// Each collected summon class gets a template character with no tile, for the battle
			// to place when it is summoned.
			UnitStruct uu = makeUnitStructFromClassId(classIDsforSpawns[c],"Summon");
			ICharacter spawn = genSpawnCharData(uu, null);
			spawns.Add(spawn);
		}
		
		if(BattleOverData.charResults!=null)
		{
			BattleOverData.charResults.Clear();
		}
		
		BattleLoadData.importChars = units;
		BattleLoadData.importSpawns = spawns;
		BattleLoadData.turnOrder = turnOrder;	//turnorder might not be needed but kick it anyway
		
		BattleOverData.timeStarted = DateTime.Now;
		// The map comes from the quest; this lookup uses whatever questID was passed.
		BattleLoadData.mapID = Database.questDB.GetQuestByID(questID).battleMapID;
		
		if(lastBattWasRevenge)
		{
			lastBattWasRevenge = false;
		}
		
		// The battle id is generated here, before it is added to the battle_start event with the
		// mission, map and team values.
		Dictionary<string, object> AttributeDict = new Dictionary<string, object>();
		SetBattleGID(BattleOverData.completedQuestID);
		AttributeDict.Add("battle_id", BattleLoadData.battleGUID);
		AttributeDict.Add("map_name", Database.hexBattleInfoDB.GetMapName(BattleLoadData.mapID));
		AttributeDict.Add("mission_number", questID );
		AttributeDict.Add("mode", "pve");
		AttributeDict.Add("is_pvp", false );
		AttributeDict.Add("defender_id", null);
		AttributeDict.Add("mastery_number", BattleLoadData.pveMastery);
		AttributeDict.Add("attacker_team_overall", teamOvr);
		AttributeDict.Add("is_revenge",false);
		A.addEvent("battle_start", AttributeDict);
		HexWorldMainManager.Instance.setupOver = false;
		
		//tear down objects, clean up memory, and RESET for a new game scene
		if(HexworldMenuManager.CanReset())
		{
			HexworldMenuManager.Instance.ResetInstance();
		}
		
		if(HexWorldMainManager.CanReset())
		{
			HexWorldMainManager.Instance.ResetInstance();
		}
		
		if(CombatMenu.CanReset()){
			UI46_CombatMenu.instance.ResetInstance ();
		}
		
		if(MenuManager.CanReset())
		{
			MenuManager.Instance.ResetInstance();
		}
		
		
		// Anti-aliasing takes the stored quality number just before the assets are unloaded and
		// the scene changes.
		QualitySettings.antiAliasing = qualityNumb;
		
		//clean up unused assets before loading level
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		// The scene loads last, after BattleLoadData is filled and the managers are reset, so the
		// battle scene reads completed data.
		Application.LoadLevel(LocalSettings.battleSceneName);
	}
}
