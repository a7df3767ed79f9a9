/*
 * Plans and runs a CPU character's turn. setupTurn selects an action, then scores every reachable
 * tile by the best target that action could hit from there and stores the winning tile and target.
 * If nothing can be hit and search mode is on, it picks a reachable tile along the shortest path
 * to the nearest enemy instead. Finding a target turns search mode on for nearby CPU teammates.
 * doTurn moves to the stored tile, and movementDone then starts the action on the stored target or
 * ends the turn.
 */
using System;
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
	public class CPUController:ICPUController
	{
		//variables are stored for this turn until next doTurn is called
		private ICharacter target;
		private TileID targetTile;
		private bool searchForChars;
		private Character c;
		
		public CPUController()
		{
		}
		
		public bool setupTurn()
		{
			float t = Time.realtimeSinceStartup;
			c.showMovementAndAttackTiles (false, false);
			// The order is limit break when the team's gauge is ready and the character has one,
			// then the skill when skill 0 is off cooldown, otherwise the basic attack. The choice
			// sets c.selectedAction, which the scoring below reads.
			if (BattleHelper.limitBreakManager.isLimitBreakReady (c.team.getTeamID ()) && c.limitBreak != null) {
			  c.skillSelected(3);
			} else if (c.skills != null && c.skills.Count > 0 && c.skills [0] != null && c.skills [0].coolDownTurnsRemaining <= 0) {
				c.skillSelected (1);
			} else {
				c.attackModeSelected ();
			}
			TileID best;
			newPickTileAndTarget (out target, out best);
			// Only selectedAction 2 is retried as a basic attack; any other selection that finds
			// nothing goes straight to the checks below.
			if (best == null && c.selectedAction == 2){
				c.attackModeSelected ();
				newPickTileAndTarget (out target, out best);
			}
			// With no target, a character already in search mode heads toward the nearest enemy. A
			// character that does find a target switches search mode on for itself and nearby
			// teammates.
			if(best == null && searchForChars)
			{
				best = newClosestTileToNearestTarget();
			}
			else if(best != null && !searchForChars)
			{
				activateSearchForChars();
			}
			// Fails when no target was found and no approach tile was produced, which includes
			// every case where search mode is off.
			if(best == null)
			{
				return false;
			}
			targetTile = best;
			return true;
		}
		
		public void doTurn()
		{
			if (c.cc.model != null)
				CameraController.Instance.lockOnToObject (c.cc.model);
			c.tryMove (targetTile);
		}
		
		/// <summary>
		/// Scores every tile coloured blue8 or bluesquare8 in the movement manager's dictionary and
		/// keeps the highest. Only a strictly greater score replaces the best, so on a tie the tile
		/// met first in the dictionary's order wins.
		/// </summary>
		private void newPickTileAndTarget(out ICharacter bestTarget, out TileID bestTile)
		{
			Skill selSkill = c.selectedAction == 1 ? c.getAttackSkill () : c.selectedSkill.skill;
			int teamToCheck = c.team.teamID;
			if(selSkill==null)
			{
				selSkill = c.getAttackSkill();
			}
			// Skills used on type 1 look at the other team, and all others look at the character's
			// own team. The swap maps team 1 to 0 and any other ID to 1.
			if(selSkill.isUsedOn(1))
			{
					teamToCheck = teamToCheck==1?0:1;
			}
			Character[] charsToCheck = new Character[BattleHelper.charManager.getTeamsInBattle()[teamToCheck].getChars().Count];
			int index = 0;
			foreach(ICharacter tC in BattleHelper.charManager.getTeamsInBattle()[teamToCheck].getChars())
			{
				charsToCheck[index++] = tC as Character;
			}
			Dictionary<TileID,TileColorPair> tileDic = BattleHelper.movementManager.getTileAndAttackColorsDictionary ();
			
			int? highPoints=null;
			bestTarget = null;
			bestTile = null;
			foreach(KeyValuePair<TileID,TileColorPair> pair in tileDic)
			{
				if(pair.Value.color.Equals("blue8") || pair.Value.color.Equals("bluesquare8"))
				{ 
					TileID tile = pair.Key;
					int? points=null;
					ICharacter target = null;
					newPickBestTargetOnTile(tile, out points, out target, charsToCheck);
					
					if(points !=null && 
						(highPoints == null || points>highPoints))
					{
						highPoints=points;
						bestTarget = target;
						bestTile = tile;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Re-highlights targets as if c stood on tid, then scores each one as the negative
		/// distance from c to tid, plus the distance from tid to the target, plus action points and
		/// safety points. For example, a tile 3 steps from c with a target 2 steps away starts at
		/// -3 + 2 = -1, so nearby tiles that keep some range are preferred.
		/// </summary>
		private void newPickBestTargetOnTile(TileID tid, out int? bestPoints, out ICharacter bestTarget, Character[] chars)
		{
			bestPoints=null;
			bestTarget=null;
			// Clears old highlights first so getAllPossibleTargets reflects only this tile.
			BattleHelper.movementManager.removeHighlightsFromAllTargets();
			BattleHelper.movementManager.highlightSkillTargets (c, tid, 0, false, 0, chars);
			foreach(ICharacter ic in BattleHelper.movementManager.getAllPossibleTargets ())
			{ 
				int thisPoints=0;
				Character cha = ic as Character;
				int distanceToTarget = tid.getDistanceToTile(c.getCurrentTile());
				int targetDistanceToMe = tid.getDistanceToTile(ic.getCurrentTile());
				thisPoints-=distanceToTarget;
				thisPoints+=targetDistanceToMe; 
				if(c.selectedAction == 1)
				{
					thisPoints += getAttackPoints(ic);
				}
				else //its a skill
				{
					// Targets failing the HP threshold are skipped entirely, so a tile can finish
					// with bestPoints still null and is then ignored by the caller.
					if(!canCharUseSkillOnTarget(ic))
						continue;
					thisPoints+=getSkillPoints(ic);
				}
				thisPoints += getTileSafetyPoints(tid);
				if(bestPoints==null || thisPoints>bestPoints)
				{
					bestPoints = thisPoints;
					bestTarget = ic;
				}
			}
		}
		
		/// <summary>
		/// For cpuSkillType 2 to 5, adds the target's HP as a rounded percentage; a target at 30 of
		/// 120 HP adds 25. Other types add nothing.
		/// </summary>
		private int getSkillPoints(ICharacter ic)
		{
			int thisPoints=0;
			Skill skill = c.selectedSkill.skill;
			Character cha = ic as Character;
			switch(skill.cpuSkillType)
			{
			case 2:
			case 3:
			case 4:
			case 5:
				float currentLifePercentage = (float)cha.attributes.HP/(float)cha.attributes.MaxHP;
				thisPoints+=Mathf.RoundToInt(currentLifePercentage*100);
				break;
			}
			return thisPoints;
		}
		
		/// <summary>
		/// Types 2 to 6 accept a target only when its HP is at or below 5%, 10%, 25%, 50% and 90%
		/// of max HP respectively, and any other type accepts every target. For example, type 4
		/// against a target at 40 of 100 HP (0.4) is rejected.
		/// </summary>
		private bool canCharUseSkillOnTarget(ICharacter ic)
		{
			Skill skill = c.selectedSkill.skill;
			Character cha = ic as Character;
			float currentLifePercentage = (float)cha.attributes.HP/(float)cha.attributes.MaxHP;
			if(skill.cpuSkillType == 2 && currentLifePercentage>0.05f)
			{
				return false;	
			}
			else if(skill.cpuSkillType == 3 && currentLifePercentage>0.1f)
			{
				return false;
			}
			else if(skill.cpuSkillType == 4 && currentLifePercentage>0.25f)
			{
				return false;
			}
			else if(skill.cpuSkillType == 5 && currentLifePercentage>0.5f)
			{
				return false;
			}
			else if(skill.cpuSkillType == 6 && currentLifePercentage>0.9f)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Expected damage is basic damage times combined hit chance, rounded. Retaliation is
		/// subtracted only when c's current tile is within the target's MaxAttackRange. A hit
		/// expected to exceed the target's HP adds twice the damage again; for example, 30 expected
		/// against 25 HP with 10 retaliation in range gives 30 - 10 + 60 = 80.
		/// </summary>
		private int getAttackPoints(ICharacter t)
		{
			int thisPoints=0;
			Character ca = t as Character;
			int damage = (int)Mathf.Round(AttackManager.getBasicAttackDamage (c, ca, c.getAttackSkill().properties.Contains(8))*AttackManager.getCombinedChanceToHit (c, ca));
			int retaliateDamage =  (int)Mathf.Round(AttackManager.getBasicAttackDamage (ca, c, ca.getAttackSkill().properties.Contains(8))*AttackManager.getCombinedChanceToHit (ca, c));
			
			thisPoints += damage;
			
			int distance = c.currentTile.getDistanceToTile(ca.currentTile);
			if(distance<=ca.attributes.MaxAttackRange)
			{
				thisPoints -= retaliateDamage;
			}
			
			if(damage>ca.attributes.HP)
			{
				thisPoints += damage*2;
			}
			return thisPoints;
		}
		
		
		/// <summary>
		/// Finds a path to each enemy and keeps the shortest one, measured as node count minus one;
		/// on a tie the earlier character is kept. The loop runs from the end of the path down, and
		/// each reachable tile overwrites the choice, so the result is the valid tile with the
		/// lowest index in the path.
		/// </summary>
		private TileID newClosestTileToNearestTarget()
		{
			TileID tileToGoTo = c.currentTile;
			int lowestLength = 1000000;
			ICharacter targetToGoTo = null;
			Dictionary<TileID, TileColorPair> movementTiles=null;
			Dictionary<TileID, TileColorPair> attackTiles=null;
			c.pathfinder.getMovementTiles(out movementTiles, out attackTiles, false,false, 28,true);
			Dictionary<TileID,TileColorPair> tileDic = BattleHelper.movementManager.getTileAndAttackColorsDictionary ();
			HashSet<TileID> validTiles= new HashSet<TileID>();
			foreach(TileColorPair pair in tileDic.Values) {
				if(pair.color.Equals("blue8") || pair.color.Equals("bluesquare8"))
				{
					validTiles.Add(pair.tileID);
				}
			}
			int teamIDToSearch = c.getTeam().getTeamID()==1?0:1;
			LinkedList<ICharacter> charsToCheck = BattleHelper.charManager.getTeamsInBattle()[teamIDToSearch].getChars();
			List<PathFinderNode> path = null;
			foreach(ICharacter tC in charsToCheck)
			{
				List<PathFinderNode> pathToC = c.pathfinder.getTestPath(tC.getCurrentTile());
				if(pathToC == null) continue;
				// Starting lowestLength at 1000000 lets the first path found win the first
				// comparison.
				int distance = pathToC.Count-1;
				if(distance<lowestLength)
				{
					targetToGoTo = tC;
					path = pathToC;
					lowestLength = distance;
				}
			}
			if(targetToGoTo!=null && path != null)
			{
				for(int i  = path.Count-1; i >= 0; i--)
				{
					// Path nodes are in the pathfinder's grid, so gridOffset is subtracted to get
					// map TileIDs that can match validTiles.
					TileID t = new TileID(path[i].X-c.pathfinder.gridOffset.X,path[i].Y-c.pathfinder.gridOffset.Y);
					if(validTiles.Contains(t)) {
						tileToGoTo = t;
					}
				}
			}
			// Returns null when no path crossed a valid tile, or when the chosen tile is the one c
			// already stands on.
			if(tileToGoTo == c.currentTile) return null;
			return tileToGoTo;
		}
		
		/// <summary>
		/// Turns search mode on for this character and for every teammate with a CPU controller
		/// inside the 7x7 square centred on it (3 tiles each way), so a target found by one
		/// character wakes its group.
		/// </summary>
		private void activateSearchForChars()
		{
			searchForChars = true;
			for(int i = c.currentTile.X-3; i<=c.currentTile.X+3;i++)
			{
				for(int j = c.currentTile.Z-3; j<=c.currentTile.Z+3;j++)
				{
					TileID t = new TileID(i,j);
					BattleTile bT = BattleHelper.mapManager.getTile(t);
					if(bT == null) continue;//out of bounds
					if(!bT.isCharOnTile())continue; //nothing to look for
					if(bT.charOnTile.getTeam().getTeamID()!=c.getTeam().getTeamID())continue;
					Character cha = bT.charOnTile as Character;
					if(cha.cpuController == null)continue;
					cha.cpuController.setSearchForChars(true);
				}
			}	
		}
		
	
		/// <summary>
		/// Adds 0 to every tile's score.
		/// </summary>
		private int getTileSafetyPoints(TileID tid)
		{
			return 0;
		}
		
		/// <summary>
		/// Starts the action on the stored target, or ends the turn with actionDone(false) when
		/// setupTurn only planned an approach. The target is then cleared for the next turn.
		/// </summary>
		public void movementDone()
		{
			CameraController.Instance.releaseLockObject ();
			c.actionCharTarget = target as Character;
			if (target != null) {
				c.startAction (c.actionCharTarget);
			} else {
				c.actionDone(false);
			}
			target = null;
		}
		
		/// <summary>
		/// Returns true regardless of the stored flag; setupTurn reads the field itself.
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
