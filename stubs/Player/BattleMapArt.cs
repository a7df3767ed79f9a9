// Stands in for a battle map's art (its ground meshes and their colliders), which is not written: once the
// battle has read its map file, one ground box per tile, as high as the tile, on the ground layer (8) under
// the map object, named "tile X,Z", so that a touch on the map hits the tile the player sees. The Player's
// look shows who stands on each tile (name, team, HP), as the models would show it on screen.
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using UnityEngine;

public class BattleMapArt : MonoBehaviour
{
	bool built;

	void Update()
	{
		if (built || BattleHelper.mapManager == null || BattleHelper.mapManager.getAllTiles() == null || BattleHelper.mapManager.getAllTiles().Count == 0)
		{
			return;
		}
		built = true;
		foreach (BattleTile tile in BattleHelper.mapManager.getAllTiles().Values)
		{
			float top = (float)tile.height * TileTools.TILE_SIZE;
			var ground = new GameObject("tile " + tile.id.X + "," + tile.id.Z);
			ground.layer = 8;
			ground.transform.position = TileTools.getTileCoords(tile.id, true);
			ground.transform.parent = transform;
			BoxCollider box = ground.AddComponent<BoxCollider>();
			box.size = new Vector3(TileTools.TILE_SIZE, top + 1f, TileTools.TILE_SIZE);
			box.center = new Vector3(0f, (top - 1f) * 0.5f, 0f);
			ground.AddComponent<TileArt>().tile = tile;
		}
	}
}

/// <summary>One tile's ground: what stands on it.</summary>
public class TileArt : MonoBehaviour, StandIn.IShowsText
{
	public BattleTile tile;

	public string ShownText
	{
		get
		{
			ICharacter c = tile == null ? null : tile.charOnTile;
			if (c == null || c.getAttributes().HP <= 0)
			{
				return "";
			}
			return c.getName() + " (team " + c.getTeam().getTeamID() + ") HP " + c.getAttributes().HP + "/" + c.getAttributes().MaxHP;
		}
	}
}
