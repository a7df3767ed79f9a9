/*
 * Converts between world positions and integer tile IDs on the ground plane (x and z only), using
 * a square grid or an isometric transform. The static ISO flag chooses the mode, and each public
 * conversion reads it on every call. updateY separately drops an object onto the surface beneath
 * it by raycast.
 */
using System;
using taldavio.Battle.Interfaces;

namespace taldavio.Battle.Tile {
	public static class TileTools {
		public const float TILE_SIZE = 2;
		/// <summary>
		/// Read on every conversion, so changing it at runtime changes how positions are mapped
		/// from then on; a tile position computed in one mode will not map back to the same tile in
		/// the other.
		/// </summary>
		public static bool ISO = false;
		
		public static TileID getTileIDFromCoords(float x, float z) {
			if(ISO == true) {
				return getTileIDFromCoords_ISO(x,z);
			}
			return getTileIDFromCoords_Square(x,z);
		}
		
		public static TileID getTileIDFromCoords(UnityEngine.Vector3 coords) {
			return getTileIDFromCoords(coords.x,coords.z);
		}
		
		public static UnityEngine.Vector3 getTileCoords(TileID id, bool centerOfTile) {
			if(ISO == true) {
				return getTileCoords_ISO(id, centerOfTile);
			}
			return getTileCoords_Square(id, centerOfTile);
		}
		
		//raycast from above and lets the object be moved to that height
		public static void updateY(UnityEngine.GameObject go) {
			UnityEngine.Ray ray = new UnityEngine.Ray(new UnityEngine.Vector3(go.transform.position.x,1000,go.transform.position.z),UnityEngine.Vector3.down);
			UnityEngine.RaycastHit hit;
			// The ray starts at y = 1000 and travels 2000 units downward, so only colliders on
			// layer 8 (mask 1 << 8) between y = 1000 and y = -1000 can be hit.
			UnityEngine.Physics.Raycast(ray,out hit, 2000, 1 << 8);
			go.transform.position = (hit.point);
		}
		
		#region square
		private static UnityEngine.Vector3 getTileCoords_Square(TileID id, bool centerOfTile) {
			float xPos = id.X * TILE_SIZE;
			float zPos = id.Z * TILE_SIZE;
			
			//if the user wants the center of the tile then offset it by half a tile in 
			//both directions
			if(centerOfTile == true) {
				xPos += TILE_SIZE/2;
				zPos += TILE_SIZE/2;
			}
			
			return new UnityEngine.Vector3(xPos,0,zPos);
		}
		
		private static TileID getTileIDFromCoords_Square(float x, float z) {
			// Floor rather than truncation keeps negative coordinates in the right tile: x = 3.1
			// gives 1.55 and tile 1, while x = -0.5 gives -0.25 and tile -1 rather than 0.
			int tileX = (int)UnityEngine.Mathf.Floor(x/TILE_SIZE);
			int tileZ = (int)UnityEngine.Mathf.Floor(z/TILE_SIZE);
			
			return new taldavio.Battle.Tile.TileID(tileX,tileZ);
		}
		#endregion
		
		#region isometric		
		
		/// <summary>
		/// centerOfTile is ignored in this mode. Tile (2,1) gives x = (2-1)*2 = 2 and z =
		/// ((2+1)/2)*2 = 3.
		/// </summary>
		private static UnityEngine.Vector3 getTileCoords_ISO(TileID id, bool centerOfTile) {
			float xPos = getXIso(id.X, id.Z)*TILE_SIZE;
			float zPos = getYIso(id.X, id.Z)*TILE_SIZE;
			return new UnityEngine.Vector3(xPos,0,zPos);
		}
		
		private static taldavio.Battle.Tile.TileID getTileIDFromCoords_ISO(float x, float z) {
			//Isometric reverse math... solve for my real coords based on the isometric transform
			float realZ = (2.0f * z - x) / 2.0f;
			float realX = x + realZ;
			// Rounds to the nearest tile, not Floor, so a position returned by getTileCoords_ISO
			// converts back to the same tile.
			Int32 tileX = (int)UnityEngine.Mathf.Round(realX / TILE_SIZE);
			Int32 tileZ = (int)UnityEngine.Mathf.Round(realZ / TILE_SIZE);
			
			return new taldavio.Battle.Tile.TileID(tileX,tileZ);
		}
		
		private static float getXIso(float x, float y) {
			return (x-y);
		}
		
		private static float getYIso(float x, float y) {
			return ((x+y)/2);
		}
		#endregion isometric
	}
}
