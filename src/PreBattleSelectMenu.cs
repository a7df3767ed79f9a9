/*
 * Picks the team for a quest or multiplayer battle. Setup or MultiSetup sets the team cap and
 * enemy power, then FillRoster builds the roster rows from statHold.userUnits; taps move units
 * between unitList and pickedList while the picked list of UnitStruct is kept in step with
 * pickedList's rows. FightPressed either hands a copy of picked to statHold.StartFight, or sends
 * AttackPlayer and waits for StartMultiFight. StartMultiFight fills BattleOverData, BattleLoadData
 * and the statHold totals, sends a battle_start event, resets the map and menu managers and loads
 * the battle scene. Setup or MultiSetup needs Awake to have run first, since the row prefabs come
 * from Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;
using taldavio.Local;
using taldavio.Skills;

/// <summary>
/// Picks the team for a battle: the roster (unitList, strongest first) and the picked team
/// (pickedList). A quest battle takes up to the quest's maxUnits and starts through
/// statHold.StartFight; a multiplayer battle takes up to the map's maxUnits, asks the server to
/// attack the opponent and starts when the server's answer calls StartMultiFight.
/// </summary>
public class PreBattleSelectMenu : GameMenu, ICharacterSelectMenu
{
	public UIScrollList unitList;
	public UIScrollList pickedList;

	public SpriteText txtTitle;
	public SpriteText txtChosen;
	public SpriteText txtPower;
	public SpriteText txtEnemyPower;
	public SpriteText txtWarn;
	public UIButton buttFight;
	public UIButton closeButt;

	private UnityEngine.Object unitlistPrefab;
	private UnityEngine.Object pickedPrefab;

	private Hex myHex;
	private QuestStruct myQuest;
	private bool showPlay;

	private bool isMulti;
	private int oppID;
	/// <summary>
	/// The opponent's units; MultiSetup turns a null list into an empty one, so the power sums and
	/// StartMultiFight never loop over null.
	/// </summary>
	private List<UnitStruct> nmys = new List<UnitStruct>();
	private int mapID;
	private bool isrev;
	private bool isValentine;

	/// <summary>
	/// The team cap: Setup and MultiSetup take it from the quest or map, and a cap of zero or less
	/// falls back to defaultMaxUnits.
	/// </summary>
	private int pickMax = defaultMaxUnits;
	/// <summary>
	/// The team's units in the order picked, one per pickedList row; UnitAltered swaps in the fresh
	/// copy of a changed unit.
	/// </summary>
	private List<UnitStruct> picked = new List<UnitStruct>();
	/// <summary>
	/// Set once a multiplayer attack request is out, so a second tap sends nothing and the fight
	/// button stays hidden; only FightPressed assigns it.
	/// </summary>
	private bool fightSent;

	/// <summary>
	/// Quests that name no unit count take this many.
	/// </summary>
	private const int defaultMaxUnits = 6;

	void Awake()
	{
		buttFight.scriptWithMethodToInvoke = this;
		buttFight.methodToInvoke = "FightPressed";
		closeButt.scriptWithMethodToInvoke = this;
		closeButt.methodToInvoke = "CancelPressed";
		// Phone-quality screens get the iPhone row prefabs, others the default ones.
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			unitlistPrefab = Resources.Load("IPhone/unitListItem_IPhone");
			pickedPrefab = Resources.Load("IPhone/PrebattleListItem_IPhone");
		}
		else
		{
			unitlistPrefab = Resources.Load("prefabs/ListItems/unitListItem");
			pickedPrefab = Resources.Load("prefabs/ListItems/PrebattleListItem");
		}
	}

	public void Setup(Hex theHex, QuestStruct qs, bool showPlay)
	{
		isMulti = false;
		myHex = theHex;
		myQuest = qs;
		this.showPlay = showPlay;
		pickMax = qs.maxUnits > 0 ? qs.maxUnits : defaultMaxUnits;

		txtTitle.Text = qs.title;
		// Enemy power sums the overall value of the quest's enemies; a quest with no enemy list
		// shows 0.
		int nmyPower = 0;
		List<HexEnemyStruct> enemies = Database.enemyHexDB.GetEnemiesForQuest(qs.id);
		if (enemies != null)
		{
			foreach (HexEnemyStruct he in enemies)
			{
				nmyPower += he.GetOvrValue();
			}
		}
		txtEnemyPower.Text = nmyPower.ToString();
		FillRoster();
	}

	public void MultiSetup(int oppID, List<UnitStruct> nmys, int chosenMapID, int mapMaxUnits, bool isrev, bool isValentine)
	{
		isMulti = true;
		showPlay = true;
		this.oppID = oppID;
		this.nmys = nmys ?? new List<UnitStruct>();
		mapID = chosenMapID;
		this.isrev = isrev;
		this.isValentine = isValentine;
		pickMax = mapMaxUnits > 0 ? mapMaxUnits : defaultMaxUnits;

		txtTitle.Text = isrev ? "Revenge" : "Battle";
		int nmyPower = 0;
		foreach (UnitStruct u in this.nmys)
		{
			nmyPower += u.GetOvrValue();
		}
		txtEnemyPower.Text = nmyPower.ToString();
		FillRoster();
	}

	private void FillRoster()
	{
		// Both lists and the team start empty, so a second Setup never keeps an earlier pick.
		picked.Clear();
		unitList.ClearList(true);
		pickedList.ClearList(true);
		// With the units sorted strongest first, no row already in the roster is weaker than the
		// next unit, so AddToRoster with -1 appends each one in that order.
		statHold.sortUserCharactersByPower();
		foreach (UnitStruct us in statHold.userUnits)
		{
			AddToRoster(us, -1);
		}
		UpdateTexts();
	}

	private int RosterIndex(int uID)
	{
		for (int i = 0; i < unitList.Count; i++)
		{
			unitList.GetItem(i).gameObject.SetActive(true);
			// Each roster row must hold a UnitListItem, or the [0] index throws.
			if (unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID)
			{
				return i;
			}
		}
		// -1 when no row shows this unit, e.g. after it moved to the picked list.
		return -1;
	}

	private int PickedIndex(int uID)
	{
		for (int i = 0; i < pickedList.Count; i++)
		{
			pickedList.GetItem(i).gameObject.SetActive(true);
			if (pickedList.GetItem(i).gameObject.GetComponentsInChildren<PrebattleListItem>(true)[0].unitInfo.id == uID)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A negative index puts the unit before the first weaker one, keeping the roster strongest
	/// first.
	/// </summary>
	private void AddToRoster(UnitStruct us, int index)
	{
		GameObject go = (GameObject)Instantiate(unitlistPrefab);
		go.name = us.name;
		UnitListItem uli = go.GetComponentsInChildren<UnitListItem>(true)[0];
		uli.Setup(us, true, null, true);

		// Example: roster values 80, 60, 30 and a new unit of 60; the first row below 60 is index
		// 2, so the order becomes 80, 60, 60, 30 and an equal unit goes after the ones already
		// there.
		if (index < 0)
		{
			int ovr = us.GetOvrValue();
			for (int i = 0; i < unitList.Count; i++)
			{
				unitList.GetItem(i).gameObject.SetActive(true);
				if (unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.GetOvrValue() < ovr)
				{
					index = i;
					break;
				}
			}
		}

		// A row is either a list item container or a plain list item; the container is tried
		// first.
		IUIListObject item = go.GetComponentInChildren<UIListItemContainer>();
		if (item == null)
		{
			item = go.GetComponentInChildren<UIListItem>();
		}
		// An index of -1 (no weaker row) or past the end appends the row at the bottom.
		if (index >= 0 && index < unitList.Count)
		{
			unitList.InsertItem(item, index);
		}
		else
		{
			unitList.AddItem(item);
		}
	}

	private void AddToPicked(UnitStruct us)
	{
		GameObject go = (GameObject)Instantiate(pickedPrefab);
		go.name = us.name;
		go.GetComponentInChildren<PrebattleListItem>().Setup(us, this);
		IUIListObject item = go.GetComponentInChildren<UIListItemContainer>();
		if (item == null)
		{
			item = go.GetComponentInChildren<UIListItem>();
		}
		pickedList.AddItem(item);
		picked.Add(us);
	}

	/// <summary>
	/// A tapped roster unit joins the team, unless the team is full or the unit is dead or busy.
	/// </summary>
	public void UnitSelected(UnitStruct unitInfo, UnitListItem uref)
	{
		// A unit already on the team ignores the tap.
		if (PickedIndex(unitInfo.id) >= 0)
		{
			return;
		}
		if (picked.Count >= pickMax)
		{
			txtWarn.Text = "Your team is full.";
			return;
		}
		// The checks use statHold's current copy of the unit, not the row's, so a unit that died
		// or started training since the roster was built is refused.
		UnitStruct us = statHold.GetUnitInfoByID(unitInfo.id);
		if (us.isAlive == 0 || us.isPromoting || us.isTraining)
		{
			txtWarn.Text = us.name + " cannot fight now.";
			return;
		}
		txtWarn.Text = string.Empty;

		AddToPicked(us);
		// The unit's roster row is removed and destroyed, so a unit never shows in both lists.
		int i = RosterIndex(us.id);
		if (i >= 0)
		{
			GameObject row = unitList.GetItem(i).gameObject;
			unitList.RemoveItem(i);
			Destroy(row);
		}
		UpdateTexts();
	}

	/// <summary>
	/// A unit taken out of the team goes back to the roster.
	/// </summary>
	public void UnitDeselected(int unitId)
	{
		int i = PickedIndex(unitId);
		if (i < 0)
		{
			return;
		}
		GameObject row = pickedList.GetItem(i).gameObject;
		pickedList.RemoveItem(i);
		Destroy(row);
		picked.RemoveAll(u => u.id == unitId);
		txtWarn.Text = string.Empty;
		// Only units with no roster row get one back, so a unit never shows twice.
		if (RosterIndex(unitId) < 0)
		{
			// Back at its strength position among the remaining roster rows.
			AddToRoster(statHold.GetUnitInfoByID(unitId), -1);
		}
		UpdateTexts();
	}

	/// <summary>
	/// The unit changed (healed, trained, promoted...): its row shows the new state. With
	/// stillUsable false a picked unit leaves the team.
	/// </summary>
	public void UnitAltered(int uID, bool stillUsable)
	{
		UnitStruct us = statHold.GetUnitInfoByID(uID);
		int p = PickedIndex(uID);
		if (p >= 0)
		{
			if (!stillUsable)
			{
				// A picked unit that can no longer fight leaves the team and returns to the
				// roster.
				UnitDeselected(uID);
				return;
			}
			pickedList.GetItem(p).gameObject.GetComponentsInChildren<PrebattleListItem>(true)[0].Setup(us, this);
			// picked holds copies, so the changed unit's entry is replaced to keep the power total
			// right.
			for (int i = 0; i < picked.Count; i++)
			{
				if (picked[i].id == uID)
				{
					picked[i] = us;
				}
			}
			UpdateTexts();
			return;
		}
		// A unit that is not picked only has its roster row redrawn, if it has one.
		ResetList(uID);
	}

	public void ResetList(int uID)
	{
		int i = RosterIndex(uID);
		if (i >= 0)
		{
			unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].Setup(statHold.GetUnitInfoByID(uID), true, null, true);
		}
	}

	private void UpdateTexts()
	{
		int power = 0;
		foreach (UnitStruct u in picked)
		{
			power += u.GetOvrValue();
		}
		txtPower.Text = power.ToString();
		txtChosen.Text = "(" + picked.Count + "/" + pickMax + ")";
		// The fight button shows only where play is allowed, with at least one unit picked and no
		// attack request sent.
		buttFight.gameObject.SetActive(showPlay && picked.Count > 0 && !fightSent);
	}

	public void FightPressed()
	{
		if (picked.Count == 0 || fightSent)
		{
			return;
		}
		if (isMulti)
		{
			// The battle starts when the server's answer calls StartMultiFight.
			fightSent = true;
			UpdateTexts();
			ServerManager.Instance.AttackPlayer(oppID);
		}
		else
		{
			// A copy is handed over, so later changes to picked do not reach the started fight.
			statHold.StartFight(new List<UnitStruct>(picked), myQuest.id, myHex);
		}
	}

	public void CancelPressed()
	{
		CloseMenu();
		if (isMulti)
		{
			// A multiplayer cancel goes back to the multiplayer menu; a quest cancel only closes
			// this one.
			HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false);
		}
	}

	public void backdropClicked()
	{
		CancelPressed();
	}

	/// <summary>
	/// Builds the picked team (team 0) and the opponent's units (team 1) into BattleLoadData for
	/// multiplayer battle battleID on the chosen map, and loads the battle scene.
	/// </summary>
	public void StartMultiFight(int battleID)
	{
		// The totals and ids below are cleared and set before the battle data is built.
		BattleOverData.Clear();
		BattleOverData.mutliplayerBattleID = battleID;
		BattleOverData.wasEventBattle = isValentine;
		BattleOverData.timeStarted = DateTime.Now;
		BattleLoadData.mutliplayerBattleID = battleID;
		BattleLoadData.multiOppID = oppID;
		statHold.lastBattWasRevenge = isrev;

		// The team totals start at zero and are summed only over the units that really go.
		statHold.teamOvr = 0;
		statHold.attacker_begin_total_health = 0;
		statHold.attacker_num_heroes = 0;
		statHold.defender_start_total_health = 0;
		statHold.defender_team_overall = 0;
		statHold.defenders_num_heroes = 0;

		DownloadManager.loadResourceFile("Battle/Files/skillData.json", "skillData");
		DownloadManager.loadResourceFile("Battle/Files/skillActionData.json", "skillActionData");

		List<ICharacter> units = new List<ICharacter>();
		List<int> spawnClassIDs = new List<int>();
		foreach (UnitStruct p in picked)
		{
			// Units are read again from statHold, since they may have changed between the pick and
			// the server's answer.
			UnitStruct u = statHold.GetUnitInfoByID(p.id);
			// As in quest battles, dead or busy units stay home.
			if (u.isAlive == 0 || u.isTraining || u.isPromoting)
			{
				continue;
			}
			units.Add(BuildChar(u, 0, spawnClassIDs));
			statHold.teamOvr += u.GetOvrValue();
			// The attacker's health counts current HP, the defender's below counts max HP with
			// items.
			statHold.attacker_begin_total_health += u.GetCurrHP();
			statHold.attacker_num_heroes++;
		}
		int nmyPower = 0;
		foreach (UnitStruct u in nmys)
		{
			units.Add(BuildChar(u, 1, spawnClassIDs));
			nmyPower += u.GetOvrValue();
			statHold.defender_start_total_health += u.GetStatsWithItems().maxHP;
			statHold.defenders_num_heroes++;
		}
		statHold.defender_team_overall = nmyPower;
		BattleLoadData.multiNmyPower = nmyPower;

		// One spawn character per summoned class; both teams' summons share the list BuildChar
		// fills, so each class appears once.
		List<ICharacter> spawns = new List<ICharacter>();
		foreach (int c in spawnClassIDs)
		{
			spawns.Add(statHold.genSpawnCharData(statHold.makeUnitStructFromClassId(c, "Summon"), null));
		}

		if (BattleOverData.charResults != null)
		{
			BattleOverData.charResults.Clear();
		}
		BattleLoadData.importChars = units;
		BattleLoadData.importSpawns = spawns;
		BattleLoadData.turnOrder = new List<int>() { 0 };
		BattleLoadData.mapID = mapID;

		// The event is sent after the battle data and totals are filled, as it reads
		// BattleLoadData.battleGUID and statHold.teamOvr.
		statHold.SetBattleGID(0);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("battle_id", BattleLoadData.battleGUID);
		data.Add("map_name", Database.hexBattleInfoDB.GetMapName(mapID));
		data.Add("mode", "pvp");
		data.Add("is_pvp", true);
		data.Add("defender_id", oppID);
		data.Add("attacker_team_overall", statHold.teamOvr);
		data.Add("is_revenge", isrev);
		A.addEvent("battle_start", data);

		// The map and menu managers are reset before the battle scene loads.
		HexWorldMainManager.Instance.setupOver = false;
		if (HexworldMenuManager.CanReset())
		{
			HexworldMenuManager.Instance.ResetInstance();
		}
		if (HexWorldMainManager.CanReset())
		{
			HexWorldMainManager.Instance.ResetInstance();
		}
		if (CombatMenu.CanReset())
		{
			UI46_CombatMenu.instance.ResetInstance();
		}
		if (MenuManager.CanReset())
		{
			MenuManager.Instance.ResetInstance();
		}
		// Quality settings, unused assets and garbage are handled just before the scene change.
		QualitySettings.antiAliasing = statHold.qualityNumb;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Application.LoadLevel(LocalSettings.battleSceneName);
	}

	/// <summary>
	/// A battle character for unit u on the given team, with its items' stats and skills. The
	/// classes its skills summon are added to spawnClassIDs.
	/// </summary>
	private static ICharacter BuildChar(UnitStruct u, int team, List<int> spawnClassIDs)
	{
		StatStruct us = u.GetStatsWithItems();
		ClassStruct cs = Database.classDB.GetClassInfoByID(u.classID);
		// The level is capped by the class's rank.
		int level = statHold.GetCappedLevel(u.exp, cs.rank);
		// Jump is halved as a decimal, e.g. a jump of 3 becomes 1.5.
		CharAttributes attr = new CharAttributes(us.speed, us.movement, us.range, u.GetCurrHP(), us.maxHP, us.wepHit, us.dodge, us.def, us.att, (int)us.mag, us.att, 0, 0f, us.crit, us.skill, u.exp, ((decimal)us.jump) / new decimal(2), level, 0);

		List<Skill> sk = u.GetSkillsForBattle();
		int lbID = u.GetLimitBreakID();
		Skill attackSkill = Database.SkillDB.getData(cs.attackSkillID);
		Skill critSkill = Database.SkillDB.getData(cs.critSkillID);
		// An item that replaces the attack (and, with a second id, the crit) wins over the class's.
		foreach (int itemID in u.skillItemReplaceHolder)
		{
			List<int> replace = Database.passiveSkillDB.CheckForAttackReplace(itemID);
			if (replace != null && replace.Count > 0)
			{
				attackSkill = Database.SkillDB.getData(replace[0]);
				if (replace.Count >= 2)
				{
					critSkill = Database.SkillDB.getData(replace[1]);
				}
				// The first item with a replacement wins; later items are not checked.
				break;
			}
		}

		ICharacter ch = CharFactory.createChar(u.id, u.name, null, team, cs.extData, attr, sk, cs.avatar, cs.name, u.GetOvrValue(), "dodge", lbID, u.GetPassivesForBattle(), attackSkill, critSkill, Database.classDB.GetClassProperties(u.classID), Database.classDB.GetClassPropertyMods(u.classID), u.GetOvrValue(), cs.rank, u.classID, true, cs.race);

		// The limit break is added to a copy, so the skill list given to the character keeps its
		// own contents.
		List<Skill> withLimit = new List<Skill>(sk);
		Skill limitBreak = Database.SkillDB.getData(lbID);
		if (limitBreak != null)
		{
			withLimit.Add(limitBreak);
		}
		foreach (int c in DownloadAssetsManager.getClassIDsFromSkills(withLimit))
		{
			// No duplicates, so each summoned class gets one spawn character.
			if (!spawnClassIDs.Contains(c))
			{
				spawnClassIDs.Add(c);
			}
		}
		return ch;
	}
}
