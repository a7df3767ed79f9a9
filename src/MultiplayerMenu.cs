/*
 * Runs a multiplayer hub screen. Setup fills the player's league, trophy-progress and rank labels
 * and shows or hides the event panels. It can then open a battle straight away, find a match, or
 * jump to the guild leaderboard. SetSubMenu is the one switch for child screens: it destroys the
 * current child, loads a phone or standard prefab for the requested type, parents it here and
 * places it in front. The battle target is shared state: ForceAttack, BattlePressed and the battle
 * branches read and reset forcednmyID and isrev. Update counts down the valentine block timer and
 * reruns Setup when it expires, and UpdateWithNews fills the news list with per-entry revenge
 * permission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MultiplayerMenu : GameMenu {
	
    /// <summary>
    /// Selects which child screen SetSubMenu builds. No branch there matches me or news, so
    /// selecting either only destroys the current child screen and plays the sound.
    /// </summary>
    public enum subMenuType {
        me,
        guild,
        leaders,
        leaderEvent,
        eventInfo,
        eventInfoGuild,
        news,
        battle,
        leagueRewards,
        defenderSelect,
        battleValentine
    }

    public UIButton cancelButt;
    public AutoSpriteControlBase buttFind;

    public UIScrollList newsList;

    public GameObject pvpForce;

    /// <summary>
    /// Copied onto panelMain's local position in Setup, but only when the most recent event lookup
    /// there returned an event.
    /// </summary>
    public Vector3 mainPanelPosition = new Vector3(0, 0, 0);

    private Vector3 fightPos, pickPos;

    /// <summary>
    /// Last value passed to SetSubMenu, kept here; it starts as me before any submenu is chosen.
    /// </summary>
    private subMenuType currSubMenu = subMenuType.me;

    public SpriteText txtGuild;
    public SpriteText txtName;
    public SpriteText txtDivision;
    public SpriteText txtDivProgress;
    public SpriteText txtDivProgressMax;
    public SpriteText txtLeagueBonus;
    public SpriteText txtNextLeague;
    public UIProgressBar divProgress;
    public PackedSprite iconShieldGain;
    public PackedSprite iconLeaderGain;

    public PackedSpriteSelector divisionAvatar;
    public PackedSpriteSelector divisionAvatar2;

    //leaderboard bits
    public SpriteText txtShield;
    public SpriteText txtPlusShield;
    public SpriteText txtRank;
    public SpriteText txtPlusRank;

    //stars
    public SpriteText txtLeadDiv;
    public SpriteText txtLeadName;

    /// <summary>
    /// Revenge mode flag set by ForceAttack and passed on to MultiplayerBattle.Setup. While it is
    /// true, the stored last-searched player does not replace forcednmyID. BattlePressed clears it
    /// together with the forced target.
    /// </summary>
    private bool isrev = false;

    
    //--------------EVENT STUFF---------------
    public GameObject panelMain;
    public GameObject panelEventCOH;

    //guild events
    public GameObject panelEventGuild;
    public GameObject panelEvent_guildJoinPrompt;
    public GameObject panelEvent_guildbuttons;
    public SpriteText txtGEventPoints;

    //valentine's
    public GameObject panelEventValentine;
    public GameObject buttValentineBattle;
    public SpriteText txtValentineNext;
    /// <summary>
    /// Seconds left until the next valentine time block. Setup sets it, Update counts it down, and
    /// zero or below means no countdown is running.
    /// </summary>
    private float valNextTimer = 0;

    /// <summary>
    /// Opponent handed to the battle screen. Callers here only store it when the value is above
    /// zero, and -10 is the value used when no target is forced.
    /// </summary>
    int forcednmyID = -10;

    /// <summary>
    /// Each frame while the timer is positive, frame time is subtracted and the label refreshed;
    /// this label omits the "Next in: " prefix that Setup writes. When the timer crosses zero and
    /// the block has changed, the valentine victory flag and forced target are reset. Setup is then
    /// rerun with no forced enemy and no auto-match, which recomputes the timer for the new block.
    /// </summary>
    void Update()
    {
        if (valNextTimer > 0)
        {
            valNextTimer -= Time.deltaTime;
            txtValentineNext.Text = statHold.GetTimerString((int)valNextTimer);
            if (valNextTimer <= 0)
            {
                if(EventManager.GetValentineTimeBlock() != EventManager.valBlock)
                {
                    EventManager.valVic = 0;
                    EventManager.valentineForcePVPID = -10;
                }
                Setup(-10, false);
            }
        }
    }


    
    /// <summary>
    /// isrev is stored on every call, even when forceNmyID is zero or negative, and in that case
    /// nothing else changes. With a positive ID the valentine selection flag is cleared before the
    /// chosen battle screen opens. In the plain battle branch a stored pvpLUID can still override
    /// the ID when isrevv is false.
    /// </summary>
    public void ForceAttack(int forceNmyID, bool isrevv, bool isValentine = false)
    {
        isrev = isrevv;
        if (forceNmyID > 0)
        {
            forcednmyID = forceNmyID;
            EventManager.ValentineMultiSelectionOn = false;


            if (isValentine)
            {
                SetSubMenu(subMenuType.battleValentine);
            }
            else
            {
                SetSubMenu(subMenuType.battle);
            }
        }
    }

    /// <summary>
    /// Setup runs first and may itself open a battle when forceNmyID is positive. The following
    /// SetSubMenu destroys that child, so the event progress screen is what remains.
    /// </summary>
    public void SetupIntoRewards(int forceNmyID)
    {
        Setup(forceNmyID, false);
        SetSubMenu(subMenuType.eventInfo);
    }


    /// <summary>
    /// Steps run in a fixed order: event resets, panel visibility, backdrop, labels, then the
    /// optional forced battle, auto-match and guild leaderboard. Each later SetSubMenu destroys the
    /// screen opened before it, so the last request wins. For example, a forced ID with
    /// forceLeaderboard "guild" ends on the guild leaderboard.
    /// </summary>
    public void Setup(int forceNmyID, bool autoFindMatch, string forceLeaderboard = null)
    {
        // Emptied before new events are requested, so repeated Setup calls do not stack old
        // entries.
        if (newsList != null)
        {
            if (newsList.Count > 0)
            {
                newsList.ClearList(true);
            }
        }

        //---------EVENT MEAT-------------
        if (EventManager.GetEventID(19) > 0 && EventManager.valentineForcePVPID > 0) // also check against last save time from player to see if vic needs reseting
        {
            D.LogWarning("[VAL PVP ID CHECK] last timeblock: " + EventManager.valBlock + " currblock: " + EventManager.GetValentineTimeBlock());
            // When the stored block differs from the current one, the victory flag and forced
            // valentine target are cleared, so the new block starts without an opponent.
            if (EventManager.GetValentineTimeBlock() != EventManager.valBlock)
            {
                EventManager.valVic = 0;
                EventManager.valentineForcePVPID = -10;
            }
        }
        //----------------/EVENT MEAT

        //clear out other event backdrops
        panelEventGuild.SetActive(false);
        panelEventValentine.SetActive(false);

        Backdrop.make(gameObject, this, Backdrop.MultiplayerMenu);

     //event
        EventManager.EventObject eo = EventManager.GetEventInfo(EventManager.GetEventID(2));
        if (panelEventCOH != null)
        {
            panelEventCOH.SetActive(false);
        }

        if (eo != null)
        {
            panelEventCOH.SetActive(true);
        }

        // An active guild event (ID 12) replaces the COH panel. Guild members get the buttons and
        // their event points, while non-members have the buttons hidden.
        if (panelEventGuild != null && EventManager.GetEventID(12) > 0)
        {
            eo = EventManager.GetEventInfo(EventManager.GetEventID(12));
            if (eo != null)
            {
                panelEventGuild.SetActive(true);
                panelEventCOH.SetActive(false);

                if (statHold.userInfo.guildInfo.guildID > 0)
                {
                    panelEvent_guildJoinPrompt.SetActive(false);
                    panelEvent_guildbuttons.SetActive(true);
                    txtGEventPoints.Text = statHold.userInfo.guildInfo.eventPoints.ToString();
                }
                else
                {
                    panelEvent_guildbuttons.SetActive(false); //has json entry, but isnt part of a guild
                }
            }
        }

        if (panelEventValentine != null && EventManager.GetEventID(19) > 0)
        {
            eo = EventManager.GetEventInfo(EventManager.GetEventID(19));
            if (eo != null)
            {
                // Current time is the login epoch plus seconds since app start. Subtracting
                // eo.timeElapsed plus that same startup offset gives serverTimeStart, the moment
                // the block count is measured from.
                DateTime localTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);  //current time right now
                var serverTimeStart = localTime.AddSeconds(-(eo.timeElapsed + (long)Time.realtimeSinceStartup)); //what time was on server when booted the game on this pc
                var currTimeBlock = EventManager.GetValentineTimeBlock();
                D.LogWarning("[MM] cur block: " + currTimeBlock + " st: " + serverTimeStart.ToLongDateString());
                // Blocks are 28800 seconds long, so block n+1 starts (n+1)*28800 seconds after
                // serverTimeStart. For example, block 2 gives 86400, which is one day after the
                // start.
                var nextBlockStart = (int)((currTimeBlock+1) * 28800); //calculate start time of next block
                var serverNextBlockTime = serverTimeStart.AddSeconds(nextBlockStart); //get that date
                D.LogWarning("[MM] next block " + nextBlockStart + " date: " + serverNextBlockTime.ToLongDateString() + ", " + serverNextBlockTime.ToLongTimeString());

                TimeSpan difference = serverNextBlockTime - localTime;
                D.LogWarning("[MM] nextBlockTimeDiff secs: " + difference.TotalSeconds + " hour: " + difference.TotalHours);

                // The countdown is the gap from now to the next block start. If that start is
                // three hours away, the timer is 10800 and Update counts it down from there.
                valNextTimer = (float)difference.TotalSeconds;
                
                // The valentine battle button stays hidden once valVic is 1 for this block; it
                // reappears after Update or Setup resets valVic.
                if (EventManager.valVic == 1)
                {
                    buttValentineBattle.SetActive(false);
                }
                else
                {
                    buttValentineBattle.SetActive(true);
                }

                txtValentineNext.Text = "Next in: " + statHold.GetTimerString((int)valNextTimer);

                panelEventValentine.SetActive(true);
            }
        }
        
        // Because eo is overwritten inside the guild and valentine branches, a null result there
        // cancels the move even when event 2 was found.
        if (eo != null)
        {
            panelMain.transform.localPosition = mainPanelPosition;
        }
        //-------EVENT MEAT DONE------

        if (!taldavio.Local.LocalSettings.optionMenu_AllowForcePVP)
        {
            if (pvpForce != null)
            {
                pvpForce.SetActive(false);
            }
        }


        // Cancel is wired by method name through the button's invoke fields, so renaming
        // BackToMain on the main UI object breaks it silently.
        if (cancelButt != null && HexWorldMainManager.Instance.UIref != null)
        {
            cancelButt.scriptWithMethodToInvoke = HexWorldMainManager.Instance.UIref;
            cancelButt.methodToInvoke = "BackToMain";
        }

        if (txtLeagueBonus != null)
        {
            var division = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies);
            // The bonus shown is the coin steal amount of the division that matches the current
            // trophy count.
            int currBonus = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).coinStealAmount;
            txtLeagueBonus.Text = currBonus.ToString();
        }

        // ask for multiplayer news from server //
        ServerManager.Instance.GetLatestEvents();

        txtName.Text = statHold.userInfo.displayName;
        GuildInfoStruct gInfo = statHold.userInfo.guildInfo;

        int score = statHold.userInfo.trophies;
        // divCurr drives the league name, progress bar, next-league text and leaderboard labels
        // below.
        Database.multiplayerDB.Divisions divCurr = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies);
        Database.multiplayerDB.Divisions divNext = null;

        //make sure useravatar and leader icon both make use of possible divison resource change
        if (divCurr != null && divisionAvatar != null)
        {
            // Looking up three trophies above the current maximum lands in the following division.
            // For example, a maximum of 1200 looks up 1203.
            divNext = Database.multiplayerDB.GetDivision(divCurr.maxTrophies + 3);
            txtDivision.Text = divCurr.name + " league";

            // Each listed division shows its rating popup once. The UserPrefKeys flag is set to 1
            // right after showing, so later Setup calls skip it.
            if (divCurr.name == "Steel")
            {
                if (UserPrefKeys.GetInt("ratemenotif_steel", 0) == 0)
                {
                    RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-steel-ap.jpg", 6666);
                    UserPrefKeys.SetInt("ratemenotif_steel", 1);
                }
            }
            else if (divCurr.name == "Gold")
            {
                if (UserPrefKeys.GetInt("ratemenotif_gold", 0) == 0)
                {
                    RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-gold-ap.jpg", 6667);
                    UserPrefKeys.SetInt("ratemenotif_gold", 1);
                }
            }
            else if (divCurr.name == "Black Iron")
            {
                if (UserPrefKeys.GetInt("ratemenotif_blackiro", 0) == 0)
                {
                    RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-blackiron.jpg", 6668);
                    UserPrefKeys.SetInt("ratemenotif_blackiro", 1);
                }
            }
            else if (divCurr.name == "Caersteel")
            {
                if (UserPrefKeys.GetInt("ratemenotif_caerstee", 0) == 0)
                {
                    RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-caersteel-ap.jpg", 6669);
                    UserPrefKeys.SetInt("ratemenotif_caerstee", 1);
                }
            }
            else if (divCurr.name == "Dragonglass")
            {
                if (UserPrefKeys.GetInt("ratemenotif_dragongl", 0) == 0)
                {
                    RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-dragonglass-ap.jpg", 6670);
                    UserPrefKeys.SetInt("ratemenotif_dragongl", 1);
                }
            }

            // "Max!" shows when the current maximum exceeds 9000 even if a next division exists,
            // or when the next lookup is null or has ID 0. The league name shows only when a next
            // division exists and the maximum is 9000 or less.
            if (divNext != null && divNext.ID != 0 && divCurr.maxTrophies > 9000)
            {
                if (txtNextLeague != null)
                {
                    txtNextLeague.Text = "Max!";
                }
            }
            else if (divNext != null && divNext.ID != 0)
            {
                if (txtNextLeague != null)
                {
                    txtNextLeague.Text = divNext.name + " league";
                }
            }
            else
            {
                if (txtNextLeague != null)
                {
                    txtNextLeague.Text = "Max!";
                }
            }


            // Both avatar selectors get the division's sprite, or "none" when the division has no
            // resource name.
            if (!String.IsNullOrEmpty(divCurr.resource))
            {
                divisionAvatar.SetSprite(divCurr.resource);
                divisionAvatar2.SetSprite(divCurr.resource);
            }
            else
            {
                divisionAvatar.SetSprite("none");
                divisionAvatar2.SetSprite("none");
            }
        }
        txtDivProgress.Text = statHold.userInfo.trophies.ToString();
        // The "/max" part appears only for maximums below 99999; otherwise only the raw trophy
        // count is shown.
        if (divCurr.maxTrophies < 99999)
        {
            txtDivProgressMax.Text = "/" + divCurr.maxTrophies.ToString();
        }
        else
        {
            txtDivProgressMax.Text = string.Empty;
        }

        // Floats keep the ratio fractional. For example, min 1000, max 2000 and 1500 trophies
        // gives 500/1000 = 0.5 on the bar.
        float progressRange = divCurr.maxTrophies - divCurr.minTrophies;
        float progressHere = statHold.userInfo.trophies - divCurr.minTrophies;

        float progressDecimal = progressHere / progressRange;
        divProgress.Value = progressDecimal;

        txtLeadName.Text = statHold.userInfo.displayName;
        txtLeadDiv.Text = divCurr.name;
        txtShield.Text = statHold.userInfo.trophies.ToString();
        int div = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).ID;
        // A negative leader position shows as "n/a" instead of a number.
        int lp = Database.multiplayerDB.GetLeaderPosition(statHold.userInfo.trophies, div);
        if (lp < 0)
        {
            txtRank.Text = "n/a";
        }
        else
        {
            txtRank.Text = lp.ToString();
        }


        // A positive forced ID always opens the plain battle screen here, never the valentine one,
        // and clears the valentine selection flag.
        if (forceNmyID > 0)
        {
            forcednmyID = forceNmyID;
            EventManager.ValentineMultiSelectionOn = false;
            SetSubMenu(subMenuType.battle);
        }

        // BattlePressed clears the valentine flag and, if in revenge mode, the forced target as
        // well, so auto-match opens a normal battle search.
        if (autoFindMatch)
        {
            BattlePressed();
        }

        // "guild" is the only value handled; any other string is ignored.
        if (forceLeaderboard != null)
        {
            if (forceLeaderboard == "guild")
            {
                GuildPressed();
            }
        }
    }

    public void Guildevent_JoinPressed()
    {
        HexworldMenuManager.Instance.OpenGuildmenu_browse();
    }

    public void Guildevent_RewardPressed()
    {
        SetSubMenu(subMenuType.eventInfoGuild);
    }
    /// <summary>
    /// Both the guild event leaderboard button and the event leaderboard button open the same
    /// leaderEvent screen.
    /// </summary>
    public void Guildevent_LeadPressed()
    {
        SetSubMenu(subMenuType.leaderEvent);
    }
    public void EventLeaderPressed()
    {
        SetSubMenu(subMenuType.leaderEvent);
    }

    /// <summary>
    /// An info popup found by the name "menuInfoPopup" is destroyed before the name menu opens, so
    /// both are not shown at once.
    /// </summary>
    public void ChangeName()
    {
        if (GameObject.Find("menuInfoPopup") != null)
        {
            Destroy(GameObject.Find("menuInfoPopup"));
        }
        HexworldMenuManager.Instance.OpenKongNameMenu(50, 50, 1);


    }

    /// <summary>
    /// The previous child is destroyed before anything is created, so at most one child screen
    /// exists at a time; subMenu is the field inherited from GameMenu. Every branch that builds a
    /// prefab picks the IPhone variant for either phone quality setting, parents it to this object
    /// and calls PlaceMenu.
    /// </summary>
    public void SetSubMenu(subMenuType smt)
    {
        currSubMenu = smt;

        if (subMenu != null)
        {
            Destroy(subMenu);
            subMenu = null;
        }

        //make a submenu sound
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_subbutton));

        // Three modes share the same leaderboard prefab and differ only in which setup method runs
        // on its LeaderboardMenu.
        if (currSubMenu == subMenuType.leaders || currSubMenu == subMenuType.leaderEvent || currSubMenu == subMenuType.guild)
        {
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu = (GameObject)Instantiate(Resources.Load("IPhone/Leaderboard_IPhone"));
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("prefabs/Menus/Leaderboard Menu"));
            }
            subMenu.name = "lead menu";
            subMenu.transform.parent = this.gameObject.transform;
            if (currSubMenu == subMenuType.leaders)
            {
                subMenu.GetComponent<LeaderboardMenu>().Setup();
            }
            else if (currSubMenu == subMenuType.guild)
            {
                subMenu.GetComponent<LeaderboardMenu>().SetupGuilds();
            }
            else
            {
                subMenu.GetComponent<LeaderboardMenu>().SetupEvents();
            }

            PlaceMenu(subMenu);
        }
        else if (currSubMenu == subMenuType.eventInfo)
        {
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu = (GameObject)Instantiate(Resources.Load("IPhone/event/event_COH_progress_IPhone"));
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("eventMenu/event_COH_progress"));
            }
            subMenu.name = "eventProgressMenu";
            // The menu manager's currentMenu is set to the same string as the object name so the
            // two stay in step.
            HexworldMenuManager.Instance.currentMenu = "eventProgressMenu";
            subMenu.transform.parent = this.gameObject.transform;
            subMenu.GetComponent<event_COH_progress>().Setup();
            PlaceMenu(subMenu);
        }
        else if (currSubMenu == subMenuType.eventInfoGuild)
        {
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                // Phones use the same guild progress prefab, scaled to 0.46 on x and y.
                subMenu = (GameObject)Instantiate(Resources.Load("eventMenu/event_GPVP_progress"));
                subMenu.transform.localScale = new Vector3(0.46f, 0.46f, 1f);
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("eventMenu/event_GPVP_progress"));
            }
            subMenu.name = "eventProgressMenuGuild";
            HexworldMenuManager.Instance.currentMenu = "eventProgressMenuGuild";
            subMenu.transform.parent = this.gameObject.transform;
            subMenu.GetComponent<event_GPVP_progress>().Setup();
            PlaceMenu(subMenu);
        }
        else if (currSubMenu == subMenuType.leagueRewards)
        {

            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu = (GameObject)Instantiate(Resources.Load("IPhone/LeagueRewardMenu_IPhone"));
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("menu/LeagueRewardMenu"));
            }
            // The phone league-reward prefab is additionally scaled to 0.6.
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            }
            subMenu.name = "leaguerewards";
            HexworldMenuManager.Instance.currentMenu = "leaguerewards";
            subMenu.transform.parent = this.gameObject.transform;
            subMenu.GetComponent<LeagueRewardMenu>().Setup();
            PlaceMenu(subMenu);
        }
        else if (currSubMenu == subMenuType.defenderSelect)
        {
            // No child is created here; the defender menu opens elsewhere and this whole menu
            // closes through the inherited CloseMenu.
            HexworldMenuManager.Instance.OpenDefenderMenu(); //pass on onto other menu type to open it
            CloseMenu();
        }
        else if (currSubMenu == subMenuType.battle)
        {
            D.LogError("last player searched: " + statHold.userJson.pvpLUID);
            // A positive stored pvpLUID replaces the target unless in revenge mode. So normal
            // entry resumes the last searched player, while a revenge target passed through
            // ForceAttack with isrev true is kept.
            if (statHold.userJson.pvpLUID > 0 && !isrev) // save override from beating someone manually as reset back to -10 for guild events if we've already beaten the pvp target
            {
                forcednmyID = statHold.userJson.pvpLUID;
            }

            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu = (GameObject)Instantiate(Resources.Load("IPhone/MultiBattle_IPhone"));
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("prefabs/Menus/MultiplayerBattle"));
            }
            subMenu.name = "multiBattle";
            HexworldMenuManager.Instance.currentMenu = "multiBattle";
            subMenu.transform.parent = this.gameObject.transform;
            D.LogWarning("setting up battle menu playerID: " + forcednmyID);
            subMenu.GetComponent<MultiplayerBattle>().Setup(forcednmyID, isrev, false);
            PlaceMenu(subMenu);
        }
        else if (currSubMenu == subMenuType.battleValentine)
        {
            if (statHold.userJson.pvpLUID > 0 && !isrev) // save override from beating someone manually as reset back to -10 for guild events if we've already beaten the pvp target
            {
                forcednmyID = statHold.userJson.pvpLUID;
            }

            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                subMenu = (GameObject)Instantiate(Resources.Load("IPhone/MultiBattle_IPhone"));
            }
            else
            {
                subMenu = (GameObject)Instantiate(Resources.Load("prefabs/Menus/MultiplayerBattle"));
            }
            subMenu.name = "multiBattle";
            HexworldMenuManager.Instance.currentMenu = "multiBattle";
            subMenu.transform.parent = this.gameObject.transform;

            D.LogWarning("[EventManager.valentineForcePVPID]: " + EventManager.valentineForcePVPID);
            // The valentine screen takes its target from valentineForcePVPID: -10 when none is
            // stored, otherwise the stored ID. The final true selects valentine mode. If event 19
            // is not active, neither Setup call runs.
            if (EventManager.GetEventID(19) > 0 && EventManager.valentineForcePVPID <= 0)
            {
                subMenu.GetComponent<MultiplayerBattle>().Setup(-10, isrev, true);
            }
            else if (EventManager.GetEventID(19) > 0 && EventManager.valentineForcePVPID > 0)
            {
                subMenu.GetComponent<MultiplayerBattle>().Setup(EventManager.valentineForcePVPID, isrev, true);
            }
            PlaceMenu(subMenu);
            // The refresh button is hidden only after setup and placement, which leaves valentine
            // battles without it.
            subMenu.GetComponent<MultiplayerBattle>().buttRefresh.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one news row from the quality-matched prefab, swaps its display material, passes the
    /// revenge permission to newsListItem and disables dragging before adding it to the list.
    /// </summary>
    private void AddNewsItem(newsStruct ns, bool allowRevenge)
    {
        GameObject newsItem;
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            newsItem = (GameObject)Instantiate(Resources.Load("IPhone/newsListItem_IPhone"));
        }
        else
        {
            newsItem = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/newsListItem"));
        }
        MaterialQualitySwapper.SetMyDisplayMaterial(newsItem);
        newsItem.GetComponentInChildren<newsListItem>().Setup(ns, allowRevenge);
        newsItem.GetComponentInChildren<UIListItem>().isDraggable = false;
        newsList.AddItem(newsItem);
    }

    /// <summary>
    /// Entries are handled in list order, and badRevIDs grows during the same pass, so only earlier
    /// entries can block revenge on later ones.
    /// </summary>
    public void UpdateWithNews(List<newsStruct> news)
    {
        List<int> badRevIDs = new List<int>(); //who can never use rev

        newsList.gameObject.SetActive(true);

        foreach (newsStruct ns in news)
        {
            // Entries where the player is the attacker with result 1 record the other user's ID.
            if (ns.attackerUserID == statHold.userID && ns.result == 1) //we got attacked and won
            {
                badRevIDs.Add(ns.userID); //dont allow backwards win on an incoming defense win
            }

            // For example, an entry where the player attacked X with result 1 adds X, and that row
            // keeps revenge. A later entry where X attacked the player with result 1 then matches
            // this branch and is shown without revenge.
            if (ns.userID == statHold.userID && ns.result == 1 && badRevIDs.Contains(ns.attackerUserID)) //we got attack and won, but from someone that already beat us showing a defense win after an attack
            {
                AddNewsItem(ns, false);//show but no rev
            }
            else if (ns.attackerUserID == statHold.userID && ns.result == 0 && badRevIDs.Contains(ns.userID)) //we dfended and lost, but wwere attacked by paerson same target already won againts
            {
                AddNewsItem(ns, false);//show but no rev
            }
            else
            {
                AddNewsItem(ns, true);
            }
        }
    }

    /// <summary>
    /// Leaving revenge mode also drops the forced target. The battle branch of SetSubMenu may then
    /// pick up the stored pvpLUID as the opponent.
    /// </summary>
    public void BattlePressed()
    {
        EventManager.ValentineMultiSelectionOn = false;
        if (isrev)
        {
            isrev = false;
            forcednmyID = -10;
        }
        SetSubMenu(subMenuType.battle);
    }

    public void GuildPressed()
    {
        SetSubMenu(subMenuType.guild);
    }

    public void normalLeadPressed()
    {
        SetSubMenu(subMenuType.leaders);
    }

    public void LeagueRewardsPressed()
    {
        SetSubMenu(subMenuType.leagueRewards);
    }

    public void DefenderSelectPressed()
    {
        SetSubMenu(subMenuType.defenderSelect);
    }

    /// <summary>
    /// The event leaderboard opens only on phone quality while event 2 is active; every other case
    /// gets the regular leaderboard.
    /// </summary>
    public void LeaderPressed()
    {

        EventManager.EventObject eo = EventManager.GetEventInfo(EventManager.GetEventID(2));
        if (eo != null)
        {
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                SetSubMenu(subMenuType.leaderEvent);
                return;
            }
        }

        SetSubMenu(subMenuType.leaders);
    }

    public void MePressed()
    {
        SetSubMenu(subMenuType.me);
    }

    public void NewsPressed()
    {
        SetSubMenu(subMenuType.news);
    }

    public void EventInfoPressed()
    {
        SetSubMenu(subMenuType.eventInfo);
    }

    /// <summary>
    /// The flag is set to true first, but ForceAttack with a positive ID clears it again. It
    /// therefore stays true only on the path that opens the valentine battle screen directly.
    /// </summary>
    public void ValentineButtPresed()
    {
        EventManager.ValentineMultiSelectionOn = true;
        D.LogWarning("val pressed butt, valID: "  + EventManager.valentineForcePVPID);
        if (EventManager.valentineForcePVPID > 0)
        {
            ForceAttack(EventManager.valentineForcePVPID, false, true);
        }
        else
        {
            SetSubMenu(subMenuType.battleValentine);
        }
    }

    /// <summary>
    /// The child is moved onto this menu's world position and then 5 units along its own negative z
    /// axis, since Translate defaults to local space, which puts it in front of this menu.
    /// </summary>
    private void PlaceMenu(GameObject obj)
    {
        obj.transform.position = this.transform.position;
        obj.transform.Translate(new Vector3(0, 0, -5f));
    }

    /// <summary>
    /// Destroying this object also destroys any child screen parented to it by SetSubMenu.
    /// </summary>
    public void backdropClicked()
    {
        Destroy(this.gameObject);
    }

}
