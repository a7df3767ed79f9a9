/*
 * Downloads one asset bundle through DownloadManager, waits until every download is done, then
 * places a copy of its object at a random spot every 1.5 seconds, 1600 times, before loading
 * sceneLoader.
 */
using UnityEngine;
using System.Collections;

public class testscene5 : MonoBehaviour {

	public DownloadManager dm;
		
	IEnumerator Start () {
		yield return new WaitForSeconds(3);
		
		Debug.Log("starting download");
		
		string filename = "unlich";
		dm.downloadAssetBundle("http://www.assets-host.example/ssfiles/AssetBundles/"+filename+".unity3d",filename,1,filename+".unity3d");
		while (!DownloadManager.areAllFilesDoneDownloading()) {
			yield return null;	
		}
		Debug.Log("done downloading");
		
		GameObject go = DownloadManager.getAssetBundle(filename,filename);
		
		for (int i=0;i<1600;i++) {
			yield return new WaitForSeconds(1.5f);
			instantiateObjectRandom(go);
		}
		
		Application.LoadLevel("sceneLoader");
	}
	
	void instantiateObjectRandom(GameObject go) {
		// The integer Random.Range excludes its upper bound, so x falls in -7..6 and y in -5..4.
		int x = Random.Range(-7,7);	
		int y = Random.Range(-5,5);	
		// Moves the source object itself, so each clone starts at that position.
		go.transform.position = new Vector3(x,y,0);
	    Instantiate(go);
	}
}
