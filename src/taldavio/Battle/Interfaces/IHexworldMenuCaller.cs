/*
 * Callback from the hex world menu that starts a battle for a chosen hex id.
 */
using UnityEngine;

namespace taldavio.Battle.Interfaces
{
	public interface IHexworldMenuCaller
	{
		void StartBattle(int hexID);
	}
}
