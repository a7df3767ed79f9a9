using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Guild rank codes, limits and the static state for this session.
/// </summary>
public static class GuildStathold
{
    /// <summary>
    /// Lower values are higher ranks.
    /// </summary>
    public const short Guildstatus_LEADER = 1;
    public const short Guildstatus_VICELEADER = 2;
    public const short Guildstatus_NORMAL = 30;
    public const short Guildstatus_NEW = 50;

    public const short maxGuildSize = 25;
    public const int GuildCreateCost = 10000;
    public static GuildInfoStruct holdGInfo;

    //-----------
    // GUILD EVENT STATICS 
    //-----------
    public static List<KeyValuePair<int, long>> GuildUsersBorrowed = new List<KeyValuePair<int, long>>();	//Guild member units blocked from usage in this session of play

    // a list of invites that the user has recived, useful if they get an invite from the
	// message bar rather than from the guild page
    public static List<GuildInfoStruct> pendingInvites = new List<GuildInfoStruct>();
    /// <summary>
    /// Two days, in seconds.
    /// </summary>
    public const long borrowTimeAmount = 172800; //2 days in seconds

    //HOLDING INFO FOR BORROWED UNIT
    public static UnitStruct lastGuildUnitCombatUsed = new UnitStruct();

    /// <summary>
    /// Holds info about which defending unit was used for the last battle
    /// </summary>
    public static SharedUnitRewardInfo lastSharedUnitInfo = null;
    /// <summary>
    /// Contains the reward info for a defeated shared unit. Used by the GuildResultMenu to show that the unit
    /// that just defeated the player is going to get a reward. It holds the defending unit's username 
    /// and displayName and the amount of silver that player will get for defeating the playing using
    /// their unit
    /// </summary>
    public class SharedUnitRewardInfo
    {
        public string name = string.Empty;
        public string displayName = string.Empty;
        public int silver = 0;
        public int usedByUserID = 0;
        public SharedUnitRewardInfo(string nameI, string displayNameI, int silverI, int usedByUserIDI)
        {
            name = nameI;
            displayName = displayNameI;
            silver = silverI;
            usedByUserID = usedByUserIDI;
        }
    }

    /// <summary>
    /// Adds the guild user borrowed.
    /// </summary>
    /// <param name='uID'>
    /// UID of the dbID of the unit
    /// </param>
    /// <param name='timeTick'>
    /// Time Tick of when the unit has been attacked and marked as borrowed
    /// </param>
    /// <param name='wasatLogin'>
    /// Was this added at login or not.
    /// </param>
	public static void AddGuildUserBorrowed(int uID, long timeTick, bool wasatLogin = false){

        // Ignores the player's own ID.
        if (uID == statHold.userID) {//Don't borrow their own unit - this shouldn't happen anyway
					return;
				}

		D.LogWarning("******************** trying to add: "+uID+" time: "+timeTick);
		bool alreadyadded = false;
		// Holds at most one entry per uID; a repeat call replaces the stored time.
		foreach(KeyValuePair<int, long> k in GuildUsersBorrowed){
			if(k.Key == uID){
				alreadyadded = true;
				break;
			}

		}
		if(!alreadyadded){
			KeyValuePair<int, long> playerIDTimePair = new  KeyValuePair<int, long>(uID, timeTick);
			GuildUsersBorrowed.Add(playerIDTimePair);

			//because key value pairs are not editable, creating a new keypair with a new time value
		}else{
			for(int i = 0; i < GuildUsersBorrowed.Count; ++i){
				if(GuildUsersBorrowed[i].Key == uID){
					KeyValuePair<int, long> playerIDTimePair = new  KeyValuePair<int, long>(uID, timeTick);		//create a copy of what we're replacing
					GuildUsersBorrowed[i] = playerIDTimePair;	//and replace it
				}
			}
		}

        // Estimated current time: login time plus seconds since startup. Example: login 1000 and
        // 50 s running gives 1050; a timeTick of 1040 has passed and the entry is dropped.
        long realStartTick = statHold.loginTime + (long)UnityEngine.Time.realtimeSinceStartup;
        long remainder = timeTick - realStartTick;
		bool removed = false;		//if what we're saying borrowed has expired
		// A negative tick or one already passed removes the entry just stored, so the list only
		// keeps future lockouts.
		if(timeTick < 0 || remainder <= 0){
            for (int i = 0; i < GuildUsersBorrowed.Count; ++i)
            {
				if(GuildUsersBorrowed[i].Key == uID){
					removed = true;
					GuildUsersBorrowed.RemoveAt(i);						//and remove it
					break;
				}
			}
		}

	}

	/// <summary>
	/// Gets the borrow lockout time left.
	/// </summary>
	/// <returns>
	/// The borrow lockout time left in seconds.
	/// </returns>
	/// <param name='gUserID'>
	/// G user I.D.
	/// </param>
	public static long GetBorrowLockoutTimeLeft(int gUserID){
		// Returns the stored tick, not a number of seconds left. Returns -10 when the user is not
		// borrowed.
		foreach(KeyValuePair<int, long> k in GuildUsersBorrowed){
			if(k.Key == gUserID)
				return k.Value;
		}
		return -10;
	}

    /// <summary>
    /// Converts the borrowed list to the init-data array. Returns null rather than an empty array
    /// when nothing is borrowed.
    /// </summary>
    public static initDataUserJson.BorrowUnitUID[] GenerateBorrowedInfo()
    {
    	//Used at login to re-create the array that is a part of initDataUserJSON for failing a battle to prevent refreshes to get around it
    	
		List<KeyValuePair<int,long>> copyList = new List<KeyValuePair<int, long>>();
		
		if (GuildUsersBorrowed.Count > 0)
		{
			foreach(KeyValuePair<int,long> k in GuildUsersBorrowed){
				copyList.Add(k);
			}
		}

        if (copyList.Count > 0)
        {
			initDataUserJson.BorrowUnitUID[] sendVal = new initDataUserJson.BorrowUnitUID[copyList.Count];
            for (int i = 0; i < copyList.Count; ++i)
            {
				initDataUserJson.BorrowUnitUID buid = new initDataUserJson.BorrowUnitUID();
				buid.uID = copyList[i].Key;
				buid.aTime = copyList[i].Value;
				sendVal[i] = buid;
            }
			return sendVal;
        }
        else
        { return null; }
    }
}
