/*
 * Scripts the second battle tutorial as a chain of KeyManager keys from 31 to 45, reported as
 * steps 1 to 8 under "battle 2". The first team 0 turn grants key 45 and sets index 1. Clicking
 * DEATH grants 31, clicking RANGER grants 32, and the end of DEATH's turn grants 40. Clicking HERO
 * grants 33, clicking tile (1,-2) grants 34, and the end of movement grants 42. End turn grants
 * 35, the next team 0 turn grants 36, clicking HERO grants 37, selecting a HERO skill grants 38,
 * and clicking RANGER grants 41, the final step. Once key 41 is held, clicks, end turn and skill
 * selection all return true.
 */
using System.Collections.Generic;
using Battle.CustomMapEvents;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Helpers;
using taldavio.Battle.Tile;
using taldavio.Battle.Keys;
using UnityEngine;

namespace taldavio.Battle.Tutorial
{
	public class Tutorial2 : CustomMapEventBase
	{
		/// <summary>
		/// Sent as "ftue_order" with every phase event from this tutorial.
		/// </summary>
		private int ftue_order = 35;
		
		public Tutorial2 () : base()
		{
		}


		public override bool canMiss ()
		{
			//nobody misses in tutorial
			return false;
		}
		
		/// <summary>
		/// Returns false before the battle starts, whatever was clicked. Each branch below needs
		/// its predecessor key and lacks its own, so each branch fires once, in order.
		/// </summary>
		public override bool charClicked (ICharacter ic)
		{
			//Don't count until the cutscene is over
			if(BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_INITIALIZE || 
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_CUT_SCENE ||
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_POST_CUT_SCENE) {
				return false;
			}
			D.bLog("char clicked " + BattleHelper.stateMachine.getGameState() + " classid: " + ic.getClassID());
			
			
			//archer clicked gameover
			if(!KeyManager.Instance.hasKey(31) && ic.getClassID()==ClassIds.DEATH) {
				TutorialSelector.CurrentTutorialIndex = 2;
				TutorialSelector.CleanUp();				
				TutorialSelector.EnableEffect(new Vector3(5,0,-7), 0);
				TutorialSelector.EnableEffect(new Vector3(3,0,-9), 1);
				KeyManager.Instance.giveKey(31);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "archer clicked"},
																							{"step_number", 1},
																							{"is_final", false},
																								});
				return true;
			}
			
			//mirknight cliked, gameover
			if(KeyManager.Instance.hasKey(31) && !KeyManager.Instance.hasKey(32) && ic.getClassID()==ClassIds.RANGER) {
				TutorialSelector.DisableEffect(-1);
				TutorialSelector.CurrentTutorialIndex = 4;
				KeyManager.Instance.giveKey(32);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "mirror knight clicked"},
																							{"step_number", 2},
																							{"is_final", false},
																								});
				return true;
			}
			
			//hero clicked
			if(KeyManager.Instance.hasKey(40) && !KeyManager.Instance.hasKey(33) && ic.getClassID()==ClassIds.HERO) {
				TutorialSelector.CleanUp();
				TutorialSelector.EnableArrow(new Vector3(3,0,-3));
				TutorialSelector.EnableEffect(new Vector3(3,0,-3), 1);
				TutorialSelector.CurrentTutorialIndex = 6;
				KeyManager.Instance.giveKey(33);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "hero clicked"},
																							{"step_number", 3},
																							{"is_final", false},
																								});
				return true;
			}
			
			//use whirlwind on hero (because he's just better)
			if(KeyManager.Instance.hasKey(36) && !KeyManager.Instance.hasKey(37) && ic.getClassID()==ClassIds.HERO) {
				TutorialSelector.CurrentTutorialIndex = 12;
				TutorialSelector.CleanUp();
				KeyManager.Instance.giveKey(37);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "hero clicked for 2nd turn"},
																							{"step_number", 6},
																							{"is_final", false},
																								});
				return true;
			}
			
			//archer clicked, using whirlwind on archer
			if(KeyManager.Instance.hasKey(38) && !KeyManager.Instance.hasKey(41) && ic.getClassID()==ClassIds.RANGER) {
				TutorialSelector.CurrentTutorialIndex = 16;
				TutorialSelector.CleanUp();
				KeyManager.Instance.giveKey(41);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "using whirlwind on enemy"},
																							{"step_number", 8},
																							{"is_final", true},
																								});
				return true;
			}
			//force all movement to stop at this point in the tutorial
			if(KeyManager.Instance.hasKey(41)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Unlike Tutorial1, this does not check a battle-start key. An occupied tile returns true
		/// before any step check.
		/// </summary>
		public override bool tileClicked (TileID tid)
		{
			//Don't count until the cutscene is over
			if(BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_INITIALIZE || 
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_CUT_SCENE ||
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_POST_CUT_SCENE) {
				return false;
			}
			
			BattleTile bt;
			BattleHelper.mapManager.getAllTiles().TryGetValue(tid, out bt);
			if(bt!=null) {
				if(bt.isCharOnTile() == true) {
					return true;
				}
			}
			
			//player needs to move to this tile
			if(KeyManager.Instance.hasKey(33) && !KeyManager.Instance.hasKey(34) && tid == new TileID(1,-2)) {
				TutorialSelector.DisableArrow();
				TutorialSelector.DisableEffect(-1);
				TutorialSelector.CleanUp();
				TutorialSelector.CurrentTutorialIndex = 8;
				KeyManager.Instance.giveKey(34);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "tile clicked for hero move"},
																							{"step_number", 4},
																							{"is_final", false},
																								});
				return true;
			}
			//force all movement to stop at this point in the tutorial
			if(KeyManager.Instance.hasKey(41)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// The first movement to finish after the tile step grants key 42. End turn needs that key,
		/// so the turn cannot advance the tutorial before the hero has moved.
		/// </summary>
		public override void movementDone (int charID)
		{
			//if we just moved into position
			if(KeyManager.Instance.hasKey(34) && !KeyManager.Instance.hasKey(42)) {
				KeyManager.Instance.giveKey(42);
			}
		}
		
		public override bool endTurnPressed (int charID)
		{
			//Don't count until the cutscene is over
			if(BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_INITIALIZE || 
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_CUT_SCENE ||
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_POST_CUT_SCENE) {
				return false;
			}
			
			//is it time to continue the tutorial? have we done the prerequisites?
			if(KeyManager.Instance.hasKey(42) && !KeyManager.Instance.hasKey(35)) {
				TutorialSelector.CurrentTutorialIndex = 10;
				KeyManager.Instance.giveKey(35);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "end turned pressed"},
																							{"step_number", 5},
																							{"is_final", false},
																								});
				return true;
			}
			//force all movement to stop at this point in the tutorial
			if(KeyManager.Instance.hasKey(41)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// The first block has no team check, so it re-marks (5,0,7) at the start of every team's
		/// turn until key 31 exists.
		/// </summary>
		public override void teamTurnStarting (int teamID)
		{
			//first turn starting?
			if(!KeyManager.Instance.hasKey(31)) {
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(5,0,7), 0);
			}
			//team 0 starting for the first time
			if(!KeyManager.Instance.hasKey(45) && teamID == 0) {
				TutorialSelector.CurrentTutorialIndex = 1;
				KeyManager.Instance.giveKey(45);
			}
			
			//hero starting a second time
			if(KeyManager.Instance.hasKey(35) && !KeyManager.Instance.hasKey(36) && teamID == 0) {
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(3,0,-3), 1);
				TutorialSelector.CurrentTutorialIndex = 11;
				KeyManager.Instance.giveKey(36);
			}
		}
		
		public override bool dragStart ()
		{
			//no action
			return true;
		}
		
		/// <summary>
		/// Only a HERO skill selection after key 37 advances the tutorial. skillID is not checked,
		/// so any skill counts. It grants key 38 and marks (3,0,-5).
		/// </summary>
		public override bool skillSelected (ICharacter ic, int skillID)
		{
			if(KeyManager.Instance.hasKey(37) && !KeyManager.Instance.hasKey(38) && ic.getClassID()==ClassIds.HERO) {
				Debug.Log("skill selected");
				TutorialSelector.CurrentTutorialIndex = 14;
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(3,0,-5), 1);
				KeyManager.Instance.giveKey(38);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 2"},
																								{"ftue_order", ftue_order},
																								{"description", "whirlwind skill selected"},
																							{"step_number", 7},
																							{"is_final", false},
																								});
				return true;
			}
			
			
			//force all movement to stop at this point in the tutorial
			if(KeyManager.Instance.hasKey(41)) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// The first DEATH turn to end after key 32 grants key 40 and marks (3,0,7) in slot 0,
		/// opening the hero-click step.
		/// </summary>
		public override void charTurnDone (ICharacter ic)
		{
			//mirknight's turn is over; heroes turn begins
			if(KeyManager.Instance.hasKey(32) && !KeyManager.Instance.hasKey(40) && ic.getClassID() == ClassIds.DEATH) {
				KeyManager.Instance.giveKey(40);
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(3,0,7), 0);
			}
		}
		
		public override bool isTileDragSelectionAllowed ()
		{
			//don't let the player select ot drag for movement until the 1st step is done
			if(!KeyManager.Instance.hasKey(33)) {
				return false;
			}
			
			
			
			
			// From key 37 until key 41, tile selection is refused again, so only the skill and
			// final target steps remain available.
			if(KeyManager.Instance.hasKey(37) && !KeyManager.Instance.hasKey(41)) {
				return false;
			}
			return true;
		}
		
		public override bool isCritAllowed ()
		{
			//don't let the player crit
			return false;
		}
	}
}
