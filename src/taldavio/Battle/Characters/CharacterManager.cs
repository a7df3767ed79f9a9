/*
 * Keeps the battle's teams and handles character bookkeeping across turns: lookups, health bars,
 * the move-state icons above characters, deaths and server updates. Teams are held in
 * teamsInBattle keyed by team ID, and icons in moveIcons keyed by character ID. Deaths can be
 * queued in charsToDie and processed together. doTurnStartingStuff runs the turn-start steps in a
 * fixed order, and destroyChar ends the battle when a team has no characters left, filling
 * BattleOverData and opening the win or loss menu. updateHPOnServer and updateDeathOnServer send
 * changes for the "Player" team's owned units through the game manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using taldavio.Skills;
using taldavio.Battle.Tile;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Local;
using taldavio.Battle.Helpers;
namespace taldavio.Battle.Characters
{
	public class CharacterImport
	{
		public ICollection<Character> chars;
	}

	public class CharacterManager : ICharacterManager
	{
		public Dictionary<int, ITeam> teamsInBattle;
		public GameObject charContainer;
		/// <summary>
		/// Icon GameObjects keyed by character ID. updateCharIconStateGO creates them lazily;
		/// removeMoveIcon and removeMoveIcons destroy them.
		/// </summary>
		Dictionary<int, GameObject> moveIcons = new Dictionary<int, GameObject>();

		/// <summary>
		/// The same values drive MoveIconView.setState. ERR is 0, so an unset value changes no
		/// particle system.
		/// </summary>
		public enum MoveIconStates {ERR=0, BLANK, UNMOVED, MOVED, SELECTED, HOSTILE};

		/// <summary>
		/// Filled by addCharToDieList and emptied by processCharToDieList.
		/// </summary>
		private List<ICharacter> charsToDie;

		/// <summary>
		/// BattleHelper.mapManager must already be set, because the container is parented to the
		/// map container. The constructor also replaces BattleHelper.charManager with this
		/// instance.
		/// </summary>
		public CharacterManager()
		{
			BattleHelper.charManager = this;


			//instantiate an empty GO as the parent of all characters, attach to map
			GameObject parCont = new GameObject("CharContainer");
			parCont.transform.parent = BattleHelper.mapManager.getMapContainerGameObject().transform;
			charContainer = parCont;

			teamsInBattle = new Dictionary<int, ITeam> ();

			charsToDie = new List<ICharacter>();

		}


		/// <summary>
		/// Counts by enumerating getChars; an unknown team ID gives 0.
		/// </summary>
		public int getNumCharsOnTeam(int teamID)
		{
            int numChars = 0;
            ITeam team = null;
            teamsInBattle.TryGetValue(teamID, out team);
            if (team == null)
            {
                return 0;
            }
		    foreach (var ic in team.getChars())
		    {
		        numChars++;
		    }
		    return numChars;
		}

        //draws a red bar on the chars of team 1, a green bar on every other char
		public void addHPBars(int teamID){
		
            ITeam team = null;
            teamsInBattle.TryGetValue(teamID, out team);
            if (team == null)
            {
                return;
            }
            foreach (var ic in team.getChars())
            {
                var c = ic as Character;
                if(c==null){
                }
                else
                {
                    // The bar is built once per character and only reactivated on later calls.
                    if(c.healthBar == null)
                    {
                        Color hpColor;
                        if(ic.getTeam().getTeamID()==1)
                            hpColor = new Color(.823f, .114f, .110f);
                        else
                            hpColor = new Color(.224f, .710f, .290f);
                        c.healthBar = MenuManager.Instance.OpenHealthBar(Vector3.zero, hpColor, .003f,c.attributes.HP,Mathf.Min(c.coreHP, c.attributes.HP),c.attributes.MaxHP, 100, false);
                        // Parenting to the above-head marker with zero local offset makes the bar
                        // follow the character.
                        c.healthBar.transform.parent = c.getCharController().aboveHeadMarker;
                        c.healthBar.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        c.healthBar.gameObject.SetActive(true);
                    }
                }
            }
		}

		public void addUnitHovers(){
		}

		/// <summary>
		/// Linear scan over every team; returns null when no character has the ID.
		/// </summary>
		public ICharacter getCharByID(int charID){
			foreach(ITeam team in teamsInBattle.Values)
			{
				foreach (ICharacter c in team.getChars())
				{
					if (charID == c.getID ()){
						return c;	
					}
				}
			}
		
			return null;
		}


        /// <summary>
        /// adds char to this list, is used to do processing on death all at once
        /// </summary>
		public void addCharToDieList(ICharacter c){
			charsToDie.Add (c);
		}

		/// <summary>
		/// Skips null entries and characters no longer on their team, so a character queued twice,
		/// or already removed by playCharDeathAndRemove, is handled once. Each character is removed
		/// from its team before its death animation starts.
		/// </summary>
		public void processCharToDieList(){
			foreach (ICharacter c in charsToDie) {
			    if (c == null)
			    {
			        continue;
			    }
				if (!(c.getTeam().getChars().Contains(c))) {
					continue;
				}
				removeCharFromTeam(c);
				c.getCharController().playDeathAnim();
			}
			charsToDie.Clear();
		}

		/// <summary>
		/// removes the char from its team if it is still on it, then destroys it together with its movement icon
		/// </summary>
		public void playCharDeathAndRemove(ICharacter c)
		{
			if (!(c.getTeam().getChars().Contains (c))) {
				return;
			}
			removeCharFromTeam(c);
			destroyChar(c);
		}

		/// <summary>
		/// Removes the character from its team and clears its tile. For any team not named
		/// "Player", the kill also increments the "enemiesKilled" preference and
		/// statHold.defenders_num_deaths.
		/// </summary>
		private void removeCharFromTeam(ICharacter c){


			var otherTeam = c.getTeam() as Team;

			c.getTeam().removeCharFromTeam (c);
			c.updateCurrentTile(null);

			if (!(c.getTeam().getTeamName ().Equals ("Player")))
            {

                int enemies = PlayerPrefs.GetInt("enemiesKilled", 0);
                enemies++;
                statHold.defenders_num_deaths++;
                PlayerPrefs.SetInt("enemiesKilled", enemies);
            }
		}

		/// <summary>
		/// This does not remove c from its team. The end-of-battle check only fires if an earlier
		/// removeCharFromTeam left the team empty, as in playCharDeathAndRemove.
		/// </summary>
		public void destroyChar(ICharacter c){
			var otherTeam = c.getTeam() as Team;

			removeMoveIcon(c);
			UnityEngine.Object.Destroy (c.getCharController ().gameObject);

            //if team is completely gone
            if (otherTeam.getChars().Count == 0)
            {
                BattleHelper.stateMachine.setGameState(Maps.Game.States.CharacterStateMachine.GameStates.GAME_END);
                BattleHelper.stateMachine.battleOver();

                int enemies = PlayerPrefs.GetInt("enemiesKilled", 0);
                //set high score for num enemies killed
                if (GameCenter.Instance != null) { GameCenter.Instance.reportScore(enemies, "enemies_killed"); }

                BattleManager battleManager = BattleHelper.gameManager as BattleManager;
                // Team 0's results are copied with corehp lowered to hp when hp ended lower;
                // corehp is never raised.
                foreach (var bcrpair in battleManager.bcrData[0])
                {
                    if(bcrpair.Value.hp < bcrpair.Value.corehp)
                    {
                        bcrpair.Value.corehp = bcrpair.Value.hp;
                    }
                    BattleOverData.charResults.Add(bcrpair.Value);
                }

                List<BattleOverCharResult> toBeSent = new List<BattleOverCharResult>();
                // Team 1's results are marked not alive when hp is 0 or less.
                foreach (var bcrpair in battleManager.bcrData[1])
                {
                    BattleOverCharResult bcr = bcrpair.Value;
                    if (bcr.hp <= 0)
                    {
                        bcr.isAlive = 0;
                    }
                    toBeSent.Add(bcr);
                }
                BattleOverData.enemyResults = toBeSent;

                D.LogWarning("[[ destroyed char team ]]: "+otherTeam.getTeamID());
                // Team 0 running out of characters counts as a loss; any other team counts as a
                // victory.
                if (otherTeam.getTeamID() == 0)
                {
                    BattleOverData.wasVictory = 0;
                    MenuManager.Instance.OpenWinLossMenu(false, 50, 50, 5);
                }else
                {
                    BattleOverData.wasVictory = 1;
                    MenuManager.Instance.OpenWinLossMenu(true, 50, 50, 5);
                }
            }
		}

		/// <summary>
		/// As a side effect, sets isDoneTurn to false on every Team, so calling this resets turn
		/// completion for all teams.
		/// </summary>
		public List<ICharacter> getAllCharsInBattle(){
			List<ICharacter> al = new List<ICharacter> ();
			foreach (ITeam t in getTeamsInBattle().Values) {
                Team team = t as Team;
			    if (team != null)
			    {
			        team.isDoneTurn = false;
			    }
				foreach(Character c in team.getChars()){
					al.Add (c);
				}
			}
			return al;
		}

		public Dictionary<int, ITeam> getTeamsInBattle(){
			return teamsInBattle;
		}

		public GameObject getCharContainer(){
			return charContainer;
		}

		public void charClicked(Character c){}

		public void turnOffAllProjectors(){
			foreach (ITeam team in teamsInBattle.Values) {
				team.turnOffAllProjectors();
			}
		}

        /// <summary>
        /// Reuses the cached icon for the character, or loads the moveIcon prefab from Resources,
        /// parents it to the character controller at zero offset and caches it. The state is
        /// applied only if the object has a MoveIconView.
        /// </summary>
        public void updateCharIconStateGO(ICharacter ic, MoveIconStates state)
        {
            int charID = ic.getID();
            GameObject go;
            if (moveIcons.ContainsKey(charID))
            {
                go = moveIcons[charID];
            }
            else
            {
                go = UnityEngine.Object.Instantiate(Resources.Load("Battle/Prefabs/Misc/moveIcon")) as GameObject;
                go.transform.parent = ic.getCharController().transform;
                go.transform.localPosition = Vector3.zero;
                moveIcons.Add(charID, go);
            }

            if(go != null)
            {
                if(go.GetComponent<MoveIconView>() != null)
                {
                    var mi = go.GetComponent<MoveIconView>();
                    mi.setState(state);
                }
            }
        }


		/// <summary>
		/// "Player" characters get UNMOVED and all others HOSTILE. Going through
		/// getAllCharsInBattle also clears isDoneTurn on every team.
		/// </summary>
		void turnStartingMoveIconsAdjustment ()
		{
			List <ICharacter> charlist = getAllCharsInBattle ();
			for(int i=0; i<charlist.Count; i++){
				if(charlist[i].getTeam().getTeamName().Equals("Player"))
				{
					updateCharIconStateGO(charlist[i], MoveIconStates.UNMOVED);
				}
				else{
					updateCharIconStateGO(charlist[i], MoveIconStates.HOSTILE);
				}
			}
		}

		/// <summary>
		/// Sets UNMOVED on each character of t, skipping those that have finished their turn or
		/// already moved.
		/// </summary>
		public void addMoveIcons(ITeam t, ICharacter oldChar){
			Character closestC = null;
			float closestMag = 0;
            foreach (var ic in t.getChars())
			{
			    if (ic.isTurnDone() || ic.hasMoved())
			    {
			        continue;
			    }

				if (oldChar != null) {
					float dist = (oldChar.getCharController().transform.position - ic.getCharController().transform.position).magnitude;
				    var c = ic as Character;
					if ((closestC == null) || (dist < closestMag)) {	
						closestC = c;
						closestMag = dist;
					}	
				} else {
				    var c = ic as Character;
				    closestC = c;
				}

				updateCharIconStateGO(ic, MoveIconStates.UNMOVED);
			}
		}

		//remove leftover movement icon 
		public void removeMoveIcon(ICharacter ch)
		{
			if (ch == null) {
				return;
			}

			if (moveIcons.ContainsKey (ch.getID ())) {
                int charID = ch.getID();
                UnityEngine.Object.Destroy (moveIcons[charID]);
                moveIcons.Remove (charID);
			}
		}

		//removes any leftover move icons
		public void removeMoveIcons()
		{
		    // The null check covers icons already destroyed elsewhere; the dictionary is emptied
		    // either way.
		    foreach (var go in moveIcons)
		    {
		        if (go.Value != null)
		        {
		            UnityEngine.Object.Destroy(go.Value);
		        }
		    }

		    moveIcons.Clear ();
		}

		/// <summary>
		/// Increments the battle turn counter and clears the moved flag on t's characters. Only the
		/// "Player" team enables the end-turn control, and only when the combat menu exists.
		/// </summary>
		public void teamTurnStarting(ITeam t)
		{

			BattleOverData.battleTurns++;

			foreach (ICharacter ic in t.getChars())
			{
                var c = ic as Character;
                c.setMoved (false);
			}

            if (t.getTeamName().Equals("Player"))
            {
                if (UI46_CombatMenu.instance != null)
                {
                    UI46_CombatMenu.instance.EnableEndTurn(true, true);
                }
            }
		}

		public void endAllTurns(ITeam t)
		{
			// Clears skipMyCPUTurn on every character and ends the turn of each one not yet done.
			foreach (ICharacter ic in t.getChars())
			{
                var c = ic as Character;
                c.skipMyCPUTurn = false;
                if (c.turnDone == false)
                    c.doEndOfTurnStuff();
			}
		}

		public void resetSkipCPUTurns(ITeam t)
		{
			foreach (ICharacter ic in t.getChars())
			{
			    var c = ic as Character;
                c.skipMyCPUTurn = false;
			}
		}

		//should be called every time a turn is going to start. used to handle poisons
		public void doTurnStartingStuff(ITeam t)
		{
			// The order matters. The stun check runs after reduceStatuses, the queued deaths are
			// processed next, and icons are refreshed last, so only characters still on a team get
			// one.
			BattleHelper.getTSM().onTurnStart();

			doStartOfTurnPoison (t);
			disableStunnedChars (t);
			processCharToDieList ();
			turnStartingMoveIconsAdjustment ();
		}

		//use this to do any poison actions a team will perform at the start of their turn
		private void doStartOfTurnPoison(ITeam t)
		{
			// For each character, start-of-turn skills run before statuses and then cooldowns are
			// reduced.
			foreach (ICharacter ic in t.getChars())
			{
                ic.doStartOfTurnSkills();
                ic.reduceStatuses();
                ic.reduceCooldowns();
			}
		}

		//ends the turn of every char whose status keeps it from acting
		private void disableStunnedChars(ITeam t){
			// Characters already done are skipped, so doEndOfTurnStuff runs at most once per
			// character here.
			foreach (ICharacter ic in t.getChars())
			{
                var c = ic as Character;

                if(c.attributes.statuses.ContainsKey(CharStatus.ID.DISABLE) ||
                   c.attributes.statuses.ContainsKey(CharStatus.ID.CHARM)   ||
                   c.attributes.statuses.ContainsKey(CharStatus.ID.NIGHTMARE))
                {
                    if (c.turnDone == false)
                        c.doEndOfTurnStuff();
                }
			}
		}

		/// <summary>
		/// Collects {id, hp} entries for living "Player" characters whose HP changed, and sends
		/// them as "battle.updateHP" under key "c".
		/// </summary>
		public void updateHPOnServer(){
			ISFSArray cArray = new SFSArray();
			foreach(ITeam team in teamsInBattle.Values){
                if (!team.getTeamName().Equals("Player"))
                    continue;

				foreach(ICharacter ic in team.getChars()){
					Character c = ic as Character;
					if(c == null){
						continue;
					}
					if(c.dead){
						continue;
					}
					if(!c.hpChanged){
						continue;
					}
					// The flag is cleared before the ownership and HP checks, so a change that is
					// not sent is not retried.
					c.hpChanged=false;
					if(!LocalSettings.devSettings){
						if(!statHold.UserHasUnit(c.id)){
							continue;
						}
					}
					// Only a drop below coreHP is sent, and coreHP follows it down. For example,
					// with coreHP 100 and HP 80, 80 is sent and coreHP becomes 80; healing back to
					// 90 later sends nothing.
					if(c.attributes.HP < c.coreHP)
					{
						ISFSObject o = new SFSObject();
						c.coreHP = c.attributes.HP;
					    BattleOverCharResult bcr = null;
                        var bm = BattleHelper.gameManager as BattleManager;
					    bm.bcrData[team.getTeamID()].TryGetValue(c.id, out bcr);
                        if(bcr != null)
                        {
                            bcr.corehp = c.coreHP;
                        }
						o.PutInt("id",c.id);
						o.PutInt("hp", c.attributes.HP);
						cArray.AddSFSObject(o);
					}
				}
			}
			ISFSObject sendObj = new SFSObject();
			sendObj.PutSFSArray("c",cArray);
			// Nothing is sent when no character qualified.
			if(cArray.Size()>0){
				BattleHelper.gameManager.sendMessageToServer("battle.updateHP", sendObj);
			}
		}

		public void checkIfAllMovementDone(ITeam t){
            bool allMoved = true;
			foreach (ICharacter ic in t.getChars())
			{
                var c = ic as Character;
                if (!c.hasMoved())
                    allMoved = false;
            }
        }

		/// <summary>
		/// Sends the IDs of dead "Player" characters the user owns as "battle.battleDeath". Unlike
		/// updateHPOnServer, devSettings does not bypass the ownership check.
		/// </summary>
		public void updateDeathOnServer(){
			ISFSArray cArray = new SFSArray();
			foreach(ITeam team in teamsInBattle.Values){
                if (!team.getTeamName().Equals("Player"))
                    continue;

				foreach(ICharacter ic in team.getChars()){
					Character c = ic as Character;
					if(c == null)
					{
						continue;
					}
					if(!c.dead){
						continue;
					}
					if(!statHold.UserHasUnit(c.id)){
						continue;
					}
					
					cArray.AddInt(c.id);
				
				}
			}
			ISFSObject sendObj = new SFSObject();
			sendObj.PutSFSArray("c", cArray);
			if(cArray.Size()>0){
				BattleHelper.gameManager.sendMessageToServer("battle.battleDeath", sendObj);
			}
		}
	}
}
