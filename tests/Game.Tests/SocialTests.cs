// Gacha and prize spinner, guild, multiplayer and leagues, leaderboards and chat (jobs 13-17): after login
// the Player's hex world is up, HexworldMenuManager opens the menu as the game does, one action of its own
// goes to the game-server stand-in, and its answer reaches the menu and statHold.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SocialTests : IDisposable
{
    private readonly LocalGameServer server;
    private readonly StringWriter log = new StringWriter();

    public SocialTests()
    {
        Engine.Reset();
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "socialtests-" + Guid.NewGuid().ToString("N")));
        Scenes.Install();
        statHold.ResetAllGameInfo();
        // A fresh start of the game: no chat room joined yet.
        statHold.chatRoom = 0;
        GuildStathold.pendingInvites.Clear();
        DownloadManager.loadResourceFile("Battle/Files/settings.json", "settings");
        common.Settings.init();
        HostInfo.init();
        server = new LocalGameServer(LocalGameServer.LoadSeed());
        server.Register(HostInfo.getHostData().port);
        Engine.LogWritten += Logged;
    }

    public void Dispose()
    {
        Engine.LogWritten -= Logged;
        SFSManager m = UnityEngine.Object.FindObjectOfType<SFSManager>();
        if (m != null && m.getSmartfox() != null)
        {
            m.getSmartfox().RemoveAllEventListeners();
            m.getSmartfox().Disconnect();
            m.getSmartfox().ProcessEvents();
        }
        SfsServerRegistry.Unregister(LocalGameServer.Host, HostInfo.getHostData().port);
        Engine.Reset();
    }

    private void Logged(string message, string stack, int type)
    {
        log.WriteLine(message);
        if (message.Contains("Exception")) log.WriteLine(stack);
    }

    private static bool RunUntil(Func<bool> done, float seconds = 20f)
    {
        float end = Engine.RealNow + seconds;
        while (!done() && Engine.RealNow < end)
        {
            Engine.Frame();
        }
        return done();
    }

    private PlayerState Me
    {
        get { return server.World.accounts.Find(a => a.dbid == 1001); }
    }

    /// <summary>The seed's returning player, past the tutorial battles, logs in and the map finishes its setup.</summary>
    private void ReachHexWorld()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");
        PlayerData.SetInt("tutorial_batt_001", 1);
        PlayerData.SetInt("tutorial_batt_002", 1);
        PlayerData.SetInt("tutorial_batt_003", 1);
        Assert.True(Engine.LoadScene("ConnectingScene"));
        Assert.True(RunUntil(() => Engine.LoadedScene == "HexWorld" && HexWorldMainManager.Instance != null && HexWorldMainManager.Instance.setupOver), "scene: " + Engine.LoadedScene + "\n" + log);
        Engine.Settle();
    }

    private static T Menu<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no menu named " + name);
        return go.GetComponentInChildren<T>();
    }

    private static void Tap(string button)
    {
        StandIn.Player.Command("tap " + button, TextWriter.Null);
        Engine.Settle();
    }

    /// <summary>Another player on their own client: a new account, in the public chat room.</summary>
    private sealed class OtherClient
    {
        public readonly Sfs2X.SmartFox Sf = new Sfs2X.SmartFox();
        public readonly System.Collections.Generic.List<string> Heard = new System.Collections.Generic.List<string>();

        public OtherClient(int port)
        {
            Sf.AddEventListener(Sfs2X.Core.SFSEvent.PUBLIC_MESSAGE, e => Heard.Add((string)e.Params["message"]));
            Sf.Connect(LocalGameServer.Host, port);
            Sfs2X.Entities.Data.SFSObject p = new Sfs2X.Entities.Data.SFSObject();
            p.PutInt("lt", 4);
            p.PutUtfString("p", "other-pass");
            Sf.Send(new Sfs2X.Requests.LoginRequest(string.Empty, "other-pass", LocalGameServer.ZoneName, p));
            Sf.Send(new Sfs2X.Requests.ExtensionRequest("hexworld.joinChatRoom", new Sfs2X.Entities.Data.SFSObject()));
            Sf.ProcessEvents();
        }

        public int ID { get { return Sf.MySelf.Id; } }

        public void Say(string text)
        {
            Sf.Send(new Sfs2X.Requests.PublicMessageRequest(text));
        }
    }

    // Job 17: the chat menu that the hex world opens joins the public room; a post goes out to the room
    // and another player's post shows in the menu.
    [Fact]
    public void ChatPostGoesToTheRoomAndAnotherPlayersPostShows()
    {
        ReachHexWorld();
        UI46_ChatMenu chat = ChatData.currentChatMenu;
        Assert.NotNull(chat);
        Assert.Equal(1, statHold.chatRoom);
        OtherClient other = new OtherClient(HostInfo.getHostData().port);

        chat.txt_posting.text = "Well met";
        chat.PostMessage();
        Engine.Settle();
        other.Sf.ProcessEvents();
        Assert.True(other.Heard.Contains("sire aldric)^)well met"), string.Join("|", other.Heard) + " / " + chat.txt_ChatPreview.text + "\n" + log);

        other.Say("Bram)^)hail, sire");
        Engine.Settle();
        Assert.Contains("hail, sire", chat.txt_ChatPreview.text);
        Assert.Contains("Bram", chat.txt_ChatPreview.text);
    }

    [Fact]
    public void ChatDropsTheMessagesOfABlockedPlayer()
    {
        ReachHexWorld();
        UI46_ChatMenu chat = ChatData.currentChatMenu;
        OtherClient other = new OtherClient(HostInfo.getHostData().port);
        other.Say("Bram)^)first");
        Engine.Settle();
        Assert.Contains("first", chat.txt_ChatPreview.text);

        chat.UserWasBlocked(other.ID);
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

    // Job 14: the hub's guild button opens the browser with the open guilds of the server's list; joining
    // one opens the guild's main menu with its members and message board; a post reaches the board.
    [Fact]
    public void GuildBrowserJoinsAGuildAndPostsOnItsBoard()
    {
        ReachHexWorld();
        Tap("GuildButton");
        Guildmenu_browse browse = Menu<Guildmenu_browse>("guildmain browse");
        Assert.True(RunUntil(() => browse.guildList.Count > 0), log.ToString());
        GuildBrowseListItem row = browse.guildList.GetItem(0).gameObject.GetComponentInChildren<GuildBrowseListItem>();
        Assert.Equal("Brighton Watch", row.txtName.Text);
        Assert.Equal("2/25", row.txtSize.Text);

        row.JoinPressed();
        browse.JoinConfirm();
        Engine.Settle();
        Assert.Equal(100, statHold.userInfo.guildInfo.guildID);
        Assert.Equal(3, statHold.userInfo.guildInfo.users.Count);
        Guildmenu_main main = Menu<Guildmenu_main>("guildmain menu");
        Assert.Equal("Brighton Watch", main.txtGName.Text);
        Assert.Equal(1, main.newsList.Count);
        Assert.True(server.World.guilds[0].ranks.ContainsKey(1001));

        main.txtPost.Text = "Glad to serve";
        main.PostMessage();
        Engine.Settle();
        main = Menu<Guildmenu_main>("guildmain menu");
        Assert.Equal(2, main.newsList.Count);
        Assert.Equal("Glad to serve", server.World.guilds[0].messages[1].message);
    }

    // Job 14: a guild is created with the flag picked in the flag menu; the server takes its price and the
    // guild's main menu opens with the player as its leader.
    [Fact]
    public void GuildIsCreatedWithThePickedFlag()
    {
        Me.silver = 12000;
        ReachHexWorld();
        Tap("GuildButton");
        Guildmenu_browse browse = Menu<Guildmenu_browse>("guildmain browse");
        browse.GuildCreatePressed();
        Guildmenu_create create = Menu<Guildmenu_create>("guildBrowse create menu");
        create.SelectFlag();
        GuildFlagListItem flag = UnityEngine.Object.FindObjectsOfType<GuildFlagListItem>().First(f => f.img.CurAnimIndex == 7);
        flag.Clicked();
        create.txtfield_GName.Text = "Lions of Aldric";
        create.txtfield_GDesc.Text = "For the crown.";
        create.CreatePressed();
        Engine.Settle();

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
        ReachHexWorld();
        Tap("GuildButton");
        Menu<Guildmenu_browse>("guildmain browse").GuildCreatePressed();
        Guildmenu_create create = Menu<Guildmenu_create>("guildBrowse create menu");
        create.txtfield_GName.Text = "Paupers";
        create.CreatePressed();
        Engine.Settle();

        Assert.DoesNotContain(server.World.guilds, g => g.guildName == "Paupers");
        Assert.True(statHold.userInfo.guildInfo.guildID <= 0);
        Assert.Equal(2500, Me.silver);
    }

    [Fact]
    public void GuildInviteFromTheLoginIsAcceptedFromTheInvitedList()
    {
        Me.guildInvites.Add(100);
        ReachHexWorld();
        Assert.Single(GuildStathold.pendingInvites);
        Tap("GuildButton");
        Guildmenu_browse_invited invited = UnityEngine.Object.FindObjectOfType<Guildmenu_browse_invited>();
        Assert.Equal(1, invited.inviteList.Count);

        invited.inviteList.GetItem(0).gameObject.GetComponentInChildren<GuildPendingInviteListItem>().JoinPressed();
        Engine.Settle();
        Assert.Equal(100, statHold.userInfo.guildInfo.guildID);
        Assert.Empty(Me.guildInvites);
        Assert.Equal("Brighton Watch", Menu<Guildmenu_main>("guildmain menu").txtGName.Text);
    }

    [Fact]
    public void GuildLeaderPromotesAMember()
    {
        GuildState watch = server.World.guilds[0];
        watch.ranks[2001] = 2;
        watch.ranks[1001] = 1;
        Me.guildID = 100;
        ReachHexWorld();
        Tap("GuildButton");
        Guildmenu_main main = Menu<Guildmenu_main>("guildmain menu");
        Assert.Equal(1, statHold.userInfo.guildInfo.rank);

        main.OpenPromoteOption(statHold.userInfo.guildInfo.users.Find(u => u.userID == 2002));
        UnityEngine.Object.FindObjectOfType<Guildmenu_main_promotion>().SetNormal();
        Engine.Settle();
        Assert.Equal(30, watch.ranks[2002]);
        Assert.Equal(30, statHold.userInfo.guildInfo.users.Find(u => u.userID == 2002).rank);
    }

    // Job 13: the gacha of the running event draws a prize not yet won for its crowns; the prize's key and
    // item reach statHold and the menu counts it as collected.
    [Fact]
    public void GachaDrawTakesItsCrownsAndGivesAPrizeNotYetWon()
    {
        // Two of the three prizes are won already: the draw can only give the Lucky Charm (key 5002).
        Me.keys.Add(new ServerKey { k = 5001, q = 1 });
        Me.keys.Add(new ServerKey { k = 5003, q = 1 });
        ReachHexWorld();
        HexworldMenuManager.Instance.OpenTrueGacha();
        Engine.Settle();
        TrueGatcha gacha = Menu<TrueGatcha>("TrueGacha");
        Assert.Equal("Armory Chest", gacha.title.Text);
        Assert.Equal("2 / 3 collected", gacha.collected.Text);
        int charms = statHold.GetUserItem(202).quantity;

        gacha.Purchase();
        Engine.Settle();
        Assert.Equal(100, Me.gold);
        Assert.Equal(100, statHold.userCurrency.gem);
        Assert.True(statHold.UserHasKey(5002));
        Assert.Equal("3 / 3 collected", gacha.collected.Text);
        Assert.Equal(charms + 1, statHold.GetUserItem(202).quantity);
    }

    [Fact]
    public void GachaDrawWithTooFewCrownsIsRefused()
    {
        Me.gold = 5;
        ReachHexWorld();
        HexworldMenuManager.Instance.OpenTrueGacha();
        Engine.Settle();
        Menu<TrueGatcha>("TrueGacha").Purchase();
        Engine.Settle();
        Assert.Equal(5, Me.gold);
        Assert.DoesNotContain(Me.keys, k => k.k == 5002);
        Assert.Equal(5, statHold.userCurrency.gem);
    }

    // Job 13: the hub's prize button opens the wheel of the prize wheel event; the day's free spin wins a
    // prize of the wheel from the server, shown when the wheel stops.
    [Fact]
    public void PrizeSpinnerFreeSpinWinsAPrizeOfTheWheel()
    {
        ReachHexWorld();
        Tap("PrizeButton");
        PrizeSpinner spinner = Menu<PrizeSpinner>("PrizeSpinner");
        Assert.Equal("FREE SPIN!", spinner.txtNextSpin.Text);

        spinner.SpinPressed();
        Assert.True(RunUntil(() => statHold.userCurrency.coin == 3000), log.ToString());
        Assert.Equal(3000, Me.silver);
        Assert.Contains(Me.keys, k => k.k == 3001);
        Assert.False(string.IsNullOrEmpty(statHold.userJson.spinday));
        Assert.Equal(statHold.userJson.spinday, (string)Me.userJSON["spinday"]);
        Assert.NotEqual("FREE SPIN!", spinner.txtNextSpin.Text);
    }

    [Fact]
    public void PrizeSpinnerSecondSpinOfTheDayNeedsASpin()
    {
        ReachHexWorld();
        Tap("PrizeButton");
        PrizeSpinner spinner = Menu<PrizeSpinner>("PrizeSpinner");
        spinner.SpinPressed();
        Assert.True(RunUntil(() => statHold.userCurrency.coin == 3000));
        Engine.Settle();

        spinner.SpinPressed();
        Engine.Settle();
        Assert.Equal(3000, Me.silver);
        Assert.Equal(3000, statHold.userCurrency.coin);
    }
}
