/*
 * Terrain info menu with text fields for terrain, dodge and defense.
 */
using UnityEngine;

public class terrainMenu : GameMenu 
	{
		public SpriteText	txtTerrain;
		public SpriteText	txtDodge;
		public SpriteText	txtDefense;
}
