/*
 * Integer layer constants for menus. The MASTER_LAYER_* names run from 1 to 7, and the LAYER_*
 * names reuse those numbers, so several share a value, such as LAYER_ACTION_MENU and
 * LAYER_SWAP_MENU, which are both 1.
 */
using UnityEngine;

namespace taldavio.Battle.menus{
	public class MenuInfo{
		public const int MASTER_LAYER_MAIN = 1;
		public const int MASTER_LAYER_MAIN2 = 2;
		public const int MASTER_LAYER_FLOATING_TEXT = 3;
		public const int MASTER_LAYER_IMAGE_POPUP = 4;
		public const int MASTER_LAYER_AUTOCLEAR = 5;
		public const int MASTER_LAYER_MAIN_HUD = 6;
		public const int MASTER_LAYER_TUTORIALS = 7;
		
		public const int LAYER_ACTION_MENU = 1;
		public const int LAYER_FLOATING_TEXT = 3;
		public const int LAYER_ACTION_IMAGE_POPUP = 4;
		
		public const int LAYER_SWAP_MENU = 1;
		public const int LAYER_PLAYER_INFO = 2;
		public const int LAYER_TURN_STARTING = 5;
		
		public const int LAYER_TERRAIN_MENU = 2;
		
		public const int LAYER_MAIN_HUD = 6;
		
		public const int LAYER_TUTORIALS = 7;
		
	}
}
