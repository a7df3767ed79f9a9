/*
 * Maps a sprite-text font to a replacement font for the current device resolution, using a table
 * read once from a JSON resource. The component deletes itself as soon as it wakes, so only the
 * static CurrentResolution and GetFont members do any work.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontHandler : MonoBehaviour 
{
	[System.Serializable]
	public enum FontResolution
	{
		IPAD4  = 0,
		IPAD3  = 1,
		IPAD2  = 2,
		IPAD1  = 3,
		IPHONE5 = 4,
		IPHONE4 = 5, 
		ANDROID = 6
	};

	private static FontResolution _current_resolution = FontResolution.IPAD3;
	public static FontResolution CurrentResolution
	{
		get { return _current_resolution; }
		set { _current_resolution = value; }
	}
	
	/// <summary>
	/// Resolution to (original font to replacement font). It stays null until the first successful
	/// load in GetFont.
	/// </summary>
	private static Dictionary<FontResolution, Dictionary<TextAsset, TextAsset> > _internal_dict = null;

	void Awake () 
	{
		// Removes this component the moment it wakes, so no instance of it stays on a GameObject.
		DestroyImmediate(this);
	}

	// no longer used, keeping in case we go back to this method
	void DontStart () 
	{
		SpriteText spriteText = gameObject.GetComponent<SpriteText>();
		if (spriteText != null)
		{
			TextAsset orig_font = spriteText.font;
			if (orig_font != null) 
			{
				TextAsset font_to_use = GetFont(orig_font);
				if (font_to_use != null && gameObject.renderer != null && gameObject.renderer.sharedMaterial != null)
				{
					spriteText.SetFont(font_to_use, gameObject.renderer.sharedMaterial);
				}
			}
			else
			{
				D.Log(gameObject + " no font found on spritetext?!");
			}
		}
		else
		{
			D.Log(gameObject + " does not have a spritetext!");
		}
	}

	public static TextAsset GetFont(TextAsset current_font)
	{
		// access internal dict
		if (_internal_dict == null)
		{
			TextAsset data = Resources.Load("jsons/FontHandler.json", typeof(TextAsset)) as TextAsset;
			if (data != null)
			{
				_internal_dict = FontResJsonHandler.ReadJSONFromString(data.text);
			}

			// A missing resource or unreadable JSON leaves the table null, so the next call tries
			// the load again.
			if (_internal_dict == null)
			{
				D.LogWarning("Could not read fonthandler json!");
			}
		}

		// Returns null, not the original font, when the resolution, the font or its mapped value
		// is absent.
		if (_internal_dict != null && _internal_dict.ContainsKey(_current_resolution) && _internal_dict[_current_resolution].ContainsKey(current_font) && _internal_dict[_current_resolution][current_font] != null)
			return _internal_dict[_current_resolution][current_font];

		return null;
	}
}
