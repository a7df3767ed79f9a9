/*
 * After five seconds, this starts a version 16 bundle download through DownloadManager and polls
 * until all downloads finish. It then fetches "hero", unloads unused assets and clears the
 * bundles. Finally it destroys the asset and loads "sceneLoader".
 */
using UnityEngine;
using System.Collections;

public class testscene2 : MonoBehaviour
{
	public DownloadManager dm;
	
	IEnumerator Start()
	{
		int ver = 16;
		yield return new WaitForSeconds(5f);
		Debug.Log("starting download");
		
		string filename = "heroLZMA2";
		dm.downloadAssetBundle("http://www.downloads.example/ssfiles/AssetBundles/" + filename + ".unity3d", "hero", ver, filename + ".unity3d");
		
		// Checks every download the manager tracks, not just this one, once per frame.
		while ( !DownloadManager.areAllFilesDoneDownloading() )
		{
			yield return null;
		}
		
		Debug.Log("done downloading hero");
		Debug.Log("getting game object hero");
		GameObject go = DownloadManager.getAssetBundle("hero", "hero");
		Debug.Log(go);
		yield return null;
		
		Debug.Log("trying to unload resources...");
		Resources.UnloadUnusedAssets();
		DownloadManager.clearAssetBundles();
		yield return new WaitForSeconds(10f);
		
		Debug.Log("deleting original game object");
		// Passing true allows the asset itself to be destroyed, not only a scene instance.
		DestroyImmediate(go, true);
		Debug.Log("done");
		yield return new WaitForSeconds(5f);
		
		Application.LoadLevel("sceneLoader");
	}
}
