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
}
