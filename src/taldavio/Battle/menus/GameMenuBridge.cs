/*
 * Implements IGameMenuCaller by passing battle menu presses on to the state machine, the current
 * character, the camera, character placement, swapping and skipping. Many handlers first ask
 * CustomMapEventManager whether the press is allowed and return at once when it refuses. The
 * auto-battle toggle reassigns AI controllers for team 0 and restarts the turn flow.
 */
using UnityEngine;

using taldavio;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.States;
using taldavio.Battle.Characters.Swap;
using taldavio.Battle.Actions;

using taldavio.Battle.Characters.CPUChars;

using taldavio.Battle.Interfaces;
using System.Collections.Generic;

using Battle.CustomMapEvents;

namespace taldavio.Battle.menus
{
	public class GameMenuBridge : IGameMenuCaller
	{
		public GameMenuBridge()
		{
		}
	
		public void cutSceneDone()
		{
			CustomMapEventManager.cutSceneDone();
		}

		
		//ACTION CAM BUTTON
		public void ActionCamPressed(bool b)
		{
			if(b)
			{
				CamTargetHelper.setUseSmartSkillCamera(true);
			}
			else
			{
				CamTargetHelper.setUseSmartSkillCamera(false);
				CameraController.Instance.resetCamera();
			}
		}

		/// <summary>
		/// Toggles team 0's controlType between 1 and 0 and returns true only when it was not 1 and
		/// is now set to 1. Team-0 characters whose team reports isCPU and that have no controller
		/// get a CPUSummonController that searches for targets. Non-CPU team-0 characters lose
		/// their controller unless they carry the controlEnemyViaAI passive.
		/// </summary>
		public bool AutoBattlePressed()
		{
			bool useAutoBattle = false;
			Team t = (Team)BattleHelper.charManager.getTeamsInBattle()[0];
			if(t.controller.controlType == 1)
			{
				t.controller.controlType = 0;
			}
			else
			{
				useAutoBattle = true;
				t.controller.controlType = 1;
			}
			
			
			BattleHelper.charManager.getTeamsInBattle()[0] = t;
			
			
			List<ICharacter> holdList = BattleHelper.charManager.getAllCharsInBattle();
			
			
			
			foreach(Character c in holdList)
			{
				if(c.team.getTeamID() == 0 && c.team.isCPU() && c.cpuController == null)
				{
					c.cpuController = new CPUSummonController();
					c.cpuController.setChar(c);
					c.cpuController.setSearchForChars(true);
				}
				else if(c.team.getTeamID() == 0 && !c.team.isCPU() && PassiveManager.getCombinedStatuses(c, (int)PassiveManager.passiveStatuses.controlEnemyViaAI).Count <= 0)
				{
					c.cpuController = null;
				}
			}
			
			//if we released it, we need to start it back up.
			if(useAutoBattle)
			{
				// Turning auto on restarts play from the first unmoved character in the list. When
				// every character has moved, it calls startNextTurn(null, true).
				Character bestChar = null;
				
				foreach(Character c in holdList)
				{
					if(c.hasMoved() == false)
					{
						bestChar = c;
						break;
					}
				}
				if(bestChar == null)
				{
					BattleHelper.stateMachine.startNextTurn(null, true);
				}
				else
				{
					BattleHelper.stateMachine.startNextTurn(bestChar, false);
				}
			}
			CameraController.Instance.releaseLockObject();
			
			return useAutoBattle;
		}
		
		public void resetCamera()
		{
			// This jumps to the next unmoved unit through the state machine, not through
			// CameraController.
			BattleHelper.stateMachine.goToNextUnmoved();	
		}
		
		public void fleeBattlePressed()
		{
			// Do some checks here to see if battle can be fled
			if (BattleHelper.mapManager.getMapID() == 58 ||
			    BattleHelper.mapManager.getMapID() == 59 ||
			    BattleHelper.mapManager.getMapID() == 85)
			{
				return;
			}
			
			
			Handheld.ClearShaderCache();
			// HP is sent to the server and wasFlee is set before the scene load replaces the
			// battle scene.
			BattleHelper.charManager.updateHPOnServer();
			
			BattleOverData.wasFlee = true;
			Application.LoadLevel("BattleOverError");
		}
		
		public void cancelMove()
		{
			// A refusal from the map events ends the call. Otherwise the walk is cancelled only
			// while the unit is in UNIT_MOVING.
			if(!CustomMapEventManager.cancelMovePressed(BattleHelper.stateMachine.getCurrentChar().id))
				return;

			if(BattleHelper.stateMachine.getGameState() == GameState.UNIT_MOVING)
			{
				BattleHelper.stateMachine.getCurrentChar().cancelWalk();	
			}
			
		}
		
		public void useSkillUsed()
		{
		}
		
		public void useSkillCanceled()
		{
		}
		
		public void swappingDone()
		{
			// The swap manager is stopped before the state machine is told swapping is done.
			SwapManager.stopSwapping();
			BattleHelper.stateMachine.swappingDone();

		}
		
		public void attackSelected()
		{
			if(!CustomMapEventManager.attackSelected(BattleHelper.stateMachine.getCurrentChar().id))
				return;

			// Attack mode is entered first, then movement is marked done with false.
			BattleHelper.stateMachine.getCurrentChar().attackModeSelected();
			BattleHelper.stateMachine.getCurrentChar().movementDone(false);
		}
		
		public void startAttack()
		{
		}
		
		public void undoMove()
		{
			if(BattleHelper.stateMachine.getCurrentChar() != null)
			{
				BattleHelper.stateMachine.getCurrentChar().undoMove();
			}
			// Both menu groups close even when there is no current character.
			MenuManager.Instance.CloseGroup((int)MenuIDs.ACTIONMENU);
			MenuManager.Instance.CloseGroup((int)MenuIDs.SKILLMENU);
			
		}
		
		public void endTurn()
		{
			D.bLog("end turn pressed: " + BattleHelper.stateMachine.getGameState().ToString(), null);
			if(!CustomMapEventManager.endTurnPressed(0))
				return;
			
			// With a character selected, its action ends only in UNIT_MOVED or UNIT_MOVING, and
			// any other state does nothing. Either way the method returns here.
			if(BattleHelper.stateMachine.getCurrentChar() != null)
			{
				if(BattleHelper.stateMachine.getGameState() == GameState.UNIT_MOVED ||
				   BattleHelper.stateMachine.getGameState() == GameState.UNIT_MOVING)
				{
					BattleHelper.stateMachine.getCurrentChar().actionDone(false);
				}
				return;
			}
			
			switch(BattleHelper.stateMachine.getGameState())
			{
			// With no character selected, only these two states start the next turn, using the
			// same call as auto battle when everyone has moved.
			case GameState.START_NEW_TURN:
			case GameState.ENEMY_TURN:
				BattleHelper.stateMachine.startNextTurn(null, true);
				break;
			
			}
			
		}
		
		public void StartBattle()
		{
			// Done is passed to placement only while players are being placed.
			if(BattleHelper.stateMachine.getGameState() == GameState.PLACING_PLAYERS)
			{
				CharPlacementManager.instance.donePressed();	
			}
		}
		
		public void skipPressed()
		{
			SkipManager.skipPressed();
		}
		
		public void gameSpeedPressed(float newSpeed)
		{
			// This scales Time.deltaTime, which the banner and result timers count with.
			// winlossMenu sets it back to 1.
			Time.timeScale = newSpeed;
		}
		
		public void turnStarting()
		{
		}
		
		public void turnEnding()
		{
		}
		
		public void deploySelected()
		{
		}
		
		
		public bool skillsSelected(int skillNum)
		{
			Character c = BattleHelper.stateMachine.getCurrentChar();
			
			// The map event check receives c even when it is null. The method returns false when
			// that check refuses or when the state is not one of the three below. It returns true
			// even when c is null.
			if(!CustomMapEventManager.skillSelected(c, skillNum))
				return false;

			if(BattleHelper.stateMachine.getGameState() != GameState.UNIT_MOVED &&
				BattleHelper.stateMachine.getGameState() != GameState.UNIT_MOVING &&
				BattleHelper.stateMachine.getGameState() != GameState.START_NEW_TURN)
				return false;
			
			if(c != null)
			{
				c.skillSelected(skillNum);
			}
			
			return true;
		}
		
		public void cancelAttack()
		{
			if(!CustomMapEventManager.attackCancelled())
				return;

			// This needs a current character once the map events allow the cancel.
			BattleHelper.stateMachine.getCurrentChar().initializeAttackMenu();
		}
		
		public void confirmAttack()
		{
			startAttack();
		}
		
		public void endAllTurns()
		{
			// With a unit selected, its action ends with the turns of all its team's units; with none, as
			// the end turn button, which then ends them all. Both pass the map events' end turn check.
			if(BattleHelper.stateMachine.getCurrentChar() != null)
			{
				if(CustomMapEventManager.endTurnPressed(0))
					BattleHelper.stateMachine.getCurrentChar().actionDone(true);
				return;
			}
			endTurn();
		}
		
		public bool limitBreakPressed()
		{
			
			// Same flow as skillsSelected with the LIMIT_BREAK slot, but without the game-state
			// check.
			if(!CustomMapEventManager.skillSelected(BattleHelper.stateMachine.getCurrentChar(), (int)Skillbar.SelectedSkills.LIMIT_BREAK))
				return false;

			if(BattleHelper.stateMachine.getCurrentChar() != null)
			{
				BattleHelper.stateMachine.getCurrentChar().skillSelected((int)Skillbar.SelectedSkills.LIMIT_BREAK);
			}
			return true;
		}

		
		public void endCharacterTurn()
		{
			// This needs a current character. Passing false ends only this unit's action, whereas
			// endAllTurns passes true.
			BattleHelper.stateMachine.getCurrentChar().actionDone(false);
		}

        public void UnitSelectDown(int id)
        {
            // The id is passed straight to placement, which puts that character on the map.
            CharPlacementManager.instance.placeCharOnMap(id);
        }

	}
}
