// Events and dungeons, quests, tutorials, options and sound, news and notices, achievements,
// rate app, debug console: each started the way the game starts it, after login in the Player's hex world,
// one action carried out and its effect checked; then the rules these rest on.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;
using static SeedWorld;

[Collection("engine")]
public class MiscJobsTests : IDisposable
{
    private readonly LocalGameServer server;

    public MiscJobsTests()
    {
        server = SeedWorld.Start("miscjobs");
        Global.NotificationMessages = null;
    }

    public void Dispose()
    {
        SeedWorld.Stop();
        AudioListener.volume = 1f;
    }

    private static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        return go == null ? null : go.GetComponentInChildren<T>();
    }

    /// <summary>The seed's running black powder dungeon event (type 14, started three hours ago), with its notice on the hub.</summary>
    private EventState DungeonEvent()
    {
        return server.World.events.Find(e => e.type == 14);
    }

    /// <summary>A tap on the hub's notice of the event.</summary>
    private void TapNotice(int eventID)
    {
        ((ITappable)Notice(eventID).myListItem).Tap();
        Engine.Settle();
    }

    /// <summary>The hub's notice of the event, once its row has joined the hub's event list.</summary>
    private static EventNoticeListItem Notice(int eventID)
    {
        UIScrollList list = HexWorldMainManager.Instance.UIref.eventScrollList;
        foreach (EventNoticeListItem n in UnityEngine.Object.FindObjectsOfType<EventNoticeListItem>())
        {
            if (n.myEO == null || n.myEO.ID != eventID) continue;
            for (int i = 0; i < list.Count; i++)
            {
                Component item = list.GetItem(i) as Component;
                if (item != null && item.gameObject == n.myPar) return n;
            }
        }
        return null;
    }

    [Fact]
    public void EventDungeonFromTheServerOpensFromItsNoticeAndOffersItsNextBattle()
    {
        SeedWorld.ReachHexWorld();

        Assert.Equal(303, EventManager.GetEventID(EventManager.EVENT_TYPE.BLACKPOWDER_DUNGEON));
        Assert.True(EventManager.ResetEventDungeonIsActive());
        Assert.True(SeedWorld.RunUntil(() => Notice(303) != null), "the event's notice joins the hub's list");

        TapNotice(303);
        ResetDungeonProgress menu = Find<ResetDungeonProgress>("ResetDungeonProgress");
        Assert.NotNull(menu);
        Assert.Equal("Event Dungeon", menu.txtTop.Text);
        Assert.Equal("0/3", menu.txtBattlesDone.Text);
        // Daily blocks from the event's start, three hours ago: the next reset is about 21 hours away.
        Assert.StartsWith("Resets Daily in: 20H 5", menu.txtResetDate.Text);
        // The event's reward for the top floor is listed with the dungeon's rewards.
        Do("tap buttRewards");
        Assert.Equal("Coin Pouch", UnityEngine.Object.FindObjectsOfType<ResetDungeonRewListItem>().Single().txtName.Text);

        Do("tap nextBattButton");
        PreBattleSelectMenu pre = Find<PreBattleSelectMenu>("prebattleselect menu");
        Assert.NotNull(pre);
        Assert.Equal("Black Powder Gate", pre.txtTitle.Text);
        Assert.Equal(238, statHold.lastClickedHex.id);
    }

    [Fact]
    public void DungeonWithItsFirstFloorDoneOffersTheSecond()
    {
        // Floor 1 (quest 701) was won in this event's day: the server holds its quest key.
        server.World.accounts[0].keys.Add(new ServerKey { k = 4801, q = 1 });
        SeedWorld.ReachHexWorld();

        Do("tap Hex238");
        ResetDungeonProgress menu = Find<ResetDungeonProgress>("ResetDungeonProgress");
        Assert.Equal("1/3", menu.txtBattlesDone.Text);
        Do("tap nextBattButton");
        Assert.Equal("Black Powder Stair", Find<PreBattleSelectMenu>("prebattleselect menu").txtTitle.Text);
    }

    [Fact]
    public void PvpEventKillsEarnTheirRewardAndShowTheNextTier()
    {
        // Clash of heroes (type 2): a reward at 10 kills and one at 25; the player has 12 kills on the server.
        server.World.events.Add(new EventState
        {
            ID = 1, type = 2, name = "Clash of Heroes", description = "Defeat the most heroes.", icon = "",
            text1 = "{\"pvpRew\":[{\"liID\":67,\"kills\":10,\"topReq\":0},{\"liID\":68,\"kills\":25,\"topReq\":0}]}",
            timeRemaining = 3 * 86400, timeElapsed = 86400
        });
        server.World.accounts[0].eventKills[1] = 12;
        SeedWorld.ReachHexWorld();

        Assert.Equal(12, EventManager.GetEventKills(2));
        Assert.Equal(10, EventManager.totalPoints);
        Assert.Equal(1, EventManager.unlockedItemCount);
        // The 10-kill reward is claimed on reaching the map: its key is the server's now.
        Assert.True(SeedWorld.RunUntil(() => server.World.accounts[0].keys.Exists(k => k.k == 5067 && k.q > 0)));
        Assert.DoesNotContain(server.World.accounts[0].keys, k => k.k == 5068);

        Do("tap MultiButton");
        Do("tap panelEventCOH");
        event_COH_progress progress = Find<event_COH_progress>("eventProgressMenu");
        Assert.NotNull(progress);
        Assert.Equal("12", progress.txtKillCount.Text);
        Assert.Equal("next: 25", progress.txtNextRewardTier.Text);
    }

    [Fact]
    public void EventThatHasEndedIsDroppedAndItsHubButtonHidden()
    {
        // The prize wheel's event has run out: the server still lists it, with no time left.
        server.World.events.RemoveAll(e => e.type == 26);
        server.World.events.Add(new EventState { ID = 901, type = 26, name = "Prize Wheel", timeRemaining = -5 });
        SeedWorld.ReachHexWorld();
        Assert.Equal(0, EventManager.GetEventID(EventManager.EVENT_TYPE.PRIZEWHEEL));
        Assert.DoesNotContain(EventManager.GetActiveEvents(), e => e.ID == 901);
        Assert.False(HexWorldMainManager.Instance.UIref.prizewheelButton.activeSelf);
    }

    /// <summary>The seed's player before quest 4 (the church): quests 4-6 not won, so the map's tutorial box leads there.</summary>
    private void OnQuestFour() => SeedWorld.WonQuestsUpTo(server.World.accounts[0], 3);

    [Fact]
    public void QuestMarkStandsOnTheActiveQuestAndCompletingItPaysItsReward()
    {
        OnQuestFour();
        SeedWorld.ReachHexWorld();
        Hex done = Find<Hex>("Hex3");
        Hex open = Find<Hex>("Summerlands #2 - Church");
        Assert.Null(done.QuestIndicator);
        Assert.NotNull(open.QuestIndicator);
        Assert.Equal(4, open.QuestIndicator.GetComponent<QuestIndicators>().questInfo.id);

        // A won battle of quest 4 brings its key home and sends the completion; the server pays the quest's
        // reward (its two promotion stones too) and the mark moves on to the quest that the key opens.
        statHold.AddToUserKey(new KeyStruct(2004, 1));
        BattleOverData.completedQuestID = 4;
        ServerManager.Instance.CompleteQuest(4);
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 2500 + 250), "coins: " + statHold.userCurrency.coin);
        Assert.Equal(120 + 10, statHold.userCurrency.gem);
        Assert.Contains(4, server.World.accounts[0].completedQuests);
        Assert.Contains(server.World.accounts[0].items, i => i.itemID == 1 && i.q == 1 + 2);
        Assert.Contains(4, statHold.GetCompletedQuestIDList());
        Hex next = Find<Hex>("Summerlands #3 - Tavern");
        Assert.NotNull(next.QuestIndicator);
        Assert.Equal(5, next.QuestIndicator.GetComponent<QuestIndicators>().questInfo.id);
    }

    [Fact]
    public void ChurchTutorialBoxPlaysThroughByTapsToQuestFourBattle()
    {
        // The church's box: its tile, the preview's fight button, two heal pages that pick the strongest heroes,
        // the guard's page (no guard cat in the roster: it turns by itself), the pre-battle fight button.
        OnQuestFour();
        SeedWorld.ReachHexWorld();
        Play("tap myButton", "tap myButton", "tap myButton", "tap myButton");
        Assert.True(SeedWorld.RunUntil(() => Find<SpriteText>("txtL").Text == "at your command, lord!", 3f), Find<SpriteText>("txtL").Text);
        Assert.Equal(2, Find<PreBattleSelectMenu>("prebattleselect menu").pickedList.Count);
        Do("tap myButton");
        Assert.True(SeedWorld.RunUntil(() => Engine.LoadedScene == "battleScene"), "scene: " + Engine.LoadedScene);
        Assert.Equal(4, BattleOverData.completedQuestID);
    }

    [Fact]
    public void ShopTutorialBoxBuysTheHeroPackTwiceAndOpensTheBoost()
    {
        // Before quest 6 the shop's box: the store, its hero pack, buy again, the heroes, their boost.
        PlayerState me = server.World.accounts[0];
        SeedWorld.WonQuestsUpTo(me, 5);
        SeedWorld.ReachHexWorld();
        Play("tap myButton", "tap myButton", "tap myButton", "tap myButton");
        Assert.Equal(4, me.units.Count);
        Assert.Equal(120 - 2 * 45, me.gold);
        Assert.Equal("sacrifice one archer to power up a hero!", Find<SpriteText>("txtL").Text);
        Play("tap myButton");
        Assert.NotNull(GameObject.Find("fuse menu"));
    }

    [Fact]
    public void PromotionTutorialBoxOpensWithThreeStonesAndPlaysToThePromotion()
    {
        // Three promotion stones (item 1) and an idle class-51 hero: the box's heroes, promote, agree, then the
        // crowns' speed-up finishes Aldric's promotion.
        PlayerState me = server.World.accounts[0];
        me.items.Find(i => i.itemID == 1).q = 3;
        SeedWorld.ReachHexWorld();
        Assert.Equal("looks like it’s time to rank up, sir!", Find<SpriteText>("txtL").Text);
        Play("tap myButton", "tap myButton", "tap myButton");
        Assert.True(SeedWorld.RunUntil(() => Find<SpriteText>("txtR").Text.StartsWith("aw, I can’t wait!"), 5f), Find<SpriteText>("txtR").Text);
        Play("tap myButton");
        Assert.Equal(52, me.units[0].classID);
        Assert.Equal(1, me.items.Find(i => i.itemID == 1).q);
    }

    [Fact]
    public void TutorialQuestsLeftOpenAreCompletedOnReachingTheMapAndPaid()
    {
        // The server holds only quest 1 done: on the map the tutorials' guardian completes quests 2 and 3,
        // and the server pays them: coins, crowns, their keys and their reward heroes.
        PlayerState me = server.World.accounts[0];
        SeedWorld.WonQuestsUpTo(me, 1);
        SeedWorld.ReachHexWorld();
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 2500 + 150 + 200), "coins: " + statHold.userCurrency.coin);
        Assert.Equal(120 + 5 + 10, statHold.userCurrency.gem);
        Assert.Contains(3, me.completedQuests);
        Assert.Contains(me.keys, k => k.k == 1003);
        Assert.Contains(me.units, u => u.name == "Whiskers");
    }

    /// <summary>The line of the battle tutorial's page on show.</summary>
    private static string TutorialPage()
    {
        GameObject page = GameObject.Find("txtTut");
        return page == null ? null : page.GetComponent<SpriteText>().Text;
    }

    [Fact]
    public void NewPlayerPlaysTheFirstTutorialBattleByGesturesAndTaps()
    {
        // From the start scene (data and settings loaded as after boot): a new account, the story intro's
        // pages, then the loader starts the first tutorial battle, whose pages ask for each step.
        GameSettings.gameVersion = "1.0";
        Assert.True(Engine.LoadScene("startScene"));
        Assert.True(SeedWorld.RunUntil(() => Engine.LoadedScene == "storyIntro", 40f), "scene: " + Engine.LoadedScene);
        for (int page = 0; page < 20 && Engine.LoadedScene == "storyIntro"; page++)
        {
            Do("tap NextButton");
        }
        Assert.True(SeedWorld.RunUntil(() => TutorialPage() == "Drag the map to look around.", 40f), "scene: " + Engine.LoadedScene);
        Play("drag 100 50");
        Assert.Equal("Pinch to zoom in.", TutorialPage());
        Play("pinch 100");
        Assert.Equal("Turn the camera with two fingers.", TutorialPage());
        // The turn opens the story talk; at its end the hero takes the field.
        Play("rotate 30", "wait 2", "tap bcattleCutscene/nextButt", "tap bcattleCutscene/nextButt");
        Assert.True(SeedWorld.RunUntil(() => TutorialPage() == "Tap your hero."), TutorialPage());
        Play("tap tile 1,-2");
        Assert.Equal("Tap the marked tile to move there.", TutorialPage());
        Play("tap tile 3,-2", "wait 2", "tap endTurnButt");
        Assert.Equal("The enemy takes its turn.", TutorialPage());
        Assert.Equal(0, UserPrefKeys.GetInt("tutorial_batt_001", 0));
    }

    [Fact]
    public void OptionsMenuTurnsTheMusicOffAndOnAgain()
    {
        SeedWorld.ReachHexWorld();
        Do("tap OptionsButton");
        OptionMenu menu = Find<OptionMenu>("options menu");
        Assert.NotNull(menu);
        Assert.Equal("SOUND ON", menu.txtMusic.Text);
        Assert.Equal(statHold.userID.ToString(), menu.txtUser.Text);

        Do("tap buttMusic");
        Assert.Equal(0, PlayerData.GetInt("musicOn", 1));
        Assert.Equal(0f, AudioListener.volume);

        Do("tap buttMusic");
        Assert.Equal(1, PlayerData.GetInt("musicOn", 0));
        Assert.Equal(1f, AudioListener.volume);
        AudioSource music = MusicManager.Instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.True(music.loop);
    }

    [Fact]
    public void MusicTurnedOffStaysSilentOnTheMap()
    {
        PlayerData.SetInt("musicOn", 0);
        SeedWorld.ReachHexWorld();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(MusicManager.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SoundEffectsShareFiveSourcesAndTheSixthCutsTheOldest()
    {
        Database.hexSoundsDB.SoundNames[] names =
        {
            Database.hexSoundsDB.SoundNames.hex_ui_button, Database.hexSoundsDB.SoundNames.hex_ui_back, Database.hexSoundsDB.SoundNames.bat_ui_button,
            Database.hexSoundsDB.SoundNames.ui_invalid, Database.hexSoundsDB.SoundNames.gen_levelup, Database.hexSoundsDB.SoundNames.hex_collect_gold
        };
        AudioClip[] clips = names.Select(n => Database.hexSoundsDB.GetClip(n)).ToArray();
        foreach (AudioClip clip in clips)
        {
            BattleSFXManager.Instance.playClip(clip);
        }
        AudioSource[] sources = BattleSFXManager.Instance.GetComponents<AudioSource>();
        Assert.Equal(5, sources.Length);
        Assert.All(sources, s => Assert.True(s.isPlaying));
        Assert.DoesNotContain(sources, s => s.clip == clips[0]);
        Assert.Contains(sources, s => s.clip == clips[5]);
    }

    [Fact]
    public void EventNoticeOpensTheServersNoticeAndLeavingSchedulesReminders()
    {
        // The dungeon event's notice opens the event's splash, the server's notice of the event.
        DungeonEvent().text2 = "OpenSplash";
        var qualities = Enum.GetNames(typeof(statHold.Quality)).Select(q => new { Quality = q }).ToArray();
        server.World.globalMessages.Add(new NoticeState
        {
            id = 7,
            json = Newtonsoft.Json.JsonConvert.SerializeObject(new { EventID = 303, Title = "Black Powder Tower", Message = "Climb the tower before it closes!", Button1Text = "OK", qualities })
        });
        SeedWorld.ReachHexWorld();
        // The seed's login notice and the event's.
        Assert.Equal(2, Global.NotificationMessages_perm.Count);
        Assert.True(SeedWorld.RunUntil(() => Notice(303) != null));

        TapNotice(303);
        ChoicePopup popup = Find<ChoicePopup>("Choice menu");
        Assert.NotNull(popup);
        Assert.Equal("Black Powder Tower", popup.txtHead.Text);
        Assert.Equal("Climb the tower before it closes!", popup.txtBody.Text);

        // Leaving the game schedules the reminders: quests 1-6 are done, quest 17 is not.
        Do("quit");
        Assert.Contains(ELANManager.pending, n => n.message == "Trouble ahead, Sir! I don't like the look of this..." && n.delay == 6 * 3600);
    }

    [Fact]
    public void NewsOfAnAttackOnThePlayerShowsInTheMultiplayerMenu()
    {
        // The seed's battle: Grimbold attacked the player and took 40 coins and 3 trophies.
        SeedWorld.ReachHexWorld();

        Do("tap MultiButton");
        Assert.True(SeedWorld.RunUntil(() => UnityEngine.Object.FindObjectsOfType<newsListItem>().Length > 0), SeedWorld.Said.ToString());
        newsListItem news = UnityEngine.Object.FindObjectsOfType<newsListItem>().Single();
        Assert.EndsWith("Grimbold" + Color.white + " attacked you!", news.txtEvent.Text);
        Assert.Equal("40", news.txtCoin.Text);
        Assert.Equal("3", news.txtShield.Text);
        // No revenge event runs, so the defeat offers no rematch.
        Assert.False(news.isRev);
        // The battle counts as seen.
        Assert.Equal(1, PlayerData.GetInt("LatestBattleID", 0));
    }

    /// <summary>The seed's player (past quest 6, the store's quest, after which the castle stores gold), last collecting so long ago
    /// on the device's clock, by which the game counts the castle.</summary>
    private PlayerState CastleOpen(long secondsAgo)
    {
        PlayerState me = server.World.accounts.Find(a => a.dbid == 1001);
        me.lastCollectAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAgo;
        return me;
    }

    [Fact]
    public void FullCastleShowsItsNoteWhoseTapCollectsTheGold()
    {
        PlayerState me = CastleOpen(100000);
        SeedWorld.ReachHexWorld();
        Do("wait 2");
        Do("tap \"CastleCollectNotifButton(Clone)\"");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 2930, 5f), "coins: " + statHold.userCurrency.coin);
        Assert.Equal(2930, me.silver);
    }

    [Fact]
    public void CastleWithLessThanAQuarterOpensThePopupThatCollectsIt()
    {
        PlayerState me = CastleOpen(1800);
        SeedWorld.ReachHexWorld();
        // Game time does not fill the castle: the server pays what the popup shows (its clock and the game's read a second apart at most).
        Do("wait 600");
        Do("tap CastleCollectButton");
        int shown = int.Parse(GameObject.Find("CastleCollectPopup").GetComponent<CastleCollectPopup>().m_CoinCount.Text);
        Do("tap m_CollectButton");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin > 2500, 5f));
        Assert.Equal(me.silver, statHold.userCurrency.coin);
        Assert.InRange(me.silver - 2500, shown - 1, shown + 1);
    }

    [Fact]
    public void LoginNoticesHeroesButtonOpensTheHeroMenu()
    {
        SeedWorld.ReachHexWorld();
        HexworldMenuManager.Instance.currentMenu = null;
        Do("tap button2");
        Assert.Null(GameObject.Find("Choice menu"));
        Assert.Equal("AllCharMenu", HexworldMenuManager.Instance.currentMenu);
    }

    [Fact]
    public void NoticeMarkedForLoginOpensOnReachingTheMapOnce()
    {
        // The seed's notice is marked for login.
        SeedWorld.ReachHexWorld();
        ChoicePopup popup = Find<ChoicePopup>("Choice menu");
        Assert.NotNull(popup);
        Assert.Equal("Welcome, Sire", popup.txtHead.Text);
        // Shown once: the login queue is empty, the notice stays among the permanent ones.
        Assert.Empty(Global.NotificationMessages);
        Assert.Single(Global.NotificationMessages_perm);
    }

    [Fact]
    public void AchievementsAreCountedButNotReportedWhileNotSignedIn()
    {
        achievementHelper.completedIDs = null;
        UserPrefKeys.SetInt("promoteTutorial", 1);
        SeedWorld.ReachHexWorld();
        Assert.False(Social.localUser.authenticated);
        Assert.False(UserData.connectedToGameCenter);
        Assert.Contains(1, achievementHelper.completedIDs);
        Assert.DoesNotContain((int)achievementHelper.confirmCodes.e_contender, achievementHelper.completedIDs);

        // The options' Game Center button asks to sign in and show the achievements: no platform answers.
        Do("tap OptionsButton");
        Do("tap buttGC");
        Assert.False(UserData.connectedToGameCenter);
    }

    [Fact]
    public void RatePopupShowsItsPictureAndNoStopsItForGood()
    {
        SeedWorld.ReachHexWorld();
        // The content host serves the picture.
        RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-victory-ap.jpg", 14);
        Engine.Settle();
        RatePopup popup = Find<RatePopup>("Rate Popup");
        Assert.NotNull(popup);
        Assert.Equal(string.Empty, popup.txtLoading.Text);

        Do("tap \"Rate Popup/button2\"");
        Assert.Equal(1, UserPrefKeys.GetInt("disableratemenotif", 0));
        Assert.Null(GameObject.Find("Rate Popup"));

        RateApp.showRatePopup(RateApp.GetButtons(), RateApp.BaseUrl() + "rate-victory-ap.jpg", 29);
        Engine.Settle();
        Assert.Null(GameObject.Find("Rate Popup"));
    }

    [Fact]
    public void DebugConsoleRunsHelpAndReportsAnUnknownCommand()
    {
        SeedWorld.ReachHexWorld();
        GameObject go = new GameObject("DebugConsole");
        SpriteText text = go.AddComponent<SpriteText>();
        go.AddComponent<DebugMenuScript>();
        go.AddComponent<CommandLine.Console>();
        Engine.Frame();

        CommandLine.Console.Instance.Run("help");
        Assert.Equal("help\nThe following commands are available:\n", text.Text);
        Assert.False(CommandLine.Console.Instance.Run("spawn 3"));
        Assert.EndsWith("Unknown command: spawn\n", text.Text);
    }

    [Fact]
    public void NewUserRewardsOpenAfterQuestFiveAndClosingClaimsTheDay()
    {
        // The seed's player is past quest 5; the track of the new-user rewards is not yet over (its last day's key).
        server.World.accounts[0].keys.RemoveAll(k => k.k == 5266);
        SeedWorld.ReachHexWorld();
        Assert.Equal("Canvas", Find<UI46_NewUserRewards>("UI46_NewUserRewards").transform.parent.name);

        // The first day's reward, a coin pouch of 500 coins (limited item 260), reaches the player.
        Do("tap buttClose");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 3000));
        Assert.Contains(server.World.accounts[0].keys, k => k.k == 5260 && k.q == 1);
        Assert.Null(GameObject.Find("UI46_NewUserRewards"));
    }

    [Fact]
    public void ReturningPlayerPastQuestSixIsWelcomedBack()
    {
        // The seed's player is past quest 6.
        SeedWorld.ReachHexWorld();
        statusPopup popup = Find<statusPopup>("statuspoppop");
        Assert.NotNull(popup);
        Assert.Equal("Welcome back!", popup.txtHead.Text);
    }

    [Fact]
    public void SeasonalPackIsBoughtWithTokensAndRefusedForTooFew()
    {
        server.World.events.Add(new EventState
        {
            ID = 304, type = 16, name = "Harvest Festival", description = "Trade tokens for packs.", icon = "event_eventgen", text2 = "OpenHalloweenMenu",
            text1 = "{\"halloItems\":{\"n\":[101,201],\"g\":[202]}}", timeRemaining = 86400, timeElapsed = 0
        });
        server.World.accounts[0].items.Add(new ServerItem { itemID = 3254, q = 4 });
        SeedWorld.ReachHexWorld();
        Assert.True(SeedWorld.RunUntil(() => Notice(304) != null));
        TapNotice(304);
        HalloweenBuy menu = Find<HalloweenBuy>("HalloweenBuyMenu");
        Assert.Equal("Token: 4", menu.txtToken.Text);
        Assert.Equal(2, menu.rewardList.Count);

        Do("tap buyStandardButt");
        Assert.True(SeedWorld.RunUntil(() => server.World.accounts[0].items.Exists(i => i.itemID == 3254 && i.q == 1)));
        Assert.Contains(server.World.accounts[0].keys, k => k.k == 5093 && k.q == 1);
        Assert.Equal("Token: 1", menu.txtToken.Text);
        // The buy buttons come back half a second after a purchase.
        Engine.RunFor(1f);
        Do("tap buyStandardButt");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ErrorPopup>(), e => e.txtHead.Text == "Can't buy!");
    }

    [Fact]
    public void WeeklyDungeonOpensAfterQuestFourWithItsFloors()
    {
        // The seed's player is past quest 4.
        SeedWorld.ReachHexWorld();
        Do("tap Hex181");
        ResetDungeonProgress menu = Find<ResetDungeonProgress>("ResetDungeonProgress");
        Assert.Equal("0/3", menu.txtBattlesDone.Text);
        Assert.StartsWith("Resets in: ", menu.txtResetDate.Text);
        Assert.Equal(3, menu.dungList.Count);
        Do("tap nextBattButton");
        Assert.Equal("Frosthelm Gate", Find<PreBattleSelectMenu>("prebattleselect menu").txtTitle.Text);
    }

    [Fact]
    public void TalkAfterAWonQuestPagesByTapsAndReturnsToTheMap()
    {
        // The seed's player is past quest 4.
        SeedWorld.ReachHexWorld();
        BattleOverData.completedQuestID = 4;
        BattleOverData.wasVictory = 1;
        Assert.True(Engine.LoadScene("hexWorldLoader"));
        Engine.Settle();
        CutsceneMenu talk = Find<CutsceneMenu>("bcattleCutscene");
        Assert.Equal("The pass is ours, Sire.", talk.txtLeft.Text);
        Do("tap bcattleCutscene/nextButt");
        Assert.Equal("And the road east lies open.", talk.txtRight.Text);
        Do("tap bcattleCutscene/nextButt");
        Assert.True(SeedWorld.RunUntil(() => Engine.LoadedScene == "HexWorld"));
    }

    [Fact]
    public void TimeLeftNoticeShowsItsLabelInThePopupUntilClosed()
    {
        var qualities = Enum.GetNames(typeof(statHold.Quality)).Select(q => new { Quality = q }).ToArray();
        server.World.globalMessages.Insert(0, new NoticeState
        {
            id = 7,
            json = Newtonsoft.Json.JsonConvert.SerializeObject(new { EventID = 303, Title = "Black Powder Tower", Message = "Climb it!", Button1Text = "OK", DisplayOnLogin = true,
                ScriptsToAdd = new[] { "event_timeleft" }, AddTargets = new[] { "" }, qualities })
        });
        SeedWorld.ReachHexWorld();
        event_timeleft timeLeft = Find<event_timeleft>("Choice menu");
        Assert.Equal("offset", timeLeft.txtTimeleft.transform.parent.name);
        Assert.Same(timeLeft.transform, timeLeft.txtTimeleft.transform.parent.parent);
        Assert.StartsWith("02D", timeLeft.txtTimeleft.Text);
        Do("tap button1");
        Assert.True(timeLeft.txtTimeleft == null);
    }

    [Fact]
    public void QuestPreviewRewardInfoOpensWithTheItemsTitle()
    {
        // The map's tutorial box points at the church: its button opens quest 4's preview.
        OnQuestFour();
        SeedWorld.ReachHexWorld();
        Assert.Equal("marked the next battle on your map, my lord!", Find<SpriteText>("txtL").Text);
        Do("tap myButton");
        Do("tap simpleItemListItem(Clone)");
        Assert.Equal("Promotion Stone", Find<DirectionalInfoPopup>("DirectionalInfoPopup(Clone)").m_Title.Text);
    }
}
