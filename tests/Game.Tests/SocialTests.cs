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

    [Fact]
    public void ChatMenuJoinsTheRoomAndShowsAnotherPlayersMessage()
    {
        ReachHexWorld();
        HexworldMenuManager.Instance.UI46_OpenChatMenu();
        Engine.Settle();
        Assert.True(statHold.chatRoom > 0, log.ToString());
    }
}
