using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A guild's info and its member list.
/// </summary>
public struct GuildInfoStruct{
    public int guildID;                               //– ID in DB
    public int rank;                                  //- Rank in private guilds
    public int iconID;                                //– ID to correspond tothe icon image
    public int maxSize;                               //– max amount of us ers in guild
    public int minTrophies;                           //- min number of trophies to join
    /// <summary>
    /// Together with guildID, this decides equality in the == operators below.
    /// </summary>
    public int joinCode;                              //- join code - set on server, will be same as guild ID in the event
    public string desc;                               //– guild description
    public string name;                               //– guild name
    public bool isPublic;                             //– is this guild visiblte in the guild browser to search guilds b/t 0- 1000 (little numbers and prioritized)
    public List<GuildUserStruct> users;               //– guild members
    public int eventKills;                            //- ONLY ON RECEIVE amount of units that guild has killed in the event
    public int eventPoints;                           // the number of league points that this gulid has earned this week - used for show in the isGuild menu

    public GuildInfoStruct(int gid, int r, int iID, int max, int minT, int joinc, string d, bool pub, string n, int ekill, int epoint){
		eventKills = ekill;
        eventPoints = epoint;
        guildID = gid;
        rank = r;
        iconID = iID;
        maxSize = max;
        minTrophies = minT;
        joinCode  = joinc;
        desc = d;
        isPublic = pub;
		name = n;
		// The member list always starts empty; members are added through UserJoinedGuild.
		users = new List<GuildUserStruct>();
	}

    /// <summary>
    /// Rows are structs, so the row is copied, changed and written back into the list. The menu
    /// refreshes only when the user is found.
    /// </summary>
    public void SetUserOnlineStatus(int uID, bool b)
    {
        for (int i = 0; i < users.Count; i++)
        {
            if (users[i].userID == uID)
            {
                GuildUserStruct temp = users[i];
                temp.online = b;
                users[i] = temp;
                RefreshGuildMenu();
                return;
            }
        }
    }

    /// <summary>
    /// Leaves users null, so UserJoinedGuild, UserLeftGuild and SetUserOnlineStatus throw until
    /// users is set again.
    /// </summary>
    public void Clear(){
       guildID = -10;
       rank = -10;
       iconID = -10;
       maxSize = -10;
       minTrophies = -10;
       joinCode = -10;
       desc = string.Empty;
       isPublic = true;
       name = string.Empty;
		if (users != null) {
			users.Clear();
		}
		users = null;
	}

    public void UserJoinedGuild(int uID, int rank, string name, bool online, int sh)
    {
        // No duplicate check, so a user who joins twice shows up twice.
        users.Add(new GuildUserStruct(uID, name, rank, online, sh, 0));
        RefreshGuildMenu();
    }

    public void UserLeftGuild(int uID)
    {
        for (int i = 0; i < users.Count; i++)
        {
            if (users[i].userID == uID)
            {
                users.RemoveAt(i);
                RefreshGuildMenu();
                return;
            }
        }
    }
	
    /// <summary>
    /// Refreshes the guild menu.
    /// </summary>
    private void RefreshGuildMenu()
    {

        if (GameObject.Find("guildmain menu") != null)
        {
            // Refreshes only if the guild menu is open; otherwise there is nothing to refresh.
            GameObject.Find("guildmain menu").GetComponentInChildren<Guildmenu_main>().RefreshInfo();
        }
    }

    /// <summary>
    /// determines if one guild is equal to another
    /// </summary>
     public static bool operator == (GuildInfoStruct gus1, GuildInfoStruct gus2){
        if (gus1.guildID == gus2.guildID && gus1.joinCode == gus2.joinCode)
            return true;
        return false;
    }

    public static bool operator != (GuildInfoStruct gus1, GuildInfoStruct gus2){
        if (gus1.guildID == gus2.guildID && gus1.joinCode == gus2.joinCode)
            return false;
        return true;
    }
}

/// <summary>
/// One guild member row.
/// </summary>
public struct GuildUserStruct{
    public int userID;
    public int shields;
    public int power;
    public string name;
    public int rank;
    public bool online;
    public UnitStruct gDefender;

    public GuildUserStruct(int uID, string n, int r, bool on, int sh, int pow){
        userID = uID;
        name = n;
        rank = r;
        online = on;
        shields = sh;
        power = pow;
        gDefender = new UnitStruct();
    }
}
