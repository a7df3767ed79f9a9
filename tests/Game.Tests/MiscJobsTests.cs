// Jobs 18-25 (events and dungeons, quests, tutorials, options and sound, news and notices, achievements,
// rate app, debug console): each started the way the game starts it, after login in the Player's hex world,
// one action carried out and its effect checked; then the rules these rest on.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MiscJobsTests : IDisposable
{
    private readonly LocalGameServer server;
    private readonly StringWriter output = new StringWriter();

    public MiscJobsTests()
    {
        Engine.Reset();
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "miscjobs-" + Guid.NewGuid().ToString("N")));
        Scenes.Install();
        statHold.ResetAllGameInfo();
        DownloadManager.loadResourceFile("Battle/Files/settings.json", "settings");
        common.Settings.init();
        HostInfo.init();
        server = new LocalGameServer(LocalGameServer.LoadSeed());
        server.Register(HostInfo.getHostData().port);
    }

    public void Dispose()
    {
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

    private static bool RunUntil(Func<bool> done, float seconds = 20f)
    {
        float end = Engine.RealNow + seconds;
        while (!done() && Engine.RealNow < end)
        {
            Engine.Frame();
        }
        return done();
    }

    private void ReachHexWorld()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");
        PlayerData.SetInt("tutorial_batt_001", 1);
        PlayerData.SetInt("tutorial_batt_002", 1);
        PlayerData.SetInt("tutorial_batt_003", 1);
        Assert.True(Engine.LoadScene("ConnectingScene"));
        RunUntil(() => Engine.LoadedScene == "HexWorld" && HexWorldMainManager.Instance.setupOver);
    }

    private void Do(string command)
    {
        StandIn.Player.Command(command, output);
        Engine.Settle();
    }

    [Fact]
    public void Explore()
    {
        var w = new StreamWriter("/tmp/misc/log.txt") { AutoFlush = true };
        System.Console.SetOut(w);
        ReachHexWorld();
        Do("look");
        System.Console.Error.WriteLine(output.ToString());
        Assert.True(false, output.ToString());
    }
}
