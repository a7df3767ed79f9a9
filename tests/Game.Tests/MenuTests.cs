// Menus of the hex world (issue 9): after login the Player's HexWorld scene is up, a hub button is tapped,
// the menu shows what the login reply and the game-server stand-in hold, and one action of its own goes
// to the server and its answer is shown.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MenuTests : IDisposable
{
    private readonly LocalGameServer server;
    private readonly StringWriter output = new StringWriter();

    public MenuTests()
    {
        Engine.Reset();
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "menutests-" + Guid.NewGuid().ToString("N")));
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

    /// <summary>The seed's returning player, past the tutorial battles, logs in and the map finishes its setup.</summary>
    private void ReachHexWorld()
    {
        PlayerData.SetInt("userID", 1001);
        PlayerData.SetString("userPass", "seed-player-pass");
        PlayerData.SetInt("tutorial_batt_001", 1);
        PlayerData.SetInt("tutorial_batt_002", 1);
        PlayerData.SetInt("tutorial_batt_003", 1);
        Assert.True(Engine.LoadScene("ConnectingScene"));
        Assert.True(RunUntil(() => Engine.LoadedScene == "HexWorld" && HexWorldMainManager.Instance.setupOver), "scene: " + Engine.LoadedScene + "\n" + output);
    }

    private void Do(string command)
    {
        StandIn.Player.Command(command, output);
        Engine.Settle();
    }

    /// <summary>What the Player's look prints: the active objects and the text their widgets show.</summary>
    private static string Look()
    {
        var w = new StringWriter();
        StandIn.Player.Look(w);
        return w.ToString();
    }

    /// <summary>Runs frames until the server has answered the request just sent.</summary>
    private static void Answered()
    {
        Assert.True(RunUntil(() => statHold.serverHasResponded, 5f), "no answer from the server");
        Engine.Settle();
    }

    private static int Held(int itemID)
    {
        return statHold.userInventory.Where(i => i.item.id == itemID).Sum(i => i.quantity);
    }

    [Fact]
    public void ConsumableMenuListsThePotionsAndUsesOne()
    {
        ReachHexWorld();
        Do("tap ConsumeButton");
        Assert.NotNull(GameObject.Find("consume menu"));
        Assert.Contains("\"x2\"", Look());

        // One stack is chosen already; Use asks first, and Yes sends the item to the server.
        Do("tap buttUse");
        Assert.NotNull(GameObject.Find("Choice menu"));
        Do("tap button1");
        Answered();
        Assert.Equal(1, Held(601));
    }

    [Fact]
    public void HeroMenuShowsTheArmyAndPromotesAHero()
    {
        ReachHexWorld();
        Do("tap HeroesButton");
        string seen = Look();
        Assert.Contains("\"ALDRIC\"", seen);
        Assert.Contains("\"ROBIN\"", seen);
        Assert.Contains("\"Iron Sword\"", seen);

        // Robin's promote panel: the class he becomes and the stone it costs, which the player holds.
        HexworldMenuManager.Instance.allCharMenu.UnitSelected(2);
        HexworldMenuManager.Instance.allCharMenu.PromotePressed();
        Engine.Settle();
        Assert.NotNull(GameObject.Find("Promote menu"));
        Do("tap buttPromote");
        Answered();
        UnitStruct robin = statHold.GetUnitInfoByID(2);
        Assert.True(robin.isPromoting);
        Assert.Equal(82, robin.classID);
        Assert.Equal(0, Held(301));
    }

    [Fact]
    public void InventoryListsTheItemsAndSellsOne()
    {
        ReachHexWorld();
        Do("tap ItemsButton");
        FullInventoryMenu menu = GameObject.Find("full inventory menu").GetComponent<FullInventoryMenu>();
        Assert.Contains("\"Health Boost\"", Look());

        // The accessories tab, then the charm's row, then Sell.
        menu.SortItem();
        Engine.Settle();
        Assert.Contains("\"Lucky Charm\"", Look());
        Do("tap myLI");
        menu.SellPressed();
        Answered();
        Assert.Equal(0, Held(202));
        Assert.Equal(2560, statHold.userCurrency.coin);
        Assert.Contains("\"2560\"", Look());
    }

    [Fact]
    public void StoreSellsAHeroForCrowns()
    {
        ReachHexWorld();
        Do("tap ShopButton");
        Assert.Contains("\"Archer Recruit\"", Look());

        Do("tap myButt");
        Answered();
        Assert.Equal(3, statHold.userUnits.Count);
        Assert.Equal(70, statHold.userCurrency.gem);
        // The reward popup shows the new hero.
        Assert.NotNull(GameObject.Find("store reward menu"));
        Assert.Contains("\"Recruit Archer\"", Look());
    }
}
