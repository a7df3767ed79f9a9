/*
 * Drives the battle's turn flow as an integer state plus the current team and character. UI and
 * action code report events such as selection, moves, actions and camera waits, and most of these
 * calls just set currentState. actionDone and the setup calls lead into startNextTurn. That method
 * either hands control to the next ready character of the same team, or finishes that team and
 * starts the next one from BattleLoadData.turnOrder. CPU-controlled characters are started
 * directly, while for the player team goToNextUnmoved cycles through unmoved characters with a
 * cursor set when that team's turn begins.
 */
using taldavio.Battle.Actions;
using taldavio.Battle.Characters;
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace taldavio.Battle.StateMachine
{
    public partial class StateMachine : IStateMachine
    {
        /// <summary>
        /// One of the States constants, read by getGameState and by goToNextUnmoved to decide how
        /// cycling works.
        /// </summary>
        private int currentState;
        /*
         * - Governs what can be done and how, and responds to the different events as forwarded by the UI from Player input or otherwise
         */
        public int currentTeamTurn = -1;//don't really like this but ...

        private int overallTeamTurnCounter;
        /// <summary>
        /// Incremented once per startNextTurn, including its recursive calls.
        /// </summary>
        private int overallCharTurnCounter;
        private int overallRoundCounter;
        private Character currentCharTurn;

        public bool battleDone;

        public StateMachine()
        {
            currentState = States.INITIAL_STATE;
        }

        public void deselectChar()
        {
            currentCharTurn = null;
            currentState = States.VIEWING_CHAR_INFO;
            // The end-turn button is enabled only while team 0 is acting.
            if (currentTeamTurn == 0)
            {
                UI46_CombatMenu.instance.EnableEndTurn(true, true);
            }
        }

        public void customEventStarted()
        {
            currentState = StateMachines.CutsceneStates.StateMachine.States.CUSTOM_EVENT_STARTED;
            return;
        }

        public int getOverallCharTurnCounter() { return overallCharTurnCounter; }
        public taldavio.Battle.Characters.Character getCurrentChar() { return currentCharTurn; }

        /// <summary>
        /// Cursor into the player team's character list, set by initCharIterator when that team's
        /// turn starts; iterateChar reads and advances it and expects it to be set.
        /// </summary>
        LinkedListNode<ICharacter> charIt;

        public void gameSetupDone()
        {
            swappingDone();
        }

        public void swappingDone()
        {
            // With no previous character, startNextTurn finishes whatever team currentTeamTurn
            // names and begins the first team in turn order that is not done.
            startNextTurn(null, false);
        }

        public void battleOver()
        {
            battleDone = true;
        }

        public void setGameState(int newGameState)
        {
            currentState = newGameState;
        }

        public void charSelectedForMove(taldavio.Battle.Characters.Character c)
        {
            currentState = States.PREPARING_TO_MOVE;
            currentCharTurn = c;
        }

        public int getGameState() { return currentState; }
  
        public  void actionStarted()
        {
            currentState = States.PERFORMING_ACTION;
        }

        public void charIsMoving()
        {
            currentState = States.CHAR_IS_MOVING;
        }

        public  void undoMove()
        {
            currentState = States.PREPARING_TO_MOVE;
        }

        public void waitForCamera()
        {
            currentState = States.WAITING_FOR_CAMERA;
        }

        public  void charMoveDone()
        {
            currentState = States.CHARACTER_HAS_FINISHED_MOVE;
        }

        public void goToNextUnmoved()
        {
            int gameState = getGameState();
            // Both PREPARING_TO_MOVE and CHARACTER_HAS_FINISHED_MOVE deselect the current
            // character first and do nothing without one; the viewing states cycle without a
            // current character.
            if (gameState == States.PREPARING_TO_MOVE)
            {
                
                Character currentChar = getCurrentChar();
                if (currentChar != null)
                {
                    currentChar.deselect();
                    //skip to next player
                    ITeam t; BattleHelper.charManager.getTeamsInBattle().TryGetValue(currentTeamTurn, out t);
                    //skip done ones
                    Character nextChar = iterateChar(t);
                    // null means nobody else on the team can still act, and the current character
                    // stays deselected.
                    if (nextChar != null)
                    {
                        nextChar.moveCamToChar();
                        nextChar.startTurn();
                    }
                }
            }
            else if (gameState == States.VIEWING_CHAR_INFO || gameState == States.START_NEXT_TURN)
            {
                ITeam t; BattleHelper.charManager.getTeamsInBattle().TryGetValue(currentTeamTurn, out t);
                //skip done ones
                Character nextChar = iterateChar(t);
                if (nextChar != null)
                {
                    nextChar.moveCamToChar();
                    nextChar.startTurn();
                }
            }
            else  if (gameState == States.CHARACTER_HAS_FINISHED_MOVE)
            {
                Character c = getCurrentChar();
                if (c != null)
                {
                    c.deselect();
                    //skip to next player
                    ITeam t; BattleHelper.charManager.getTeamsInBattle().TryGetValue(currentTeamTurn, out t);
                    //skip done ones
                    Character nextChar = iterateChar(t);
                    if (nextChar != null)
                    {
                        nextChar.moveCamToChar();
                        nextChar.startTurn();
                    }
                }
            }
        }
        
        //iterator
        private Character iterateChar(ITeam t)
        {     
            LinkedList<ICharacter> charList = t.getChars();
            int rounds = 0;
            while(true)
            {
                // Reads the cursor, then moves it on, wrapping from the last node to the first, so
                // the next call resumes after the character returned here and the team is cycled
                // round-robin.
                Character c = charIt.Value as Character;
                charIt = charIt.Next;
                if (charIt == null) charIt = charList.First;
                if (c != null && !c.turnDone && !c.skipMyCPUTurn && getCurrentChar() != c) return c;
                rounds++;
                // Gives up after Count + 1 looks, so the first node is seen twice: with three
                // characters all done, the fourth look sets rounds to 4 and null is returned.
                if (rounds > charList.Count) break;
            }
            return null;
        }

        private Character getReadyChar(ITeam t)
        {
            Character c = null;
            foreach (ICharacter ic in t.getChars())
            {
                Character c2 = ic as Character;
                // Picks the not-done, not-skipped character with the lowest movePriority; on a tie
                // the earlier one in the list stays, so priorities 3, 1, 1 select the second
                // character.
                if(c2 != null && (c2.turnDone || c2.skipMyCPUTurn)) { continue; }
                if (c == null) { c = c2; continue; }
                else if (c.attributes.movePriority > c2.attributes.movePriority) { c = c2; continue; }
            }
            return c;
        }

        private void resetTeamChars(ITeam t)
        {
            foreach (ICharacter ic in t.getChars())
            {
                // Every member is cast to Character, so each must be one.
                Character c = (Character)ic;
                c.removeGrayOut();
                c.turnDone = false;
                c.startTurnTile = null;
            }
        }

        private ITeam getNextTeam()
        {

            if (CameraController.Instance != null)
            {
                CameraController.Instance.releaseLockObject();
            }

            // Teams missing from BattleLoadData.turnOrder are appended at the end: with turnOrder
            // [1] and teams 0 and 1 in battle it becomes [1, 0], so team 1 goes first.
            foreach (ITeam t1 in BattleHelper.charManager.getTeamsInBattle().Values)
            {
                Team t = t1 as Team;
                if (t != null && !BattleLoadData.turnOrder.Contains(t.teamID))
                {
                    BattleLoadData.turnOrder.Add(t.teamID);
                }
            }
            //quick dirty fix (reads from BattleLoadData, but im not sure why it keeps going null?>)
            if (BattleLoadData.turnOrder != null)
            {
                foreach (int i in BattleLoadData.turnOrder)
                {
                    ITeam t; BattleHelper.charManager.getTeamsInBattle().TryGetValue(i, out t);
                    if (t == null) continue;
                    Team t2 = (Team)t;
                    if (t2.isDoneTurn) continue;
                    // The first team in order not yet marked done becomes current; when every team
                    // is done, null is returned.
                    currentTeamTurn = i;
                    return t;
                }
            }
            //should never happen
            return null;
        }

        public void actionDone(Character c, bool endAllTurns, bool resetCPUSkipTurns = true)
        {
            
            MenuManager.Instance.CloseGroup(MenuManager.MenuType.UI_COMBAT_MENU);
            MenuManager.Instance.CloseGroup(MenuManager.MenuType.UI_TILE_CHARACTER);
            // Once the battle is over, no further turn is started.
            if (battleDone)
            {
                setGameState(StateMachines.BattleStateMachine.StateMachine.States.BATTLE_GAME_OVER);
                return;
            }
            // The acting character's team has its CPU skip flags cleared unless the caller opts
            // out.
            if (c != null && resetCPUSkipTurns)
            {
                BattleHelper.charManager.resetSkipCPUTurns(c.team);
            }
            startNextTurn(c, endAllTurns);
        }
         
        public void startNextTurn(Character c, bool endAllTurns)
        {
            overallCharTurnCounter++;
            currentState = States.START_NEXT_TURN;
            Character previousChar = null;
            bool isNewTeam = false;
            if (c != null)
            {
                //***PREVIOUSLY*** could of set this before the actual move was done in the battlehelper/battauto, and now move got cancelled it was skipped.
                c.skipMovement = false;
          
                // Looks for another character of the same team that can still act; none left means
                // the team is finished.
                previousChar = getReadyChar(c.team);
            }
 
            // endAllTurns forces the team switch even when characters remain.
            if (previousChar == null || endAllTurns)
            {
                ITeam teamThatGoesAgain;

                BattleHelper.charManager.getTeamsInBattle().TryGetValue(currentTeamTurn, out teamThatGoesAgain);
                if (teamThatGoesAgain != null)
                {
                    // The finished team's characters are ended and reset, and the team is marked
                    // done so getNextTeam passes over it.
                    BattleHelper.charManager.endAllTurns(teamThatGoesAgain);
                    resetTeamChars(teamThatGoesAgain as Team);
                    teamThatGoesAgain.setTeamDone();
                }

                ITeam t = getNextTeam();
                isNewTeam = true;
                if (t == null)
                {
                    //really shouldnt happen
                    resetAllTeamsAndChars();
                    // Once every team is done they are all reset; setting currentTeamTurn to 0
                    // here only matters until getNextTeam picks the first team in order.
                    currentTeamTurn = 0;
                    t = getNextTeam();
                }
                // persistent events
                global::Battle.CustomMapEvents.CustomMapEventManager.teamTurnStarting(t.getTeamID());

                BattleHelper.charManager.doTurnStartingStuff(t);
             
                previousChar = getReadyChar(t);
                



                if (previousChar == null)
                { //no charaters can move for the team
                    MenuManager.Instance.OpenTextPopup("No moves available!", 3.0f);
                    // Recursing with endAllTurns marks this team done too and moves on to the team
                    // after it.
                    startNextTurn(null, true); //will now reset all teams
                    return;
                }
                    
               

                // Only the team named Player opens the turn-starting menu and resets the cycling
                // cursor; any other team shows the turn-done menu.
                if (t.getTeamName().Equals("Player"))
                {
                    if ((BattleHelper.gameManager as BattleManager).battleDataChecker != null)
                    {
                        (BattleHelper.gameManager as BattleManager).battleDataChecker.CheckValues();
                    }

                    MenuManager.Instance.OpenTurnStartingMenu(.75f, 50f, 50f);
                    BattleHelper.charManager.teamTurnStarting(t);
                    initCharIterator(t);
                }
                else
                {
                    if ((BattleHelper.gameManager as BattleManager).battleDataChecker != null)
                    {
                        (BattleHelper.gameManager as BattleManager).battleDataChecker.CheckValues();
                    }
                    MenuManager.Instance.OpenTurnDoneMenu(.75f, 50f, 50f);
                }
            }

            // After a character acts on team 0's turn, a CPU-controlled team 0 ally with the
            // ScoutingRush status that has not acted yet takes the next turn, ahead of the normal
            // choice below.
            if (c != null && currentTeamTurn == 0)
            {
                List<ICharacter> all = BattleHelper.charManager.getAllCharsInBattle();
                foreach (Character ch in all)
                {
                    if (ch.cpuController != null
                        && ch.getTeam().getTeamID() == 0
                        && PassiveManager.getCombinedStatuses(ch, (int)Constants.BattleStatusEffect.ScoutingRush).Count > 0
                        && ch.id != c.id && !ch.isTurnDone())
                    {
                        //one of the allied cpu have scouting... lets make them go first, now that a player has gone first
                        currentCharTurn = ch;
                        ch.cc.startTurnWithDelayStart();
                        return;
                    }
                }
            }
            currentCharTurn = null;
            // A CPU team's ready character is started at once, with a delayed start when its team
            // has just begun and directly otherwise; for a human team only the camera moves, and
            // only at a new team turn.
            if (previousChar != null && previousChar.team.controller.controlType == (int)Constants.ControlType.CPU_AI)
            {
                //CPU CHAR TURN
                currentCharTurn = previousChar;
                if (isNewTeam)
                {
                    previousChar.cc.startTurnWithDelayStart();
                }
                else
                {
                    previousChar.startTurn();
                }
            }
            else if(previousChar != null && isNewTeam)
            {
                previousChar.moveCamToChar();
            }
        }

        private void initCharIterator(ITeam team)
        {
            LinkedList<ICharacter> charList = team.getChars();
            // Points the cursor at the first character; iterateChar skips any that cannot act.
            charIt = charList.First;
        }

        private void resetAllTeamsAndChars()
        {
            foreach (ITeam t1 in BattleHelper.charManager.getTeamsInBattle().Values)
            {
                Team t = t1 as Team;
                if (t != null) t.isDoneTurn = false;
                resetTeamChars(t1);
            }
        }
        public void viewingOtherCharInfo()
        {
            Debug.Log("start turn 2");
            // START_NEXT_TURN lets goToNextUnmoved cycle without a selected character.
            currentState = States.START_NEXT_TURN;
        }
    }
}
