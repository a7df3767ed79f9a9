/*
 * Holds the client's view of the running events as static state. HandleEventSetup rebuilds the
 * activeEvents list from an SFSArray, copying each entry's data fields and the JSON carried in
 * text1 into an EventObject, and seeds PVP kill counters. Most queries scan that list by event
 * type through GetEventID, which also drops an event whose time has run out. Time math takes
 * statHold.loginTime plus Time.realtimeSinceStartup as the current epoch time, measured against
 * each event's timeElapsed and timeRemaining as read at setup. The PVP totals in totalPoints and
 * unlockedItemCount are recomputed whenever kills or events change.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using JsonFx.Json;
using System;
using taldavio.Battle.Characters;
using taldavio.Skills;

public class EventManager
{

	/// <summary>
	/// Type numbers are compared with the int read from each event's data.type, so every member
	/// must keep its value; GetEventID(EVENT_TYPE) just casts to that int.
	/// </summary>
	public enum EVENT_TYPE
	{
		UNUSED = 1,
		PVP_EVENT = 2,
		GACHA_EVENT = 3,
		COMING_SOON = 4,
		ENDED = 5,
		STOREEVENT = 6,
		FUSEEVENT = 7,
		HEALEVENT = 8,
		PVPEVENT_FLAMEMANCER = 9,
		PROMO_TIME_HALVED = 10,
		PVE_EVENTBEAR = 11,
		GUILD_EVENT = 12,
		HALLOWEENDUNGEON = 13,
		BLACKPOWDER_DUNGEON = 14,
		STORMFURMAP_UNLOCK = 15,
		CHRISTMAS_STORE = 16,
		CHRISTMAS_DUNGEON = 17,
        POISON_DUNGEON = 18,
        VALENTINE_MULTIPLAYER = 19,
        FLAMEMANCER_DUNGEON = 20,
        NO_AUTO_BATTLE = 21,
        BATTLECHECKER_ON = 22,
        EASTER_TURNIN = 23,
        REVENGE_ENABLE = 24,
        DISABLE_CHAT = 25,
        PRIZEWHEEL = 26,
	};

    public const float valentineResetTimeBlock = 28800f;//8 hrs

    /// <summary>
    /// Kill count per PVP event ID. HandleEventSetup adds a zero entry for each new PVP event and
    /// keeps counts already present, and addEventKills only increments IDs that already have an
    /// entry.
    /// </summary>
    public static Dictionary<int, int> eventKills = new Dictionary<int, int>();
    public static string splashMessage = string.Empty;
    /// <summary>
    /// Null until HandleEventSetup receives a non-null array. Each setup replaces the whole list,
    /// and GetEventID removes expired entries from it.
    /// </summary>
    private static List<EventObject> activeEvents;
    /// <summary>
    /// Starts at 1 and is written only when an event's JSON healMod differs from 1; nothing here
    /// puts it back to 1 on a later setup.
    /// </summary>
    private static float healTimeMod = 1f;
    /// <summary>
    /// totalPoints is the highest killReq among the active PVP event's rewards, and
    /// unlockedItemCount is the number of those rewards already reached; CalculatePVPEventProgress
    /// sets both.
    /// </summary>
    public static int totalPoints = 0;
    public static int unlockedItemCount = 0;

    public static int eBattleCount = 0;
    public static int eBattlesDone = 0;
    public static float nextPveNodeTimer = 0f;

    /// <summary>
    /// One active event. The name, text and type fields and the timers come from the SFS object,
    /// while the arrays and sub-objects are copied from the JSON in text1 and stay null when that
    /// JSON lacks them.
    /// </summary>
    public class EventObject
    {
        public string description;
        public string icon;
        public string name;
        public string text1;
        public string text2;
        public string text3;
        public int ID;
        public int type;
        /// <summary>
        /// Seconds as of login; GetTimeRemainingByID and the time block methods subtract or add the
        /// session's realtimeSinceStartup to these.
        /// </summary>
        public long timeRemaining;
        public long timeElapsed;
        public StoreItemEvent[] eItem;
        public GachaEventInfo[] gachaItems;
        public GachaOverallInfo gachaInfo;
        public IAPbadge[] IAPbadges;
        public DungeonNode[] dungNodes;
        public PVPRewards[] pvpRew;
        public string dungName;
        public HalloweenItems halloItems;
        public Stormfur sfInfo;
        public EvDungRewards[] EvDungRew;
        public string[] eventSkus;
        public string weblink;
        public EasterChance easterChance;
        public InvadeInfo invadeInfo;
        public wheelPrize[] prizes;
    }

    /// <summary>
    /// Reward tier of a PVP event: reaching killReq kills for event eventID counts as one unlocked
    /// reward in CalculatePVPEventProgress.
    /// </summary>
    public class JsonEventRewards
    {
        public int eventID;
        public int itemID;
        public int killReq;
        public int topXUsers;
    }

    public class GachaOverallInfo
    {
        public int ID;
        public string name;
        public string desc;
        public string imgL;
        public string imgR;
    }

    public class GachaEventInfo
    {
        public int pID;
        public string cur = string.Empty;
        public int weight;
        public int big;
        public string bIcon;
        public string txt;
    }

    public class InvadeInfo
    {
        public int mID;
        public int uIDr;
        public int uIDn;
        public int uIDe;
        public int uIDm;
        public int uIDc;
        public int uIDl;
        public int lIID;
        public string desc = string.Empty;
        public int[] ip;
    }

    public class StoreItemEvent
    {
        public int ID;
        public int replaceID;
        public string bIcon;
        public string tx;
        /// <summary>
        /// Keeps -10 when the event JSON gives no origPrice.
        /// </summary>
        public int origPrice = -10;
    }

    public class Stormfur
    {
        public long startT;
        public StormfurNodeInfo[] node;
    }

    public class StormfurNodeInfo
    {
        public int t;
        public int liID;
        public int hID;
    }

    public class EvDungRewards
    {
        public int qID;
        public int LIID;
    }

    public class HalloweenItems
    {
        public int[] n;
        public int[] g;
    }

	public class wheelPrize
	{
		public int LIID;
		public string img = string.Empty;
		public int weight;
		public int slot;
	}

    public class EasterChance
    {
        public int pvpN;
        public int pvpG;
        public int pveN;
        public int pveG;
    }
    
    public static int valentineForcePVPID = 0;
    public static int valentineTokens = 0;//global count for # of tokens that we own. This is number catches we've had
    public static int easterTokens = 0;
    public static int easterGoldTokens = 0;
    public static int easterChance_PVP_normal = 0;
    public static int easterChance_PVP_gold = 0;
    public static int easterChance_PVE_normal = 0;
    public static int easterChance_PVE_gold = 0;
    public static int valBlock = 0;//this is the number of Time blocks of our event we'reable to open
    public static bool ValentineMultiSelectionOn = false;
    public static int valVic = 0;

    public class DungeonNode
    {
        public int qID;
        public int i;
        public int liID;
        public int bats;
        public int node;
        /// <summary>
        /// Keeps -10 when the event JSON gives no timeL.
        /// </summary>
        public int timeL = -10;
    }
    public class PVPRewards
    {
        public int liID;
        public int kills;
        public int topReq;
    }

    public class IAPbadge
    {
        public int gold;
        public string sku = string.Empty;
        public string perc = string.Empty;
    }

    /// <summary>
    /// Shape of the JSON in an event's text1; HandleEventSetup copies each non-null member onto the
    /// matching EventObject field.
    /// </summary>
    public class JsonEventInfo
    {
        public GachaOverallInfo gachaInfo;
        public StoreItemEvent[] eItem;
        public IAPbadge[] IAPbadges;
        public GachaEventInfo[] gachaItems;
        public DungeonNode[] dungNodes;
        public PVPRewards[] pvpRew;
        public string dungName;
        public HalloweenItems halloItems;
        public Stormfur sfInfo;
        public EvDungRewards[] EvDungRew;
        public string[] eventSkus;
        public string weblink;
        public EasterChance easterChance;
        public InvadeInfo invadeInfo;

		public wheelPrize[] prizes;

        /// <summary>
        /// HandleEventSetup treats 1 as no change, so only other values reach healTimeMod.
        /// </summary>
        public int healMod = 1;
    }

    /// <summary>
    /// The setter accepts a value only while the backing array is null, so the first non-null
    /// assignment sticks and later ones are ignored.
    /// </summary>
    public static JsonEventRewards[] EventRewards { get{ return eventRewards; } set{ if (eventRewards == null) eventRewards = value; } }

    /// <summary>
    /// Event type numbers checked by ResetEventDungeonIsActive and GetResetEventDungeonRewards;
    /// each is passed to GetEventID as a type number.
    /// </summary>
    public static List<int> resetDungIDs = new List<int>(new int[6] { 
        13, 
        14,
        17,
        18,
        20,
        27,
    });

    private static JsonEventRewards[] eventRewards = null;
    /// <summary>
    /// True as soon as any listed type has a live event. Because GetEventID is called for each
    /// type, expired events of those types are dropped from activeEvents along the way.
    /// </summary>
    public static bool ResetEventDungeonIsActive()
    {
        for (int i = 0; i < resetDungIDs.Count; i++)
        {
            if (EventManager.GetEventID(resetDungIDs[i]) > 0)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Fills currentRewards in place with quest ID to limited item ID pairs from the EvDungRew of
    /// every live listed event. Dictionary.Add throws on a key already present, so currentRewards
    /// must not hold any of these qIDs, and two events must not share one.
    /// </summary>
    public static void GetResetEventDungeonRewards(Dictionary<int, int> currentRewards)
    {
        Dictionary<int, int> nuRewards = new Dictionary<int, int>();
        for (int i = 0; i < resetDungIDs.Count; i++)
        {
            int currID = resetDungIDs[i];
            if (EventManager.GetEventID(currID) > 0 && EventManager.GetEventInfo(EventManager.GetEventID(currID)).EvDungRew != null)
            {

                for (int k = 0; k < EventManager.GetEventInfo(EventManager.GetEventID(currID)).EvDungRew.Length; k++)
                {
                    currentRewards.Add(EventManager.GetEventInfo(EventManager.GetEventID(currID)).EvDungRew[k].qID, EventManager.GetEventInfo(EventManager.GetEventID(currID)).EvDungRew[k].LIID);
                }
            }
        }
    }

    public static int prizeSpinItemID = 4268;
    public static int spinStoreID = 1038;
    
    public static float GetHealTimeMod()
    {
        return healTimeMod;
    }

    /// <summary>
    /// True when any active event lists a dungeon node whose node number equals nID; false before
    /// setup.
    /// </summary>
    public static bool NodeIsActiveEvent(int nID)
    {
        if (activeEvents == null)
        {
            return false;
        }
        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.dungNodes == null)
            {
                continue;
            }
            for (int i = 0; i < curEvObj.dungNodes.Length; i++)
            {
                if (curEvObj.dungNodes[i].node == nID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first active event's gacha info in list order, or null if none has it.
    /// </summary>
    public static GachaOverallInfo GetCurrentGachaInfo()
    {
        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.gachaInfo != null)
            {
                return curEvObj.gachaInfo;
            }
        }
        return null;
    }

    public static List<EventObject> GetActiveEvents()
    {
        return activeEvents;
    }

    /// <summary>
    /// Kill count of the first active event of this type that has an entry in eventKills; 0 when
    /// none matches or before setup.
    /// </summary>
    public static int GetEventKills(int eventType)
    {
        if (activeEvents == null || eventKills == null)
        {
            return 0;
        }

        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.type == eventType)
            {
                if (eventKills.ContainsKey(curEvObj.ID))
                {
                    return eventKills[curEvObj.ID];
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns (completed, total) for the quest chain behind a node. The inner break stops only the
    /// current event's scan, so if several events list the node, the last one in the list wins. The
    /// chain starts at the node's qID and follows GetNextQuestInfo until it yields the default
    /// QuestStruct; four linked quests with the first one done give (1, 4). A node no event lists
    /// gives the default pair (0, 0).
    /// </summary>
    public static KeyValuePair<int, int> GetEventNodeProgress(int nodeID)
    {

        DungeonNode eventNode = null;
        foreach (EventObject curEvObj in activeEvents)
        {
            if(curEvObj.dungNodes == null)
                continue;
            foreach(DungeonNode curNode in curEvObj.dungNodes)
            {
                if (curNode.node == nodeID)
                {
                    eventNode = curNode;
                    break;
                }
            }
        }
        if (eventNode == null)
            return new KeyValuePair<int, int>();
        
        int totalQuests = 0;
        int completedQuests = 0;
        List<int> completedQuestList = statHold.GetCompletedQuestIDList();

        QuestStruct pQuest = Database.questDB.GetQuestByID((int)eventNode.qID);
        while (pQuest != default(QuestStruct))
        {
            totalQuests++;
            if(completedQuestList.Contains(pQuest.id))
            {
                completedQuests++;
            }

            pQuest = Database.questDB.GetNextQuestInfo(pQuest);
        }
        KeyValuePair<int, int> retVal = new KeyValuePair<int, int>(completedQuests, totalQuests);
        return retVal;
    }

    public static int GetEventID(EVENT_TYPE aType)
    {
        return GetEventID((int)aType);
    }

	/// <summary>
	/// Returns the ID of the first active event whose type matches, or 0. If that event's time
	/// remaining is negative, it is removed from activeEvents and 0 is returned, so expiry is
	/// applied lazily here and later lookups no longer see it. Later events of the same type are
	/// not checked in that call.
	/// </summary>
	public static int GetEventID(int aType)
	{
		if (activeEvents == null)
		{
			return 0;
		}
		for (int i = 0; i < (activeEvents.Count); i++)
		{
            if (activeEvents[i].type == aType)
            {
                if (GetTimeRemainingByID(activeEvents[i].ID) < 0)
                {
                    activeEvents[i] = null;
                    activeEvents.RemoveAt(i);
                    return 0;
                }
                return activeEvents[i].ID;
            }
		}
		return 0;
	}

    /// <summary>
    /// newRew holds a month and a day joined by "..". Only when both parse to non-zero values
    /// matching today's date does this return the seconds until the following midnight; every other
    /// case returns 0. For example, "3..14" read at 15:00 on 14 March gives 32400 seconds.
    /// </summary>
    public static float GetNextNewFreeItemTime()
    {
        if (string.IsNullOrEmpty(statHold.userJson.newRew))
        {
            return 0f;
        }

        string[] mStr = statHold.userJson.newRew.Split(new string[1]{".."}, StringSplitOptions.None);
        int aDay = 0;
        int aMonth = 0;

        // Current epoch time is the login time plus the seconds since the app started.
        DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
        float totalSecsTill = 0f;

        if (mStr != null)
        {
            if (!string.IsNullOrEmpty(mStr[0]))
            {
                int.TryParse(mStr[0], out aMonth);//0 = Month
            }
            if (!string.IsNullOrEmpty(mStr[1]))
            {
                int.TryParse(mStr[1], out aDay);//1 = Day
            }
            if (aMonth != 0 && aDay != 0)
            {
                if (currTime.Month != aMonth || currTime.Day != aDay)
                {
                    return 0f;
                }
                else
                {
                    // Midnight starting the stored day in the current year, moved one day on,
                    // which is the next midnight.
                    DateTime nextTime = new DateTime(currTime.Year, aMonth, aDay, 0, 0, 0);
                    nextTime = nextTime.AddDays(1d);

                    totalSecsTill = (float)(nextTime - currTime).TotalSeconds;

                    if (totalSecsTill <= 0)
                    {
                        return 0f;//already free!
                    }
                    else
                    {
                        return totalSecsTill;//this is when we'll be free
                    }
                }
                
            }
        }

        return 0f;// wasn't double set, so this was free
    }

	/// <summary>
	/// Uses the same month..day parsing as GetNextNewFreeItemTime, read from spinday. When a wait
	/// remains, it also hides the prize wheel's free object on the hex world UI, if that UI and
	/// object exist, before returning the seconds left.
	/// </summary>
	public static float GetNextFreeSpinTime()
	{
        if (string.IsNullOrEmpty(statHold.userJson.spinday))
        {
            return 0f;
        }

            string[] mStr = statHold.userJson.spinday.Split(new string[1]{".."}, StringSplitOptions.None);
			int aDay = 0;
			int aMonth = 0;

			DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
			float totalSecsTill = 0f;

			if (mStr != null)
			{
				if (!string.IsNullOrEmpty(mStr[0]))
				{
					int.TryParse(mStr[0], out aMonth);//0 = Month
				}
				if (!string.IsNullOrEmpty(mStr[1]))
				{
					int.TryParse(mStr[1], out aDay);//1 = Day
				}
				if (aMonth != 0 && aDay != 0)
				{
					if (currTime.Month != aMonth || currTime.Day != aDay)
					{
						return 0f;
					}
					else
                    {
						DateTime nextTime = new DateTime(currTime.Year, aMonth, aDay, 0, 0, 0);
                        nextTime = nextTime.AddDays(1d);

						totalSecsTill = (float)(nextTime - currTime).TotalSeconds;

						if (totalSecsTill <= 0)
						{
							return 0f;//show button!
						}
						else
						{
							if (HexWorldMainManager.Instance.UIref != null)
							{
								if (HexWorldMainManager.Instance.UIref.prizeWheelFree != null)
								{
									HexWorldMainManager.Instance.UIref.prizeWheelFree.SetActive(false);
								}
							}
							return totalSecsTill;//this is when we'll be free
						}
					}
				}
			}

		return 0f;// wasn't double set, so this was free
	}

    /// <summary>
    /// Returns 0 in every case and reads no event state.
    /// </summary>
    public static float TimeTillNextValentineReset()
    {
        return 0f;
    }
	
    /// <summary>
    /// Seconds until the next reset of an event dungeon, or -10 when its type has no live event.
    /// The event start is now minus (timeElapsed + realtimeSinceStartup), which is login time minus
    /// timeElapsed; the next reset is start plus resetSeconds times (last block + 1). With
    /// resetSeconds 3600, last block 2, timeElapsed 10000 and 500 s into the session, start is
    /// 10500 s ago, the reset falls at 10800, and the result is 300. The result is negative once
    /// that reset time is behind now.
    /// </summary>
    public static int GetEventDungeonSecTillReset(DungeonInfo.ResetEventDungeonData redd)
    {
        if (GetEventID(redd.eventType) <= 0)
        {
            return -10;
        }
        int eventDungeonID = GetEventID(redd.eventType);
        int lastTimeBlock = 0;
        if (DungeonInfo.eventDungeonLastBlock.ContainsKey(eventDungeonID))
        {
            lastTimeBlock = DungeonInfo.eventDungeonLastBlock[eventDungeonID];
        }
        // A dungeon with no recorded block counts as block 0, so its first reset is one
        // resetSeconds after event start.
        int nextTimeBlock = lastTimeBlock + 1;

        int timeUntilBlock = redd.resetSeconds * nextTimeBlock;
        
        DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
        DateTime currBlockStart = currTime.AddSeconds(((0 - (GetEventInfo(eventDungeonID).timeElapsed + (long)Time.realtimeSinceStartup))));
        
        DateTime nextResetTime = currBlockStart.AddSeconds(timeUntilBlock);
        return (int)(nextResetTime - currTime).TotalSeconds;
    }

    /// <summary>
    /// Index of the reset block the event is in: whole seconds since event start divided by
    /// resetSeconds, truncated, so 10500 s with 3600 gives 2. Returns -10 when no live event
    /// exists.
    /// </summary>
    public static int GetEventDungeonTimeBlock(DungeonInfo.ResetEventDungeonData redd)
    {
        if (GetEventID(redd.eventType) <= 0)
        {
            return -10;
        }
        DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
        DateTime currBlockStart = currTime.AddSeconds(((0 - (GetEventInfo(GetEventID(redd.eventType)).timeElapsed + (long)Time.realtimeSinceStartup))));
        
        return (int)((currTime - currBlockStart).TotalSeconds / redd.resetSeconds);
    }

    /// <summary>
    /// Same block math using the fixed valentineResetTimeBlock, so 30000 s since start gives block
    /// 1. Precondition: a Valentine multiplayer event must be live, since GetEventInfo's result is
    /// used directly.
    /// </summary>
    public static int GetValentineTimeBlock()
    {
        DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
        DateTime currBlockStart = currTime.AddSeconds(((0 - (GetEventInfo(GetEventID((int)EVENT_TYPE.VALENTINE_MULTIPLAYER)).timeElapsed + (long)Time.realtimeSinceStartup))));
        
        return (int)((currTime - currBlockStart).TotalSeconds / valentineResetTimeBlock);
    }

    /// <summary>
    /// When a Valentine multiplayer event with invadeInfo is live, builds a level 20 leader unit
    /// and inserts it at index 0 of aList, which is changed in place and returned. Otherwise aList
    /// comes back untouched.
    /// </summary>
    public static List<UnitStruct> AddInvasionUnit(List<UnitStruct> aList)
    {
        if (GetEventID((int)EVENT_TYPE.VALENTINE_MULTIPLAYER) <= 0)
        {
            return aList;
        }

        InvadeInfo iInfo = GetEventInfo(GetEventID((int)EVENT_TYPE.VALENTINE_MULTIPLAYER)).invadeInfo;
        if (iInfo == null)
        {
            return aList;
        }


        //grab strongest unit's rank
        int mark = 1;
        foreach (UnitStruct pUnit in aList)
        {
            if (Database.classDB.GetClassInfoByID(pUnit.classID).rank > mark)
            {
                mark = Database.classDB.GetClassInfoByID(pUnit.classID).rank;
            }
        }
        // The highest rank picks the unit: ranks 2 to 6 map to uIDn, uIDe, uIDm, uIDc and uIDl,
        // and rank 1 or any other rank keeps uIDr. For example, ranks 1, 3 and 2 give mark 3 and
        // uIDe.
        int mUnitID = iInfo.uIDr;
        if (mark == 2)
        {
            mUnitID = iInfo.uIDn;
        }
        else if (mark == 3)
        {
            mUnitID = iInfo.uIDe;
        }
        else if (mark == 4)
        {
            mUnitID = iInfo.uIDm;
        }
        else if (mark == 5)
        {
            mUnitID = iInfo.uIDc;
        }
        else if (mark == 6)
        {
            mUnitID = iInfo.uIDl;
        }
        
        ClassStruct mClass = Database.classDB.GetClassInfoByID(mUnitID);

        // Experience needed past level 20 at this rank becomes the new unit's exp value.
        float expGainNeeded = CharAttributes.GetExpNeededForNext(20, mark);


        UnitStruct invasionUnitLeader = new UnitStruct(1, mClass.name, mUnitID, 20, (int)expGainNeeded, 0, 0, 0, 0, 1);

        List<taldavio.Skills.Skill> passiveSkills1 = Database.passiveSkillDB.GetAllBattleSkills(mUnitID, 0);
        List<taldavio.Skills.Skill> passiveSkills2 = Database.passiveSkillDB.GetAllBattleSkills(mUnitID, 2);
        
        List<int> passiveList = new List<int>();
        // Passives listed in ip are force-unlocked on the leader; a missing ip unlocks an empty
        // list.
        if (iInfo.ip != null)
        {
            for (int k = 0; k < iInfo.ip.Length; k++)
            {
                passiveList.Add(iInfo.ip[k]);
            }
        }

        invasionUnitLeader.UnlockPassiveForced(passiveList);
        
        aList.Insert(0, invasionUnitLeader);
        return aList;
    }


    /// <summary>
    /// Adds i to every active PVP_EVENT event that already has a counter, then recomputes
    /// totalPoints and unlockedItemCount.
    /// </summary>
    public static void addEventKills(int i)
    {
        if (activeEvents == null || eventKills == null)
        {
            return;
        }

        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.type == (int)EVENT_TYPE.PVP_EVENT)
            {
                if (eventKills.ContainsKey(curEvObj.ID))
                {
                    eventKills[curEvObj.ID] = eventKills[curEvObj.ID] + i;
                }
            }
        }
        CalculatePVPEventProgress();
    }


    /// <summary>
    /// Returns the first IAP badge across active events whose sku equals aSku, in list order, or
    /// null if none matches.
    /// </summary>
    public static IAPbadge CheckForIAPBadgeOverwrite(string aSku)
    {
        foreach (EventObject curEvObj in activeEvents)
        {   
            if (curEvObj.IAPbadges != null)
            {
                for (int k = 0; k < curEvObj.IAPbadges.Length; k++)
                {
                    if (aSku == curEvObj.IAPbadges[k].sku)
                    {
                        return curEvObj.IAPbadges[k];
                    }
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the first active GACHA_EVENT event, or null when there is none or before setup.
    /// </summary>
    public static EventObject GetEventStoreObject()
    {
        if (activeEvents != null && activeEvents.Count > 0)
        {
            foreach (EventObject curEvObj in activeEvents)
            {
                if (curEvObj.type == (int)EVENT_TYPE.GACHA_EVENT)
                {
                    return curEvObj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Resets both totals, then uses only the first active PVP_EVENT event. Across that event's
    /// reward tiers, totalPoints becomes the largest killReq and unlockedItemCount counts tiers
    /// whose killReq is at most the current kills. For example, tiers 10, 25 and 50 with 30 kills
    /// give 50 and 2. With no PVP event, both stay 0.
    /// </summary>
    public static void CalculatePVPEventProgress()
    {
        unlockedItemCount = 0;
        totalPoints = 0;
        int pvpID = -10;
        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.type == (int)EVENT_TYPE.PVP_EVENT)
            {
                pvpID = curEvObj.ID;
                break;
            }
        }
        if (pvpID == -10)
        {
            return;
        }

        if (EventRewards != null)
        {
            for (int i = 0; i < EventRewards.Length; i++)
            {
                if ((int)EventRewards[i].eventID == pvpID)
                {
                    if (EventRewards[i].killReq > totalPoints)
                    {
                        totalPoints = EventRewards[i].killReq;
                    }
                    if (eventKills != null)
                    {
                        if (eventKills.ContainsKey(pvpID))
                        {
                            if (eventKills[pvpID] >= EventRewards[i].killReq)
                            {
                                unlockedItemCount++;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Event items of every active STOREEVENT event, joined in list order. Returns an empty list
    /// when there are none and null before setup.
    /// </summary>
    public static List<StoreItemEvent> GetStoreEventItems()
    {
        if (activeEvents == null)
        {
            return null;
        }

        List<StoreItemEvent> aList = new List<StoreItemEvent>();

        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.type == (int)EVENT_TYPE.STOREEVENT)
            {
                if (curEvObj.eItem != null)
                {
                    for (int i = 0; i < curEvObj.eItem.Length; i++)
                    {
                        aList.Add(curEvObj.eItem[i]);
                    }
                }
            }
        }
        return aList;
    }

    /// <summary>
    /// Looks up by event ID, not by type, and returns null when it is absent. Unlike GetEventID, it
    /// does not check expiry.
    /// </summary>
    public static EventObject GetEventInfo(int eID)
    {
        if (activeEvents == null)
        {
            return null;
        }

        foreach (EventObject curEvObj in activeEvents)
        {
            if (curEvObj.ID == eID)
            {
                return curEvObj;
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds activeEvents from the SFS array. The stored PVP timestamp pref is set to 0 first,
    /// even when currEvents is null, in which case the old list stays. Each event is added to the
    /// list before its JSON is read; this works because the same object is filled in afterwards.
    /// </summary>
    public static void HandleEventSetup(SFSArray currEvents)
    {
        PlayerPrefs.SetInt("clashOfHeros_event", 0);
        if (currEvents == null)
        {
            return;
        }

        activeEvents = new List<EventObject>();

        foreach (SFSObject curEvent in currEvents)
        {          
            EventObject ev = new EventObject();

            if (curEvent.ContainsKey("timeRemaining"))
            {
                // Without this key timeRemaining stays 0, so the event reads as expired as soon as
                // any session time has passed.
                ev.timeRemaining = (int)curEvent.GetLong("timeRemaining");
            }

    		ev.description = curEvent.GetSFSObject("data").GetUtfString("description");
    		ev.ID = curEvent.GetSFSObject("data").GetInt("ID");
    		ev.icon = curEvent.GetSFSObject("data").GetUtfString("icon");
    		ev.text1 = curEvent.GetSFSObject("data").GetUtfString("text1");
    		ev.name = curEvent.GetSFSObject("data").GetUtfString("name");
    		ev.text2 = curEvent.GetSFSObject("data").GetUtfString("text2");
    		ev.text3 = curEvent.GetSFSObject("data").GetUtfString("text3");
    		ev.type = curEvent.GetSFSObject("data").GetInt("type");

            if (curEvent.ContainsKey("timeElapsed"))
            {
                ev.timeElapsed = curEvent.GetLong("timeElapsed");
            }

            activeEvents.Add(ev);

			if (!string.IsNullOrEmpty(ev.text1))
			{
				D.LogWarning("tx1: " + ev.text1, null);
				// text1 holds a JSON object. Members it omits come back null and are not copied,
				// leaving those EventObject fields null.
				JsonEventInfo cAE = JsonReader.Deserialize<JsonEventInfo>(ev.text1);

				if (cAE.healMod != 1)
				{
					healTimeMod = cAE.healMod;
				}
				if (cAE.eItem != null)
				{
					ev.eItem = cAE.eItem;
				}

				if (cAE.gachaItems != null)
				{
					ev.gachaItems = cAE.gachaItems;
				}

				if (cAE.dungNodes != null)
				{
					ev.dungNodes = cAE.dungNodes;
				}

				if (cAE.IAPbadges != null)
				{
					ev.IAPbadges = cAE.IAPbadges;
				}

                if (cAE.gachaInfo != null)
                {
                    ev.gachaInfo = cAE.gachaInfo;
                }

                if (cAE.pvpRew != null)
                {
                    ev.pvpRew = cAE.pvpRew;
                }


                if (cAE.dungName != null)
                {
                    ev.dungName = cAE.dungName;
                }

                if (cAE.halloItems != null)
                {
                    ev.halloItems = cAE.halloItems;
                }

                if (cAE.sfInfo != null)
                {
                    ev.sfInfo = cAE.sfInfo;
                }

                if (cAE.EvDungRew != null)
                {
                    ev.EvDungRew = cAE.EvDungRew;
                }

                if (cAE.eventSkus != null)
                {
                    ev.eventSkus = cAE.eventSkus;
                }

                if (cAE.weblink != null)
                {
                    ev.weblink = cAE.weblink;
                }

                // The Easter chances are also copied to static fields; if several events carry
                // them, the last one in the array wins.
                if (cAE.easterChance != null)
                {
                    ev.easterChance = cAE.easterChance;
                    easterChance_PVE_gold = ev.easterChance.pveG;
                    easterChance_PVE_normal = ev.easterChance.pveN;
                    easterChance_PVP_gold = ev.easterChance.pvpG;
                    easterChance_PVP_normal = ev.easterChance.pvpN;
                }

                if (cAE.invadeInfo != null)
                {
                    ev.invadeInfo = cAE.invadeInfo;

                }

				if(cAE.prizes != null)
				{
					ev.prizes = cAE.prizes;
				}
			}

            // For a PVP event, the pref gets a timestamp of local now plus timeRemaining, or -10
            // when no time is left; event_COH_multiPanel reads it to decide whether to show kills.
            if (ev.type == (int)EVENT_TYPE.PVP_EVENT)
            {
                if (curEvent.GetLong("timeRemaining") > 0)
                {
                    PlayerPrefs.SetInt("clashOfHeros_event", System.DateTime.Now.AddSeconds((int)curEvent.GetLong("timeRemaining")).ToTimeStamp());
                }
                else if (curEvent.GetLong("timeRemaining") <= 0)
                {
                    PlayerPrefs.SetInt("clashOfHeros_event", -10);
                }
            }
            // New PVP event IDs start at 0 kills, and counts from an earlier setup are kept.
            if (ev.type == (int)EVENT_TYPE.PVP_EVENT && !eventKills.ContainsKey(ev.ID))
            {
                eventKills.Add(ev.ID, 0);
            }
        }
        // Totals are recomputed once all events are in place.
        CalculatePVPEventProgress();
    }

    /// <summary>
    /// Seconds left for the live event of this type, or -10 when there is none, since GetEventID
    /// then gives 0.
    /// </summary>
    public static double GetTimeRemaining(int eType)
    {
        return GetTimeRemainingByID(GetEventID(eType));
    }

    /// <summary>
    /// Maps each sku of each active event through eventControlledSkus to a store item ID and
    /// returns true on the first match with storeitemID. Skus missing from that map are skipped.
    /// </summary>
    public static bool EventSkuIsEnabled(int storeitemID)
    {
        if (activeEvents != null)
        {
            for (int i = 0; i < activeEvents.Count; i++)
            {
                if (activeEvents[i].eventSkus != null)
                {
                    for (int k = 0; k < activeEvents[i].eventSkus.Length; k++)
                    {
                        string mSku = activeEvents[i].eventSkus[k];
                        if (Database.storeDB.eventControlledSkus.ContainsKey(mSku))
                        {
                            if(storeitemID == Database.storeDB.eventControlledSkus[mSku]){
                                
                                return true;

                            }
                        }
                    }
                }
            }
        }
        return false;
     }

	/// <summary>
	/// Time left is counted from login time, so it shrinks as the session runs; -10 when the ID
	/// is not found or not positive.
	/// </summary>
	public static double GetTimeRemainingByID(int id)
	{
		// Example: with timeRemaining 3600 read at login and 600 s into the session, the target is
		// login plus 3600 and the result is 3000. It turns negative once the session outlasts it,
		// which GetEventID treats as expired.
		if (activeEvents != null && id > 0)
		{
			for (int i = 0; i < activeEvents.Count; i++)
			{
				if (activeEvents[i].ID == id)
				{
					DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime);
					DateTime now = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
					DateTime tTime = currTime.AddSeconds(activeEvents[i].timeRemaining);
					return (tTime - now).TotalSeconds;
				}
			}
		}
		return (double)-10;
	}
}
