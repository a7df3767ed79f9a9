/*
 * While enabled, this reloads an image from a fixed URL into the renderer's main texture, in a
 * loop that never ends. Disabling the object stops the loop. Start keeps the parent object alive
 * across scene loads.
 */
using UnityEngine;
using System.Collections;

public class imageGrabber : MonoBehaviour
{
	private string url = "http://downloads.example/webcam/out.jpg";
	
	void Start()
	{
		DontDestroyOnLoad(transform.parent.gameObject);
	}
	
	void OnEnable()
	{
		Debug.Log("enabled");
		StartCoroutine("updateImage");
	}
	
	void OnDisable()
	{
		Debug.Log("disabled");
		StopCoroutine("updateImage");
	}
	
	IEnumerator updateImage()
	{
		// Starts from a small placeholder texture, which LoadImageIntoTexture then resizes to the
		// downloaded image.
		renderer.material.mainTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
		while ( true )
		{
			WWW www = new WWW(url);
			// The request starts before the wait, so the 1.5 seconds overlap the download.
			yield return new WaitForSeconds(1.5f);
			yield return www;
			www.LoadImageIntoTexture(renderer.material.mainTexture as Texture2D);
			www.Dispose();
		}
	}
}
