using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

namespace common
{
	public class Settings
	{
		private static Dictionary<string,string> data = null;
		public static Dictionary<string, object> gameSettings;
		
		#region Setters
		
		/*
		   Retrieves all the game settings from the json
		*/
		
		public static void init()
		{
			data = new Dictionary<string, string>();
			
			//load the file
			string json = DownloadManager.getTextFromFile("settings");
			
			SettingsData[] sd = JsonReader.Deserialize<SettingsData[]>(json);
			// Unparseable or empty settings are treated as an empty list.
			if ( sd == null ) sd = new SettingsData[0];
			
			//parse the array
			foreach ( SettingsData s in sd )
			{
				// Dictionary.Add throws on a duplicate settingsKey.
				data.Add(s.settingsKey, s.settingsValue);
			}

			setupGameSettings();
		}
		
		// All Dictionary entries need to be cast to the proper types in the Settings class when they are accessed
		private static void setupGameSettings()
		{
			// Values are boxed int and float. Readers must unbox with the exact type, for example
			// (int) for 90 and (float) for 0.4f.
			gameSettings = new Dictionary<string, object>();
			gameSettings.Add("mapMoveXVal", 90);
			gameSettings.Add("mapMoveYVal", 75);
			gameSettings.Add("mapMoveEaseVal", 0.4f);
		}
		
		public static string getSettingsValue( string settingsKey )
		{
			string val = null;
			// A missing key yields null. Calling this before init() throws, because data is still
			// null.
			data.TryGetValue(settingsKey, out val );

			return val;
		}
		
		
		#endregion
		
		/**
		  A flat class that holds the settings settings for the game.
		*/
		private class SettingsData
	    {
	       public string settingsKey;
	       public string settingsValue;
		}
	}
}
