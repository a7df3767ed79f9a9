// Gacha and prize spinner, guild, multiplayer and leagues, leaderboards and chat: after login
// the Player's hex world is up, HexworldMenuManager opens the menu as the game does, one action of its own
// goes to the game-server stand-in, and its answer reaches the menu and statHold.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;
using static SeedWorld;

[Collection("engine")]
public class SocialTests : IDisposable
{
    private readonly LocalGameServer server;
    private readonly StringWriter log = new StringWriter();

    public SocialTests()
    {
        server = SeedWorld.Start("socialtests");
        // A fresh start of the game: no chat room joined yet, public chat, no guild invites.
        statHold.chatRoom = 0;
        ChatData.currentScope = ChatData.CHAT_SCOPE.PUBLIC;
        GuildStathold.pendingInvites.Clear();
        // The Player's screen: PreStart picks the tablet layouts, whose prefabs the Player's table wires.
        statHold.RetinaQuality = statHold.Quality.RETINA;
        Engine.LogWritten += Logged;
    }

    public void Dispose()
    {
        Engine.LogWritten -= Logged;
        statHold.RetinaQuality = statHold.Quality.NONE;
        SeedWorld.Stop();
    }

    private void Logged(string message, string stack, int type)
    {
        log.WriteLine(message);
        if (message.Contains("Exception")) log.WriteLine(stack);
    }

    /// <summary>The reward of the player's league (Bronze, key 3001) is collected: no reward menu opens over the others.</summary>
    private void LeagueRewardCollected()
    {
        Me.keys.Add(new ServerKey { k = 3001, q = 1 });
    }

    private PlayerState Me
    {
        get { return server.World.accounts.Find(a => a.dbid == 1001); }
    }

    private T Menu<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no menu named " + name + "\n" + log);
        return go.GetComponentInChildren<T>();
    }

    /// <summary>Another player on their own client: a new account, in the public chat room.</summary>
    private sealed class OtherClient
    {
        public readonly Sfs2X.SmartFox Sf = new Sfs2X.SmartFox();
        public readonly System.Collections.Generic.List<string> Heard = new System.Collections.Generic.List<string>();
        public readonly System.Collections.Generic.List<Sfs2X.Entities.Data.ISFSObject> GuildHeard = new System.Collections.Generic.List<Sfs2X.Entities.Data.ISFSObject>();

        public OtherClient(int port)
        {
            Sf.AddEventListener(Sfs2X.Core.SFSEvent.PUBLIC_MESSAGE, e => Heard.Add((string)e.Params["message"]));
            Sf.AddEventListener(Sfs2X.Core.SFSEvent.EXTENSION_RESPONSE, e =>
            {
                if ((string)e.Params["cmd"] == "hexworld.guildIMReceived") GuildHeard.Add((Sfs2X.Entities.Data.ISFSObject)e.Params["params"]);
            });
            Sf.Connect(LocalGameServer.Host, port);
            Sfs2X.Entities.Data.SFSObject p = new Sfs2X.Entities.Data.SFSObject();
            p.PutInt("lt", 4);
            p.PutUtfString("p", "other-pass");
            Sf.Send(new Sfs2X.Requests.LoginRequest(string.Empty, "other-pass", string.Empty, p));
            Sf.Send(new Sfs2X.Requests.ExtensionRequest("hexworld.joinChatRoom", new Sfs2X.Entities.Data.SFSObject()));
            Sf.ProcessEvents();
        }

        public int ID { get { return Sf.MySelf.Id; } }

        public void Say(string text)
        {
            Sf.Send(new Sfs2X.Requests.PublicMessageRequest(text));
        }
    }

    // The chat menu that the hex world opens joins the public room; a post goes out to the room
    // and another player's post shows in the menu.
    [Fact]
    public void ChatPostGoesToTheRoomAndAnotherPlayersPostShows()
    {
        SeedWorld.ReachHexWorld();
        UI46_ChatMenu chat = ChatData.currentChatMenu;
        Assert.NotNull(chat);
        Assert.Equal(1, statHold.chatRoom);
        OtherClient other = new OtherClient(HostInfo.getHostData().port);

        Do("type txt_posting Well met");
        Do("tap buttPost");
        other.Sf.ProcessEvents();
        Assert.True(other.Heard.Contains("sire aldric)^)well met"), string.Join("|", other.Heard) + " / " + chat.txt_ChatPreview.text + "\n" + log);

        other.Say("Bram)^)hail, sire");
        Engine.Settle();
        Assert.Contains("hail, sire", chat.txt_ChatPreview.text);
        Assert.Contains("Bram", chat.txt_ChatPreview.text);
    }

    [Fact]
    public void GuildChatReachesTheGuildsMembers()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[1001] = 50;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        OtherClient other = new OtherClient(HostInfo.getHostData().port);
        server.World.accounts.Find(a => a.dbid == other.ID).guildID = 100;
        Do("tap buttImg_guild");
        Assert.Equal(ChatData.CHAT_SCOPE.GUILD, ChatData.currentScope);
        Do("type txt_posting To the walls");
        Do("tap buttPost");
        other.Sf.ProcessEvents();
        Assert.Single(other.GuildHeard);
        Assert.Equal("to the walls", other.GuildHeard[0].GetUtfString("msg"));
        Assert.Equal(1001, other.GuildHeard[0].GetInt("userID"));
    }

    [Fact]
    public void ChatDropsTheMessagesOfABlockedPlayer()
    {
        SeedWorld.ReachHexWorld();
        UI46_ChatMenu chat = ChatData.currentChatMenu;
        OtherClient other = new OtherClient(HostInfo.getHostData().port);
        other.Say("Bram)^)first");
        Engine.Settle();
        Assert.Contains("first", chat.txt_ChatPreview.text);

        Do("tap blockButt");
        try
        {
            other.Say("Bram)^)second");
            Engine.Settle();
            Assert.DoesNotContain("second", chat.txt_ChatPreview.text);
        }
        finally
        {
            // The block list is the game's static state: lift it for the next test.
            ChatData.UnBlockUser(other.ID);
        }
    }

    // The hub's guild button opens the browser with the open guilds of the server's list; joining
    // one opens the guild's main menu with its members and message board; a post reaches the board.
    [Fact]
    public void GuildBrowserJoinsAGuildAndPostsOnItsBoard()
    {
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Guildmenu_browse browse = Menu<Guildmenu_browse>("guildmain browse");
        Assert.True(SeedWorld.RunUntil(() => browse.guildList.Count > 0), log.ToString());
        GuildBrowseListItem row = browse.guildList.GetItem(0).gameObject.GetComponentInChildren<GuildBrowseListItem>();
        Assert.Equal("Brighton Watch", row.txtName.Text);
        Assert.Equal("2/25", row.txtSize.Text);

        Do("tap buttJoin");
        Do("tap joinConfirmBox");
        Assert.Equal(100, statHold.userInfo.guildInfo.guildID);
        Assert.Equal(3, statHold.userInfo.guildInfo.users.Count);
        Guildmenu_main main = Menu<Guildmenu_main>("guildmain menu");
        Assert.Equal("Brighton Watch", main.txtGName.Text);
        Assert.Equal(1, main.newsList.Count);
        Assert.True(server.World.guilds[0].ranks.ContainsKey(1001));

        Do("type txtPost Glad to serve");
        main = Menu<Guildmenu_main>("guildmain menu");
        Assert.Equal(2, main.newsList.Count);
        Assert.Equal("Glad to serve", server.World.guilds[0].messages[1].message);
    }

    // A guild is created with the flag picked in the flag menu; the server takes its price and the
    // guild's main menu opens with the player as its leader.
    [Fact]
    public void GuildIsCreatedWithThePickedFlag()
    {
        Me.silver = 12000;
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttCreate");
        Do("tap flagAnchor/GuildFlagListItem(Clone)");
        Do("tap listitem/GuildFlagListItem(Clone)#7");
        Do("type txtfield_GName Lions of Aldric");
        Do("type txtfield_GDesc For the crown.");
        Do("tap buttCreateGuild");

        GuildState made = server.World.guilds.Find(g => g.guildName == "Lions of Aldric");
        Assert.NotNull(made);
        Assert.Equal(7, made.icon);
        Assert.True(made.isPublic);
        Assert.Equal(2000, Me.silver);
        Assert.Equal(made.guildID, statHold.userInfo.guildInfo.guildID);
        Assert.Equal(1, statHold.userInfo.guildInfo.users[0].rank);
        Assert.Equal(2000, statHold.userCurrency.coin);
        Assert.Equal("Lions of Aldric", Menu<Guildmenu_main>("guildmain menu").txtGName.Text);
    }

    [Fact]
    public void GuildCreationWithTooFewCoinsIsRefused()
    {
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttCreate");
        Do("type txtfield_GName Paupers");
        Do("tap buttCreateGuild");

        Assert.DoesNotContain(server.World.guilds, g => g.guildName == "Paupers");
        Assert.True(statHold.userInfo.guildInfo.guildID <= 0);
        Assert.Equal(2500, Me.silver);
    }

    [Fact]
    public void GuildInviteFromTheLoginIsAcceptedFromTheInvitedList()
    {
        Me.guildInvites.Add(100);
        SeedWorld.ReachHexWorld();
        Assert.Single(GuildStathold.pendingInvites);
        Do("tap GuildButton");
        Guildmenu_browse_invited invited = UnityEngine.Object.FindObjectOfType<Guildmenu_browse_invited>();
        Assert.Equal(1, invited.inviteList.Count);

        Do("tap GuildPendingInviteListItem(Clone)/buttJoin");
        Assert.Equal(100, statHold.userInfo.guildInfo.guildID);
        Assert.Empty(Me.guildInvites);
        Assert.Equal("Brighton Watch", Menu<Guildmenu_main>("guildmain menu").txtGName.Text);
    }

    // Two invites refused one after the other: each refusal takes its own row off the list.
    [Fact]
    public void GuildInvitesRefusedOneAfterTheOtherLeaveTheInvitedListEmpty()
    {
        server.World.guilds.Add(new GuildState { guildID = 101, guildName = "Iron Pact", maxSize = 25 });
        Me.guildInvites.Add(100);
        Me.guildInvites.Add(101);
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Guildmenu_browse_invited invited = UnityEngine.Object.FindObjectOfType<Guildmenu_browse_invited>();
        Assert.Equal(2, invited.inviteList.Count);

        Do("tap GuildPendingInviteListItem(Clone)/buttCancel");
        Assert.Equal(1, invited.inviteList.Count);
        Do("tap GuildPendingInviteListItem(Clone)/buttCancel");
        Assert.Equal(0, invited.inviteList.Count);
        Assert.Empty(Me.guildInvites);
    }

    [Fact]
    public void GuildLeaderPromotesAMember()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[2001] = 2;
        watch.ranks[1001] = 1;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Assert.Equal(1, statHold.userInfo.guildInfo.rank);

        // The rows: the player's own (no buttons), Grimbold's, Elsa's.
        Do("tap gPromoteObj#2");
        Assert.Equal("Elsa's ", UnityEngine.Object.FindObjectOfType<Guildmenu_main_promotion>().txtName.Text);
        Do("tap buttNormal");
        Assert.Equal(30, watch.ranks[2002]);
        Assert.Equal(30, statHold.userInfo.guildInfo.users.Find(u => u.userID == 2002).rank);

        Do("tap gKickobj#2");
        Assert.False(watch.ranks.ContainsKey(2002));
        Assert.DoesNotContain(statHold.userInfo.guildInfo.users, u => u.userID == 2002);
        // The menu rebuilt after the kick shows the board's one post once.
        Assert.Equal(1, Menu<Guildmenu_main>("guildmain menu").newsList.Count);
    }

    // The gacha of the running event draws a prize not yet won for its crowns; the prize's key and
    // item reach statHold and the menu counts it as collected.
    [Fact]
    public void GachaDrawTakesItsCrownsAndGivesAPrizeNotYetWonTheLastStartingTheCollectionOver()
    {
        // One of the three prizes is won already: the draw gives one of the other two.
        Me.keys.Add(new ServerKey { k = 5001, q = 1 });
        SeedWorld.ReachHexWorld();
        Do("tap myListItem");
        TrueGatcha gacha = Menu<TrueGatcha>("TrueGacha");
        Assert.Equal("Armory Chest", gacha.title.Text);
        Assert.Equal("1 / 3 collected", gacha.collected.Text);
        int charms = statHold.GetUserItem(202).quantity;

        Do("tap purchaseButton");
        Assert.Equal(100, Me.gold);
        Assert.Equal(100, statHold.userCurrency.gem);
        Assert.Equal("2 / 3 collected", gacha.collected.Text);
        int won = statHold.UserHasKey(5002) ? 5002 : 5003;
        Assert.Contains(Me.keys, k => k.k == won && k.q == 1);

        // The last prize: the client credits it and the collection starts over, on the server too.
        Do("tap purchaseButton");
        Assert.Equal("0 / 3 collected", gacha.collected.Text);
        Assert.DoesNotContain(Me.keys, k => k.k >= 5001 && k.k <= 5003 && k.q > 0);
        Assert.Equal(charms + 1, statHold.GetUserItem(202).quantity);
    }

    [Fact]
    public void GachaDrawWithTooFewCrownsIsRefused()
    {
        Me.gold = 5;
        SeedWorld.ReachHexWorld();
        Do("tap myListItem");
        Assert.Equal("Armory Chest", Menu<TrueGatcha>("TrueGacha").title.Text);
        Do("tap purchaseButton");
        Assert.Equal(5, Me.gold);
        Assert.DoesNotContain(Me.keys, k => k.k == 5002);
        Assert.Equal(5, statHold.userCurrency.gem);
    }

    // The event's gacha menu lists its prizes from the gacha store and buys the one it draws.
    [Fact]
    public void EventGachaBuysThePrizeItDraws()
    {
        LeagueRewardCollected();
        SeedWorld.ReachHexWorld();
        Do("tap ClashPackButton");
        EventGachaMenu gacha = Menu<EventGachaMenu>("event gacha menu");
        Assert.Equal("Armory Chest", gacha.txtHeader.Text);
        Assert.Equal(2, gacha.itemList.Count);
        Assert.Equal("15", gacha.txtPrice.Text);
        int items = statHold.GetUserItem(202).quantity + statHold.GetUserItem(501).quantity;

        Do("tap buybutton");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.gem == 105));
        Assert.Equal(105, Me.gold);
        // The Lucky Charm goes to the inventory; the Coin Pouch is paid out in coins.
        Assert.True(statHold.GetUserItem(202).quantity > 1 || Me.silver == 3000);
    }

    // The hub's prize button opens the wheel of the prize wheel event; the day's free spin wins a
    // prize of the wheel from the server, shown when the wheel stops.
    [Fact]
    public void PrizeSpinnerFreeSpinWinsAPrizeOfTheWheel()
    {
        SeedWorld.ReachHexWorld();
        Do("tap PrizeButton");
        PrizeSpinner spinner = Menu<PrizeSpinner>("PrizeSpinner");
        Assert.Equal("FREE SPIN!", spinner.txtNextSpin.Text);

        Do("tap spinButt");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 3000), log.ToString());
        Assert.Equal(3000, Me.silver);
        Assert.Contains(Me.keys, k => k.k == 3001);
        Assert.False(string.IsNullOrEmpty(statHold.userJson.spinday));
        Assert.Equal(statHold.userJson.spinday, (string)Me.userJSON["spinday"]);
        Assert.NotEqual("FREE SPIN!", spinner.txtNextSpin.Text);
    }

    [Fact]
    public void PrizeSpinnerSecondSpinOfTheDayNeedsASpin()
    {
        SeedWorld.ReachHexWorld();
        Do("tap PrizeButton");
        PrizeSpinner spinner = Menu<PrizeSpinner>("PrizeSpinner");
        Do("tap spinButt");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 3000));
        Engine.Settle();

        Do("tap spinButt");
        Engine.Settle();
        Assert.Equal(3000, Me.silver);
        Assert.Equal(3000, statHold.userCurrency.coin);
    }

    [Fact]
    public void PrizeSpinnerSpinBoughtWithCrownsIsSpun()
    {
        SeedWorld.ReachHexWorld();
        Do("tap PrizeButton");
        PrizeSpinner spinner = Menu<PrizeSpinner>("PrizeSpinner");
        Do("tap spinButt");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 3000));
        Engine.Settle();

        Do("tap crownButt");
        Assert.Equal(110, Me.gold);
        Assert.Equal("1", spinner.txtSpins.Text);

        Do("tap spinButt");
        Assert.True(SeedWorld.RunUntil(() => statHold.userCurrency.coin == 3500));
        Assert.Equal(3500, Me.silver);
        Assert.DoesNotContain(Me.items, i => i.itemID == 4268 && i.q > 0);
        Assert.Equal("0", spinner.txtSpins.Text);
    }

    // The hub's multiplayer button opens the menu with the player's league; a battle search gets
    // the opponent nearest in trophies from the server, shown with the shields at stake.
    [Fact]
    public void MultiplayerBattleFindsTheOpponentNearestInTrophies()
    {
        LeagueRewardCollected();
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        MultiplayerMenu multi = Menu<MultiplayerMenu>("multiplayer menu");
        Assert.Equal("Sire Aldric", multi.txtName.Text);
        Assert.Equal("Bronze league", multi.txtDivision.Text);

        Do("tap buttBattle");
        MultiplayerBattle battle = Menu<MultiplayerBattle>("multiBattle");
        Assert.Equal(2001, battle.oppID);
        Assert.Equal("Grimbold", battle.m_EnemyName.Text);
        Assert.Equal(2, battle.nmyUnits.Count);
        // 38 / (1 + 10^((40 - 55) / 400)) + 1 = 20.8: 20 at stake, one more shown.
        Assert.Equal(20, BattleLoadData.multiShieldReward);
        Assert.Equal("21", battle.m_SpoilShields.Text);
        Assert.True(battle.buttFight.gameObject.activeSelf);
        Assert.Equal(2001, statHold.userJson.pvpLUID);
    }

    // During the revenge event a news row's icon finds the attacker for revenge; the battle tab
    // pressed after it searches as usual, and its Fight opens a plain battle, not a revenge.
    [Fact]
    public void BattleTabAfterARevengeSearchOpensAPlainBattle()
    {
        LeagueRewardCollected();
        server.World.events.Add(new EventState { ID = 403, type = 24, name = "Double Revenge", text1 = "", timeRemaining = 604800, timeElapsed = 0 });
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Assert.True(SeedWorld.RunUntil(() => UnityEngine.Object.FindObjectsOfType<newsListItem>().Length > 0), log.ToString());
        Assert.True(UnityEngine.Object.FindObjectsOfType<newsListItem>().Single().isRev);
        Do("tap buttIcon");
        Assert.Equal(2001, Menu<MultiplayerBattle>("multiBattle").oppID);

        Do("tap buttBattle");
        Assert.Equal(2001, Menu<MultiplayerBattle>("multiBattle").oppID);
        Do("tap \"multiBattle/buttFight\"");
        Assert.Equal("Battle", Menu<PreBattleSelectMenu>("prebattleselect menu").txtTitle.Text);
    }

    [Fact]
    public void MultiplayerRefreshWithTooFewCoinsIsRefused()
    {
        LeagueRewardCollected();
        Me.silver = 10;
        Me.userJSON["pvpLUID"] = 2002;
        Me.userJSON["pvpRef"] = 2;
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Do("tap buttBattle");
        // The last opponent is shown again for free.
        MultiplayerBattle battle = Menu<MultiplayerBattle>("multiBattle");
        Assert.Equal(2002, battle.oppID);

        // A refresh costs 10 coins per league and refresh already made: 20.
        Do("tap buttRefresh");
        Assert.Equal(2002, battle.oppID);
        Assert.Equal(10, Me.silver);
    }

    // The defender menu starts with the defending team; once six are picked, Save makes them the
    // player's defending team on the server.
    [Fact]
    public void DefendersPickedAreSavedOnTheServer()
    {
        LeagueRewardCollected();
        // Six heroes, five of them defending.
        for (int id = 11; id <= 14; id++)
        {
            Me.units.Add(new ServerUnit { ID = id, name = "Archer" + id, classID = 81, level = 1 });
        }
        Me.defaultUnits.AddRange(new[] { 11, 12, 13 });
        // Quest 5 not yet won (its battle key): the map does not yet check the defenders against the army.
        Me.keys.RemoveAll(k => k.k == 2005);
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Do("tap buttDefenders");
        Do("tap buttSetDef");
        Assert.Equal(new[] { 1, 2, 11, 12, 13 }, Me.defaultUnits.OrderBy(x => x).ToArray());

        Do("tap defender select menu/unitList/unitListItem(Clone)/thisListItem");
        Do("tap buttSetDef");
        Assert.Equal(new[] { 1, 2, 11, 12, 13, 14 }, Me.defaultUnits.OrderBy(x => x).ToArray());
        Assert.True(statHold.UserHasKey(2043));
        Assert.Contains(Me.keys, k => k.k == 2043);
    }

    // A league reached whose reward is not yet collected opens its reward menu on the map;
    // collecting it gets the reward from the server.
    [Fact]
    public void LeagueRewardIsCollected()
    {
        SeedWorld.ReachHexWorld();
        // Once the menus are closed, the reward menu opens.
        Do("tap BackButton");
        LeagueCollectRewardMenu reward = Menu<LeagueCollectRewardMenu>("LeagueCollectRewardMenu");
        Assert.Equal("Bronze", reward.txtNewLeague.Text);
        Assert.Equal("Coin Pouch", reward.txtName.Text);

        Do("tap buttCollect");
        Assert.True(statHold.UserHasKey(3001));
        Assert.Contains(Me.keys, k => k.k == 3001);
        Assert.Equal(3000, statHold.userCurrency.coin);
    }

    // The league rewards tab lists each league's reward with the shields it needs.
    [Fact]
    public void LeagueRewardsListEachLeaguesReward()
    {
        LeagueRewardCollected();
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Do("tap buttLeagueRewards");
        LeagueRewardMenu rewards = Menu<LeagueRewardMenu>("leaguerewards");
        Assert.Equal(3, rewards.rewardList.Count);
        LeagueRewListItem silver = rewards.rewardList.GetItem(1).gameObject.GetComponentInChildren<LeagueRewListItem>();
        Assert.Equal("Silver", silver.txtSubname.Text);
        Assert.Equal("500", silver.txtShields.Text);
    }

    // While a guild event runs, the guild menu's event button opens the multiplayer menu's guild
    // event panel; its rewards button lists the event's rewards with the points they need, none for
    // a reward the guild's points have reached.
    [Theory]
    [InlineData(40, "50")]
    [InlineData(60, "0")]
    public void GuildEventRewardsOpenFromTheGuildMenu(int guildPoints, string needed)
    {
        LeagueRewardCollected();
        server.World.events.Add(new EventState { ID = 402, type = 12, name = "Guild War", text1 = "{\"pvpRew\":[{\"liID\":68,\"kills\":50,\"topReq\":0}]}", timeRemaining = 604800, timeElapsed = 0 });
        server.World.guilds[0].ranks[1001] = 50;
        server.World.others[0].eventPoints[402] = guildPoints;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttGevent");
        Do("tap buttGEventRewards");
        event_GPVP_progress progress = Menu<event_GPVP_progress>("eventProgressMenuGuild");
        Assert.Equal(1, progress.rewardItemList.Count);
        Assert.Equal(needed, progress.rewardItemList.GetItem(0).gameObject.GetComponentInChildren<eventStoreListItem>().txtKillNeeded.Text);
    }

    // The division leaderboard lists the server's players of the division (served to the start scene)
    // with the player in trophy order, the world tab every division's; the guild board lists the server's guilds.
    [Fact]
    public void LeaderboardsListTheDivisionAndTheGuilds()
    {
        LeagueRewardCollected();
        GameSettings.gameVersion = "1.0";
        SeedWorld.ReachHexWorld("startScene");
        Do("tap MultiButton");
        Do("tap buttLeaders");
        LeaderboardMenu board = Menu<LeaderboardMenu>("lead menu");
        Assert.True(SeedWorld.RunUntil(() => board.leaderList.Count == 3));
        Func<int, LeaderboardItem> row = i => board.leaderList.GetItem(i).gameObject.GetComponentInChildren<LeaderboardItem>();
        Assert.Equal(new[] { "Grimbold", "Sire Aldric", "Elsa" }, Enumerable.Range(0, 3).Select(i => row(i).txtName.Text).ToArray());
        Assert.Equal("#2", row(1).txtRank.Text);
        Do("tap m_worldbutton");
        Assert.True(SeedWorld.RunUntil(() => board.leaderList.Count == 4));
        Assert.Equal("Dame Elinor", row(0).txtName.Text);

        Do("tap buttGuildLeaders");
        board = Menu<LeaderboardMenu>("lead menu");
        Assert.True(SeedWorld.RunUntil(() => board.leaderList.Count == 1), log.ToString());
        LeaderboardGuildItem guild = board.leaderList.GetItem(0).gameObject.GetComponentInChildren<LeaderboardGuildItem>();
        Assert.Equal("Brighton Watch", guild.txtName.Text);
        Assert.Equal("75", guild.txtPoints.Text);
    }

    // The PvP event's board lists the event's top killers from the server (every player's), with the
    // player placed by the kills counted on this device.
    [Fact]
    public void EventLeaderboardListsTheEventsKillers()
    {
        LeagueRewardCollected();
        server.World.events.Add(new EventState { ID = 401, type = 2, name = "Clash of Heroes", text1 = "", timeRemaining = 604800, timeElapsed = 0 });
        Me.eventKills[401] = 3;
        server.World.others[0].eventKills[401] = 5;
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Assert.Equal("3", Menu<event_COH_multiPanel>("panelEventCOH").txtKillCount.Text);
        Do("tap buttEventLeaders");
        LeaderboardMenu board = Menu<LeaderboardMenu>("lead menu");
        Assert.True(SeedWorld.RunUntil(() => board.leaderList.Count == 2), log.ToString());
        LeaderboardItem first = board.leaderList.GetItem(0).gameObject.GetComponentInChildren<LeaderboardItem>();
        LeaderboardItem second = board.leaderList.GetItem(1).gameObject.GetComponentInChildren<LeaderboardItem>();
        Assert.Equal("Grimbold", first.txtName.Text);
        Assert.Equal("5", first.txtTrophies.Text);
        Assert.Equal("Sire Aldric", second.txtName.Text);
        Assert.Equal("3", second.txtTrophies.Text);
    }

    // During a guild event (type 12) the guild's points are its members' (the login's guildEventInfo),
    // and the event's board lists the guilds, a guild's row its members with their points.
    [Fact]
    public void GuildEventShowsTheGuildsPointsAndItsMembersBoard()
    {
        LeagueRewardCollected();
        server.World.events.Add(new EventState { ID = 401, type = 12, name = "Guild Clash", text1 = "", timeRemaining = 259200, timeElapsed = 3600 });
        Me.guildID = 100;
        server.World.guilds[0].ranks[1001] = 50;
        OtherPlayer grimbold = server.World.others[0];
        grimbold.eventKills[401] = 4;
        grimbold.eventPoints[401] = 10;
        server.World.others[1].eventPoints[401] = 5;
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        MultiplayerMenu multi = Menu<MultiplayerMenu>("multiplayer menu");
        Assert.Equal("15", multi.txtGEventPoints.Text);

        Do("tap buttGEventLeaders");
        LeaderboardMenu board = Menu<LeaderboardMenu>("lead menu");
        Assert.True(SeedWorld.RunUntil(() => board.leaderList.Count == 1), log.ToString());
        LeaderboardGuildItem guild = board.leaderList.GetItem(0).gameObject.GetComponentInChildren<LeaderboardGuildItem>();
        Assert.Equal("15", guild.txtPoints.Text);
        Do("tap buttJoin");
        Assert.Equal(3, board.guildEventUserList.Count);
        GuildeventmemberLI first = board.guildEventUserList.GetItem(0).gameObject.GetComponentInChildren<GuildeventmemberLI>();
        Assert.Equal("Grimbold", first.txtName.Text);
        Assert.Equal("10", first.txtPoints.Text);
    }

    // With no guild event running, its panel's parts stay hidden in the multiplayer menu.
    [Fact]
    public void GuildEventPartsHideWhileNoGuildEventRuns()
    {
        LeagueRewardCollected();
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Assert.NotNull(Menu<MultiplayerMenu>("multiplayer menu"));
        Assert.Null(GameObject.Find("buttJoinGuild"));
        Assert.Null(GameObject.Find("buttGEventLeaders"));
    }

    [Fact]
    public void GuildSearchFindsAGuildByItsNumber()
    {
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttSearch");
        Guildmenu_browse_search search = Menu<Guildmenu_browse_search>("guildBrowse search menu");
        Do("type txtEntry 100-4242");
        Do("tap buttFind");
        Assert.Equal(1, search.gList.Count);
        Assert.Equal("Brighton Watch", search.gList.GetItem(0).gameObject.GetComponentInChildren<GuildBrowseListItem>().txtName.Text);
    }

    [Fact]
    public void GuildSearchWithLettersIsRefused()
    {
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttSearch");
        Guildmenu_browse_search search = Menu<Guildmenu_browse_search>("guildBrowse search menu");
        Do("type txtEntry Brighton");
        Do("tap buttFind");
        Assert.Equal(0, search.gList.Count);
        Assert.Null(GameObject.Find("guildBrowse search menu"));
    }

    // The leader's options change the guild's flag and description on the server.
    [Fact]
    public void GuildOptionsChangeTheFlagAndDescription()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[2001] = 2;
        watch.ranks[1001] = 1;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttOptions");
        Do("tap flagAnchor/GuildFlagListItem(Clone)");
        Do("tap listitem/GuildFlagListItem(Clone)#4");
        Do("type txtfield_desc Watchers of the north road.");
        Do("tap buttStatus");
        Do("tap buttSave");

        Assert.Equal(4, watch.icon);
        Assert.False(watch.isPublic);
        Assert.Equal("Watchers of the north road.", watch.desc);
        Assert.Equal("Watchers of the north road.", Menu<Guildmenu_main>("guildmain menu").txtGDesc.Text);
    }

    // A member invites a player by number; the invite waits on that player's account.
    [Fact]
    public void GuildMemberInvitesAPlayer()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[1001] = 30;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        OtherClient other = new OtherClient(HostInfo.getHostData().port);
        Do("tap GuildButton");
        Do("tap GuildInviteListItem(Clone)");
        Do("type txtEntry " + other.ID);
        Do("tap buttSearch");
        Assert.Contains(100, server.World.accounts.Find(a => a.dbid == other.ID).guildInvites);
    }

    [Fact]
    public void GuildMemberLeavesTheGuild()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[1001] = 50;
        Me.guildID = 100;
        SeedWorld.ReachHexWorld();
        Do("tap GuildButton");
        Do("tap buttLeave");
        Do("tap quitConfirmBox");
        Assert.False(watch.ranks.ContainsKey(1001));
        Assert.Equal(0, Me.guildID);
        Assert.True(statHold.userInfo.guildInfo.guildID <= 0);
        Assert.Null(GameObject.Find("guildmain menu"));
    }
}
