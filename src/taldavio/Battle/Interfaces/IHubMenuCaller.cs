/*
 * Callbacks from the hub menu for login, private or multiplayer game choice, private game sizing,
 * unit picking and refreshing multiplayer listings.
 */
using UnityEngine;

namespace taldavio.Battle.Interfaces
{
	public interface IHubMenuCaller
	{
		void PrivateGameSelected();
		void MultiplayerGameSelected();
		void PrivateGameStart(int teams, int players, int turnLimit);
		void LoginPressed(string uName, string pass);
		void PickUnitsSelected();
		void RefreshMultiplayerMenu();
	}
}
