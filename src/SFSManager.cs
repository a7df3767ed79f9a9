/*
 * Keeps one SmartFox client in a static field shared by every SFSManager, pumps its event queue
 * from FixedUpdate and sends a "cka" extension request on a timer and on resume. When
 * disconnection management is on, a lost connection resets the game's menu and world managers and
 * loads a connection-failure scene. On pause and on quit it schedules local notifications from
 * unit healing, promotion and training timers, castle collection time and completed quests.
 * Quitting also disconnects the client and clears it, so getSmartfox returns null until Awake or
 * resetSmartfox creates a new one.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using System.Collections.Generic;

public class SFSManager : MonoBehaviour
{
    /// <summary>
    /// Static so the client and its connection outlive this component; a later SFSManager in
    /// another scene reuses it, because Awake only creates one when the field is null.
    /// </summary>
    private static SmartFox smartfox;
    public bool smartfoxDebugging = false;
    public bool manageDisconnection = false;
	float repeatRate = 120.0f;
	float timecheck = 0;
    
	[SerializeField]
    public bool checkIfConnectedOnAwake = true;
    
    void Awake()
    {
    	if (smartfox == null) 
        	smartfox = new SmartFox(smartfoxDebugging);
		
        // On a freshly created client IsConnected is false, so with this flag set the
        // lost-connection path runs at once.
        if (checkIfConnectedOnAwake)
            checkIfConnected();

        smartfox.Debug = smartfoxDebugging;
        // Drops every handler on the shared client, including ones other scripts registered, so
        // they must be added again after a new SFSManager wakes; the log listener is added after
        // this for the same reason.
        smartfox.RemoveAllEventListeners();

        if (manageDisconnection)
            smartfox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);

        smartfox.AddLogListener(LogLevel.DEBUG, OnDebugMessage);
    }
    
    /// <summary>
    /// Keeps both flags and the CONNECTION_LOST listener in step; false also stops the Awake
    /// connection check for later instances that copy this state.
    /// </summary>
    public void SetManagedDisconnect(bool b)
    {
        D.LogError("SERV TEST:::::: setting managed disconnect "+b, null);
    	if (!b)
    	{
    		checkIfConnectedOnAwake = false;
    		manageDisconnection = false;
    		smartfox.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
    	}
    	else
    	{
			checkIfConnectedOnAwake = true;
			manageDisconnection = true;
    		smartfox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
    	}
    }
    

    /// <summary>
    /// Goes through OnApplicationQuit first, so notifications are rescheduled and a connected
    /// client is disconnected before a new client is created.
    /// </summary>
    public void resetSmartfox()
    {
        OnApplicationQuit();
        if (smartfox != null)
        {
            smartfox.RemoveAllEventListeners();
            smartfox = null;
        }

        smartfox = new SmartFox(smartfoxDebugging);
        
        if (manageDisconnection)
            smartfox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);

    }

    public void OnApplicationPause(bool pauseStatus)
    {

        D.LogWarning("PAUSED: " + pauseStatus);

        // Pausing schedules notifications; resuming sends a keep-alive at once instead of waiting
        // for the FixedUpdate timer.
        if (pauseStatus)
        {
            SendHealAllNotification();
            SendCastleCollectNotification();
        }

        if (!pauseStatus)
            ClientKeepAlive();
    }

    public void ClientKeepAlive()
    {
        D.Log("[SFSMANAGER] time CHECK!");
        // Sends nothing without a client, without a connection, or before login, when MySelf is
        // still null.
        if (smartfox == null)
            return;

        if (!smartfox.IsConnected)
            return;

        if (smartfox.MySelf == null)
            return;

        smartfox.Send(new ExtensionRequest("cka", new SFSObject()));
    }

    public void OnDebugMessage(BaseEvent evt)
    {
        // The log event carries its text under the "message" key.
        string message = (string)evt.Params["message"];
        D.Log("[SFS DEBUG] " + message);
    }

    private void checkIfConnected()
    {
        D.Log("[k] smartfox connection: " + smartfox.IsConnected + " st: " + StackTraceUtility.ExtractStackTrace());
        if (smartfox != null && !smartfox.IsConnected)
            performConnectionLostAction();
    }

    public SmartFox getSmartfox()
    {
        return smartfox;
    }

    void OnConnectionLost(BaseEvent e)
    {
        D.Log("connection lost: " + e);
        performConnectionLostAction();
    }
    
    public void performConnectionLostAction()
    {
        // Manager resets run only when a user id is set; the failure scene loads in every case.
        if (statHold.userID > 0)
        {

            D.Log("performConnectionLostAction: RESETTING ALL");
            D.Log("[k] disconnect: " + Application.loadedLevelName + ", stack :"+StackTraceUtility.ExtractStackTrace());
            HexWorldMainManager.Instance.setupOver = false;
            if (HexworldMenuManager.CanReset())
                HexworldMenuManager.Instance.ResetInstance();
            if (HexWorldMainManager.CanReset())
                HexWorldMainManager.Instance.ResetInstance();
            if (CombatMenu.CanReset())
                UI46_CombatMenu.instance.ResetInstance();
            if (MenuManager.CanReset())
                MenuManager.Instance.ResetInstance();
        }
        // map_id and filename are sent as null values.
        Dictionary<string, object> args = new Dictionary<string, object> ();
        args.Add("load_from", "SFSManager");
        args.Add("map_id", null);
        args.Add("filename", null);
        A.addEvent("load_connection_lost_scene", args);

        DisconnectManager.loadFailConnectSceneWithCode("Connection Lost (#804)", 804);

    }
    private void SendHealAllNotification()
    {
        // Cancels everything pending first, so each pause or quit rebuilds the schedule instead of
        // adding to it.
        Notifications.cancelAllLocalNotifications();
        
        // check each user unit to see if hp is not full
        if (statHold.userUnits != null)
        {
            // Holds the longest wait over all units: a unit resurrecting with 300 s left and one
            // needing 900 s to heal give 900, and the healed notice fires only above 20 s.
            float secondsTillFullHealthAll = 0;
            foreach (UnitStruct u in statHold.userUnits)
            {
                if (u.rezInProgress)
                {
                    if (u.GetTimeLeft() > secondsTillFullHealthAll)
                        secondsTillFullHealthAll = u.GetTimeLeft();
                }
                else if(u.GetCurrHP() < u.GetStatsWithItems().maxHP)
                {
                    int hptimeleft = formulaHold.GetTimeLeftForHP(u, u.GetCurrHP(), u.GetStatsWithItems().maxHP);
                    if (hptimeleft > secondsTillFullHealthAll)
                        secondsTillFullHealthAll = hptimeleft;
                }

                // Promotion takes precedence over training, and timers of 60 s or less get no
                // notification.
                if (u.isPromoting && u.GetTimeLeft() > 60)
                {
                    LocalNotificationHelper.PushLocal((int)u.GetTimeLeft(), u.name+" has promoted!", "fight!", 1);
                }
                else if (u.isTraining && u.GetTimeLeft() > 60)
                {
                    LocalNotificationHelper.PushLocal((int)u.GetTimeLeft(), u.name+" has learned a new skill!", "fight!", 1);
                }
            }

            if (secondsTillFullHealthAll > 20)
            {
                LocalNotificationHelper.PushLocalForced((int)secondsTillFullHealthAll, "All heroes are fully healed and awaiting orders!", "healed", 2);
            }
        }
    }
    
    private void SendCastleCollectNotification()
    {
        // castle receive space
        DateTime last_collect = CastleCollect.LastCollect.ToDateTime();
        // Gold is ready four hours after the last collection: last collect at 10:00 and now 12:30
        // gives 5400 s; if that time has passed, nothing is scheduled.
        DateTime CollectDate = last_collect.AddHours(4f);
        TimeSpan collect_ts = CollectDate - DateTime.Now;
        if (collect_ts.TotalSeconds > 0)
            LocalNotificationHelper.PushLocal((int)collect_ts.TotalSeconds, "Your castle has received a full shipment of gold, collect it now!", "gold shipment", 3);
    }

    private void CheckPromoTime()
    {
        // Clears the last-chance flag only when the promo key exists and the flag equals 1.
        if (PlayerData.HasKey("newaccount_promo") && PlayerData.GetInt("newaccount_promo_lastchance", 0) == 1)
        {
            PlayerData.SetInt("newaccount_promo_lastchance", 0);
        }
    }
    
    // see what is going on with the game, so we can send notifications
    void OnApplicationQuit()
    {
        SendHealAllNotification();
        SendCastleCollectNotification();
        CheckPromoTime();

        // The first quest missing from the order 3, 4, 5, 17, 29, 35 picks one reminder pair at 6
        // and 18 hours; when all are complete, no pair is sent.
        List<int> questList = statHold.GetCompletedQuestIDList();
        
        if (!questList.Contains(3))
        {
            D.LogWarning("[NEW FTUE local notification sent] 3");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "Sire! Your kingdom is still under siege!", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "Sire! Your kingdom is still under siege!", "Fight", 5);
        }
        else if (!questList.Contains(4))
        {
            D.LogWarning("[NEW FTUE local notification sent] 4");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "Sire! We must free the church to unlock the priest!", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "Sire! We must free the church to unlock the priest!", "Fight", 5);
        }
        else if (!questList.Contains(5))
        {
            D.LogWarning("[NEW FTUE local notification sent] 5");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "Sire! The Thief is still trapped in the Tavern!", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "Sire! The Thief is still trapped in the Tavern!", "Fight", 5);
        }
        else if (!questList.Contains(17))
        {
            D.LogWarning("[NEW FTUE local notification sent] 5 - 17");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "Trouble ahead, Sir! I don't like the look of this...", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "Trouble ahead, Sir! I don't like the look of this...", "Fight", 5);
        }
        else if (!questList.Contains(29))
        {
            D.LogWarning("[NEW FTUE local notification sent] 17 - 29");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "Ready to explore the Lion's Tomb, my Lord?", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "Ready to explore the Lion's Tomb, my Lord?", "Fight", 5);
        }
        else if (!questList.Contains(35))
        {
            D.LogWarning("[NEW FTUE local notification sent] 29 - 35");
            LocalNotificationHelper.PushLocalForced(60 * 60 * 6, "No word from Brighton! I hope they’re alright…", "Fight", 4);
            LocalNotificationHelper.PushLocalForced(60 * 60 * 18, "No word from Brighton! I hope they’re alright…", "Fight", 5);
        }
        

        // These reminders at 1, 2, 4, 7 and 30 days are scheduled on every quit.
        LocalNotificationHelper.PushLocalForced(60 * 60 * 24 * 1, "Your Heroes need you to lead them to victory!", "Fight", 6);
        LocalNotificationHelper.PushLocalForced(60 * 60 * 24 * 2, "Lead your forces to domination in the Arena!", "Fight", 7);
        LocalNotificationHelper.PushLocalForced(60 * 60 * 24 * 4, "New challenges await you in Lionheart!", "Fight", 8);
        LocalNotificationHelper.PushLocalForced(60 * 60 * 24 * 7, "Don't abandon our Heroes, m'lord!", "Fight", 9);
        LocalNotificationHelper.PushLocalForced(60 * 60 * 24 * 30, "We won't beat the Mirror without you, Sire!", "Fight", 10);
        
        
        double totalPlayTime=0;
        // Play time is only computed and logged: a start 90 s ago gives 90.
        TimeSpan ts = DateTime.Now - statHold.startTime;

        totalPlayTime = Mathf.Round((float)ts.TotalSeconds);
        
        // dont allow stupid times
        if (statHold.startTime.Year < 2010)
            totalPlayTime = 0;
        
        string nowTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        D.Log("startime: "+statHold.startTime+"    Playtime: "+totalPlayTime+" nowTime: "+nowTime);
        
        if (smartfox != null && smartfox.IsConnected)
        {
            HexWorldMainManager.Instance.setupOver = false;
            D.LogWarning("quitting");
            // Removing handlers before Disconnect keeps the CONNECTION_LOST handler from loading
            // the failure scene during a deliberate quit.
            smartfox.RemoveAllEventListeners();
            smartfox.Disconnect();
        }
        // Cleared even when not connected, so the next Awake or resetSmartfox builds a new client.
        smartfox = null;
    }
    
    void FixedUpdate()
    {
    	timecheck += Time.deltaTime;
    	// Both sides scale with timeScale: at 1 the request goes every 120 s; at 0.5 deltaTime
    	// halves and the threshold drops to 60, still about 120 real seconds.
    	if (timecheck>=repeatRate*Time.timeScale)
    	{
    		timecheck = 0;
    		ClientKeepAlive();
    	}
    	
        if (smartfox != null) 
            smartfox.ProcessEvents();
    }    
    void OnDestroy()
    {
        // Leaves the client and its connection alive for the next scene; only handlers are
        // removed.
        if (smartfox != null) 
            smartfox.RemoveAllEventListeners();
    }
}
