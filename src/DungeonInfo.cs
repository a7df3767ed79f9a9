/*
 * Holds static lookup tables for dungeons keyed by hex id: fixed weekly reset days, event dungeons
 * tied to an event type, per-floor image names and banner image addresses. Init clears and refills
 * these tables, so it must run before the lookups and can be called again without duplicating
 * entries. nextResetTimes and eventDungeonLastBlock are not filled by Init; the two Generate
 * methods read them, together with EventManager, to build reset arrays of initDataUserJson types.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonInfo
{
	
	/// <summary>
	/// Dungeons with a fixed weekly reset day; GetDate searches this list.
	/// </summary>
	public static List<ResetData> ResetDates = new List<ResetData>();
	/// <summary>
	/// Links a dungeon hex id to an event type passed to EventManager.GetEventID; every entry here
	/// uses 86400 seconds.
	/// </summary>
	public static List<ResetEventDungeonData> ResetEventDungeonList = new List<ResetEventDungeonData>();

	
	/// <summary>
	/// Searched linearly by GetFloorImageString on the floor number and hex id pair.
	/// </summary>
	public static List<FloorImage> FloorImages = new List<FloorImage>();
    /// <summary>
    /// Banner image address per hex id; Add throws on a duplicate key, so Init must clear it before
    /// refilling.
    /// </summary>
    public static Dictionary<int, string> wwwDungImg = new Dictionary<int, string>();
    /// <summary>
    /// Next reset time per hex id, read by GenerateNextResetInfoJSON.
    /// </summary>
    public static Dictionary<int, double> nextResetTimes = new Dictionary<int, double>();
    /// <summary>
    /// Keyed by the event id returned by GetEventID, not by hex id; only event ids present here are
    /// reported by GenerateEventDungeonResets.
    /// </summary>
    public static Dictionary<int, int> eventDungeonLastBlock = new Dictionary<int, int>();
	
	public static void Init()
	{
		
		// Clearing before refilling keeps repeated Init calls from duplicating list entries and
		// from throwing on wwwDungImg keys.
		if(ResetDates.Count > 0)
			ResetDates.Clear();
		
		if(FloorImages.Count > 0)
			FloorImages.Clear();
        
        if(wwwDungImg.Count > 0)
            wwwDungImg.Clear();
        
        if(ResetEventDungeonList.Count > 0)
            ResetEventDungeonList.Clear();

        //dungeons that fall on specific days, not weekly resetted
        ResetDates.Add(new ResetData(System.DayOfWeek.Monday, 297)); //wizardtower
        ResetDates.Add(new ResetData(System.DayOfWeek.Wednesday, 185)); //cryptwarrenns
        ResetDates.Add(new ResetData(System.DayOfWeek.Friday, 181));//frosthelm
        ResetDates.Add(new ResetData(System.DayOfWeek.Friday, 247));//stormfur caves

        //dungeons that reset on a daily basis - EVENT BASED
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 238, 14)); //blackpowder
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 204, 13)); //elftown
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 118, 17)); //wintervillage
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 239, 18)); //poisoner
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 237, 20)); //flamemancer
        ResetEventDungeonList.Add(new ResetEventDungeonData(60 * 60 * 24, 202, 27)); //cracker god 
        
        // A floor with no entry yields an empty string from GetFloorImageString.
        FloorImages.Add(new FloorImage(1, "dung-frosthelm-01", 181));
        FloorImages.Add(new FloorImage(2, "dung-frosthelm-02", 181));
        FloorImages.Add(new FloorImage(3, "dung-frosthelm-03", 181));
        FloorImages.Add(new FloorImage(4, "dung-frosthelm-04", 181));
        FloorImages.Add(new FloorImage(5, "dung-frosthelm-05", 181));

        FloorImages.Add(new FloorImage(1, "dung-wizardtower-1", 297));
        FloorImages.Add(new FloorImage(2, "dung-wizardtower-2", 297));
        FloorImages.Add(new FloorImage(3, "dung-wizardtower-3", 297));
        FloorImages.Add(new FloorImage(4, "dung-wizardtower-4", 297));
        FloorImages.Add(new FloorImage(5, "dung-wizardtower-5", 297));

        FloorImages.Add(new FloorImage(1, "cryptwarrens-1", 185));
        FloorImages.Add(new FloorImage(2, "cryptwarrens-2", 185));
        FloorImages.Add(new FloorImage(3, "cryptwarrens-3", 185));
        FloorImages.Add(new FloorImage(4, "cryptwarrens-4", 185));
        FloorImages.Add(new FloorImage(5, "cryptwarrens-5", 185));

        FloorImages.Add(new FloorImage(1, "dung-blackpowder-01", 238));
        FloorImages.Add(new FloorImage(2, "dung-blackpowder-02", 238));
        FloorImages.Add(new FloorImage(3, "dung-blackpowder-03", 238));

        FloorImages.Add(new FloorImage(1, "christmas-01", 118));
        FloorImages.Add(new FloorImage(2, "christmas-02", 118));
        FloorImages.Add(new FloorImage(3, "christmas-03", 118));
        FloorImages.Add(new FloorImage(4, "christmas-04", 118));
        FloorImages.Add(new FloorImage(5, "christmas-05", 118));

        FloorImages.Add(new FloorImage(1, "poisoner-1", 239));
        FloorImages.Add(new FloorImage(2, "poisoner-2", 239));
        FloorImages.Add(new FloorImage(3, "poisoner-3", 239));
        FloorImages.Add(new FloorImage(4, "poisoner-4", 239));
        FloorImages.Add(new FloorImage(5, "poisoner-5", 239)); 

        FloorImages.Add(new FloorImage(1, "stormfur-f1", 247));
        FloorImages.Add(new FloorImage(2, "stormfur-f2", 247));
        FloorImages.Add(new FloorImage(3, "stormfur-f3", 247));
        FloorImages.Add(new FloorImage(4, "stormfur-f4", 247));

        // Numbering for this dungeon starts at 5, so floors 1 to 4 find no image.
        FloorImages.Add(new FloorImage(5, "flamemancer-5", 237)); //flamemancer
        FloorImages.Add(new FloorImage(6, "flamemancer-6", 237));
        FloorImages.Add(new FloorImage(7, "flamemancer-6", 237));
        FloorImages.Add(new FloorImage(8, "flamemancer-6", 237));
        FloorImages.Add(new FloorImage(9, "flamemancer-6", 237));

        //www url dung banners
        wwwDungImg.Add(181, "http://cdn.game-assets.example/img/dungeon/dung-frosthelm.png");
        wwwDungImg.Add(297, "http://cdn.game-assets.example/img/dungeon/wizardtower-title.png");
        wwwDungImg.Add(185, "http://cdn.game-assets.example/img/dungeon/cryptwarrens-title.png");
        wwwDungImg.Add(238, "http://cdn.game-assets.example/img/dungeon/dung-blackpowdertower.png");
        wwwDungImg.Add(118, "http://cdn.game-assets.example/img/dungeon/wintervillage-image.png");
        wwwDungImg.Add(239, "http://cdn.game-assets.example/img/dungeon/poisonerlair-min.jpg");
        wwwDungImg.Add(237, "http://cdn.game-assets.example/img/dungeon/dungeon-flamemancer.png");
        wwwDungImg.Add(247, "http://cdn.game-assets.example/img/dungeon/dung-stormfur.png");
        wwwDungImg.Add(202, "http://cdn.game-assets.example/img/dungeon/dung-nighttown.png");
	}
    
    
    /// <summary>
    /// Linear scan over the event list; a null list counts as no match.
    /// </summary>
    static bool HexIsEventDungeon(int hID)
    {
        if(ResetEventDungeonList != null){
            foreach(ResetEventDungeonData x in ResetEventDungeonList)
            {   
                if(x.hexID == hID)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when no reset times are known; otherwise it returns an array sized to
    /// nextResetTimes.Count.
    /// </summary>
    public static initDataUserJson.NextDungResets[] GenerateNextResetInfoJSON(){
         if(nextResetTimes.Count > 0){
            initDataUserJson.NextDungResets[] toRet = new initDataUserJson.NextDungResets[nextResetTimes.Count];
            int cnt = 0;
            foreach(KeyValuePair<int, double > kvp in nextResetTimes)
            {
                //only return non-event dungeons that need it
                initDataUserJson.NextDungResets temp = new initDataUserJson.NextDungResets();
                temp.hID = kvp.Key;
                temp.t =  kvp.Value;
                // cnt advances for every entry, so the slot of an event dungeon stays null and
                // positions follow the dictionary's enumeration order. For example, three entries
                // with the second an event dungeon give [entry, null, entry].
                if(!HexIsEventDungeon(temp.hID))
                    toRet[cnt] = temp;
                cnt++;
            }
            return toRet;
         }
        return null;
    }
    
    /// <summary>
    /// Works in two passes with the same condition, an active event (id above 0) that also has a
    /// recorded last block. The first pass counts matches to size the array exactly, and the second
    /// fills it, so cnt never exceeds realCnt. With no match, an empty array is returned rather
    /// than null.
    /// </summary>
    public static initDataUserJson.EDungReset[] GenerateEventDungeonResets()
    {
        int realCnt = 0;
        foreach(ResetEventDungeonData ee in ResetEventDungeonList){
            if((EventManager.GetEventID(ee.eventType) > 0) && (eventDungeonLastBlock.ContainsKey((EventManager.GetEventID(ee.eventType)))))
                realCnt++;
        }
        initDataUserJson.EDungReset[] toRet = new initDataUserJson.EDungReset[realCnt];

        if(realCnt > 0)
        {
            int cnt = 0;
            foreach(ResetEventDungeonData ee in ResetEventDungeonList)
            {
                if((EventManager.GetEventID(ee.eventType) > 0) && (eventDungeonLastBlock.ContainsKey((EventManager.GetEventID(ee.eventType)))))
                {   
                    int fullyEnded = eventDungeonLastBlock[EventManager.GetEventID(ee.eventType)];
                    int timeBlock = EventManager.GetEventDungeonTimeBlock(ee);
                    initDataUserJson.EDungReset tempp = new initDataUserJson.EDungReset();
                    // eID is the active event id and b is the current time block that EventManager
                    // computes for this dungeon entry.
                    tempp.eID = EventManager.GetEventID(ee.eventType);
                    tempp.b = EventManager.GetEventDungeonTimeBlock(ee);
                    toRet[cnt] = tempp;
                    cnt++;
                }
            }
        }
        return toRet;
    }

	/// <summary>
	/// The first match in insertion order wins; a pair with no entry, such as floor 6 of hex 181,
	/// returns string.Empty.
	/// </summary>
	public static string GetFloorImageString(int floor, int hexID)
	{
		foreach(FloorImage floorimg in FloorImages)
		{
			if((floorimg.floorint == floor) && floorimg.hexID == hexID)
				return floorimg.floorImg;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Hex ids not in ResetDates, including every event dungeon listed here, get Sunday.
	/// </summary>
	public static System.DayOfWeek GetDate(int hexID)
	{
		foreach(ResetData rd in ResetDates)
		{
			if(rd.hexID == hexID)
				return rd.resetDay;
		}
		
		return System.DayOfWeek.Sunday;
	}
	
	public class ResetData
	{
		public System.DayOfWeek resetDay;
		public int hexID;
		
		public ResetData(System.DayOfWeek aday, int ahex){
			resetDay = aday;
			hexID = ahex;
		}
	}

    public class ResetEventDungeonData
    {
        public int hexID;
        public int eventType;
        /// <summary>
        /// The constructor always overwrites this initializer with its sec argument.
        /// </summary>
        public int resetSeconds = (60 * 60 * 24);

        public ResetEventDungeonData(int sec, int hID, int eID)
        {
            resetSeconds = sec;
            hexID = hID;
            eventType = eID;
        }
    }

	/// <summary>
	/// Maps one floor number of one dungeon hex to an image name; a pair may appear more than once,
	/// but only the first is ever returned.
	/// </summary>
	public class FloorImage
	{
		public int floorint;
		public string floorImg;
		public int hexID;
		
		public FloorImage(int f, string ff, int h)
		{
			floorint = f;
			floorImg = ff;
			hexID = h;
		}
	}
}
