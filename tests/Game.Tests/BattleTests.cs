// Tests of the battle: one battle played through BattleManager, then the rules it rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using StandIn;
using UnityEngine;
using Xunit;
using taldavio.Battle.Actions;
using taldavio.Battle.Characters;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Characters.CPUChars;
using taldavio.Battle.Characters.Swap;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Skills;

[Collection("engine")]
public class BattleTests
{
	// skills of the battle data: basic melee attack, critical strike, stun
	const int STRIKE = 1;
	const int CRIT = 3;
	const int SHIELD_BASH = 13;

	/// <summary>
	/// Starts a battle on map 1 with these fighters the way the game does: BattleLoadData filled, the
	/// battle scene opened; returns once the first turn has begun.
	/// </summary>
	static BattleManager startBattle(params Character[] fighters)
	{
		Random.seed = 7;
		BattleHelper.downloadChars = false;
		BattleHelper.downloadMap = false;
		BattleLoadData.Clear();
		BattleLoadData.mapID = 1;
		BattleLoadData.importChars = new List<ICharacter>(fighters);
		BattleLoadData.turnOrder = new List<int> { 0, 1 };
		Assert.True(Engine.LoadScene("battleScene"));
		Engine.RunFor(2f);
		return (BattleManager)BattleHelper.gameManager;
	}

	/// <summary>
	/// A fresh engine with the battle's data files loaded, as the scene before the battle leaves it.
	/// </summary>
	public BattleTests()
	{
		Engine.Reset();
		Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "battle-tests"));
		Scenes.Install();
		SeedWorld.LoadBattleData();
	}

	/// <summary>
	/// A fighter of the test data's kind: aim, dodge in percent, no crits, a jump height of 1.5.
	/// </summary>
	static Character fighter(int id, int team, int x, int z, int hp, int att, int def, float aim, float dodge, int move,
		int attackSkill, params int[] skills)
	{
		List<Skill> skillList = new List<Skill>();
		foreach (int s in skills)
		{
			skillList.Add(Database.SkillDB.getData(s));
		}
		CharAttributes attributes = new CharAttributes(5, move, 1, hp, hp, aim, dodge, def, att, def, att, 0, 0, 0, 10, 0, 1.5m, 1, 0);
		return new Character(id, "fighter" + id, new TileID(x, z), StartingTeams.Instance.getTeam(team), 10, attributes, skillList,
			"avatar", "class", 50, "MISS!", 20, null, Database.SkillDB.getData(attackSkill), Database.SkillDB.getData(CRIT),
			new List<int>(), new Dictionary<int, int>(), 0, 1, 51, true, 0);
	}

	static void tapChar(BattleManager bm, Character c)
	{
		bm.mapContainerChildClicked(c.cc.gameObject, c.cc.transform.position);
		Engine.RunFor(2f);
	}

	static void tapTile(BattleManager bm, int x, int z)
	{
		bm.mapContainerChildClicked(null, TileTools.getTileCoords(new TileID(x, z), true));
		Engine.RunFor(2f);
	}

	static taldavio.Battle.Interfaces.IGameMenuCaller menu()
	{
		return MenuManager.Instance.gmc;
	}

	[Fact]
	public void BattleIsPlayedToVictory()
	{
		Character knight = fighter(1, 0, 1, 4, 120, 40, 20, 100, 0, 4, STRIKE, SHIELD_BASH);
		Character goblin = fighter(101, 1, 5, 4, 60, 30, 10, 100, 0, 4, STRIKE);
		BattleManager bm = startBattle(knight, goblin);
		Assert.Equal(new TileID(1, 4), knight.currentTile);
		Assert.Same(goblin, BattleHelper.mapManager.getTile(new TileID(5, 4)).charOnTile);

		// the player moves the knight up to the goblin and strikes it
		tapChar(bm, knight);
		tapTile(bm, 4, 4);
		Assert.Equal(new TileID(4, 4), knight.currentTile);
		tapChar(bm, goblin);
		Engine.RunFor(3f);
		Assert.True(goblin.attributes.HP < 60);

		// the AI answers: the goblin strikes back, then the player's turn comes again
		Engine.RunFor(10f);
		Assert.True(knight.attributes.HP < 120);
		Assert.Equal(0, BattleHelper.stateMachine.currentTeamTurn);

		// the knight's skill finishes the goblin
		tapChar(bm, knight);
		Assert.True(menu().skillsSelected(1));
		tapChar(bm, goblin);
		Engine.RunFor(5f);
		Assert.True(goblin.dead);
		Assert.Equal(1, BattleOverData.wasVictory);
		Assert.True(BattleHelper.stateMachine.battleDone);
	}

	[Fact]
	public void DamageSetsPowerAgainstDefence()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(101, 1, 6, 1, 100, 30, 40, 100, 0, 4, STRIKE);
		startBattle(a, b);
		// 40 power against 40 defence: 40*40/80
		Assert.Equal(20, AttackManager.getBasicAttackDamage(a, b, false));
		// a protected target takes half
		CharStatus protect = new CharStatus();
		protect.status = SkillStatus.ACTION_PASSIVE_PROTECT;
		protect.turnsLeft = 2;
		PassiveManager.addStatusEffect(b, protect);
		Assert.Equal(10, AttackManager.getBasicAttackDamage(a, b, false));
	}

	[Fact]
	public void HitChanceIsAimLessDodge()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 79, 0, 4, STRIKE);
		Character b = fighter(101, 1, 6, 1, 100, 30, 10, 100, 24, 4, STRIKE);
		startBattle(a, b);
		// aim 0.79 and dodge 0.24, as stored: 0.79 * (1 - 0.24)
		Assert.Equal(0.6004f, AttackManager.getCombinedChanceToHit(a, b), 4);
		// a stunned target does not dodge
		CharStatus stun = new CharStatus();
		stun.status = SkillStatus.PASSIVE_STUN;
		stun.turnsLeft = 1;
		PassiveManager.addStatusEffect(b, stun);
		Assert.Equal(0.79f, AttackManager.getCombinedChanceToHit(a, b), 3);
	}

	[Fact]
	public void PoisonHurtsEachTurnUntilItRunsOut()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(101, 1, 6, 1, 200, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b);
		CharStatus poison = new CharStatus();
		poison.status = SkillStatus.ACTION_PASSIVE_POISON;
		poison.turnsLeft = 2;
		poison.val3 = 10;
		PassiveManager.addStatusEffect(b, poison);
		ITeam enemies = b.getTeam();

		BattleHelper.charManager.doTurnStartingStuff(enemies);
		Assert.Equal(180, b.attributes.HP);
		Assert.True(b.attributes.statuses.ContainsKey(SkillStatus.ACTION_PASSIVE_POISON));

		BattleHelper.charManager.doTurnStartingStuff(enemies);
		Assert.Equal(160, b.attributes.HP);
		Assert.False(b.attributes.statuses.ContainsKey(SkillStatus.ACTION_PASSIVE_POISON));

		BattleHelper.charManager.doTurnStartingStuff(enemies);
		Assert.Equal(160, b.attributes.HP);
	}

	[Fact]
	public void PoisonMarshPoisonsWhoStandsInItUntilTheyStepOut()
	{
		// map 1: the marsh at (3,5) casts its poison on whoever stands there when the battle starts
		Character a = fighter(1, 0, 3, 5, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(101, 1, 7, 0, 100, 30, 10, 100, 0, 4, STRIKE);
		BattleManager bm = startBattle(a, b);
		Assert.True(a.attributes.statuses.ContainsKey(SkillStatus.ACTION_PASSIVE_POISON));

		tapChar(bm, a);
		tapTile(bm, 3, 3);
		Assert.Equal(new TileID(3, 3), a.currentTile);
		menu().endTurn();
		Engine.RunFor(2f);
		Assert.False(a.attributes.statuses.ContainsKey(SkillStatus.ACTION_PASSIVE_POISON));
	}

	[Fact]
	public void ShieldBashStunHoldsItsTargetThroughItsNextTurn()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 100, 0, 4, STRIKE, SHIELD_BASH);
		Character b = fighter(101, 1, 6, 1, 200, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b);
		Skill bash = Database.SkillDB.getData(SHIELD_BASH);
		foreach (SkillAction action in bash.additionalActions)
		{
			SkillManager.Instance.applyStatusAction(a, bash, action, b);
		}
		BattleHelper.charManager.doTurnStartingStuff(b.getTeam());
		Assert.True(b.turnDone);
		Assert.True(b.attributes.statuses.ContainsKey(SkillStatus.PASSIVE_STUN));

		b.turnDone = false;
		BattleHelper.charManager.doTurnStartingStuff(b.getTeam());
		Assert.False(b.turnDone);
		Assert.False(b.attributes.statuses.ContainsKey(SkillStatus.PASSIVE_STUN));
	}

	[Fact]
	public void ShieldBashDoesNotStunATargetImmuneToDisables()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 100, 0, 4, STRIKE, SHIELD_BASH);
		Character b = fighter(101, 1, 6, 1, 200, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b);
		// immune to disables at every roll
		CharStatus immunity = new CharStatus();
		immunity.status = SkillStatus.PASSIVE_DISABLE_IMMUNITY;
		immunity.turnsLeft = 2;
		immunity.val1 = 100;
		PassiveManager.addStatusEffect(b, immunity);
		Skill bash = Database.SkillDB.getData(SHIELD_BASH);
		foreach (SkillAction action in bash.additionalActions)
		{
			SkillManager.Instance.applyStatusAction(a, bash, action, b);
		}
		Assert.False(b.attributes.statuses.ContainsKey(SkillStatus.PASSIVE_STUN));
	}

	[Fact]
	public void PrincessBuffsEffectGoesWhenTheBuffEnds()
	{
		Character a = fighter(1, 0, 1, 1, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(101, 1, 6, 1, 100, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b);
		CharStatus buff = new CharStatus();
		buff.status = (int)Statuses.PrincessBuff;
		buff.turnsLeft = 1;
		PassiveManager.addStatusEffect(a, buff);
		Assert.NotNull(a.cc.transform.Find("PrincessBuff(Clone)"));
		a.reduceStatuses();
		Engine.Frame();
		Assert.Null(a.cc.transform.Find("PrincessBuff(Clone)"));
	}

	[Fact]
	public void FloatingTextShowsTheIconItIsGivenOnItsFirstFrame()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("prefabs/ScrollingTextScript"));
		ScrollingTextScript text = go.GetComponentInChildren<ScrollingTextScript>();
		text.SetText("12", 10, Color.red, 2, 20, "crit");
		Engine.Frame();
		Assert.False(text.ps.IsHidden());
	}

	[Fact]
	public void MovementReachesAsFarAsRangeAndJumpHeightAllow()
	{
		// map 1: a ridge 1 high at x 3..4, z 1..3 around a peak 3 high at (4,2); the fighter jumps 1.5
		Character a = fighter(1, 0, 2, 2, 100, 40, 10, 100, 0, 3, STRIKE);
		Character b = fighter(101, 1, 7, 5, 100, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b);
		Dictionary<TileID, TileColorPair> move, pass;
		a.pathfinder.getMovementTiles(out move, out pass, false, true, a.attributes.MovementRange, false);

		Assert.Equal("bluesquare8", move[new TileID(2, 2)].color);
		Assert.True(move.ContainsKey(new TileID(3, 2)));   // up onto the ridge
		Assert.True(move.ContainsKey(new TileID(4, 1)));   // along the ridge, three steps
		Assert.False(move.ContainsKey(new TileID(4, 2)));  // the peak: 2 above the ridge, 3 above the ground
		Assert.True(move.ContainsKey(new TileID(1, 0)));   // three steps on the ground
		Assert.False(move.ContainsKey(new TileID(0, 0)));  // four steps
		Assert.False(move.ContainsKey(new TileID(5, 2)));  // five steps round the peak
	}

	[Fact]
	public void AiStrikesTheFoeItCanFinish()
	{
		Character strong = fighter(1, 0, 6, 4, 200, 40, 10, 100, 0, 4, STRIKE);
		Character weak = fighter(2, 0, 6, 0, 200, 40, 10, 100, 0, 4, STRIKE);
		Character goblin = fighter(101, 1, 6, 2, 100, 30, 10, 100, 0, 4, STRIKE);
		startBattle(strong, weak, goblin);
		weak.takeDamage(185);

		menu().endTurn();
		Engine.RunFor(10f);
		Assert.True(weak.dead);
		Assert.Equal(200, strong.attributes.HP);
	}

	[Fact]
	public void LimitBreakFillsWithDamageTakenAndEmptiesWhenUsed()
	{
		Character a = fighter(1, 0, 5, 4, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(101, 1, 6, 4, 80, 30, 10, 100, 0, 4, STRIKE);
		BattleManager bm = startBattle(a, b);
		// the limit is half the player team's max HP
		Assert.Equal(50, BattleHelper.limitBreakManager.getLimit(0));
		a.takeDamage(30);
		Assert.False(BattleHelper.limitBreakManager.isLimitBreakReady(0));
		a.takeDamage(20);
		Assert.True(BattleHelper.limitBreakManager.isLimitBreakReady(0));

		tapChar(bm, a);
		Assert.True(menu().limitBreakPressed());
		Assert.True(a.selectedSkill.limitBreak);
		tapChar(bm, b);
		Engine.RunFor(5f);
		// 40 against 10 defence hits for 32, the limit break for two and a half times that
		Assert.True(b.dead);
		Assert.Equal(0, BattleHelper.limitBreakManager.getPoints(0));
	}

	[Fact]
	public void SwapTradesTwoUnitsTiles()
	{
		Character a = fighter(1, 0, 0, 1, 100, 40, 10, 100, 0, 4, STRIKE);
		Character b = fighter(2, 0, 1, 4, 100, 40, 10, 100, 0, 4, STRIKE);
		Character e = fighter(101, 1, 7, 5, 100, 30, 10, 100, 0, 4, STRIKE);
		startBattle(a, b, e);

		SwapManager.charClicked(a.cc);
		SwapManager.charClicked(b.cc);
		Assert.Equal(new TileID(1, 4), a.currentTile);
		Assert.Equal(new TileID(0, 1), b.currentTile);
		Assert.Same(a, BattleHelper.mapManager.getTile(new TileID(1, 4)).charOnTile);
		Assert.Same(b, BattleHelper.mapManager.getTile(new TileID(0, 1)).charOnTile);
		Assert.Null(SwapManager.swapChar);
	}

	static bool runUntil(System.Func<bool> done, float seconds = 60f)
	{
		float end = Engine.Now + seconds;
		while (!done() && Engine.Now < end)
		{
			Engine.Frame();
		}
		return done();
	}

	/// <summary>
	/// The event dungeon's next floor (quest 701: the seed's quests on the map are tutorial battles), the
	/// pre-battle select menu with one hero picked, and the fight: the battle opens on the quest's map with
	/// both teams placed, the player's turn first.
	/// </summary>
	static void enterQuestBattle(params string[] moreHeroes)
	{
		SeedWorld.Play("tap Hex238", "tap nextBattButton", "tap Aldric/thisListItem");
		foreach (string hero in moreHeroes) SeedWorld.Play("tap " + hero + "/thisListItem");
		SeedWorld.Play("tap preBatFightButt");
		Assert.True(runUntil(() => Engine.LoadedScene == "battleScene" && BattleHelper.stateMachine != null
			&& BattleHelper.stateMachine.currentTeamTurn == 0), "scene: " + Engine.LoadedScene);
		Engine.RunFor(2f);
	}

	[Fact]
	public void QuestBattleIsSetUpFromThePreBattleSelectMenu()
	{
		SeedWorld.Start("battle-tests");
		SeedWorld.ReachHexWorld();
		try
		{
			enterQuestBattle();
			Assert.Equal(1, BattleLoadData.mapID);
			Assert.Equal("Aldric", BattleHelper.mapManager.getTile(new TileID(0, 0)).charOnTile.getName());
			Assert.Null(BattleHelper.mapManager.getTile(new TileID(0, 1)).charOnTile);
			Assert.Equal(1, BattleHelper.mapManager.getTile(new TileID(7, 0)).charOnTile.getTeam().getTeamID());
		}
		finally
		{
			SeedWorld.Stop();
		}
	}

	[Fact]
	public void DoubleTapOnAUnitInALaterQuestOpensItsCombatStats()
	{
		// Quests 4-6 not yet won: the map's tutorial box points at quest 4's tile (the church), its button opens the preview.
		LocalGameServer server = SeedWorld.Start("battle-tests");
		SeedWorld.WonQuestsUpTo(server.World.accounts[0], 3);
		SeedWorld.ReachHexWorld();
		try
		{
			SeedWorld.Play("tap myButton", "tap button_fight", "tap Aldric/thisListItem", "tap preBatFightButt");
			Assert.True(runUntil(() => BattleHelper.stateMachine != null && BattleHelper.stateMachine.currentTeamTurn == 0), "scene: " + Engine.LoadedScene);
			Engine.RunFor(2f);
			Assert.Equal(4, BattleOverData.completedQuestID);
			SeedWorld.Do("tap tile 7,1");
			Assert.Null(GameObject.Find("combatStats"));
			SeedWorld.Do("tap tile 7,1 twice");
			Assert.Equal("A jackal of the realm.", GameObject.Find("combatStats").GetComponent<UI46_CombatStats>().txtDesc.Text);
		}
		finally
		{
			SeedWorld.Stop();
		}
	}

	[Fact]
	public void QuestBattleLoadsWhenItsTutorialPictureCannotBeFetched()
	{
		// Quest 4 shows a tutorial picture, which the loader fetches before the battle; its host is offline.
		LocalGameServer server = SeedWorld.Start("battle-tests");
		SeedWorld.WonQuestsUpTo(server.World.accounts[0], 3);
		Engine.WebHosts.Remove(LocalGameServer.TutorialPictureHost);
		SeedWorld.ReachHexWorld();
		try
		{
			SeedWorld.Play("tap myButton", "tap button_fight", "tap Aldric/thisListItem", "tap preBatFightButt");
			Assert.True(runUntil(() => Engine.LoadedScene == "battleScene"), "scene: " + Engine.LoadedScene);
			Assert.Equal(4, BattleOverData.completedQuestID);
		}
		finally
		{
			SeedWorld.Stop();
		}
	}

	[Fact]
	public void EndTurnAllHandsTheTurnToTheEnemyAndFleeingLeavesForTheHexWorld()
	{
		SeedWorld.Start("battle-tests");
		SeedWorld.ReachHexWorld();
		try
		{
			// Two heroes: ending all turns with the hero selected ends the archer's too, who never acts.
			enterQuestBattle("Robin");
			Character robin = (Character)BattleHelper.charManager.getAllCharsInBattle().Find(c => c.getName() == "Robin");
			string robinTile = robin.getCurrentTile().ToString();
			SeedWorld.Play("tap tile 0,0", "tap endTurnAllButt");
			Assert.True(runUntil(() => BattleHelper.stateMachine.currentTeamTurn == 1));
			Assert.Equal(robinTile, robin.getCurrentTile().ToString());
			Assert.True(runUntil(() => BattleHelper.stateMachine.currentTeamTurn == 0));
			SeedWorld.Play("tap optionsButt", "tap fleeButt");
			Assert.Contains("Flee Battle", GameObject.Find("Choice menu").GetComponent<ChoicePopup>().txtHead.Text);
			SeedWorld.Play("tap button1");
			Assert.True(runUntil(() => Engine.LoadedScene == "HexWorld"), "scene: " + Engine.LoadedScene);
			Assert.Equal(0, BattleOverData.wasVictory);
		}
		finally
		{
			SeedWorld.Stop();
		}
	}

	[Fact]
	public void WonBattleIsSentToTheServerAndItsRewardCollected()
	{
		LocalGameServer server = SeedWorld.Start("battle-tests");
		SeedWorld.ReachHexWorld();
		try
		{
			enterQuestBattle();
			Random.seed = 7;
			Character jackal = (Character)BattleHelper.mapManager.getTile(new TileID(7, 0)).charOnTile;
			jackal.takeDamage(jackal.attributes.HP - 1);
			// the hero steps up, the jackal comes at him, and the hero strikes it down
			SeedWorld.Play("tap tile 0,0", "tap tile 3,0", "tap endTurnButt", "tap endTurnButt");
			Assert.True(runUntil(() => BattleHelper.stateMachine.currentTeamTurn == 1));
			Assert.True(runUntil(() => BattleHelper.stateMachine.currentTeamTurn == 0));
			Engine.RunFor(2f);
			SeedWorld.Play("tap tile 3,0", "tap tile 4,0");
			Assert.True(runUntil(() => Engine.LoadedScene == "BattleReward" && GameObject.Find("HexBattleReward menu") != null), "scene: " + Engine.LoadedScene);
			Assert.Equal(1, BattleOverData.wasVictory);
			Assert.Contains(701, server.World.accounts[0].completedQuests);
			HexBattleRewardMenu reward = GameObject.Find("HexBattleReward menu").GetComponent<HexBattleRewardMenu>();
			Assert.Equal("50", reward.txtCoin.Text);
			Assert.True(runUntil(() => reward.collectButt.activeSelf));
			SeedWorld.Play("tap collectButtEE");
			Assert.True(runUntil(() => Engine.LoadedScene == "HexWorld" || GameObject.Find("HexBattleReward menu2") != null));
		}
		finally
		{
			SeedWorld.Stop();
		}
	}
}
