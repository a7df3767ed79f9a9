/*
 * A side in battle, with its characters in a LinkedList, a set of enemy teams, a done flag, a CPU
 * check, a name and an id.
 */
using System.Collections.Generic;

using UnityEngine;

namespace taldavio.Battle.Interfaces
{
	public interface ITeam
	{
		void removeCharFromTeam(ICharacter charToRemove);

		void turnOffAllProjectors();

		LinkedList<ICharacter> getChars();

		HashSet<ITeam> getEnemies();

		bool isTeamDone();

		void setTeamDone();

		string getTeamName();
		int getTeamID();

		bool isCPU();
	}
}
