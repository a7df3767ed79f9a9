/*
 * Each frame, casts a ray from the main camera toward every character of every battle team,
 * limited to layer 18. Objects that are hit and carry a MapHideObject fade out. Objects hidden
 * last frame but not hit this frame fade back in.
 */
using UnityEngine;
using taldavio.Battle.Helpers;
using System.Collections.Generic;

public class MapHelper : MonoBehaviour {
	
	int counter = 0;
	List<GameObject> hiddenObjects;
	
	void Update () {
		List<GameObject> newHiddenObjects = new List<GameObject>();
		
		if (BattleHelper.charManager == null) return;
		if (BattleHelper.charManager.getTeamsInBattle() == null) return;
		
		foreach (taldavio.Battle.Interfaces.ITeam t in BattleHelper.charManager.getTeamsInBattle().Values){
			foreach (taldavio.Battle.Interfaces.ICharacter c in t.getChars()){
			
				Ray ray = new Ray(Camera.main.transform.position,getDirection(Camera.main.transform.position,c.getCharController().transform.position,true));
				Debug.DrawRay(Camera.main.transform.position,getDirection(Camera.main.transform.position,c.getCharController().transform.position,false),Color.magenta);
				// A mask of 1 << 18 selects layer 18 only.
				int layerMask = 1 << 18;
				RaycastHit hit;
				// Only the first hit between the camera and the unit (within 1000 units) counts, so a
				// second object behind it stays visible.
				if (Physics.Raycast(ray,out hit,Mathf.Min(1000f,Vector3.Distance(Camera.main.transform.position,c.getCharController().transform.position)),layerMask)){
					counter += 1;
					MapHideObject mapObj = hit.transform.GetComponent<MapHideObject>();
					// A hit without MapHideObject is skipped for this character alone.
					if (mapObj == null) continue;
					mapObj.fadeOut();
					newHiddenObjects.Add(mapObj.gameObject);
				}
			}
			
		}
		
		// The list is null only on the first frame, when there is nothing to restore.
		if (hiddenObjects != null){
			foreach (GameObject g in hiddenObjects){
				
				if (!newHiddenObjects.Contains(g)){
					MapHideObject mapObj = g.GetComponent<MapHideObject>();
					if (mapObj == null) continue;
					mapObj.fadeIn();
				}
			}
		}
		
		// Stores this frame's set so the next frame can tell which objects to restore.
		hiddenObjects = newHiddenObjects;
		
	}
	
	/// <summary>
	/// The Ray uses the normalized direction; DrawRay uses the raw vector so the debug line reaches
	/// the unit.
	/// </summary>
	Vector3 getDirection(Vector3 from, Vector3 to,bool normalizeVector){
		if (normalizeVector)
		{
			return (to-from).normalized;
		}
		return to-from;
	}
	
}
