// What the tests of the hex world share: a fresh engine world with the game-server stand-in registered where
// the game's settings point, the seed's returning player logged in to the map, and the tear-down.
using System;
using System.IO;
using GameServer;
using StandIn;
using Xunit;

static class SeedWorld
{
    /// <summary>What the Player answered the current test's commands (a tap that found no button).</summary>
    public static readonly StringWriter Said = new StringWriter();

    public static LocalGameServer Start(string folder)
    {
        Said.GetStringBuilder().Clear();
        Engine.Reset();
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), folder + "-" + Guid.NewGuid().ToString("N")));
        Scenes.Install();
        statHold.ResetAllGameInfo();
        DownloadManager.loadResourceFile("Battle/Files/settings.json", "settings");
        common.Settings.init();
        HostInfo.init();
        LocalGameServer server = new LocalGameServer(LocalGameServer.LoadSeed());
        server.Register(HostInfo.getHostData().port);
        return server;
    }

    public static void Stop()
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

    /// <summary>A command as typed at the Player, then the frames it sets off.</summary>
    public static void Do(string command)
    {
        StandIn.Player.Command(command, Said);
        Engine.Settle();
    }

    /// <summary>`wait SECONDS` for a long wait (an hour), in frames of a second each so that it runs in seconds.</summary>
    public static void WaitLong(float seconds)
    {
        float step = Engine.FrameStep;
        Engine.FrameStep = 1f;
        try { Do("wait " + seconds); } finally { Engine.FrameStep = step; }
    }

    /// <summary>Commands a second apart, as a person taps.</summary>
    public static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            StandIn.Player.Command(command, Said);
            Engine.RunFor(1f);
        }
    }

    public static bool RunUntil(Func<bool> done, float seconds = 20f)
    {
        float end = Engine.RealNow + seconds;
        while (!done() && Engine.RealNow < end)
        {
            Engine.Frame();
        }
        return done();
    }

    /// <summary>The seed's account as if it had won quests 1 to <paramref name="n"/> only: a quest counts as won by
    /// its key 2000+N, and its give key 1000+N opens the next (the seed is past quest 6).</summary>
    public static void WonQuestsUpTo(PlayerState account, int n)
    {
        account.completedQuests.RemoveAll(q => q > n);
        account.keys.RemoveAll(k => (k.k > 1000 + n && k.k <= 1006) || (k.k > 2000 + n && k.k <= 2006));
    }

    /// <summary>The battle's data files, as the start scene leaves them loaded; battles leave the connection alone.</summary>
    public static void LoadBattleData()
    {
        DownloadManager.reset();
        foreach (string file in new[] { "skillData", "skillActionData", "mapData", "blockedTiles", "unitExternalData", "unitClass" })
        {
            DownloadManager.loadResourceFile("Battle/Files/" + file + ".json", file);
        }
        DownloadManager.loadResourceFile("Battle/Files/map1.json", "map_1_tiles");
        taldavio.Local.LocalSettings.requireConnectionInBattle = false;
    }

    /// <summary>The seed's returning player, past the tutorial battles, logs in (from SCENE on) and the map finishes its setup.</summary>
    public static void ReachHexWorld(string scene = "ConnectingScene")
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");
        PlayerData.SetInt("tutorial_batt_001", 1);
        PlayerData.SetInt("tutorial_batt_002", 1);
        PlayerData.SetInt("tutorial_batt_003", 1);
        Assert.True(Engine.LoadScene(scene));
        Assert.True(RunUntil(() => Engine.LoadedScene == "HexWorld" && HexWorldMainManager.Instance.setupOver, 40f), "scene: " + Engine.LoadedScene);
        Engine.Settle();
    }
}
