/*
 * Scripts the first battle tutorial as a chain of KeyManager keys. Each input hook checks that the
 * previous step's key is present and this step's key is not. It then grants the key, moves
 * TutorialSelector.CurrentTutorialIndex forward and reports a "tutorial_phase_completed" event
 * through A. The order is drag (key 1), pinch (2), rotate (3), cutscene done (4), hero click (5),
 * click on tile (3,-2) (6), end turn (7), RANGER turn done (8), hero click (9) and RANGER click
 * (10, final). finishBattleSetup saves the camera state, and cutSceneDone restores it.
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
	public class Tutorial1 : CustomMapEventBase
	{
		#region cutscene initial positions
		/// <summary>
		/// These four camera values are captured in finishBattleSetup and written back in
		/// cutSceneDone. If setup has not run first, they still hold default struct values.
		/// </summary>
		Vector3 camStartPos;
		Quaternion camStartRot;
		Quaternion camStartPivotRot;
		Vector3 camStartZoom;
		/// <summary>
		/// Sent as "ftue_order" with every phase event from this tutorial.
		/// </summary>
		private int ftue_order = 15;
		#endregion
		
		public Tutorial1 ():base()
		{
		}

		public override void finishBattleSetup ()
		{
			TutorialSelector.CurrentTutorialIndex = 1;
			camStartPos = CameraController.Instance.panEase.position;
			camStartPivotRot = CameraController.Instance.camPivotRotationEase.localRotation;
			camStartRot = CameraController.Instance.camRotationEase.rotation;
			camStartZoom = CameraController.Instance.zoomEase.localPosition;

		}
		

		/// <summary>
		/// Rotation stays locked until the pinch step has granted key 2.
		/// </summary>
		public override bool allowCameraRotation ()
		{
			if(KeyManager.Instance.hasKey(2)) {
				return true;
			}
			return false;
		}
		
		public override bool canMiss ()
		{
			//make everything hit for tutorial
			return false;
		}
		
		public override void dragEnd ()
		{
			//did we drag and drop yet?
			if(!KeyManager.Instance.hasKey(0)) {
				return;
			}
			
			//when we have completed the drag/drop
			if(!KeyManager.Instance.hasKey(1)) {
				TutorialSelector.CurrentTutorialIndex = 2;
				KeyManager.Instance.giveKey(1);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "drag completed"},
																								{"step_number", 1},
																								{"is_final", false},
																								});
				
			}
			
		}
		
		/// <summary>
		/// Needs key 1, so a pinch before the drag step is ignored. The first pinch after that
		/// grants key 2, sets index 4 and unlocks camera rotation.
		/// </summary>
		public override void pinchEnd ()
		{
			D.Log("tutorial 1 pinch end");
			if(!KeyManager.Instance.hasKey(1)) {
				return;
			}
			if(!KeyManager.Instance.hasKey(2)) {
				TutorialSelector.CurrentTutorialIndex = 4;
				KeyManager.Instance.giveKey(2);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "zoom completed"},
																							{"step_number", 2},
																							{"is_final", false},
																								});														
			}
		}
		
		public override void rotateEnd ()
		{
			//wait for drag/drop and pinchzoom
			if(!KeyManager.Instance.hasKey(2)) {
				return;
			}
			//rotation end in tutorial 1 
			if(!KeyManager.Instance.hasKey(3)) {
				TutorialSelector.CurrentTutorialIndex = 6;
				KeyManager.Instance.giveKey(3);
												A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "rotate completed"},
																							{"step_number", 3},
																							{"is_final", false},
																								});
			}
		}
		
		/// <summary>
		/// Restores the saved camera, destroys "hero" and "door", and scales "object_bed" and
		/// "door_broken" to 1. That cleanup runs on every call, but the battle start below happens
		/// only once.
		/// </summary>
		public override void cutSceneDone ()
		{
			D.bLog("CUTSCENE DONE");
			//put the camera back to it's original position
			CameraController.Instance.panEase.transform.position = camStartPos;
			CameraController.Instance.camRotationEase.rotation = camStartRot;
			CameraController.Instance.camPivotRotationEase.localRotation = camStartPivotRot;
			CameraController.Instance.zoomEase.localPosition = camStartZoom;
			
			//find the hero and the bed
			GameObject hero = GameObject.Find("hero");
			GameObject bed = GameObject.Find("object_bed");
			if(hero!=null) {
				GameObject.Destroy(hero);
			}
			if(bed!=null) {
				D.bLog("bed 2 is not null");
				bed.transform.localScale = new Vector3(1,1,1);
			} else {
				D.bLog("bed 2 is null");
			}
			
			
			
			GameObject door = GameObject.Find("door");
			GameObject doorBroke = GameObject.Find("door_broken");
			if(door!=null) {
				GameObject.Destroy(door);
			}
			if(doorBroke!=null) {
				D.bLog("door 2 is not null");
				doorBroke.transform.localScale = new Vector3(1,1,1);
			} else {
				D.bLog("door 2 is null");
			}
			
			
			//start the battle
			if(KeyManager.Instance.hasKey(4)) {
				return;
			}
			
			BattleHelper.gameManager.placeCharsAndFinishSetup();
			KeyManager.Instance.giveKey(4);
			A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "cut scenes done"},
																							{"step_number", 4},
																							{"is_final", false},
																								});
			
		}
		
		/// <summary>
		/// Returns false while the game is initializing or in a cutscene state, and before key 4.
		/// Returns true only when a click advances a step (keys 5, 9 or 10). Any other click
		/// returns false.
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
			//cutscene over, battle started
			if(!KeyManager.Instance.hasKey(4)) {
				return false;
			}

			//knight clicked after game started
			if(!KeyManager.Instance.hasKey(5) && ic.getClassID()==ClassIds.HERO) {
				D.bLog("TutorialSelector.EnableArrow(new Vector3(7,0,-3));");
				TutorialSelector.CleanUp();
				TutorialSelector.EnableArrow(new Vector3(7,0,-3));
				TutorialSelector.EnableEffect(new Vector3(7,0,-3), 0);
				
				TutorialSelector.CurrentTutorialIndex = 8;
				KeyManager.Instance.giveKey(5);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "hero clicked"},
																								{"step_number", 5},
																							{"is_final", false},
																								});		
				return true;
			}
			

			//if the second turn is started, and we have continued already, knight clicked
			if(!KeyManager.Instance.hasKey(9) && KeyManager.Instance.hasKey(8) && ic.getClassID() == ClassIds.HERO) {
				D.bLog("giving key 9");
				TutorialSelector.CurrentTutorialIndex = 14;
				TutorialSelector.EnableEffect(new Vector3(7,0,-5), 0);
				KeyManager.Instance.giveKey(9);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "hero clicked for 2nd action"},
																							{"step_number", 9},
																							{"is_final", false},
																								});
				return true;
				
			}
			
			//enemy clicked
			if(!KeyManager.Instance.hasKey(10) && KeyManager.Instance.hasKey(9) && ic.getClassID() == ClassIds.RANGER) {
				TutorialSelector.CurrentTutorialIndex = 16;
				TutorialSelector.DisableEffect(-1);
				KeyManager.Instance.giveKey(10);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "enemy clicked"},
																							{"step_number", 10},
																							{"is_final", true},
																								});
				
				return true;
				
			}
			return false;
		}
		
		/// <summary>
		/// Ignores clicks before the battle starts. A tile with a character on it returns true
		/// before the tutorial check, so it can never complete step 6.
		/// </summary>
		public override bool tileClicked (TileID tid)
		{
			//Don't count until the cutscene is over
			if(BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_INITIALIZE || 
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_CUT_SCENE ||
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_POST_CUT_SCENE) {
				return false;
			}
			if(!KeyManager.Instance.hasKey(4)) {
				return false;
			}
			
			BattleTile bt;
			// If the tile is not in the map, TryGetValue leaves bt null and the occupancy check is
			// skipped.
			BattleHelper.mapManager.getAllTiles().TryGetValue(tid, out bt);
			if(bt!=null) {
				if(bt.isCharOnTile() == true) {
					return true;
				}
			}
			
			
			// Only tile (3,-2), after the hero click has granted key 5, completes this step. Arrow
			// and effects are turned off, and index 10 is set.
			if(!KeyManager.Instance.hasKey(6) && tid == new TileID(3,-2)) {
				TutorialSelector.DisableArrow();
				TutorialSelector.DisableEffect(-1);
				
				TutorialSelector.CurrentTutorialIndex = 10;
				KeyManager.Instance.giveKey(6);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "tile clicked"},
																							{"step_number", 6},
																							{"is_final", false},
																								});
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Only team 0 reacts. Before key 5 it marks (3,0,3) and points the arrow just above it.
		/// From key 5 until key 9 it re-marks (7,0,-3). Both blocks set index 7, and the key 5
		/// check keeps them from both running on the same call.
		/// </summary>
		public override void teamTurnStarting (int teamID)
		{
			if(teamID == 0 && !KeyManager.Instance.hasKey(5)) {
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(3,0,3), 0);
				TutorialSelector.CurrentTutorialIndex = 7;
				TutorialSelector.EnableArrow(new Vector3(3.5f, 1.85f, 3.5f));
			}
			
			//if this is the second turn
			if(teamID == 0 && KeyManager.Instance.hasKey(5) && !KeyManager.Instance.hasKey(9)) {
				TutorialSelector.CleanUp();
				TutorialSelector.EnableEffect(new Vector3(7,0,-3), 0);
				TutorialSelector.CurrentTutorialIndex = 7;
			}
		}
		
		/// <summary>
		/// Outside the pre-battle states, this returns true only for the first press after the tile
		/// step (key 6). That press grants key 7 and sets index 12.
		/// </summary>
		public override bool endTurnPressed (int charID)
		{
			D.bLog("END TURN PRESSED");
			//don't count until cut scene is over, and the battle started
			if(BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_INITIALIZE || 
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_CUT_SCENE||
				BattleHelper.stateMachine.getGameState() == BattleGameManager.STATE_POST_CUT_SCENE) {
				return false;
			}
			
			//is it time to continue the tutorial? have we done the prerequisites?
			if(!KeyManager.Instance.hasKey(7) && KeyManager.Instance.hasKey(6)) {
				D.bLog("giving key 7");
				TutorialSelector.CurrentTutorialIndex = 12;
				KeyManager.Instance.giveKey(7);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "end turn pressed"},
																							{"step_number", 7},
																							{"is_final", false},
																								});
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// After end turn has granted key 7, the first RANGER turn to finish grants key 8. The
		/// tutorial index is not changed here.
		/// </summary>
		public override void charTurnDone (ICharacter ic)
		{
			D.bLog("char turn done " + ic.getClassID());
			if(!KeyManager.Instance.hasKey(8) && KeyManager.Instance.hasKey(7) && ic.getClassID() == ClassIds.RANGER) {
				D.bLog("giving key 8");
				KeyManager.Instance.giveKey(8);
				A.addEvent("tutorial_phase_completed", 	new Dictionary<string, object> {
																								{"tutorial_type", "battle 1"},
																								{"ftue_order", ftue_order},
																								{"description", "enemy turn done"},
																							{"step_number", 8},
																							{"is_final", false},
																								});
			}
		}
		
		public override bool dragStart ()
		{
			// Drags are always permitted. dragEnd then decides whether a drag counts as a step.
			return true;
		}
		
		public override bool skillSelected (ICharacter ic, int skillID)
		{
			// No skill selection is handled in this tutorial.
			return false;
		}
		
		public override bool isTileDragSelectionAllowed ()
		{
			// Between the hero's second click (key 9) and the RANGER click (key 10), tile drag
			// selection is blocked. At all other times it is allowed.
			if(!KeyManager.Instance.hasKey(10) && KeyManager.Instance.hasKey(9)) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Movement completion plays no part in this tutorial's steps.
		/// </summary>
		public override void movementDone (int charID)
		{
			//do nothing
		}

		public override bool isCritAllowed ()
		{
			//can't crit during tutorial since text will run out
			return false;
		}
	}
}
