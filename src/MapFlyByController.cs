using UnityEngine;
using taldavio.Battle.Helpers;

public class MapFlyByController : MonoBehaviour {
	
	private GameMap gameMap;
	
	
	public void startFlyBy(GameMap gameMap){
		
		this.gameMap = gameMap;
		// Eases 0..1 over flybyTime seconds. iTween calls updateCamPosition and done by name, so
		// renaming them breaks the fly-by.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 
		               gameMap.flybyTime, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "updateCamPosition", "oncomplete", "done"));
		
	}
	
	
	
	
	private void updateCamPosition(float pct){
		
		// pct is the fraction along movePath, and the same fraction is used on lookPath.
		iTween.PutOnPath(Camera.main.gameObject, gameMap.movePath, pct);
		Camera.main.transform.rotation = new Quaternion(0, 0, 0, 0);
		if(gameMap.lookPath != null) {
			Camera.main.transform.LookAt(iTween.PointOnPath(gameMap.lookPath, pct),transform.up);
		}
		
		//since we're animation camera over on top of another block,
		//we have to do some adjusting here since it adds some weird z axis rotation
		//(why? honestly, can't figure that one out, but some kind of left/right banking at start and end happens)
		Camera.main.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, 0);
		
	}
	
	private void done(){
		BattleManager gameManager = BattleHelper.gameManager as BattleManager;
		// The coroutine runs on this behaviour, so this GameObject must stay active until it
		// finishes.
		StartCoroutine(gameManager.mapFlyByOver());
	}
}
