using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The "rate this app" popup: a picture loaded from the web with three buttons laid over it (yes,
/// no, later), each calling its function on its target. If the picture cannot be loaded the popup
/// closes itself.
/// </summary>
public class RatePopup : MonoBehaviour
{
	/// <summary>
	/// One button: where it sits on the picture (offset from the centre), its size (scale), and
	/// the function called on target when it is pressed.
	/// </summary>
	public struct ButtonStruct
	{
		public Vector2 offset;
		public Vector2 scale;
		public MonoBehaviour target;
		public String function;
	}

	public float image_load_timeout = 9.0f;

	private ButtonStruct[] buttons;
	private int uniqueID;
	private WWW loaded_www;
	private Texture2D generated_texture;

	public void Setup(ButtonStruct[] buttons, string background_url, int unique_id)
	{
		this.buttons = buttons;
		this.uniqueID = unique_id;

		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject go = new GameObject("RateButton" + i);
			go.layer = gameObject.layer;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(buttons[i].offset.x, buttons[i].offset.y, -1f);
			go.transform.localScale = new Vector3(buttons[i].scale.x, buttons[i].scale.y, 1f);
			UIButton button = go.AddComponent<UIButton>();
			button.scriptWithMethodToInvoke = buttons[i].target;
			button.methodToInvoke = buttons[i].function;
		}

		StartCoroutine(LoadImageURL(background_url));
	}

	IEnumerator LoadImageURL(string url)
	{
		WWW www = new WWW(url);
		float elapsedTime = 0f;
		while (!www.isDone && elapsedTime < image_load_timeout)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			D.LogWarning("[RatePopup] " + uniqueID + ": no picture from " + url + " " + www.error);
			CleanUpDestroy();
			yield break;
		}

		loaded_www = www;
		generated_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		loaded_www.LoadImageIntoTexture(generated_texture);
		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().material.mainTexture = generated_texture;
		}
	}

	/// <summary>
	/// Frees the picture and removes the popup.
	/// </summary>
	public void CleanUpDestroy()
	{
		if (generated_texture != null)
		{
			Destroy(generated_texture);
		}
		if (loaded_www != null)
		{
			loaded_www.Dispose();
		}
		Destroy(gameObject);
	}
}
