/*
 * Drives a boss character through the CPU turn protocol: setupTurn plans, doTurn acts, and
 * movementDone finishes. Every third turn, when skill 0 is off cooldown, setupTurn selects a skill
 * and picks a free tile two steps away in one of four directions. Otherwise it selects the basic
 * attack and takes the first character in range of its current tile. The plan is held in fields
 * until doTurn and movementDone use it, and target is cleared at the end of each turn.
 */
using taldavio.Battle.Characters;
using UnityEngine;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Battle.Helpers;
using DeenGames.Utils.AStarPathFinder;
using System.Collections.Generic;
using taldavio.Skills;

namespace taldavio.Battle.Characters.CPUChars
{
	public class BossAITest:ICPUController
	{
		//variables are stored for this turn until next doTurn is called
		private ICharacter target;
		private TileID targetTile;
		private bool searchForChars;
		private Character c;
		/// <summary>
		/// Pairs of X,Z offsets tried in order: (-2,0), (2,0), (0,-2), (0,2).
		/// </summary>
		private int[] summonOfs = new int[]{-2,0,2,0,0,-2,0,2};
		private TileID targetSkillTile = null;
	
		private bool initialized = false;
		
		/// <summary>
		/// Counts calls to setupTurn. init sets it to 1 on the first call, so the skill branch can
		/// fire on turns 1, 4, 7 and so on.
		/// </summary>
		private int turnNum;
		
		public BossAITest()
		{
		}
		
		public bool setupTurn()
		{
			bool success=false;
		
			if(!initialized) 
			{
				init();
				initialized = true;
			}
			c.showMovementAndAttackTiles (false, false);
			// All five conditions must hold. If only the turn number fails, the boss uses a plain
			// attack that turn even though the skill is ready.
			if(c.skills != null && c.skills.Count > 0 && c.skills [0] != null && c.skills [0].coolDownTurnsRemaining <= 0 && turnNum%3==1)
			{
				c.skillSelected (1);
				targetSkillTile = selectTileForSummon(c);
				success = targetSkillTile != null;
			}
			else
			{
				targetSkillTile = null;
				c.attackModeSelected ();
				// Targets are gathered from the tile the boss already stands on, and the first one
				// listed is taken without any scoring; an empty list makes setupTurn return false.
				BattleHelper.movementManager.highlightSkillTargets(c,c.currentTile,0,false,0,null);
				List<ICharacter> hitList = BattleHelper.movementManager.getAllPossibleTargets();
				foreach(ICharacter cha in hitList)
				{
					MonoBehaviour.print ("in range : "+cha.getClassName());
				}
				if(hitList.Count>0)
				{
					target = hitList[0];
					targetTile = target.getCurrentTile();
					success = true;
				}
				else
				{
					success = false;
				}
			}
			// The counter advances whether or not setup succeeded, so a failed turn still moves
			// the three-turn cycle on.
			turnNum++;
			return success;
		}
		
		private TileID selectTileForSummon(ICharacter summoner)
		{
			TileID origin = summoner.getCurrentTile();
			TileID tid = origin;
			BattleTile summonTile=null;
			// Stops at the first offset whose tile exists and has no character. The check after
			// the loop returns null when even the last tile tried is missing or occupied.
			for(int i=0;i<summonOfs.Length/2;i++)
			{
				tid = new TileID(origin.X+summonOfs[i*2],origin.Z+summonOfs[i*2+1]);
				summonTile = BattleHelper.mapManager.getTile(tid);
				if(summonTile!=null && !summonTile.isCharOnTile())
				{
					break;	
				}
			}
			if(summonTile == null || summonTile.isCharOnTile()) tid = null;
			return tid;
		}
		
		private void init()
		{
			turnNum=1;
		}
	
		public void doTurn()
		{
			if(c.cc.model!=null)
				CameraController.Instance.lockOnToObject(c.cc.model);
			// A planned summon tile takes priority over moving; otherwise the boss moves toward
			// targetTile, and movementDone carries out the attack.
			if(targetSkillTile != null)
			{
				c.actionTileTargetSelected(targetSkillTile);	
			}
			else
			{
				c.tryMove(targetTile);	
			}
		}
		public void movementDone()
		{
			CameraController.Instance.releaseLockObject ();
			c.actionCharTarget = target as Character;
			if (target != null) {
				if(targetSkillTile != null)
				{
					c.actionTileTargetSelected(targetSkillTile);	
				}
				else
				{
					c.startAction (c.actionCharTarget);
				}
			} else {
				c.actionDone(false);
			}
			// Clearing the target means every turn has to set it again in setupTurn.
			target = null;
		}
		
		/// <summary>
		/// Returns true regardless of the flag stored by setSearchForChars.
		/// </summary>
		public bool getSearchForChars ()
		{
			return true;
		}
		
		public void setSearchForChars(bool val)
		{
			searchForChars = val;	
		}

		public Character getChar () 
		{
			return this.c;
		}
		public void setChar (Character ch) 
		{
			this.c = ch;
		}		
	}	
}
