/*
 * Holds static chat state: logs per scope, a session color per user, and a block list capped at 50
 * entries. It strips reserved tags from user text and formats server-tagged text. Announcement
 * helpers build a message from the filtered display name, then call AutoSendTaggedMessage and
 * AutoSendTaggedMessageGuild. These prefix specialChatTag, send through ServerManager, and echo to
 * the chat menu when it exists. ParseReservedTags later turns that tag into an orange "SERVER:"
 * prefix.
 */
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Core;
using System;
using System.Collections.Generic;
using UnityEngine;


public class ChatData
{
	#region SEEDED_STRINGS
	public enum CHAT_SCOPE
	{
		NONE,
		GUILD,
		PUBLIC,
		PRIVATE
	}
	
	/// <summary>
	/// Used both for chat entries and for block-list entries; the block list matches on uID only.
	/// </summary>
	public struct CHAT_LOG {
		public string username;
		public string message;
		public int timestamp;
		public int uID;
	};
	static List<CHAT_LOG> blockedUsers = new List<CHAT_LOG>();
	
	public static Dictionary<CHAT_SCOPE, List<CHAT_LOG>> chat_logs = new Dictionary<CHAT_SCOPE, List<CHAT_LOG>>(); 
	/// <summary>
	/// Filled by GetUserChatColor and kept for the session, so each user keeps one color.
	/// </summary>
	public static Dictionary<int, Color> user_colors = new Dictionary<int, Color>();
	
	public static int MAX_CHAT_MESSAGES = 50;
	static int BLOCK_USER_MAX = 50;
	public static CHAT_SCOPE currentScope = CHAT_SCOPE.PUBLIC;
	
	static UI46_ChatMenu myChatMenu = null;
	/// <summary>
	/// Finds the menu by object name on first use and caches it. Unity's overloaded null check
	/// makes a destroyed menu look null, so it is looked up again. Returns null when no such object
	/// exists, so callers test the result.
	/// </summary>
	public static UI46_ChatMenu currentChatMenu
	{
		get{
            if (myChatMenu == null)
            {
                if (GameObject.Find("u46_AChatMenu") == null)
                    return null;
				myChatMenu = GameObject.Find("u46_AChatMenu").GetComponent<UI46_ChatMenu>();
              }
			return myChatMenu;
		}
	}
	
	public static string specialChatTag = "[^t:PR]";
    public static string hideChatNameStr = ")^)";

    public static bool UserIsBlocked(int i)
	{
		foreach( CHAT_LOG cl in ChatData.blockedUsers ) {
			if (cl.uID == i) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the live list, so changes made by callers alter the block state.
	/// </summary>
	public static List<CHAT_LOG> GetBlockedUsers() {
		return ChatData.blockedUsers;
	}
	public static void AddBlockedUser(CHAT_LOG i) {
		// New entries are silently ignored once 50 users are blocked, or when their uID is already
		// present.
		if (ChatData.blockedUsers.Count >= BLOCK_USER_MAX)	{
			return;
		}
		bool hasUser = false;
		foreach(CHAT_LOG cl in blockedUsers)
		{
			if(cl.uID == i.uID)
            { hasUser = true;break;}
		}
		if (!hasUser)
			blockedUsers.Add(i);
	}

	public static void UnBlockUser(int i)
	{
		// Removes only the first match, which is enough because AddBlockedUser keeps uIDs unique.
		for (int j = 0; j < blockedUsers.Count; j++)
		{
			if(blockedUsers[j].uID == i)
			{
				blockedUsers.RemoveAt(j);
				break;
			}
		}
	}

	/// <summary>
	/// Substrings removed from user text. Matching happens after lowercasing, so "WWW" is removed
	/// as well.
	/// </summary>
	static List<string> blockStrings = new List<string>() { "http", "www", "//", "[#", "RGBA(", "</", "<color", "<?", "\\"};

	public static string StripReservedTags(string msg)
	{
		// The special tag is removed before lowercasing because its capital letters would no
		// longer match afterwards. The message comes back entirely lowercase.
		if( msg.Contains(specialChatTag) ) {
			msg = msg.Replace(specialChatTag, string.Empty);
		}
		msg = msg.ToLower();
		foreach( string s in blockStrings ) {
			if (msg.Contains(s) ) {
				msg = msg.Replace(s, string.Empty);
			}
		}
		if (msg.Contains(hideChatNameStr) ) {
			msg = msg.Replace(hideChatNameStr, string.Empty);
		}
		return msg;
	}

    public static string ParseOutPublicNameTag(string msg, out string name)
    {
        name = string.Empty;
        string realMsg = msg;
        // For "abc)^)hello", name becomes "abc" and the result is "hello". Without the marker,
        // name is empty and msg is returned unchanged. Text after a second marker is dropped.
        if (msg.Contains(hideChatNameStr))
        {
            string[] splitParts = msg.Split(new string[1] { hideChatNameStr }, System.StringSplitOptions.None);
            if (splitParts != null)
            {
                if (splitParts[0] != null)
                    name = splitParts[0];
                if (splitParts[1] != null)
                    realMsg = splitParts[1];
            }
        }
        return realMsg;
    }
    
	public static string ParseReservedTags(string msg)
	{
		// A tagged "X has found a sword!" becomes "SERVER: X has found a sword!: " wrapped in
		// orange color markup.
		if( msg.Contains(specialChatTag) ) {
			msg = msg.Replace(specialChatTag, string.Empty);
            msg = "<color=#ffa500ff>SERVER: " + msg + ": </color>";
		}
		return msg;
	}
	
	public enum AUTO_MSG_TYPE
	{
		SPECIAL
	}

    public static void AutoSendTaggedMessageGuild(AUTO_MSG_TYPE t, string msg)
    {
        // Sends only for players with a guildID above 0, and nothing is sent while chat is
        // disabled.
        if (ChatIsDisabled() || statHold.userInfo.guildInfo.guildID <= 0)
        {
            return;
        }
        if (t == AUTO_MSG_TYPE.SPECIAL)
        {
            msg = msg.Insert(0, (ChatData.specialChatTag));
        }
        ServerManager.Instance.SendGuildChatMessage(msg);
        // Apart from the server send, the message is echoed to the chat menu, if present, with an
        // empty username and the local user id. The timestamp is set but not passed on.
        CHAT_LOG cl = new CHAT_LOG();
        cl.username = string.Empty;
        cl.message = msg;
        cl.timestamp = DateTime.Now.ToTimeStamp();
        if (currentChatMenu != null)
            currentChatMenu.ReceiveGuildMessage(cl.username, cl.message, statHold.userID);
    }

	public static void AutoSendTaggedMessage(AUTO_MSG_TYPE t, string msg)
	{
		if( ChatIsDisabled() ) {
			return;
		}
		if (t == AUTO_MSG_TYPE.SPECIAL) {
			msg = msg.Insert(0, ChatData.specialChatTag);
		}
		ServerManager.Instance.SendPublicChatMessage(msg);
		CHAT_LOG cl = new CHAT_LOG();
		cl.username = string.Empty;
		cl.message = msg;
		cl.timestamp = DateTime.Now.ToTimeStamp();
        if (currentChatMenu != null)
            currentChatMenu.ReceivePublicMessage(cl.username, cl.message, statHold.userID);
	}
	
	public static bool ChatIsDisabled()
	{
		// Chat counts as disabled whenever EventManager returns a positive ID for event 25.
		if( EventManager.GetEventID(25) > 0 ) {
			return true;
		}
		return false;
	}
	
	public static Color GetUserChatColor(int userid)
	{
		Color randColor = Color.black;
		string randColorStr = string.Empty;
		if ( !ChatData.user_colors.ContainsKey(userid) ) {
			// Each color channel is drawn from 0.25 to 1, so no user gets a color darker than that
			// floor.
			randColor = new Color(UnityEngine.Random.Range(.25f, 1.0f), UnityEngine.Random.Range(.25f, 1.0f), UnityEngine.Random.Range(.25f, 1.0f));
			ChatData.user_colors[userid] = randColor;
		} else {
			randColor = ChatData.user_colors[userid];
		} 
		return randColor;
	}
    public static void TryQuestCompleteAnnouncements()
    {
        // Announces only after a victory and only for the listed quest IDs; any other ID sends
        // nothing.
        if (BattleOverData.wasVictory == 1)
        {
            if (BattleOverData.completedQuestID == 590)
            {
                SpecialQuestCompleted("Temp. of the Bear God");
            }
            else if (BattleOverData.completedQuestID == 600)
            {
                SpecialQuestCompleted("Temp. of the Bear God (H)");
            }
            else if (BattleOverData.completedQuestID == 580)
            {
                SpecialQuestCompleted("Flamemancer");
            }
            else if (BattleOverData.completedQuestID == 541)
            {
                SpecialQuestCompleted("Poisoner Lair");
            }
            else if (BattleOverData.completedQuestID == 554)
            {
                SpecialQuestCompleted("Poisoner Lair (H)");
            }
            else if (BattleOverData.completedQuestID == 388)
            {
                SpecialQuestCompleted("Wizard Tower");
            }
            else if (BattleOverData.completedQuestID == 400)
            {
                SpecialQuestCompleted("Wizard Tower (H)");
            }
            else if (BattleOverData.completedQuestID == 412)
            {
                SpecialQuestCompleted("Crypt Warrens");
            }
            else if (BattleOverData.completedQuestID == 424)
            {
                SpecialQuestCompleted("Crypt Warrens (H)");
            }
            else if (BattleOverData.completedQuestID == 361)
            {
                SpecialQuestCompleted("Frosthelm");
            }
            else if (BattleOverData.completedQuestID == 376)
            {
                SpecialQuestCompleted("Frosthelm (H)");
            }
        }
    }
    public static void SendPromoteMessage(UnitStruct selUnit)
    {        
        // Announces only promotions into rank 5 or above: a class of rank 4 gives newRank 5 and a
        // message, while rank 3 gives 4 and nothing.
        int newRank = Database.classDB.GetClassInfoByID(selUnit.classID).rank + 1;
        if (newRank < 5)
            return;
		// The display name passes through BadwordsFilter before it goes into the broadcast, which
		// goes to both public and guild chat.
		string theName = BadwordsFilter.CheckForBadWords(statHold.userInfo.displayName);
        string message = theName + " has promoted a " + Database.classDB.GetClassInfoByID(selUnit.classID).name + " to " + Database.classDB.unitRanks[newRank];
        AutoSendTaggedMessage(AUTO_MSG_TYPE.SPECIAL, message);
        AutoSendTaggedMessageGuild(AUTO_MSG_TYPE.SPECIAL, message);
    }
    public static void SendFoundItemMessage(string itemName)
    {
        D.LogError("found item: " + itemName);
		string theName = BadwordsFilter.CheckForBadWords(statHold.userInfo.displayName);
        string message = theName + " has found a " + itemName + "!";
        AutoSendTaggedMessage(AUTO_MSG_TYPE.SPECIAL, message);
        AutoSendTaggedMessageGuild(AUTO_MSG_TYPE.SPECIAL, message);
    }
    public static void SpecialQuestCompleted(string missionName)
    {
        D.LogWarning("mission item: " + missionName);
        string theName = BadwordsFilter.CheckForBadWords(statHold.userInfo.displayName);
        string message = theName + " has defeated: " + missionName + "!";
        AutoSendTaggedMessage(AUTO_MSG_TYPE.SPECIAL, message);
        AutoSendTaggedMessageGuild(AUTO_MSG_TYPE.SPECIAL, message);
    }
	#endregion
}
