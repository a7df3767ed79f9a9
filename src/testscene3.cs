/*
 * Downloads version 1 of the "map111" bundle and waits for all downloads to finish. It then
 * fetches and instantiates the map, with ten-second pauses between steps, and loads "sceneLoader".
 */
using UnityEngine;
using System.Collections;

public class testscene3 : MonoBehaviour
{
	public DownloadManager dm;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(3f);
		
		string filename = "map111";
		dm.downloadAssetBundle("http://www.downloads.example/ssfiles/AssetBundles/" + filename + ".unity3d", "map111", 1, filename + ".unity3d");
		
		while ( !DownloadManager.areAllFilesDoneDownloading() )
		{
			yield return null;
		}
		
		Debug.Log("done downloading map");
		yield return new WaitForSeconds(10f);
		
		Debug.Log("getting game object");
		// The first argument names the bundle and the second names the object inside it.
		GameObject go = DownloadManager.getAssetBundle("map111", "map111");
		Debug.Log("done");
		yield return new WaitForSeconds(10f);
		
		Debug.Log("instantiating...");
		GameObject hero = Instantiate(go) as GameObject;
		Debug.Log("done");
		yield return new WaitForSeconds(10f);
		
		Application.LoadLevel("sceneLoader");
	}
}
