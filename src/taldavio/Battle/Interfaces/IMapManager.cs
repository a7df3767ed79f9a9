/*
 * Read access to the loaded battle map. It provides its objects and id, tiles by TileID or all at
 * once, each team's remaining starting tiles, and its border as a Rect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using taldavio.Battle.Tile;

namespace taldavio.Battle.Interfaces
{
	public interface IMapManager
	{
		GameObject getMapGameObject();
		GameObject getMapContainerGameObject();
		int getMapID();
		BattleTile getTile(TileID id);
		Dictionary<TileID, BattleTile> getAllTiles();
		ICollection<BattleTile> getRemainingStartingTiles(int teamID);
		GameMap getGameMap();
		Rect getBorder();
	}
}
