/*
 * Runs the third battle tutorial as a strict chain of ten logged steps, each unlocked by a
 * KeyManager key granted by the step before it. The engine hooks for turn start, character and
 * tile clicks, movement end, end turn and skill choice each test for the previous key and the
 * absence of their own. When a step fires, its hook grants the key, repositions or clears the
 * TutorialSelector arrow and effect, sets CurrentTutorialIndex and logs a tutorial_phase_completed
 * event through A. The order is guard, archer and hero moves, end turn, a forced limit top-up, the
 * hero's reselection, skill 3 and a final target click.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using Battle.CustomMapEvents;
using taldavio.Battle;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Keys;
using taldavio.Battle.Tile;

public class Tutorial3 : CustomMapEventBase
{
	/// <summary>
	/// Sent unchanged as ftue_order with every event this class logs, next to the per-step
	/// step_number.
	/// </summary>
	private int ftue_order = 55;

	public Tutorial3()
	{
	}

	/// <summary>
	/// Fixed to false, with no dependence on tutorial state.
	/// </summary>
	public override bool canMiss()
	{
		return false;
	}

	/// <summary>
	/// Handles steps 1, 3, 5, 8 and 10. Only a branch whose key test and class ID both match runs,
	/// and it returns true. Any other click, or any click during team start, turn end or backstory,
	/// returns false.
	/// </summary>
	public override bool charClicked(ICharacter ic)
	{
		// Ignore the click if not during movement state
		if (BattleHelper.stateMachine.getGameState() == BattleState.teamStart ||
			BattleHelper.stateMachine.getGameState() == BattleState.turnEnd ||
			BattleHelper.stateMachine.getGameState() == BattleState.backstoryPlaying)
		{
			// Ignore it
			return false;
		}

		// guard harpy selected for moving
		if (!KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_selected_for_move) && ic.getClassID() == 63)
		{
			// Step 1 needs no earlier key, so it opens from the first movement phase. The marker
			// moves to (3, 1, -1).
			TutorialSelector.DisableEffect ();
			TutorialSelector.EnableArrow (new Vector3 (3f, 1f, -1f));
			TutorialSelector.EnableEffect (new Vector3 (3f, 1f, -1f), 0);
			TutorialSelector.CurrentTutorialIndex = 2;

			// Until this key exists, tileClicked returns true for every tile without advancing.
			KeyManager.Instance.giveKey (KeyManager.key_tut3_guard_cat_selected_for_move);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "guard selected for move");
			eventProperties.Add("step_number", 1);
			eventProperties.Add("is_final", false);

			// Each step's property map differs only in description, step_number and is_final.
			A.addEvent(eventName, eventProperties);

			return true;
		}

		// archer selected for moving
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_on_valid_tile) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_selected_for_move) && ic.getClassID() == ClassIds.RANGER)
		{
			// Step 3 waits for the guard to reach its tile in step 2 and matches ClassIds.RANGER.
			TutorialSelector.DisableEffect ();
			TutorialSelector.EnableArrow (new Vector3 (-3f, 1f, 1f));
			TutorialSelector.EnableEffect (new Vector3 (-3f, 1f, 1f), 0);
			TutorialSelector.CurrentTutorialIndex = 6;

			KeyManager.Instance.giveKey (KeyManager.key_tut3_archer_selected_for_move);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "archer selected for move");
			eventProperties.Add("step_number", 3);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// Hero selected for moving
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_on_valid_tile) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_selected_for_move) && ic.getClassID() == ClassIds.HERO)
		{
			// Step 5 waits for step 4. Selection steps set indices 2, 6 and 10, and the matching
			// tile steps set 4, 8 and 12.
			TutorialSelector.DisableEffect ();
			TutorialSelector.EnableArrow (new Vector3 (-1f, 1f, -5f));
			TutorialSelector.EnableEffect (new Vector3 (-1f, 1f, -5f), 0);
			TutorialSelector.CurrentTutorialIndex = 10;

			KeyManager.Instance.giveKey (KeyManager.key_tut3_hero_selected_for_move);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "hero is selected for move");
			eventProperties.Add("step_number", 5);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// Hero 2nd selected for moving
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_auto_give_limit) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_move_arrow_shown) && ic.getClassID() == ClassIds.HERO)
		{
			// Step 8 depends on the limit top-up key from teamTurnStarting rather than on step 7,
			// so it opens only after the next team-0 turn start. No new arrow or effect is placed.
			TutorialSelector.DisableEffect ();
			TutorialSelector.CleanUp ();
			TutorialSelector.CurrentTutorialIndex = 16;

			KeyManager.Instance.giveKey (KeyManager.key_tut3_move_arrow_shown);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "hero selected for 2nd turn");
			eventProperties.Add("step_number", 8);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// character selected for limit break
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_lions_roar_selected) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_selected_for_limit_break) && ic.getClassID() == 11)
		{
			// Step 10 needs skill 3 chosen in skillSelected and a character of class ID 11. It is
			// the only event sent with is_final true.
			TutorialSelector.DisableEffect ();
			TutorialSelector.CleanUp ();
			TutorialSelector.CurrentTutorialIndex = 20;

			KeyManager.Instance.giveKey (KeyManager.key_tut3_hero_selected_for_limit_break);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "shard lord selected as limit break target");
			eventProperties.Add("step_number", 10);
			eventProperties.Add("is_final", true);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// Reached when no step matched, including repeat clicks after a step's key is already
		// held.
		return false;
	}

	/// <summary>
	/// Unlike charClicked, this returns true for clicks it does not advance: any tile before step
	/// 1, and any occupied tile. An empty tile that is not the current target returns false.
	/// </summary>
	public override bool tileClicked(TileID tid)
	{
		// Ignore the click if not during movement state
		if (BattleHelper.stateMachine.getGameState() == BattleState.teamStart ||
			BattleHelper.stateMachine.getGameState() == BattleState.turnEnd ||
			BattleHelper.stateMachine.getGameState() == BattleState.backstoryPlaying)
		{
			// Ignore it
			return false;
		}

		if (!KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_selected_for_move))
		{
			return true;
		}

		// if the position is occupied
		BattleTile t;
		// TryGetValue leaves t null for an ID missing from the map, and the null test then treats
		// that tile as empty.
		BattleHelper.mapManager.getAllTiles().TryGetValue(tid, out t);
		if (t != null && t.isCharOnTile())
		{
			return true;
		}

		// ignore click if the wrong char tried to move
		// guard move up to coords
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_selected_for_move) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_on_valid_tile) && tid == new TileID(1, -1))
		{
			// Step 2 accepts only TileID (1, -1) while the guard is selected but not yet placed.
			// The effect reappears later from movementDone.
			TutorialSelector.CurrentTutorialIndex = 4; //battle 3 second arrow
			TutorialSelector.DisableEffect ();
			TutorialSelector.DisableArrow ();

			KeyManager.Instance.giveKey (KeyManager.key_tut3_guard_cat_on_valid_tile);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "guard moving to tile");
			eventProperties.Add("step_number", 2);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// archer tiles
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_selected_for_move) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_on_valid_tile) && tid == new TileID(-2, 0))
		{
			TutorialSelector.CurrentTutorialIndex = 8;
			TutorialSelector.DisableEffect ();
			TutorialSelector.DisableArrow ();

			KeyManager.Instance.giveKey (KeyManager.key_tut3_archer_on_valid_tile);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "archer is moving to tile");
			eventProperties.Add("step_number", 4);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// hero tile
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_selected_for_move) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_tile_selected_for_move) && tid == new TileID(-1, -3))
		{
			// Step 6 accepts TileID (-1, -3), and its key is what endTurnPressed waits for in step
			// 7.
			TutorialSelector.CurrentTutorialIndex = 12;
			TutorialSelector.DisableEffect ();
			TutorialSelector.DisableArrow ();

			KeyManager.Instance.giveKey (KeyManager.key_tut3_hero_tile_selected_for_move);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "hero tile selected for move");
			eventProperties.Add("step_number", 6);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		return false;
	}

	/// <summary>
	/// charID is ignored, so the key window alone picks the branch. Between steps 2 and 3, every
	/// finished move points the effect at (-9, 1, -1); between steps 4 and 5, at (-9, 1, -3).
	/// </summary>
	public override void movementDone(int charID)
	{
		// guard cat
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_guard_cat_on_valid_tile) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_selected_for_move))
		{
			TutorialSelector.CleanUp ();
			TutorialSelector.EnableEffect (new Vector3 (-9f, 1f, -1f), 0);
		}

		// archer
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_archer_on_valid_tile) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_selected_for_move))
		{
			TutorialSelector.CleanUp ();
			TutorialSelector.EnableEffect (new Vector3 (-9f, 1f, -3f), 0);
		}
	}

	/// <summary>
	/// Only step 7 is handled here, and charID is not checked. Its key is what teamTurnStarting
	/// needs before topping up limit points.
	/// </summary>
	public override bool endTurnPressed(int charID)
	{
		// Ignore the click if not during movement state
		if (BattleHelper.stateMachine.getGameState() == BattleState.teamStart ||
			BattleHelper.stateMachine.getGameState() == BattleState.turnEnd ||
			BattleHelper.stateMachine.getGameState() == BattleState.backstoryPlaying)
		{
			// Ignore it
			return false;
		}

		// guard cat end turn done
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_tile_selected_for_move) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_first_turn_done))
		{
			TutorialSelector.DisableArrow ();
			TutorialSelector.CurrentTutorialIndex = 14;

			KeyManager.Instance.giveKey (KeyManager.key_tut3_first_turn_done);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "end turn pressed");
			eventProperties.Add("step_number", 7);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		// Every other press, including repeats after step 7, returns false.
		return false;
	}

	/// <summary>
	/// Step 9 accepts skill ID 3 only after step 8. Unlike the click handlers, it makes no
	/// game-state check.
	/// </summary>
	public override bool skillSelected(ICharacter ic, int skillID)
	{
		// limit break selected
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_move_arrow_shown) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_lions_roar_selected) && skillID == 3)
		{
			TutorialSelector.CurrentTutorialIndex = 18;
			TutorialSelector.CleanUp ();
			TutorialSelector.EnableEffect (new Vector3 (5f, 1f, -1f), 0);

			KeyManager.Instance.giveKey (KeyManager.key_tut3_lions_roar_selected);

			string eventName = "tutorial_phase_completed";
			IDictionary<string, object> eventProperties = new Dictionary<string, object>();

			eventProperties.Add("tutorial_type", "battle 3");
			eventProperties.Add("ftue_order", ftue_order);
			eventProperties.Add("description", "hero limit break lions roar selected");
			eventProperties.Add("step_number", 9);
			eventProperties.Add("is_final", false);

			A.addEvent(eventName, eventProperties);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Both branches require teamID 0. The first shows the opening effect once; the second fires on
	/// the first team-0 turn after step 7.
	/// </summary>
	public override void teamTurnStarting(int teamID)
	{
		if (!KeyManager.Instance.hasKey(KeyManager.key_tut3_initial_guard_cat_show) && teamID == 0)
		{
			TutorialSelector.CurrentTutorialIndex = 1; //battle 3 first arrow
			TutorialSelector.EnableEffect (new Vector3 (-3f, 1f, -1f), 0);

			KeyManager.Instance.giveKey (KeyManager.key_tut3_initial_guard_cat_show);
		}

		// auto give limit so arrow stays in the same place
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_first_turn_done) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_auto_give_limit) && teamID == 0)
		{
			// Adds 100000 points to pool 0, then refreshes the combat menu from getPoints(0) so
			// the display matches the manager's total.
			BattleHelper.limitBreakManager.addLimitBreakPoints(0, 100000);
			UI46_CombatMenu.instance.SetLimitAmount(BattleHelper.limitBreakManager.getPoints(0));
			TutorialSelector.CurrentTutorialIndex = 15;
			TutorialSelector.CleanUp ();
			TutorialSelector.EnableEffect (new Vector3 (-1f, 1f, -5f), 0);

			KeyManager.Instance.giveKey (KeyManager.key_tut3_auto_give_limit);
		}
	}

	/// <summary>
	/// Drag selection is off only from step 8 until step 10; before and after that window it is
	/// allowed.
	/// </summary>
	public override bool isTileDragSelectionAllowed()
	{
		if (KeyManager.Instance.hasKey(KeyManager.key_tut3_move_arrow_shown) && !KeyManager.Instance.hasKey(KeyManager.key_tut3_hero_selected_for_limit_break))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fixed to false, like canMiss.
	/// </summary>
	public override bool isCritAllowed()
	{
		return false;
	}
}
