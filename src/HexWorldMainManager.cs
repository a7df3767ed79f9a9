/*
 * Drives the hex world map scene through a lazily created singleton: Setup binds the scene's map,
 * camera and UI objects and sets up every hex, and FinishSetup, which relies on the UIref that
 * Setup binds, applies any pending battle outcome held in BattleOverData, grants or revokes event
 * and dungeon reward keys, resets dungeons, checks defenders and opens popups. Most of the state
 * it reads and writes sits in static holders such as statHold, BattleOverData, EventManager and
 * DungeonInfo rather than in fields here. ResetDungeons gathers the keys to zero across weekly and
 * event dungeons and sends them to the server in one batch. Hex lookups are linear scans of
 * hexArray.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System.Linq;



public class HexWorldMainManager
{

    public PlayerInfo playerInfo;
    /// <summary>
    /// After Setup this is the same list object as hexWorldMap.hexArray, not a copy.
    /// </summary>
    public List<Hex> hexArray;
    public HexWorldMap hexWorldMap;
    public UIControl UIref;
    public Camera MainCam;
    /// <summary>
    /// Set true by FinishSetup when there was no hex battle, and otherwise by ApplyBattleResults
    /// unless the battle was a multiplayer victory.
    /// </summary>
    public bool setupOver;
    GameObject UI;

    /// <summary>
    /// Divisions whose limited-item reward the player qualifies for but does not own; created on
    /// first need in FinishSetup and only appended to.
    /// </summary>
    public List<Database.multiplayerDB.Divisions> queLeagueRewards;
	public HexWorldMainManager()
    {
	}

    private static HexWorldMainManager instance = null;

    /// <summary>
    /// Created on first access; ResetInstance clears it, so the next access builds a new manager.
    /// </summary>
    public static HexWorldMainManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HexWorldMainManager();
            }

            return instance;
        }
    }

    public static bool CanReset()
    {
        return instance != null;
    }

    /// <summary>
    /// Destroys the UI object bound by Setup, if one is bound, then drops the singleton so the next
    /// Instance access starts fresh.
    /// </summary>
    public void ResetInstance()
    {
        if (UIref != null)
        {
            UnityEngine.Object.Destroy(UIref.gameObject);
        }

        instance = null;
    }

    /// <summary>
    /// Needs scene objects named Map3, Main Camera and UI, because GameObject.Find returns null for
    /// a missing name and the chained calls would then fail. Must run before FinishSetup, which
    /// uses UIref.
    /// </summary>
    public void Setup()
    {
        hexWorldMap = GameObject.Find("Map3").GetComponent<HexWorldMap>();
        hexArray = hexWorldMap.hexArray;
        MainCam = GameObject.Find("Main Camera").camera;
        UIref = GameObject.Find("UI").GetComponent<UIControl>();
        playerInfo = new PlayerInfo();
        LoadMapDefault();

    }
    public void OnApplicationQuit()
    {

        ServerManager.Instance.SaveUnitEquipment(false);
    }

	/// <summary>
	/// Expects Setup to have run. Order matters here: battle results are applied before dead units
	/// are revived and the battle hex is focused, units are sorted before VerifyDefenders reads the
	/// first six, and firstTimeOnMap is set only at the end, so the earlier tests on it see its
	/// value from before this call.
	/// </summary>
	public void FinishSetup()
	{
        statHold.hasTriedReconnect = false;
		UIref.buttMap.SetState(TweenButton.toggleState.button_state_left);
		GuildStathold.lastGuildUnitCombatUsed = new UnitStruct();
        statHold.UpdateActiveQuests();

        // A positive hexID or multiplayer battle ID means the player is coming back from a battle,
        // and its results are applied; otherwise the initial currency is fetched.
        if ((BattleOverData.hexID > 0) || (BattleOverData.mutliplayerBattleID > 0))
		{
			Instance.ApplyBattleResults();
		}
		else if (BattleOverData.mutliplayerBattleID <= 0)
		{
			UIref.getInitialCurrency();
		}

        // Starts a revival for each dead unit; units whose revival is already in progress are
        // skipped.
        foreach (UnitStruct a in statHold.userUnits)
        {
            if ((a.isAlive == 0) && (!a.rezInProgress))
            {
                ServerManager.Instance.ChurchStartReviveUnit(a.id);
            }
        }
		statHold.CalculateNewHeroCap();

		// Reselects and focuses the hex the battle was fought on.
		if (BattleOverData.hexID > 0)
		{
			statHold.SetLastClickedHex(GetHexByID(BattleOverData.hexID));
			GetHexByID(BattleOverData.hexID).AttemptSetFocusToThis();
		}

		GameObject.Destroy(GameObject.Find("Blind") as GameObject);

        HexworldMenuManager.Instance.UI46_OpenChatMenu();
        Resources.UnloadUnusedAssets();



        HexworldMenuManager.Instance.InstantiateAllCharMenu();
		// In the hex-battle case setupOver is left to ApplyBattleResults.
		if (BattleOverData.hexID <= 0)
		{
			setupOver = true;

		}

        statHold.sortUserCharactersByPower();

        // Stays true only while no league reward is queued; a queued reward keeps the multiplayer
        // menu below from opening.
        bool sendMainProf = true;
        foreach (Database.multiplayerDB.Divisions d in Database.multiplayerDB.divisions)
        {

            // A division qualifies when it has a limited item, the trophies reach its minimum and
            // its key is not owned; e.g. with 1200 trophies, an unowned division with minimum 1000
            // is queued and one with minimum 1500 is not.
            if (((d.Item_LimitedID != null) && (statHold.userInfo.trophies >= d.minTrophies)) &&
                (!statHold.UserHasKey(d.Item_LimitedID.keyID)))
            {
                if (queLeagueRewards == null)
                {
                    queLeagueRewards = new List<Database.multiplayerDB.Divisions>();
                }
                queLeagueRewards.Add(d);
                sendMainProf = false;
            }
        }
        // While an event of type 2 runs, each PVP reward with no top-rank requirement, a reached
        // kill count and a missing key is bought; e.g. with 30 kills, rewards needing 25 and 30
        // kills are bought and one needing 40 is not.
        if (EventManager.GetEventID(2) > 0)
        {
            EventManager.EventObject a = EventManager.GetEventInfo(EventManager.GetEventID(2));
            
            foreach(EventManager.PVPRewards b in a.pvpRew)
            {
                if (!statHold.UserHasKey(Database.itemDB.GetLimitedItem(b.liID).kID) && (b.topReq <= 0) && (EventManager.GetEventKills(2) >= b.kills))
                {
                    ServerManager.Instance.BuyLimitedItem(b.liID, null);
                }
            }
        }
        if (BattleOverData.mutliplayerBattleID > 0 && sendMainProf)
        {
            HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 43f, 50f);
        }
        // After a quest victory on a hex, a conquering quest hides the neighbours for a time and
        // plays the conquer effect; other quests play the effect only when the hex has no quest
        // indicator.
        if (BattleOverData.completedQuestID > 0 && BattleOverData.wasVictory == 1 && BattleOverData.hexID > 0 )
        {
            if (Database.questDB.GetQuestByID(BattleOverData.completedQuestID).conquerHex == 1)
            {
                Instance.GetHexByID(BattleOverData.hexID).tempNeighborHide();
                Instance.GetHexByID(BattleOverData.hexID).PlayConqureEffect();
            }else if (Instance.GetHexByID(BattleOverData.hexID).QuestIndicator == null)
            {
                Instance.GetHexByID(BattleOverData.hexID).PlayConqureEffect();
            }
        }

        bool dungeonReset = false;
        
        // Keeps reset-dungeon reward keys in step with completed quests: a completed quest whose
        // reward key is missing gets the item bought, and an owned reward key whose quest is not
        // completed is set to 0 on the server.
        foreach(KeyValuePair<int,int> a in Database.questDB.ResetDungeonRewards)
        {
            if (statHold.GetCompletedQuestIDList().Contains(a.Key) && !statHold.UserHasKey(Database.itemDB.GetLimitedItem(a.Value).kID))
            {
                ServerManager.Instance.BuyLimitedItem(a.Value, null);
                // A purchase here stops the repeatable dungeon from being reopened below.
                dungeonReset = true;
            }
            if (!statHold.GetCompletedQuestIDList().Contains(a.Key) && statHold.UserHasKey(Database.itemDB.GetLimitedItem(a.Value).kID))
            {
                ServerManager.Instance.addClientKey(Database.itemDB.GetLimitedItem(a.Value).kID, 0);
            }
        }

        // After a victory in a repeatable dungeon, opens that dungeon's hex again as if it had
        // been clicked.
        if (!dungeonReset && (BattleOverData.completedQuestID > 0) && (BattleOverData.wasVictory == 1) && Instance.GetHexByID(Database.questDB.GetQuestByID(BattleOverData.completedQuestID).hexID).isRepeatableDungeon)
        {
            Instance.GetHexByID(Database.questDB.GetQuestByID(BattleOverData.completedQuestID).hexID).ClickFromCode();
        }
		// Only while event 19 runs and tokens were earned; the popup uses that event's own limited
		// item and description.
		if (EventManager.GetEventID(19) > 0 && EventManager.valentineTokens > 0) {
			EventManager.InvadeInfo a = EventManager.GetEventInfo(EventManager.GetEventID(19)).invadeInfo;
			HexworldMenuManager.Instance.OpenCollectLimitedReward(a.lIID, a.desc, "Collect a random reward for your victory!");
			BattleOverData.wasEventBattle = false;
		}
		// Only one egg popup opens, and golden tokens take precedence over plain ones.
		if (EventManager.GetEventID(23) > 0) {
			if (EventManager.easterGoldTokens > 0) {
				HexworldMenuManager.Instance.OpenCollectLimitedReward(219, "Golden Easter egg found!", "Collect your egg!");
			} else if (EventManager.easterTokens > 0) {
				HexworldMenuManager.Instance.OpenCollectLimitedReward(218, "Easter egg found!", "Collect your egg!");
			}
		}
        // Sends every product ID in googleStoreList to the Google billing plugin as one inventory
        // query; skipped when the list is null or empty.
        if (Database.itemDB.googleStoreList != null && Database.itemDB.googleStoreList.Count > 0)
        {
            string[] sList = new string[Database.itemDB.googleStoreList.Count];
            for (int i = 0; i < Database.itemDB.googleStoreList.Count; i++)
            {
                sList[i] = Database.itemDB.googleStoreList[i].productID;
            }
            GoogleIAB.queryInventory(sList);
        }

        if (GameObject.Find("tutGuard") != null)
        {
            GameObject.Find("tutGuard").GetComponent<TutorialGuardian>().ValidateProgress();
        }

        // Picks the unit with the highest OVR and keeps the first on ties; e.g. OVRs 80, 95, 95
        // pick the second unit. Because highOVR starts at 0, a unit is picked only when some OVR
        // is above 0.
        if ((!statHold.firstTimeOnMap) && (UserPrefKeys.GetInt("tutorial_batt_003", 0) > 0) && (GuildStathold.lastSharedUnitInfo != null))
        {
            int highOVR = 0;
            UnitStruct a = new UnitStruct();
            foreach( UnitStruct c in statHold.userUnits)
            {
                if (c.GetOvrValue() > highOVR)
                {
                    highOVR = c.GetOvrValue();
                    a = c;
                }
            }
            if (a != new UnitStruct())
            {
                HexworldMenuManager.Instance.CreateStatusPopup("Guild Share Reward!", Color.yellow + a.name + Color.white + " has earned " + GuildStathold.lastSharedUnitInfo.silver + " coins.", "", statusPopup.ClickAction.none, a.classID, a.id);
            }
        } 
		else if ((!statHold.firstTimeOnMap) && (UserPrefKeys.GetInt("tutorial_batt_003", 0) > 0)) {
            List<string> msgs = new List<string>();
            List<int> iIDs = new List<int>();
            msgs.Add("Welcome back, m'lord! ready for battle?");
			msgs.Add("Ready for battle? Sir, yes Sir!");
			msgs.Add("Oy, I was wonderin' where you went!");
			msgs.Add("Can't wait to get back into battle, m'lord!");
            iIDs.Add(81);
            iIDs.Add(63);
            iIDs.Add(70);
            iIDs.Add(57);
            int mInd = UnityEngine.Random.Range(0, msgs.Count);
            string msg = msgs[mInd];
            int iID = iIDs[mInd];
            #region ANALYTICS loginStage hexmap loaded
            var dict = new Dictionary<string, object>();
            dict.Add("loginStage", "hexmap loaded");
            A.addEvent("loginStage", dict);
            #endregion
            HexworldMenuManager.Instance.CreateStatusPopup("Welcome back!", msg, "", statusPopup.ClickAction.none, iID);
        }

        // Runs only when firstTimeOnMap is already true on entry, because this method sets it true
        // only at its end.
        if ((statHold.firstTimeOnMap) &&(statHold.userInfo.guildInfo.guildID > 0))
        {
            ServerManager.Instance.GetGuildInfo(statHold.userInfo.guildInfo.guildID);
        }
        if (statHold.userInfo.guildInfo.guildID > 0)
        {
            ServerManager.Instance.getGuildDef();
        }
        // ResetDungeons runs before VerifyDefenders and may change keys and active quests first.
        ResetDungeons();
        VerifyDefenders();
        ChatData.TryQuestCompleteAnnouncements();
        // The server's notices marked for login open one at a time, each once per session.
        if (Global.NotificationMessages != null) Global.SpawnNextGlobalMessage();
        #region check For new User
        // newUserRewardsShown limits this popup to one showing. It also needs quest 5 completed,
        // no tutorial open, the key of limited item 266 missing and GetNextNewFreeItemTime at 0 or
        // below.
        if (!statHold.TutorialOpen && statHold.GetCompletedQuestIDList().Contains(5) && (!statHold.newUserRewardsShown) && (!statHold.UserHasKey(Database.itemDB.GetLimitedItem(266).kID)) && (EventManager.GetNextNewFreeItemTime() <= 0)) {
            statHold.newUserRewardsShown = true;
            HexworldMenuManager.Instance.UI46_OpenNewUserRewards();
        }
        #endregion
        // Marks the map as visited and clears last-battle flags that later calls would read.
        statHold.firstTimeOnMap = true;
        statHold.lastBattWasRevenge = false;
        BattleOverData.wasFlee = false;
    }

    /// <summary>
    /// Does nothing until quest 5 is completed. Sums the OVR of the units marked as protectors and
    /// compares it with 70% of the OVR total of the first six entries of userUnits, or of all
    /// entries when there are fewer, rounded down.
    /// </summary>
    public void VerifyDefenders()
    {
        if (!statHold.GetCompletedQuestIDList().Contains(5))
        {
            return;
        }
        List<int> goodDefs = new List<int>();
        int val2 = 0;
        foreach(UnitStruct a in statHold.userUnits)
        {
            if (a.isProtector)
            {
                goodDefs.Add(a.id);
                val2 += a.GetOvrValue();
            }
        }
        int totalPower = 0;
        int minDefenderPower = 0;
        for (int i = 0;i < 6;++i) // determine min acceptable power
        {
            if ( statHold.userUnits.Count <= i){break;}
            totalPower += statHold.userUnits[i].GetOvrValue();
        }
        // E.g. first six OVRs summing to 600 give a minimum of 420, so protectors totalling 400
        // get replaced.
        minDefenderPower = (int)Mathf.Floor(totalPower*.7f);
        // Without key 2043, or with protectors below the minimum, the protectors are cleared, set
        // to defaults and sent to the server.
        if ((!statHold.UserHasKey(2043)) || (val2 < minDefenderPower))
        {
            statHold.clearProtectors();
            statHold.setDefaultProtectors();
            statHold.updateProtectorsOnServer();
        }else if ((goodDefs.Count >= 6) && statHold.firstTimeOnMap) {
            ServerManager.Instance.SetDefaultUnits(goodDefs, val2);
        }
    }
    /// <summary>
    /// Gathers keys to zero for each weekly or event dungeon that is due a reset, then sends them
    /// in one batch. A weekly dungeon is skipped until the quest in its hex's repeatDungeonQUnlock
    /// is completed.
    /// </summary>
    public void ResetDungeons()
    {
        List<int> ks = new List<int>();
        // The current time is the login epoch time plus the seconds since app start.
        DateTime time = statHold.ConvertEpochTime(statHold.loginTime + (int)Time.realtimeSinceStartup);
        long nowTicks = time.Ticks;
        foreach(DungeonInfo.ResetData a in DungeonInfo.ResetDates)
        {

            if (!statHold.GetCompletedQuestIDList().Contains(Instance.GetHexByID(a.hexID).repeatDungeonQUnlock))
            {
                continue;
            }

            bool needsReset = false;
            // A stored next-reset time that has passed triggers a reset and schedules the next
            // one, with a local notification.
            if (DungeonInfo.nextResetTimes.ContainsKey(a.hexID))
            {
                if (DungeonInfo.nextResetTimes[a.hexID] <= nowTicks)
                {
                    needsReset = true;
                    
                    DateTime local = new DateTime(nowTicks);
                    // Steps forward a day at a time until the weekday equals resetDay, then moves
                    // to 00:00:01 on that day; e.g. from Wednesday 15:00 with a Monday reset day
                    // it stops on Monday 00:00:01, about 4.4 days ahead.
                    for(short i = 0;i < 10; ++i)
                    {
                        local = local.AddDays(1);
                        if (local.DayOfWeek == a.resetDay)
                        {
                            local = new DateTime(local.Year, local.Month, local.Day, 0,0,1);
                            break;
                        }
                    }
                    TimeSpan tic = local - time;
                    // A gap of more than seven days falls back to one day from now.
                    if (tic.TotalDays > 7)
                    {
                        DateTime local2 = new DateTime(nowTicks);
                        local = local2.AddDays(1);
                        tic = local - time;
                    }
                    // The notification fires five seconds after the computed reset time.
                    int waitTime = (int)(tic.TotalSeconds) + 5;
                    LocalNotificationHelper.PushLocal(waitTime, "a dungeon has reset!", "fight!",1);
                    DungeonInfo.nextResetTimes[a.hexID] = local.Ticks;
                }
            }
            else
            {
                // With no stored time for this hex, the dungeon always resets, and a next-reset
                // time is stored without a notification.
                needsReset = true;

                DateTime local = new DateTime(nowTicks);
                for (short i = 0; i < 10; ++i)
                {
                    local = local.AddDays(1);
                    if (local.DayOfWeek == a.resetDay)
                    {
                        break;
                    }
                    local = new DateTime(local.Year, local.Month, local.Day, 0, 0, 1);
                }
                DungeonInfo.nextResetTimes.Add(a.hexID, local.Ticks);
            }

            // For a due hex that is a repeatable dungeon, each quest's start key (except key 1),
            // give key, reset-reward item key and extra quest keys are queued for zeroing.
            if (needsReset)
            {
                Hex h = GetHexByID(a.hexID);
                if ((h.isRepeatableDungeon) && (h != null))
                {
                    List<QuestStruct> qs = Database.questDB.GetAllQuestsForHex(h.id);
                    if (qs.Count > 0)
                    {
                        foreach (QuestStruct b in qs)
                        {
                            if (b.startKey != 1)
                            {
                                ks.Add(b.startKey);
                            }
                            ks.Add(b.giveKey);
                            if (Database.questDB.ResetDungeonRewards.ContainsKey(b.id))
                            {
                                ks.Add(Database.itemDB.GetLimitedItem(Database.questDB.ResetDungeonRewards[b.id]).kID);
                            }
                            List<int> qkeys = Database.questDB.GetQuestKeys(b.id);
                            if (qkeys.Count > 0)
                            {
                                foreach (int c in qkeys)
                                {
                                    ks.Add(c);
                                }
                            }
                        }
                    }

                }

            }

        }
        // An event dungeon resets while its event runs and its current time block differs from the
        // block last recorded for that event ID.
        foreach(DungeonInfo.ResetEventDungeonData a in DungeonInfo.ResetEventDungeonList)
        {
            bool needsRest = false;

            var eventID = EventManager.GetEventID(a.eventType);
            if (eventID <= 0)
            {
                continue;
            }

            if (DungeonInfo.eventDungeonLastBlock.ContainsKey(eventID))
            {
                if (EventManager.GetEventDungeonTimeBlock(a) != DungeonInfo.eventDungeonLastBlock[eventID])
                {
                    needsRest = true;
                    DungeonInfo.eventDungeonLastBlock[eventID] = EventManager.GetEventDungeonTimeBlock(a);
                }
            }
            else
            {
                List<QuestStruct> qs = Database.questDB.GetAllQuestsForHex(a.hexID);
                if (qs.Count > 0)
                {
                    foreach(QuestStruct bb in qs)
                    {
                        if (statHold.UserHasKey(bb.giveKey)&&bb.giveKey != 1)
                        {
                            needsRest = true;
                            break;
                        }
                        if (Database.questDB.ResetDungeonRewards.ContainsKey(bb.id) && statHold.UserHasKey(Database.itemDB.GetLimitedItem(Database.questDB.ResetDungeonRewards[bb.id]).kID))
                        {
                            needsRest = true;
                            break;
                        }
                        List<int> qkeys = Database.questDB.GetQuestKeys(bb.id);
                        if (qkeys.Count > 0)
                        {
                            foreach (int c in qkeys)
                            {
                                if (statHold.UserHasKey(c))
                                {
                                    needsRest = true;
                                    break;
                                }
                            }
                        }

                    }
                }
                // On the first sighting of an event ID the dungeon always resets, and the current
                // time block is recorded for later comparison.
                needsRest = true;
                DungeonInfo.eventDungeonLastBlock.Add(eventID, EventManager.GetEventDungeonTimeBlock(a));
            }
            if (needsRest)
            {
                List<QuestStruct> qs = Database.questDB.GetAllQuestsForHex(a.hexID);
                if (qs.Count > 0)
                {
                    foreach (QuestStruct b in qs)
                    {
                        if (b.startKey != 1)
                        {
                            ks.Add(b.startKey);
                        }
                        ks.Add(b.giveKey);
                        if (Database.questDB.ResetDungeonRewards.ContainsKey(b.id))
                        {
                            ks.Add(Database.itemDB.GetLimitedItem(Database.questDB.ResetDungeonRewards[b.id]).kID);
                        }
                        List<int> qkeys = Database.questDB.GetQuestKeys(b.id);
                        if (qkeys.Count > 0)
                        {
                            foreach (int c in qkeys)
                            {
                                ks.Add(c);
                            }
                        }
                    }
                }
            }
           }

        // Each queued key is sent with quantity 0 and mirrored locally; key 1 is appended last
        // with quantity 1. Active quests and the user JSON are then refreshed.
        if (ks.Count > 0)
        {
            SFSArray keys = new SFSArray();
            foreach (int key in ks)
            {
                SFSObject sfsa = new SFSObject();
                sfsa.PutInt("keyID", key);
                sfsa.PutInt("q", 0);
                statHold.AddToUserKey(new KeyStruct(key, 0));
                keys.AddSFSObject(sfsa);
            }
            SFSObject sfsa2 = new SFSObject();
            sfsa2.PutInt("keyID", 1);
            sfsa2.PutInt("q", 1);
            statHold.AddToUserKey(new KeyStruct(1, 1));
            keys.AddSFSObject(sfsa2);
            ServerManager.Instance.addClientKey(keys);
            statHold.UpdateActiveQuests();
            ServerManager.Instance.SendUserJson();
            
            return;
        }
        
        
    }

	/// <summary>
	/// Calls ZoneReveal on each hex whose zone equals z; nothing happens when none match.
	/// </summary>
	public void OpenZone(int z)
	{
		foreach (Hex a in hexArray)
		{
			if (a.zone == z)
			{
				a.ZoneReveal();
			}
		}
	}

	/// <summary>
	/// Parents the notification to the hex and places it 0.6 up and -0.4 along z in the hex's local
	/// space, so it moves with the hex.
	/// </summary>
	public void CreateScrollingNotification(Hex aHex, string words, Color aColor)
	{
		GameObject q = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/ScrollingNotification") as GameObject);
		q.GetComponent<ScrollingNotify>().Setup(words, aColor);
		q.transform.parent = aHex.transform;
		q.transform.localPosition = new Vector3(0.0f, .6f, -.4f);
	}

	/// <summary>
	/// Falls back to the map's hexArray when it is unset, sets up each hex, then asks the server
	/// for unit info and conquered tile data.
	/// </summary>
	public void LoadMapDefault()
	{

		if (hexArray == null)
		{
			hexArray = hexWorldMap.hexArray;
		}
		foreach (Hex a in hexArray)
		{
			a.Setup();
		}
		ServerManager.Instance.SyncUnitInfo();
		BattleOverData.wasFlee = false;
		ServerManager.Instance.GetConquredTileData();
	}

    /// <summary>
    /// Linear scan that returns the first hex with a matching id, or null when none matches or
    /// hexArray is unset.
    /// </summary>
    public Hex GetHexByID(int hID)
	{
        if (hexArray == null) { return null; }
		
		foreach (Hex a in hexArray)
		{
			if (hID == a.id)
			{
				return a;
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan by nodeID; returns null when none matches.
	/// </summary>
	public Hex GetHexByNodeID(int nID)
	{
		foreach (Hex a in hexArray)
		{
			if (nID == a.nodeID)
			{
				return a;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the outcome left in BattleOverData. On a victory it checks achievement 21 once quest 3
	/// is completed; for a non-multiplayer battle it also ends the cutscene state, plays the
	/// conquer effect for a conquering quest and shows the UI again.
	/// </summary>
	public void ApplyBattleResults()
	{
		if (BattleOverData.wasVictory == 1)
		{
			if(statHold.GetCompletedQuestIDList().Contains(3)) {
				achievementHelper.CheckAchs(21, 100);
			}


			if (BattleOverData.mutliplayerBattleID <= 0)
			{
				setupOver = true;
				HexworldMenuManager.Instance.cutsceneOpen = false;
				if (BattleOverData.completedQuestID > 0)
				{
					if (Database.questDB.GetQuestByID(BattleOverData.completedQuestID).conquerHex == 1)
					{
						Instance.GetHexByID(BattleOverData.hexID).PlayConqureEffect();
					}

				}
				Instance.UIref.HideForCutscene(false);
			}
            RatePopup.ButtonStruct[] qbs = RateApp.GetButtons();
            // Some quest IDs open a rate-the-app popup with a matching image; e.g. quest 39 uses
            // rate-darkspire-ap.jpg, while the eight IDs from 14 to 142 share the victory image.
            switch (BattleOverData.completedQuestID)
            {
                case 35:
                    RateApp.showRatePopup(qbs, RateApp.BaseUrl() + "rate-wizard-ap.jpg", BattleOverData.completedQuestID);
                    break;
                case 39:
                    RateApp.showRatePopup(qbs, RateApp.BaseUrl() + "rate-darkspire-ap.jpg", BattleOverData.completedQuestID);
                    break;
                case 74:
                    RateApp.showRatePopup(qbs, RateApp.BaseUrl() + "rate-wolflands-ap.jpg", BattleOverData.completedQuestID);
                    break;
                case 14:
				case 29:
				case 46:
				case 58:
				case 70:
				case 100:
				case 127:
				case 142:
                    RateApp.showRatePopup(qbs, RateApp.BaseUrl() + "rate-victory-ap.jpg", BattleOverData.completedQuestID);
                    break;
            }
				
		}
		else
		{
			// A defeat only shows the UI again and marks setup as over.
			Instance.UIref.HideForCutscene(false);
			setupOver = true;

		}
	}

	/// <summary>
	/// Loads the mockBattle scene.
	/// </summary>
	public void StartBattle(int hexID)
	{
		Application.LoadLevel("mockBattle");
	}
}
