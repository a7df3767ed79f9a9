/*
 * Contract for the holder of every character in battle. It provides lookup by character id, teams
 * keyed by int id, per-team turn hooks, HP bar, move icon and hover helpers, and sending HP and
 * death updates to the server.
 */
using UnityEngine;
using System.Collections.Generic;

namespace taldavio.Battle.Interfaces
{
	public interface ICharacterManager
	{
		GameObject getCharContainer();
		void turnOffAllProjectors();
		Dictionary<int, ITeam> getTeamsInBattle();
		List<ICharacter> getAllCharsInBattle();
		void playCharDeathAndRemove(ICharacter c);
		ICharacter getCharByID(int charID);

		void addHPBars(int teamID);
		void addMoveIcons(ITeam t, ICharacter oldChar);
		void removeMoveIcons();

		void teamTurnStarting(ITeam t);
		void addUnitHovers();

		void endAllTurns(ITeam t);

		void doTurnStartingStuff(ITeam t);

		void updateHPOnServer();
		void updateDeathOnServer();
		void checkIfAllMovementDone(ITeam t);
		void resetSkipCPUTurns(ITeam t);
	}
}
