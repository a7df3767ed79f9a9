using System.IO;
using System.Collections;
using UnityEngine;

/// <summary>
/// The "rate this app" prompt: a downloaded picture with up to three invisible buttons laid over
/// it, each placed, sized and wired by a ButtonStruct. The picture is kept on the device under the
/// popup's id, so it is downloaded once.
/// </summary>
public class RatePopup : MonoBehaviour
{
	public struct ButtonStruct
	{
		/// <summary>
		/// Position of the button's centre from the picture's centre.
		/// </summary>
		public Vector2 offset;
		/// <summary>
		/// Width and height of the button.
		/// </summary>
		public Vector2 scale;
		public MonoBehaviour target;
		public string function;
	}

	public UIButton button1;
	public UIButton button2;
	public UIButton button3;
	public Renderer background;
	public SpriteText txtLoading;

	private int uniqueID;
	private WWW loaded_www;
	private Texture2D generated_texture;

	public void Setup(ButtonStruct[] buttons, string background_url, int unique_id)
	{
		uniqueID = unique_id;

		UIButton[] butts = new UIButton[] { button1, button2, button3 };
		for (int i = 0; i < butts.Length; i++)
		{
			if (butts[i] == null)
			{
				continue;
			}
			// A slot with no struct, or one without a target, is left out.
			if (buttons == null || i >= buttons.Length || buttons[i].target == null)
			{
				butts[i].gameObject.SetActive(false);
				continue;
			}
			butts[i].transform.localPosition = new Vector3(buttons[i].offset.x, buttons[i].offset.y, butts[i].transform.localPosition.z);
			butts[i].width = buttons[i].scale.x;
			butts[i].height = buttons[i].scale.y;
			butts[i].scriptWithMethodToInvoke = buttons[i].target;
			butts[i].methodToInvoke = buttons[i].function;
		}

		if (txtLoading != null)
		{
			txtLoading.Text = "Loading...";
		}
		StartCoroutine(LoadImageURL(background_url));
	}

	/// <summary>
	/// Loads the picture from the device copy when there is one, else from url. A picture that
	/// cannot be loaded takes the popup away, since its buttons have no faces without it.
	/// </summary>
	IEnumerator LoadImageURL(string url)
	{
		string filepath = Application.persistentDataPath + "/rate_" + uniqueID + ".png";
		WWW www;
		if (File.Exists(filepath))
		{
			www = new WWW("file:///" + filepath);
		}
		else
		{
			www = new WWW(url);
		}

		yield return www;

		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			D.Log("[RatePopup] image failed: " + www.error);
			CleanUpDestroy();
			yield break;
		}

		loaded_www = www;
		generated_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		www.LoadImageIntoTexture(generated_texture);
		if (!File.Exists(filepath))
		{
			File.WriteAllBytes(filepath, generated_texture.EncodeToPNG());
		}

		if (background != null)
		{
			background.material.SetTexture("_MainTex", generated_texture);
		}
		if (txtLoading != null)
		{
			txtLoading.Text = string.Empty;
		}
	}

	/// <summary>
	/// Destroys the popup; the picture and the download are freed as it goes.
	/// </summary>
	public void CleanUpDestroy()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// The rate manager's answers destroy this script: the picture, the download and the whole
	/// popup go with it.
	/// </summary>
	void OnDestroy()
	{
		if (generated_texture != null)
		{
			Destroy(generated_texture);
			generated_texture = null;
		}
		if (loaded_www != null)
		{
			loaded_www.Dispose();
			loaded_www = null;
		}
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
