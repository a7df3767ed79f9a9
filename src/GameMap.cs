/*
 * Holds per-map scene data and draws the camera paths as editor gizmos. The data covers lights,
 * the camera move and look paths, lightmaps, a drag collider, music and the flyby duration.
 * Consecutive move-path points are joined by straight green lines. iTween draws both paths as
 * magenta curves.
 */
using UnityEngine;

public class GameMap : MonoBehaviour {
	
	public GameObject[] lights;
	public Transform[] movePath;
	public Transform[] lookPath;
	public Texture2D[] farLightmaps;
	public GameObject dragCollider;
	public AudioClip music;
	/// <summary>
	/// Seconds that MapFlyByController's iTween value tween takes to run the camera from 0 to 1
	/// along the paths.
	/// </summary>
	public float flybyTime = 10;
	
	private bool collidersFixed;
	
	public Transform[] teamLookLocation;
	
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, 1);
		Transform lastTrans = null;
		foreach (var trans in movePath) {
			if (lastTrans != null) {
				Gizmos.color = Color.green;
				Gizmos.DrawLine (lastTrans.position, trans.position);
			}
			lastTrans = trans;
		}
		lastTrans = null;

		if (movePath != null) {
			iTween.DrawPath (movePath, Color.magenta);
		}
		if (lookPath != null) {
			iTween.DrawPath (lookPath, Color.magenta);
		}
	}
	
	// makes sure all the colliders are in place
	private void autofixColliders( GameObject one){
		
		foreach (Transform child in one.transform) {
			
			GameObject platform = child.gameObject;
			
			var meshRend = platform.GetComponent<MeshRenderer>();
			var meshCollider = platform.GetComponent<MeshCollider>();
			
			// Only a child with a renderer but no collider gets a collider and the mapBackground
			// layer. Any other child is searched recursively, so children of a child fixed here
			// are not visited.
			if(meshCollider == null && meshRend != null){
				
				platform.AddComponent<MeshCollider>();
				platform.layer = LayerMask.NameToLayer("mapBackground");
				collidersFixed = true;
			}else{
				
				autofixColliders(platform);
				
			}
			
		}
		
	}
		
}
