/*
 * Poison tile status that spawns a poison cloud prefab from Resources on creation, keeps it in the
 * inherited fxGO, and destroys it on expiry.
 */
using UnityEngine;
using taldavio.Battle;

namespace taldavio.Battle{
	public class PoisonTileStatus : TileStatus 
	{
		public PoisonTileStatus():base(){
			
		}
		
		public override void createEffect (Tile.TileID tid)
		{
			GameObject go = null;
			go = Instantiate( Resources.Load("prefabs/Poison_cloud") ) as GameObject;
			fxGO = go;
		}
		
		
		public override void onExpire ()
		{
			if(fxGO != null)
			{
				Destroy(fxGO);
			}
		}
		
	}
}
