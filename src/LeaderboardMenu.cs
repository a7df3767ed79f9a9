/*
 * Shows one of four leaderboards in a single scroll list: the player's division, the world list,
 * the top guilds, or the current event (kill counts or guild points). Division and world rows come
 * from Database.multiplayerDB.leaders and are queued as PushLeadItem entries, with the local user
 * placed by trophy count; LoadItemUpdate then adds one queued row per timer tick. Guild and event
 * data are fetched by coroutines, parsed with JsonReader into the nested classes, and either
 * queued (event kills) or added straight to the list (guilds). Start must run first, since it
 * loads the row prefabs and records the scroll coefficient that Update restores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Menuc for leaderboards
/// </summary>
public class LeaderboardMenu : GameMenu
{
	public UIScrollList leaderList;
	public UIScrollList guildEventUserList;
    bool userInserted = false;
	/// <summary>
	/// Rows waiting to be added by LoadItemUpdate, front first. It is cleared or replaced before
	/// each rebuild so rows from an earlier board never get mixed into a new one.
	/// </summary>
	List<PushLeadItem> loadItemQue;
    public SpriteText m_HeaderText;
	public SpriteText txtShields;
	public SpriteText txtEventButton;
    public UIRadioBtn m_Leaderboardbutton;
    public UIRadioBtn m_worldbutton;
    public UIRadioBtn m_eventbutton;
	public GameObject m_eventbuttonIPH;
	public GameObject guildEventMembersObj;
    Database.multiplayerDB.Divisions currDiv;
    public static etest[] eventKills = null;
    bool doSortEvent = false;
    /// <summary>
    /// Seconds counted since SetupEvents raised doSortEvent; SortEvents runs once this passes 0.1.
    /// </summary>
    float eventTripWait = 0f;
	public PackedSprite top_arrow;
	public PackedSprite bottom_arrow;
	public PackedSprite guildMemberFlag;
	
	GameObject anItem = null;
	
	/// <summary>
	/// Row prefabs loaded once in Start and reused for every row. The res_me_ fields hold the same
	/// objects as res_leader and res_leader_iph, so the local user's row uses the same prefab as
	/// everyone else's.
	/// </summary>
	UnityEngine.Object res_leader = null;
	UnityEngine.Object res_leader_iph = null;
	UnityEngine.Object res_me_leader = null;
	UnityEngine.Object res_me_leader_iph = null;
	UnityEngine.Object res_guildLeader = null;
	
    EventManager.EventObject myEventObj;

    int gotoIndex = -10;
    /// <summary>
    /// Deceleration the list had at Start, restored by Update once the row queue is empty.
    /// </summary>
    float orig_scroll_coef = 0f;

    /// <summary>
    /// star event
    /// cc event
    /// guild event
    /// </summary>
    void Start()
    {
        // Prefers the event found for GetEventID(2) and falls back to the one for GetEventID(12),
        // relabelling the event button for the guild case. SortEvents later branches on
        // myEventObj.type 12 to pick which leaderboard to fetch.
        myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(2));
        if (myEventObj == null)
        {
            myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(12));
            if (myEventObj != null)
            {
                if (txtEventButton != null)
                {
                    txtEventButton.Text = "guild event";
                }
            }
        }

        // With no event of either kind, the event button is hidden: the tablet button for retina
        // and non-retina quality, and the phone object for the two phone qualities.
        if (myEventObj == null)
        {
            if (statHold.RetinaQuality == statHold.Quality.RETINA || statHold.RetinaQuality == statHold.Quality.NON_RETINA)
            {
                if (m_eventbutton != null)
                {
                    m_eventbutton.gameObject.SetActive(false);
                }
            }
        }

        if (myEventObj == null)
        {
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                if (m_eventbuttonIPH != null)
                {
                    m_eventbuttonIPH.SetActive(false);
                }
            }
        }
		
		res_leader = Resources.Load("prefabs/ListItems/LeaderboardItem");
		res_leader_iph = Resources.Load("IPhone/LeaderboardLI_IPhone");
		res_me_leader = res_leader;
		res_me_leader_iph = res_leader_iph;
		res_guildLeader = Resources.Load("prefabs/ListItems/leaderboardGuildItem");

        if (leaderList != null)
        {
            orig_scroll_coef = leaderList.scrollDecelCoef;
        }

		// The guild member popup starts hidden and is shown only by OpenGuildEventMembers.
		guildEventMembersObj.SetActive(false);
    }
	
	/// <summary>
	/// Sets deceleration to zero while rows are still queued, so the list does not keep coasting
	/// while items are being appended, and restores the value recorded in Start once the queue is
	/// empty.
	/// </summary>
	void Update()
	{
        if (leaderList != null)
        {
            if (loadItemQue != null && loadItemQue.Count > 0)
            {
                leaderList.scrollDecelCoef = 0f;
            }
            else
            {
                leaderList.scrollDecelCoef = orig_scroll_coef;
            }
        }

        // Runs SortEvents only after more than 0.1 seconds have passed since SetupEvents, then
        // marks the event tab as selected (state 0) and the division and world tabs as not
        // selected (state 1).
        if (doSortEvent)
        {
            eventTripWait += Time.deltaTime;
            if (eventTripWait > 0.1f)
            {
                doSortEvent = false;
                eventTripWait = 0f;
                SortEvents();
                if (m_Leaderboardbutton != null)
                {
                    m_Leaderboardbutton.SetState(1);
                }
                if (m_worldbutton != null)
                {
                    m_worldbutton.SetState(1);
                }
                if (m_eventbutton != null)
                {
                    m_eventbutton.SetState(0);
                }
            }
        }

		Global.UpdateListArrows(leaderList, top_arrow, bottom_arrow);
	}

	public void OpenGuildEventMembers(GuildInfoStruct gis)
	{
		guildEventMembersObj.SetActive(true);
		guildEventUserList.ClearList(true);
		// Flag frames are zero-based while iconID starts at 1, so iconID 3 plays frame 2.
		guildMemberFlag.PlayAnim(gis.iconID - 1);
        D.Log("user count: " + gis.users.Count);
		foreach(GuildUserStruct nus in gis.users)
		{
			// Each member row is created and added at once, with no timed queue.
			GameObject anItem = (GameObject) Instantiate(Resources.Load("prefabs/ListItems/GuildEventMemberLI"));
			anItem.GetComponentInChildren<GuildeventmemberLI>().Setup(nus.name, nus.rank);
			guildEventUserList.AddItem(anItem);
		}
	}
	
	public void CancelPressedGEvent()
	{
		guildEventUserList.ClearList(true);
		guildEventMembersObj.SetActive(false);
	}

    /// <summary>
    /// Only raises a flag; Update makes the actual SortEvents call on a later frame.
    /// </summary>
    public void SetupEvents()
    {
        D.Log("event setup reached");
        doSortEvent = true;
    }

    /// <summary>
    /// division leaderboard
    /// </summary>
    public void Setup()
    {
        D.Log("setup");
        // Picks the division from the player's trophy count, and SetLeague then builds the list
        // for that division's ID.
        currDiv = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies);
        if(m_HeaderText != null && currDiv != null)
        {
            m_HeaderText.Text = currDiv.name;
        }
        SetLeague(currDiv.ID);
    }
    /// <summary>
    /// guild leaderboard
    /// </summary>
    public void SetupGuilds()
    {
        currDiv = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies);
        SortGuilds();
    }

    /// <summary>
    /// destroy this menu and pass back to parent
    /// </summary>
    public void CancelPressed()
    {
        Destroy(gameObject);

    }
    /// <summary>
    /// resort leaderboard by division
    /// </summary>
    public void SortDiv()
    {
        if(txtShields != null)
            txtShields.Text = "Shields";
        D.Log("sorting div");
        Setup();
        if (m_HeaderText != null && currDiv != null)
        {
            m_HeaderText.Text = currDiv.name;
        }
    }
    /// <summary>
    /// resort leaderboard by star event
    /// </summary>
    public void SortEvents()
    {
        // Clears the list and the queue before the download, so only rows from the new response
        // appear.
        if(leaderList != null && leaderList.Count > 0)
        {
            leaderList.ClearList(true);
        }
        if(loadItemQue != null && loadItemQue.Count > 0)
        {
            loadItemQue.Clear();
        }
        else
            loadItemQue = new List<PushLeadItem>();
        
        D.Log("sorting events");

        // Type 12 is the guild event, which shows guild points; any other type uses the kill
        // leaderboard.
        if (myEventObj.type == 12)
            StartCoroutine("wwwGetGuildEventLeaders");
        else
            StartCoroutine("wwwGetEventLeaders");


        
        // LoadItemUpdate compares the header text to "Event" to decide how rows are drawn, so this
        // string and that check must match.
        if (m_HeaderText != null)
        {
            m_HeaderText.Text = "Event";
            if (myEventObj.type == 12 && txtShields != null)
            {
                txtShields.Text = "Points";
            }
            else
            {
                if (txtShields != null)
                {
                    txtShields.Text = "Kills";
                }
            }
        }
    }
	
	/// <summary>
	/// Fetches the top guild list and passes the response text to GuildLeaderInfoReceived. Nothing
	/// is shown if the request reports an error.
	/// </summary>
	IEnumerator wwwGetGuildLeaders()
	{
		WWWForm post = new WWWForm();
		post.AddField("1", 1);
		WWW wSend;
		// The dev setting selects a separate dev endpoint; the three fetch coroutines follow the
		// same pattern.
		if (taldavio.Local.LocalSettings.devSettings)
		{
			wSend = new WWW ("http://game.cdn6.example/json/guildLeaderboards/dev/");
		}
		else
		{
			wSend = new WWW ("http://game.cdn6.example/json/guildLeaderboards/");
		}
		// Yielding the WWW object suspends the coroutine until the download has finished.
		yield return wSend;
		
		if (string.IsNullOrEmpty (wSend.error)) 
		{
			GuildLeaderInfoReceived(wSend.text);
		}
	}

    IEnumerator wwwGetGuildEventLeaders()
    {
        WWWForm post = new WWWForm();
        post.AddField("1", 1);
        WWW wSend;
        if (taldavio.Local.LocalSettings.devSettings)
        {
            // The event ID goes into the query so the server returns the board for this event
            // only.
            wSend = new WWW("http://game.cdn6.example/json/guildEventLeaderboard/?dev=1&eventID=" + myEventObj.ID);
        }
        else
        {
            wSend = new WWW("http://game.cdn6.example/json/guildEventLeaderboard/?dev=0&eventID=" + myEventObj.ID);
        }
        yield return wSend;

        if (string.IsNullOrEmpty(wSend.error))
        {
            GuildEventInfoReceived(wSend.text);
        }
    }
	
    /// <summary>
    /// Gets the star event leaderboard server
    /// </summary>
    /// <returns></returns>
    IEnumerator wwwGetEventLeaders()
    {
        WWWForm post = new WWWForm();
        post.AddField("1", 1);
        WWW wSend;
        if (taldavio.Local.LocalSettings.devSettings)
        {
            wSend = new WWW("http://game.cdn1.example/json/EventKillLeaderboard_dev.json");
        }
        else
        {
            wSend = new WWW("http://game.cdn1.example/json/EventKillLeaderboard.json");
        }
        yield return wSend;

        if (string.IsNullOrEmpty(wSend.error))
        {
            EventInfoReceived(wSend.text);
        }
    }

    /// <summary>
    /// Builds one GuildInfoStruct per guild, with its members as GuildUserStruct entries, sorts
    /// them by event points and adds one row per guild directly to the list, ranked 1 upward.
    /// </summary>
    void GuildEventInfoReceived(string s)
    {
        GuildEventInfo gInfo = JsonReader.Deserialize<GuildEventInfo>(s);
        List<GuildInfoStruct> tmpList = new List<GuildInfoStruct>();
        if (gInfo != null)
        {
            if (gInfo.guildList != null)
            {
                foreach (GuildEventEntry gEntry in gInfo.guildList)
                {
                    // create a new GuildInfoStruct
                    // object
                    bool tmpBool = false;
                    GuildInfoStruct g = new GuildInfoStruct(gEntry.guildID, gEntry.eventPoints, gEntry.iconID, gEntry.maxSize, gEntry.minTrophies, gEntry.joinCode, gEntry.description, tmpBool, gEntry.name, 0, 0);
                    if (gEntry.members != null)
                    {
                        g.users = new List<GuildUserStruct>();
                        foreach (GuildEventMember mem in gEntry.members)
                        {
                            g.users.Add(new GuildUserStruct(0, mem.displayName, mem.points, true, mem.numKills, 0));
                        }
                    }

                    g.eventPoints = gEntry.eventPoints;

                    tmpList.Add(g);
                }

                // Sorts by eventPoints, highest first: for each slot i, any later entry with more
                // points is swapped into it. For points [5, 9, 7], i=0 swaps 9 in giving [9, 5,
                // 7], then i=1 swaps 7 in giving [9, 7, 5].
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = i; j < tmpList.Count; j++)
                    {
                        if (tmpList[j].eventPoints > tmpList[i].eventPoints)
                        {
                            // switch the 2 items
                            GuildInfoStruct t = tmpList[j];
                            tmpList[j] = tmpList[i];
                            tmpList[i] = t;
                        }
                    }
                }

                int pos = 1;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    GameObject anItem = (GameObject)Instantiate(res_guildLeader);
                    // Passes -10 and true where GuildLeaderInfoReceived passes the member count
                    // and false.
                    anItem.GetComponentInChildren<LeaderboardGuildItem>().Setup(pos, tmpList[i], -10, this, true);
                    if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                    {
                        anItem.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(0.47f, 0.47f, 1f);
                    }
                    leaderList.AddItem(anItem);

                    pos++;
                }
            }
        }
    }

    /// <summary>
    /// Guilds the leader info received.
    /// </summary>
    /// <param name="s">S.</param>
	void GuildLeaderInfoReceived(string s)
	{
		// Guilds are ranked in the order the server sends them; this list is not re-sorted.
		gLeaders event_result = JsonReader.Deserialize<gLeaders>(s);
		topguild[] userList =  event_result.leaders;
		
		if(userList != null)
		{
            int pos = 1;
			foreach(topguild u in userList)
			{
				GameObject anItem = (GameObject) Instantiate(res_guildLeader);
                    bool tmpBool = false;
                    // Only the exact string "public" sets the flag; any other guildType leaves it
                    // false.
                    if (u.guildType == "public")
                        tmpBool = true;
                    GuildInfoStruct g = new GuildInfoStruct(u.guildID, u.points, u.iconID, u.maxSize, u.minTrophies, u.joinCode, System.String.Empty, tmpBool, u.name, 0, 0);
					anItem.GetComponentInChildren<LeaderboardGuildItem>().Setup(pos, g, u.memberCount , this, false);
				if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
				{
					anItem.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(0.47f, 0.47f, 1f);
				}
				leaderList.AddItem(anItem);
                pos++;
			}
		}
	}

    /// <summary>
    /// Finds the kill list for the current star event, queues its players, and puts the local user
    /// among them using the kill count kept in EventManager.eventKills.
    /// </summary>
    void EventInfoReceived(string s)
    {
        etest event_result = JsonReader.Deserialize<etest>(s);
        ekills[] kList = event_result.eventKills;

        int myKills = 0;
        // The kill count stays 0 if EventManager has no entry for this event.
        int myKey = EventManager.GetEventID(2);
        if (EventManager.eventKills != null && EventManager.eventKills.ContainsKey(myKey))
        {
            myKills = EventManager.eventKills[myKey];
        }
        // A local flag, so the userInserted field used by the division and world lists is left as
        // it is.
        bool userInserted = false;

        if (kList != null)
        {
            int v = 0;
            for (v = 0; v < kList.Length; v++)
            {
                if (kList[v].eventID == myKey)
                {
                    foreach (topplayers u in kList[v].topPlayers)
                    {
                        LeaderUser aUser = new LeaderUser();
                        int tmpInt = 0;
                        // The server sends IDs and kills as strings. TryParse sets tmpInt to 0
                        // when parsing fails, so a bad value becomes 0.
                        int.TryParse(u.u, out tmpInt);
                        aUser.id = tmpInt;
                        int.TryParse(u.k, out tmpInt);
                        aUser.t = tmpInt;
                        aUser.n = u.n;
                        // The user is queued before the first player whose kills are at or below
                        // the user's, so on a tie the user is listed first.
                        if (!userInserted && myKills >= aUser.t)
                        {
                            userInserted = true;
                            LeaderUser uu = new LeaderUser();
                            uu.id = statHold.userID;
                            uu.t = myKills;
                            uu.n = statHold.userInfo.displayName;
                            loadItemQue.Add(new PushLeadItem(uu, v));
                            v++;
                        }

                        // Skips the server's entry for the local user, since the user is added
                        // from local data instead.
                        if (aUser.id != statHold.userID)
                        {
                            loadItemQue.Add(new PushLeadItem(aUser, v + 1)); 
                        }
                    }
                }
            }
            // If no listed player has as few kills as the user, the user is placed at the end.
            if (!userInserted)
            {
                userInserted = true;
                LeaderUser uu = new LeaderUser();
                uu.id = statHold.userID;
                uu.t = myKills;
                uu.n = statHold.userInfo.displayName;
                loadItemQue.Add(new PushLeadItem(uu, v + 1));
            }
        }

        // Rows are then added one every 0.1 seconds by LoadItemUpdate.
        if (loadItemQue.Count > 0)
        {
            InvokeRepeating("LoadItemUpdate", 0f, 0.1f);
        }
    }

    /// <summary>
    /// Clears the list and the queue, then starts the guild download; the rows appear later, when
    /// GuildLeaderInfoReceived adds them.
    /// </summary>
    public void SortGuilds()
    {
        if (leaderList != null && leaderList.Count > 0)
        {
            leaderList.ClearList(true);
        }
        if (loadItemQue != null && loadItemQue.Count > 0)
        {
            loadItemQue.Clear();
        }
        else
            loadItemQue = new List<PushLeadItem>();

        D.Log("sorting guilds");

        StartCoroutine("wwwGetGuildLeaders");



        if (m_HeaderText != null)
        {
            m_HeaderText.Text = "Top Guilds";
            if (txtShields != null)
            {
                txtShields.Text = "Trophies";
            }
        }
    }
    /// <summary>
    /// resort leaderboard by trophies
    /// </summary>
    public void SortWorld()
    {
        if (txtShields != null)
            txtShields.Text = "Shields";
		
        // Resets the field so the local user can be placed again in the new list.
        userInserted = false;
		if(leaderList.Count > 0)
		{
        	leaderList.ClearList(true);
		}
        loadItemQue = new List<PushLeadItem>();
        // Stops a LoadItemUpdate cycle left running by an earlier board, so only one timer is
        // reading the new queue.
        if (IsInvoking("LoadItemUpdate"))
        {
            CancelInvoke("LoadItemUpdate");
        }

		// Walks the division lists from the last to the first. r counts ranks within one division
		// and restarts at 1 for each division; after any division that reaches more than 100 rows,
		// no further divisions are read.
		for (int v = Database.multiplayerDB.leaders.Length - 1; v >= 0; v--)
		{
			int r = 1;
			if(Database.multiplayerDB.leaders[v].u != null)
			{
				foreach(LeaderUser u in Database.multiplayerDB.leaders[v].u)
				{
					// The user is queued in place of the first entry whose trophies are at or
					// below the user's, at most once across all divisions.
					if(!userInserted && u.t <= statHold.userInfo.trophies)
					{
                        LeaderUser uu = new LeaderUser();
                        uu.id = statHold.userID;
                        uu.t = statHold.userInfo.trophies;
                        uu.n = statHold.userInfo.displayName;
                        loadItemQue.Add(new PushLeadItem(uu, r));

						userInserted = true;
						r += 1;
					}
					else
					{
						// The user's own server entry is skipped, yet r still advances, keeping
						// the later ranks in step with the server list.
						if(u.id != statHold.userID)
						{
                            loadItemQue.Add(new PushLeadItem(u, r));
						}
						r += 1;
					}
				}
			}
			if(r > 100)
				break;
		}
		
		if(loadItemQue.Count > 0)
        {
			InvokeRepeating("LoadItemUpdate", 0f, 0.1f);
		}
        if (m_HeaderText != null)
        {
            m_HeaderText.Text = "World";
        }
    }
    /// <summary>
    /// resort leaderboard by division
    /// </summary>
    /// <param name="l">L.</param>
    public void SetLeague(int l)
    {
        // Builds the list for the division whose ID is l, placing the local user by trophy count,
        // then starts LoadItemUpdate every 0.05 seconds.
        userInserted = false;
		if(leaderList.Count > 0)
		{
        	leaderList.ClearList(true);
		}
        loadItemQue = new List<PushLeadItem>();
        if (IsInvoking("LoadItemUpdate"))
        {
            CancelInvoke("LoadItemUpdate");
        }
        foreach (LeaderInfo li in Database.multiplayerDB.leaders)
        {
            if (li.u != null)
            {
                // Only the matching division is used; the break below stops the search once it has
                // been handled.
                if (li.ID == l)
                {
                    int pos = 1;
                    foreach (LeaderUser u in li.u)
                    {
                        if (!userInserted && u.t <= statHold.userInfo.trophies)
                        {
                            LeaderUser uu = new LeaderUser();
                            uu.id = statHold.userID;
                            uu.t = statHold.userInfo.trophies;
                            uu.n = statHold.userInfo.displayName;
                            loadItemQue.Add(new PushLeadItem(uu, pos));

                            userInserted = true;
                            pos += 1;
                        }
                        else
                        {
                            if (u.id != statHold.userID)
                            {
                                loadItemQue.Add(new PushLeadItem(u, pos));
                            }
                            pos += 1;
                        }
                    }
                    // If every entry has more trophies than the user, the user goes at the end of
                    // the division.
                    if (!userInserted)
                    {
                        LeaderUser uu = new LeaderUser();
                        uu.id = statHold.userID;
                        uu.t = statHold.userInfo.trophies;
                        uu.n = statHold.userInfo.displayName;
                        loadItemQue.Add(new PushLeadItem(uu, pos));

                        userInserted = true;
                        pos += 1;
                    }

                    break;
                }
            }
        }
        if (loadItemQue.Count > 0)
        {
            InvokeRepeating("LoadItemUpdate", 0f, 0.05f);
        }
    }

    /// <summary>
    /// Timer callback from InvokeRepeating: takes the front queued row, builds it from the phone or
    /// tablet prefab and adds it to the list; once the queue is empty it cancels itself.
    /// </summary>
    void LoadItemUpdate()
    {
        if (loadItemQue.Count > 0)
        {
            if (loadItemQue[0].lu.id == statHold.userID)
            {
                if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                {
                    anItem = (GameObject)Instantiate(res_me_leader_iph);
                }
                else
                {
                    anItem = (GameObject)Instantiate(res_me_leader);
                }
            }
            else
            {
                if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                {
                    anItem = (GameObject)Instantiate(res_leader_iph);
                }
                else
                {
                    anItem = (GameObject)Instantiate(res_leader);
                }
            }
            bool isPosition = true;
            bool isView = true;
            // Event boards turn off the position and view flags on every row.
            if (m_HeaderText != null && m_HeaderText.Text == "Event")
            {
                isPosition = false;
                isView = false;
            }
            // The rank shown comes from the number of rows already in the list, so the order of
            // the queue decides each row's rank.
            anItem.GetComponentInChildren<LeaderboardItem>().Setup(loadItemQue[0].lu, leaderList.Count + 1, isPosition, isView);
            leaderList.AddItem(anItem);
            loadItemQue.RemoveAt(0);
        }
        else
        {
            CancelInvoke("LoadItemUpdate");
        }
    }

    /// <summary>
    /// A queued leaderboard user together with the rank given when it was queued.
    /// </summary>
    class PushLeadItem
    {
        public LeaderUser lu;
        public int pos;
        public PushLeadItem(LeaderUser lui, int posi)
        {
            lu = lui;
            pos = posi;
        }

    }

    //---------------
    //JSON test stuff
    //---------------

    public class etest
    {
        /// <summary>
        /// JsonReader fills the public fields of these classes by name, so a field name decides
        /// which key of the server's JSON it reads.
        /// </summary>
        public ekills[] eventKills;
    }

    public class gLeaders
    {
        public topguild[] leaders;
    }

    public class topguild
    {
        public int guildID;
        public int points;
        public int minTrophies;
        public int iconID;
        public int maxSize;
        public int memberCount;
        public int joinCode;
        public string name;
        public string guildType;
    }

    public class ekills
    {
        public int eventID;
        public topplayers[] topPlayers;
    }

    public class topplayers
    {
        public string u;
        public string k;
        public string n;
    }


    public class GuildEventInfo
    {
        public GuildEventEntry[] guildList;
    }
    public class GuildEventEntry
    {
        public int guildID;
        public int points;
        public int minTrophies;
        public int iconID;
        public int maxSize;
        public int joinCode;
        public int eventPoints;
        public int eventKills;
        public int eventWins;
        public string name;
        public string description;
        public string guildType;
        public GuildEventMember[] members;
    }
    public class GuildEventMember
    {
        public string displayName;
        public int numKills;
        public int wins;
        public int points;
    }
}
