/*
 * Waits for the cache to be ready, then loads version 1 of an asset bundle from the cache or the
 * network. It instantiates the named asset and then unloads the bundle.
 */
using UnityEngine;
using System.Collections;

public class testscene1 : MonoBehaviour
{
	IEnumerator Start()
	{
		while ( !Caching.ready )
		{
			yield return null;
		}
		
		WWW www = WWW.LoadFromCacheOrDownload("http://downloads.example/ssfiles/AssetBundles/u4_bossstormfurbay_2.unity3d", 1);
		yield return www;
		
		string AssetName = "bossstormfurbay_v2";
		if ( www.error != null )
		{
			// A download error throws, so nothing is instantiated.
			throw new System.Exception("WWW download had an error:" + www.error);
		}
		
		AssetBundle bundle = www.assetBundle;
		if ( AssetName == string.Empty )
		{
			Instantiate(bundle.mainAsset);
		}
		else
		{
			Instantiate(bundle.Load(AssetName));
		}
		// Passing false frees the bundle's data but keeps the objects already instantiated from
		// it.
		bundle.Unload(false);
	}
}
