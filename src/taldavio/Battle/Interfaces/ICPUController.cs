/*
 * Contract that attaches one Character to a CPU turn driver, with turn hooks and a
 * search-for-characters flag that has a setter and a getter.
 */
using UnityEngine;

using taldavio.Battle.Characters;

namespace taldavio.Battle.Interfaces
{
	public interface ICPUController
	{
		bool setupTurn();
		
		void doTurn();
		
		void movementDone();
		
		void setSearchForChars(bool val);
		
		bool getSearchForChars();

		void setChar(Character ch);
		
		Character getChar();
	}
}
