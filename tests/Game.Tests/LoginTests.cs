// Login and connection: loginAlt with SFSManager and ServerManager against the game-server stand-in,
// in the Player's scenes, and the branches the login rests on (failed connection, login error, lost connection).
using System;
using System.IO;
using GameServer;
using StandIn;
using Xunit;
using static SeedWorld;

[Collection("engine")]
public class LoginTests : IDisposable
{
    private readonly LocalGameServer server;

    public LoginTests()
    {
        Engine.Reset();
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "logintests-" + Guid.NewGuid().ToString("N")));
        Scenes.Install();
        statHold.Reset();
        statHold.userID = 0;
        statHold.HasLoggedIn = false;
        DisconnectManager.failConnectReason = string.Empty;
        // The server's address as the start scene takes it from the settings file.
        DownloadManager.loadResourceFile("Battle/Files/settings.json", "settings");
        common.Settings.init();
        HostInfo.init();
        server = new LocalGameServer(LocalGameServer.LoadSeed());
        server.Register(HostInfo.getHostData().port);
    }

    public void Dispose()
    {
        // The client is shared through SFSManager's static field: a scene with an SFSManager hands it over,
        // and it is closed so the next test starts unconnected.
        Engine.LoadScene("ConnectingScene");
        SeedWorld.Stop();
    }

    [Fact]
    public void ReturningPlayerLogsInAndReachesTheHexWorldLoader()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");

        Assert.True(Engine.LoadScene("ConnectingScene"));
        Assert.True(RunUntil(() => Engine.LoadedScene == "hexWorldLoader"), "scene: " + Engine.LoadedScene);

        Assert.Equal(1001, statHold.userID);
        Assert.Equal("Sire Aldric", statHold.userInfo.displayName);
        Assert.Equal(2500, statHold.initialPlayerCurrency.coin);
        Assert.Equal(120, statHold.initialPlayerCurrency.gem);
        Assert.Equal(2, statHold.userUnits.Count);
        Assert.Equal(81, statHold.GetUnitInfoByID(2).classID);
        Assert.True(statHold.HasLoggedIn);
        // ServerManager took its part: the tavern's recruits are set up, and it talks through the client that logged in.
        Assert.NotEmpty(statHold.tavernUnits);
        Assert.Equal(1001, ServerManager.Instance.sf.MySelf.Id);
    }

    [Fact]
    public void NewPlayerGetsAnAccountAndSeesTheStoryIntro()
    {
        Assert.True(Engine.LoadScene("loginScreenTest"));
        Assert.True(RunUntil(() => Engine.LoadedScene == "storyIntro"), "scene: " + Engine.LoadedScene);

        int dbid = PlayerData.GetInt("userID", 0);
        Assert.True(dbid > 0);
        Assert.Equal(dbid, statHold.userID);
        Assert.Equal("User_" + dbid, PlayerData.GetString("userName", null));
        // The password saved is the one the account was made with: the next login is accepted.
        PlayerState account = server.World.accounts.Find(a => a.dbid == dbid);
        Assert.Equal(account.password, PlayerData.GetString("userPass", null));
        Assert.Single(statHold.userUnits);
    }

    [Fact]
    public void NoServerAtTheSettingsAddressOpensTheFailScene()
    {
        SfsServerRegistry.Unregister(LocalGameServer.Host, HostInfo.getHostData().port);

        Assert.True(Engine.LoadScene("ConnectingScene"));
        Assert.True(RunUntil(() => Engine.LoadedScene == DisconnectManager.FAIL_CONNECT_SCENE), "scene: " + Engine.LoadedScene);
        Assert.Equal("Connection Error (#806)", DisconnectManager.failConnectReason);
    }

    [Fact]
    public void WrongPasswordOpensTheFailSceneWithTheLoginError()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "not-the-password");

        Assert.True(Engine.LoadScene("loginScreenTest"));
        Assert.True(RunUntil(() => Engine.LoadedScene == DisconnectManager.FAIL_CONNECT_SCENE), "scene: " + Engine.LoadedScene);
        Assert.Equal("user: 1001", DisconnectManager.failConnectReason);
        Assert.False(statHold.HasLoggedIn);
    }

    [Fact]
    public void ConnectionDroppedDuringLoginOpensTheFailScene()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");

        Assert.True(Engine.LoadScene("loginScreenTest"));
        Engine.Frame();
        StandIn.Player.Command("drop", Said);
        Assert.True(RunUntil(() => Engine.LoadedScene == DisconnectManager.FAIL_CONNECT_SCENE), "scene: " + Engine.LoadedScene);
        Assert.Equal("Connection Lost (#808)", DisconnectManager.failConnectReason);
    }

    [Fact]
    public void ConnectionLostInTheHexWorldOpensTheFailSceneThatReconnects()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");
        Assert.True(Engine.LoadScene("loginScreenTest"));
        Assert.True(RunUntil(() => Engine.LoadedScene == "hexWorldLoader"), "scene: " + Engine.LoadedScene);

        StandIn.Player.Command("drop", Said);
        Assert.True(RunUntil(() => Engine.LoadedScene == DisconnectManager.FAIL_CONNECT_SCENE), "scene: " + Engine.LoadedScene);
        Assert.Equal("Connection Lost (#804)", DisconnectManager.failConnectReason);
        // The fail scene tries once on its own, then starts the game over and logs in again.
        Assert.True(RunUntil(() => Engine.LoadedScene == "startScene"), "scene: " + Engine.LoadedScene);
        Assert.True(RunUntil(() => Engine.LoadedScene == "hexWorldLoader"), "scene: " + Engine.LoadedScene);
    }
}
