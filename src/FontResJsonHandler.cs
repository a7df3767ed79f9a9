/*
 * Saves and restores, as JSON through JsonFx, a table that maps each FontHandler.FontResolution to
 * pairs of font TextAssets. WriteJSON flattens the dictionary into JsonFile, ResDict and AssetPair
 * records holding only names. ReadJSON reads a file and hands the text to ReadJSONFromString.
 * ReadJSONFromString parses resolution names back into enum values and reloads both assets of each
 * pair from Resources under "Fonts/". A saved pair survives a round trip only if both assets can
 * be loaded that way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FontResJsonHandler
{
	public FontResJsonHandler()
	{
	}

	public static void WriteJSON(string filename, Dictionary<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>> dict)
	{
		// A null dictionary or an empty filename writes nothing.
		if (dict != null && filename.Length > 0)
		{
			FontResJsonHandler.JsonFile jsonFile = new FontResJsonHandler.JsonFile();
			foreach (KeyValuePair<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>> resolutionEntry in dict)
			{
				FontResJsonHandler.ResDict resDict = new FontResJsonHandler.ResDict();
				// The enum is stored by name so that ReadJSONFromString can Enum.Parse it back.
				resDict.resolution = resolutionEntry.Key.ToString();
				foreach (KeyValuePair<TextAsset, TextAsset> pair in resolutionEntry.Value)
				{
					// A pair with a missing asset is dropped, but its ResDict is still added,
					// possibly with an empty list.
					if (pair.Key == null || pair.Value == null)
					{
						continue;
					}
					FontResJsonHandler.AssetPair assetPair = new FontResJsonHandler.AssetPair();
					assetPair.asset1 = pair.Key.name.ToString();
					assetPair.asset2 = pair.Value.name.ToString();
					resDict.list.Add(assetPair);
				}
				jsonFile.list.Add(resDict);
			}
			string json = JsonFx.Json.JsonWriter.Serialize(jsonFile);
			if (json.Length > 0)
			{
				// Passing false overwrites any existing file instead of appending to it.
				StreamWriter streamWriter = new StreamWriter(filename, false);
				streamWriter.Write(json);
				streamWriter.Close();
			}
		}
	}

	public static Dictionary<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>> ReadJSON(string filename)
	{
		string json = string.Empty;
		try
		{
			// Any failure to open or read the file returns null instead of throwing.
			StreamReader streamReader = new StreamReader(filename);
			json = streamReader.ReadToEnd();
			streamReader.Close();
		}
		catch (Exception)
		{
			return null;
		}
		if (json.Length <= 0)
		{
			return null;
		}
		return FontResJsonHandler.ReadJSONFromString(json);
	}

	public static Dictionary<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>> ReadJSONFromString(string data)
	{
		if (data.Length <= 0)
		{
			return null;
		}
		FontResJsonHandler.JsonFile jsonFile = JsonFx.Json.JsonReader.Deserialize<FontResJsonHandler.JsonFile>(data);
		Dictionary<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>> fontResolutions = new Dictionary<FontHandler.FontResolution, Dictionary<TextAsset, TextAsset>>();
		for (int i = 0; i < jsonFile.list.Count; i++)
		{
			bool known = true;
			// ANDROID is only a placeholder. An entry whose name fails to parse sets known to
			// false and is skipped entirely.
			FontHandler.FontResolution fontResolution = FontHandler.FontResolution.ANDROID;
			try
			{
				fontResolution = (FontHandler.FontResolution)Enum.Parse(typeof(FontHandler.FontResolution), jsonFile.list[i].resolution);
			}
			catch (Exception)
			{
				known = false;
			}
			if (known)
			{
				for (int j = 0; j < jsonFile.list[i].list.Count; j++)
				{
					string path = string.Concat("Fonts/", jsonFile.list[i].list[j].asset1);
					TextAsset origFont = Resources.Load(path, typeof(TextAsset)) as TextAsset;
					path = string.Concat("Fonts/", jsonFile.list[i].list[j].asset2);
					TextAsset fontToUse = Resources.Load(path, typeof(TextAsset)) as TextAsset;
					// A pair counts only if both assets load. A resolution whose pairs all fail to
					// load gets no entry at all.
					if (origFont != null && fontToUse != null)
					{
						if (!fontResolutions.ContainsKey(fontResolution))
						{
							fontResolutions.Add(fontResolution, new Dictionary<TextAsset, TextAsset>());
						}
						// A repeated original font does not throw, because the later pair
						// overwrites the earlier one.
						if (!fontResolutions[fontResolution].ContainsKey(origFont))
						{
							fontResolutions[fontResolution].Add(origFont, fontToUse);
						}
						else
						{
							fontResolutions[fontResolution][origFont] = fontToUse;
						}
					}
				}
			}
		}
		// Returns null rather than an empty dictionary when nothing loaded, so callers must check
		// for null.
		if (fontResolutions.Count > 0)
		{
			return fontResolutions;
		}
		return null;
	}

	/// <summary>
	/// Top-level JSON record, with one ResDict per resolution.
	/// </summary>
	public class JsonFile
	{
		public List<FontResJsonHandler.ResDict> list = new List<FontResJsonHandler.ResDict>();

		public JsonFile()
		{
		}
	}

	/// <summary>
	/// One resolution, stored as its enum name, with its list of font pairs.
	/// </summary>
	public class ResDict
	{
		public string resolution;

		public List<FontResJsonHandler.AssetPair> list = new List<FontResJsonHandler.AssetPair>();

		public ResDict()
		{
		}
	}

	public class AssetPair
	{
		/// <summary>
		/// ReadJSONFromString uses asset1 as the key (the font to replace) and asset2 as the font
		/// to use in its place.
		/// </summary>
		public string asset1;

		public string asset2;

		public AssetPair()
		{
		}
	}
}
