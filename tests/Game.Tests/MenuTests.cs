// Menus of the hex world (battle set-up, army, train, promote, fuse, inventory, store, the multiplayer
// battle): after login the Player's HexWorld scene is up, a hub button is tapped, the menu shows what the
// login reply and the game-server stand-in hold, and one action of its own goes to the server and its answer
// is shown.
using System;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Tile;
using static SeedWorld;

[Collection("engine")]
public class MenuTests : IDisposable
{
    private readonly LocalGameServer server;

    public MenuTests()
    {
        server = SeedWorld.Start("menutests");
    }

    public void Dispose()
    {
        SeedWorld.Stop();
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
        Assert.True(SeedWorld.RunUntil(() => statHold.serverHasResponded, 5f), "no answer from the server");
        Engine.Settle();
    }

    private static int Held(int itemID)
    {
        return statHold.userInventory.Where(i => i.item.id == itemID).Sum(i => i.quantity);
    }

    [Fact]
    public void ConsumableMenuListsThePotionsAndUsesOneThatHealsTheHurtHeroes()
    {
        // Aldric came home hurt from a battle.
        ServerUnit aldric = server.World.accounts[0].units[0];
        aldric.hp = 40;
        aldric.hpSavedAt = server.Clock();
        SeedWorld.ReachHexWorld();
        Assert.True(statHold.GetUnitInfoByID(1).GetCurrHP() < 100);
        Do("tap ConsumeButton");
        Assert.NotNull(GameObject.Find("consume menu"));
        Assert.Contains("\"x2\"", Look());

        // One stack is chosen already; Use asks first, and Yes sends the item to the server.
        Do("tap buttUse");
        Assert.NotNull(GameObject.Find("Choice menu"));
        Do("tap button1");
        Answered();
        Assert.Equal(1, Held(2944));
        Assert.Contains("\"x1\"", Look());
        Assert.Equal(statHold.GetUnitInfoByID(1).GetStatsWithItems().maxHP, statHold.GetUnitInfoByID(1).GetCurrHP());
        Assert.Null(aldric.hp);
    }

    [Fact]
    public void HeroMenuShowsTheArmyAndPromotesAHero()
    {
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        string seen = Look();
        Assert.Contains("\"ALDRIC\"", seen);
        Assert.Contains("\"ROBIN\"", seen);
        Assert.Contains("\"Iron Sword\"", seen);

        // Robin's promote panel: the class he becomes and the stone it costs, which the player holds.
        Do("tap unitListItem(Clone)/thisListItem#2");
        Do("tap PromoteButtonMain");
        Assert.NotNull(GameObject.Find("Promote menu"));
        Do("tap PromoButtonInnerAgree");
        Answered();
        UnitStruct robin = statHold.GetUnitInfoByID(2);
        Assert.True(robin.isPromoting);
        Assert.Equal(82, robin.classID);
        Assert.Equal(0, Held(1));

        // The promotion's hour passes on the game's clock, which the server's follows: it finishes on both.
        SeedWorld.WaitLong(3600);
        Assert.False(statHold.GetUnitInfoByID(2).isPromoting);
        Assert.Equal(0, server.World.accounts[0].units[1].promoteEndsAt);
    }

    [Fact]
    public void InventoryListsTheItemsAndSellsOne()
    {
        SeedWorld.ReachHexWorld();
        Do("tap ItemsButton");
        Assert.Contains("\"Health Boost\"", Look());

        // The accessories tab, then the charm's row, then Sell.
        Do("tap tabItems");
        Assert.Contains("\"Lucky Charm\"", Look());
        Do("tap myLI");
        Do("tap buttSell");
        Answered();
        Assert.Equal(0, Held(202));
        Assert.Equal(2560, statHold.userCurrency.coin);
        Assert.Contains("\"2560\"", Look());
    }

    [Fact]
    public void StoreSellsAHeroForCrowns()
    {
        SeedWorld.ReachHexWorld();
        Do("tap ShopButtonMain");
        Assert.Contains("\"Archer Recruit\"", Look());

        Do("tap tutBuyWoodHeroButton");
        Answered();
        Assert.Equal(3, statHold.userUnits.Count);
        Assert.Equal(75, statHold.userCurrency.gem);
        // The reward popup shows the new hero.
        Assert.NotNull(GameObject.Find("store reward menu"));
        Assert.Contains("\"Recruit Archer\"", Look());
    }

    [Fact]
    public void StoreRealMoneyPackGivesItsCrownsOnlyWhenPaid()
    {
        // On an Android device the vault lists the Google packs; the billing stand-in answers unpaid.
        Environment.SetEnvironmentVariable("PLAYER_PLATFORM", "Android");
        try
        {
            SeedWorld.ReachHexWorld();
            Do("tap VaultButton");
            Assert.Contains("\"100 Crowns\"", Look());
            Play("tap myButt", "wait 6");
            Assert.Equal(120, statHold.userCurrency.gem);
            Assert.Equal(120, server.World.accounts[0].gold);

            // Paid by the test's own call: the server gives the pack's crowns.
            GoogleIAB.testSetPaid("crowns_100");
            Play("tap myButt", "wait 1");
            Assert.Equal(220, statHold.userCurrency.gem);
            Assert.Equal(220, server.World.accounts[0].gold);
            Assert.Contains("\"You bought: 100 CROWNS.\"", Look());
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYER_PLATFORM", null);
        }
    }

    [Fact]
    public void StoreStonesTabListsTheStonesAndBuysOne()
    {
        SeedWorld.ReachHexWorld();
        Do("tap ShopButtonMain");
        Do("tap bStone");
        string seen = Look();
        Assert.Contains("\"Stones\"", seen);
        Assert.Contains("\"Promotion Stone\"", seen);

        Do("tap myButt#2");
        Answered();
        Assert.Equal(2, Held(1));
        Assert.Equal(2300, statHold.userCurrency.coin);
        // The reward popup's leave goes back to the stones tab.
        Do("tap buttLeave");
        Assert.Contains("\"Stones\"", Look());
    }

    [Fact]
    public void FullRosterLacksTheCoinsForTheHeroCapBuysItWithCrownsAndThenRecruits()
    {
        PlayerState me = server.World.accounts.Find(a => a.dbid == 1001);
        for (int id = 11; id <= 38; id++)
        {
            me.units.Add(new ServerUnit { ID = id, name = "Archer" + id, classID = 81, level = 1 });
        }
        me.silver = 100;
        SeedWorld.ReachHexWorld();
        Do("tap ShopButtonMain");
        Do("tap tutBuyWoodHeroButton");
        Assert.Contains("\"Cannot recruit!\"", Look());

        Do("tap buttonOkay");
        Assert.NotNull(GameObject.Find("addUnitCap menu"));
        Assert.Contains("\"40\"", Look());

        // Its coin price (2000) is more than the 100 coins held: the popup offers the store and nothing is taken.
        Do("tap butt_buyGold");
        Assert.Contains("\"You need 1900 more GOLD. Visit the store?\"", Look());
        Assert.Null(GameObject.Find("addUnitCap menu"));
        Assert.Equal(100, me.silver);
        Do("tap buttonOkay");
        Do("tap bHero");
        Do("tap tutBuyWoodHeroButton");
        Do("tap buttonOkay");

        // The next cap (item 1201) costs 50 crowns: 30 heroes become 40, and the hero pack recruits again.
        Do("tap butt_buyCrown");
        Answered();
        Assert.Equal(40, statHold.limitUnits);
        Assert.Equal(70, me.gold);
        Do("tap ShopButtonMain");
        Do("tap tutBuyWoodHeroButton");
        Answered();
        Assert.Equal(31, me.units.Count);
    }

    [Fact]
    public void InventoryWeaponTabSellsAllButTheWornSword()
    {
        SeedWorld.ReachHexWorld();
        Do("tap ItemsButton");
        Do("tap tabWep");
        Do("wait 1");
        Do("tap myLI");
        Do("tap buttSellAll");
        Assert.Contains("Iron Sword", GameObject.Find("txtSellAllInfo").GetComponent<SpriteText>().Text);

        Do("tap buttYes");
        Answered();
        Assert.Equal(1, Held(101));
        Assert.Equal(2700, statHold.userCurrency.coin);
    }

    [Fact]
    public void FramedButtonWithAPieceMissingPassesItsColourToTheOthers()
    {
        Engine.Settle();
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/button"));
        button framed = go.GetComponent<button>();
        framed.m_Corner_TopLeft.m_Button = null;
        Engine.Frame();
        framed.m_Button.SetColor(Color.red);
        ((ITappable)framed.m_Button).Tap();
        Assert.Equal(Color.red, framed.m_Backdrop.m_Button.Color);
    }

    [Fact]
    public void HelpButtonShowsItsInfoText()
    {
        SeedWorld.ReachHexWorld();
        Do("tap ShopButtonMain");
        Do("tap \"store menu/helpButt\"");
        Assert.Contains("\"Heroes, gear, stones and crowns for your kingdom.\"", Look());
    }

    [Fact]
    public void CraftingMenuShowsARecipeAndCraftsIt()
    {
        SeedWorld.ReachHexWorld();
        Do("tap CraftButton");
        Do("wait 1");
        Do("tap \"Short Bow\"");
        string seen = Look();
        Assert.Contains("\"Healing Potion\"", seen);
        Assert.Contains("\"100\"", seen);

        // The craft button: the server makes the bow from the two potions and the stone.
        Do("tap butt_crafting");
        Answered();
        Assert.Equal(1, Held(102));
        Assert.Equal(0, Held(2944));
        Assert.Equal(2400, statHold.userCurrency.coin);
        Assert.NotNull(GameObject.Find("store rewardItem menu"));
    }

    [Fact]
    public void MultiplayerBattleIsFoughtAgainstTheFoundOpponentAndTheServerKeepsItsResult()
    {
        SeedWorld.LoadBattleData();
        SeedWorld.ReachHexWorld();
        Do("tap MultiButton");
        Assert.Contains("\"Bronze league\"", Look());

        // The battle tab finds an opponent through the server; Fight opens the team picker.
        Do("tap buttBattle");
        Assert.True(SeedWorld.RunUntil(() => GameObject.Find("multiBattle") != null && GameObject.Find("multiBattle").GetComponent<MultiplayerBattle>().oppID > 0, 5f));
        MultiplayerBattle found = GameObject.Find("multiBattle").GetComponent<MultiplayerBattle>();
        Assert.Equal(2, found.nmyUnits.Count);
        Assert.Equal(2, found.nmyLists[0].Count);
        string shields = found.m_SpoilShields.Text;
        Do("tap \"multiBattle/buttFight\"");
        Assert.NotNull(GameObject.Find("prebattleselect menu"));

        Do("tap Aldric/thisListItem");
        Do("tap Robin/thisListItem");
        Assert.Contains("\"(2/", Look());
        Do("tap \"prebattleselect menu/preBatFightButt\"");
        Assert.True(SeedWorld.RunUntil(() => BattleLoadData.mutliplayerBattleID > 0, 5f));
        Assert.Equal(found.oppID, BattleLoadData.multiOppID);
        Assert.Equal(4, BattleLoadData.importChars.Count);

        // The opponent's defenders stand on a multiplayer map; the AI plays both sides to the end.
        Assert.True(SeedWorld.RunUntil(() => GameObject.Find("autoPlayButton") != null, 30f), "scene: " + Engine.LoadedScene);
        Assert.Contains("\"Snarl (team 1)", Look());
        UnityEngine.Random.seed = 7;
        Do("tap autoPlayButton");
        Assert.True(SeedWorld.RunUntil(() => GameObject.Find("HexBattleReward menu") != null, 300f), "scene: " + Engine.LoadedScene);
        Assert.Equal(1, BattleOverData.wasVictory);
        // The coins and shields shown before the fight are won, and the server keeps them.
        HexBattleRewardMenu reward = GameObject.Find("HexBattleReward menu").GetComponent<HexBattleRewardMenu>();
        Assert.Equal(shields, reward.txtShield.Text);
        Assert.Equal("108", reward.txtCoin.Text);
        Assert.Equal(40 + 21, server.World.accounts[0].trophies);
        Assert.Equal(2500 + 108, server.World.accounts[0].silver);
    }

    [Fact]
    public void FuseMenuBoostsAHeroWithAnother()
    {
        // Boosting needs more than six heroes: the player has six more archers on the server.
        PlayerState me = server.World.accounts.Find(a => a.dbid == 1001);
        for (int id = 11; id <= 16; id++)
        {
            me.units.Add(new ServerUnit { ID = id, name = "Archer" + id, classID = 81, level = 1 });
        }
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        int aldricAtt = statHold.GetUnitInfoByID(1).GetStatsWithItems().att;
        Do("tap FuseButtonMain");
        FuseMenu fuse = GameObject.Find("fuse menu").GetComponent<FuseMenu>();
        Assert.True(SeedWorld.RunUntil(() => fuse.fuseList.Count == 7, 5f), "fuse list: " + fuse.fuseList.Count);

        // The first archer of the list is given to Aldric: with six heroes or more the shop tutorial counts as
        // done, so the first boost asks first.
        string lost = fuse.fuseList.GetItem(0).gameObject.GetComponentInChildren<fuseListItem>().block1.myUnit.name;
        Do("tap mylistItem");
        Do("tap fuse_buttonInner");
        Do("tap \"Choice menu/button1\"");
        Answered();
        Assert.Equal(7, statHold.userUnits.Count);
        Assert.True(statHold.GetUnitInfoByID(1).GetStatsWithItems().att > aldricAtt);
        Assert.Equal(7, me.units.Count);
        // The lost hero's row is gone from the list.
        Assert.DoesNotContain("\"" + lost + "\"", Look());
    }
    [Fact]
    public void HeroInfoTrainsASkill()
    {
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        // The first skill slot of Aldric's info opens the train popup with the next rank's cost.
        Do("tap sktier1/skillListItem1");
        Assert.NotNull(GameObject.Find("popupTrain menu"));
        string seen = Look();
        Assert.Contains("\"Toughness\"", seen);
        Assert.Contains("\"100\"", seen);

        // Train: the server takes the cost and the hero goes into training.
        Do("tap skillTrain");
        Answered();
        Assert.True(statHold.GetUnitInfoByID(1).isTraining);
        Assert.Equal(2400, statHold.userCurrency.coin);

        // Its time passes on the game's clock, which the server's follows: the skill is learned on both.
        Do("wait 130");
        Assert.False(statHold.GetUnitInfoByID(1).isTraining);
        Assert.Equal(0, server.World.accounts[0].units[0].trainingEndsAt);
    }
    [Fact]
    public void TrainingIsFinishedAtOnceWithCrowns()
    {
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        Do("tap sktier1/skillListItem1");
        Do("tap skillTrain");
        Answered();
        Assert.True(statHold.GetUnitInfoByID(1).isTraining);

        Do("tap speedButt");
        Answered();
        Assert.False(statHold.GetUnitInfoByID(1).isTraining);
        Assert.Equal(119, statHold.userCurrency.gem);
    }
    [Fact]
    public void HeroInventoryTakesTheSwordOffAHero()
    {
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        Do("tap buttSlotW");
        Assert.True(SeedWorld.RunUntil(() => Look().Contains("\"Iron Sword\""), 5f));
        Do("tap allItemListItem(Clone)");
        Do("tap buttUnequip");
        Assert.False(statHold.GetUnitInfoByID(1).HasItem(101));
    }
    [Fact]
    public void HeroInventoryEquipsACharmAndTheServerKeepsIt()
    {
        SeedWorld.ReachHexWorld();
        Do("tap HeroesButton");
        // Aldric's accessory slot opens his inventory on the charms; the charm's row, then Equip.
        Do("tap buttSlotA2");
        Assert.True(SeedWorld.RunUntil(() => Look().Contains("\"Lucky Charm\""), 5f));
        Do("tap allItemListItem(Clone)");
        Do("tap buttEquip");
        Assert.Equal(202, statHold.GetUnitInfoByID(1).itemA2);

        // Leaving the hero menu saves the equipment on the server.
        Do("tap BackButton");
        Answered();
        PlayerState me = server.World.accounts.Find(a => a.dbid == 1001);
        Assert.Equal(202, me.units.Find(u => u.ID == 1).a2);
    }
    [Fact]
    public void TeamPickerRefusesAHeroInTrainingAndAFullTeam()
    {
        SeedWorld.ReachHexWorld();
        statHold.StartUnitTraining(1, 3, 600);
        HexworldMenuManager.Instance.OpenPreBattleSelectMenu(HexWorldMainManager.Instance.GetHexByID(2), Database.questDB.GetQuestByID(2));
        PreBattleSelectMenu pre = GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>();

        Do("tap Aldric/thisListItem");
        Assert.Equal(2, pre.unitList.Count);
        Assert.Contains("\"Aldric cannot fight now.\"", Look());
        Assert.False(pre.buttFight.gameObject.activeSelf);

        // A multiplayer map for one hero: the second pick is refused.
        HexworldMenuManager.Instance.OpenPreBattleSelectMenuMulti(2001, new System.Collections.Generic.List<UnitStruct>(), 1, 1, false, false);
        Engine.Settle();
        pre = GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>();
        statHold.FinishTraining(1, 0);
        pre.UnitAltered(1, true);
        Do("tap Robin/thisListItem");
        Do("tap Aldric/thisListItem");
        Assert.Equal(1, pre.unitList.Count);
        Assert.Contains("\"Your team is full.\"", Look());
    }
    [Fact]
    public void HeroWhoFellInAWonBattleIsRevivingInTheHeroMenu()
    {
        SeedWorld.LoadBattleData();
        SeedWorld.ReachHexWorld();
        Play("tap Hex238", "tap nextBattButton", "tap Aldric/thisListItem", "tap Robin/thisListItem", "tap preBatFightButt");
        Assert.True(SeedWorld.RunUntil(() => BattleHelper.stateMachine != null && BattleHelper.stateMachine.currentTeamTurn == 0), "scene: " + Engine.LoadedScene);
        Engine.RunFor(2f);
        // Robin falls; Aldric strikes down the jackal left with one hit point.
        UnityEngine.Random.seed = 7;
        Character jackal = (Character)BattleHelper.mapManager.getTile(new TileID(7, 0)).charOnTile;
        jackal.takeDamage(jackal.attributes.HP - 1);
        Character robin = (Character)BattleHelper.mapManager.getTile(new TileID(0, 1)).charOnTile;
        robin.takeDamage(robin.attributes.HP);
        Engine.RunFor(3f);
        Play("tap tile 0,0", "tap tile 3,0", "tap endTurnButt", "tap endTurnButt");
        Assert.True(SeedWorld.RunUntil(() => BattleHelper.stateMachine.currentTeamTurn == 1));
        Assert.True(SeedWorld.RunUntil(() => BattleHelper.stateMachine.currentTeamTurn == 0));
        Engine.RunFor(2f);
        Play("tap tile 3,0", "tap tile 4,0");

        // The result reaches the server and the reward screen opens; collect goes home, where the hero menu
        // shows Robin reviving, as the server holds him.
        Assert.True(SeedWorld.RunUntil(() => GameObject.Find("HexBattleReward menu") != null && GameObject.Find("HexBattleReward menu").GetComponent<HexBattleRewardMenu>().collectButt.activeSelf), "scene: " + Engine.LoadedScene);
        Play("tap collectButtEE", "tap collectButt");
        Assert.True(SeedWorld.RunUntil(() => Engine.LoadedScene == "HexWorld" && HexWorldMainManager.Instance.setupOver));
        Play("tap HeroesButton");
        Assert.True(statHold.GetUnitInfoByID(2).rezInProgress);
        Assert.True(server.World.accounts.Find(a => a.dbid == 1001).units.Find(u => u.ID == 2).reviveEndsAt > 0);
    }
}
