/*
 * Maps sound IDs to Unity resource paths under HexMusic and loads the matching AudioClips. A few
 * UI click clips are loaded into static fields when the class is first used. Every other sound
 * goes through GetClip, which builds the ID-to-path table through Init on first use and then loads
 * the path keyed by the SoundNames value. Each enum value must equal a key that Init adds, so a
 * new sound needs both a member at the matching number and a table entry.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Database{
	/// <summary>
	/// Static lookup of the game's sound clips by name.
	/// </summary>
	public class hexSoundsDB{
		//Ref audio assets
		public static AudioClip  hex_ui_main_click = (AudioClip)Resources.Load("HexMusic/hex_ui_main_click");
		/// <summary>
		/// These initializers run once, when the class is first touched, so each of these clips is
		/// loaded a single time and shared.
		/// </summary>
		public static AudioClip  hex_ui_main_click_back = (AudioClip)Resources.Load("HexMusic/hex_ui_main_click_back");
		public static AudioClip  hex_ui_main_location = (AudioClip)Resources.Load("HexMusic/hex_ui_main_location");
		public static AudioClip  hex_ui_subclick_1 = (AudioClip)Resources.Load("HexMusic/hex_ui_subclick_1");
		public static AudioClip  hex_ui_subclick_2 = (AudioClip)Resources.Load("HexMusic/hex_ui_subclick_2");
		public static AudioClip  hex_ui_subclick_3 = (AudioClip)Resources.Load("HexMusic/hex_ui_subclick_3");
		public static AudioClip  hex_ui_subclick_back = (AudioClip)Resources.Load("HexMusic/hex_ui_subclick_back");
		
		/// <summary>
		/// Resource paths of the sounds, keyed by sound ID
		/// </summary>
		private static Dictionary<int, string> resourceSounds;
			
		/// <summary>
		/// Builds a fresh dictionary on every call, so calling Init again cannot make Add throw on
		/// a repeated key.
		/// </summary>
		public static void Init(){
			if(resourceSounds!=null){
				resourceSounds.Clear();
			}
			resourceSounds = new Dictionary<int, string>();
			
			// Key 1 is never added, and key 4 is added further down; the order of the Add calls
			// does not matter, only that each key equals its enum value.
			resourceSounds.Add(0, "HexMusic/mus_hex"); //hex_music
			resourceSounds.Add(2, "HexMusic/hex_ui_subwindow_close"); //hex_ui_subwindow_close
			resourceSounds.Add(3, "HexMusic/hex_ui_subwindow_open"); //hex_ui_subwindow_open
			resourceSounds.Add(5, "HexMusic/sting_win"); //sting_win
			resourceSounds.Add(6, "HexMusic/sting_lose"); //sting_lose
			resourceSounds.Add(7, "HexMusic/sting_win_interstitial"); //sting_win_interstitial
			resourceSounds.Add(8, "HexMusic/sting_lose_interstitial"); //sting_lose_interstitial
			resourceSounds.Add(9, "HexMusic/hex_collect_spoils_light"); //collect_spoils
			resourceSounds.Add(10, "HexMusic/battle_playerturn"); //battle_playerTurn
			resourceSounds.Add(11, "HexMusic/battle_enemyTurn"); //battle_enemyTurn
			resourceSounds.Add(12, "HexMusic/bat_ui_placecharacter"); //bat_ui_placecharacter
			resourceSounds.Add(13, "HexMusic/bat_ui_fill"); //bat_ui_fill
			resourceSounds.Add(14, "HexMusic/hex_battleready"); //battle_ready
			resourceSounds.Add(15, "HexMusic/hex_ui_window_open"); //window_open
			resourceSounds.Add(4, "HexMusic/hex_ui_window_close"); //window_close
			resourceSounds.Add(16, "HexMusic/hex_ui_button"); //hex_ui_button
			resourceSounds.Add(17, "HexMusic/hex_ui_subbutton"); //hex_ui_subbutton
			resourceSounds.Add(18, "HexMusic/hex_ui_back"); //hex_ui_back
			resourceSounds.Add(19, "HexMusic/bat_ui_button"); //bat_ui_button
			resourceSounds.Add(20, "HexMusic/bat_ui_subbutton"); //bat_ui_subbutton
			resourceSounds.Add(21, "HexMusic/bat_ui_back"); //bat_ui_back
			resourceSounds.Add(22, "HexMusic/ui_invalid"); //ui_invalid
			resourceSounds.Add(23, "HexMusic/door_break"); //door_break
			resourceSounds.Add(24, "HexMusic/gen_boost"); //gen_boost
			resourceSounds.Add(25, "HexMusic/gen_levelup"); //gen_levelup
			resourceSounds.Add(26, "HexMusic/hex_collect_gold"); //hex_collect_gold
			resourceSounds.Add(27, "HexMusic/hex_ui_tavern"); //hex_ui_tavern
			resourceSounds.Add(28, "HexMusic/sword_impact"); //sword_impact
			resourceSounds.Add(29, "HexMusic/wep_staff_crit_imp_02"); //wep_staff_crit_imp_02
			resourceSounds.Add(30, "HexMusic/sting_hallow"); 
			resourceSounds.Add(31, "HexMusic/sting_christmas"); 
		}

		public enum SoundNames{ //Enum lets us use these names as int values
			hex_music, 
			/// <summary>
			/// Setting 2 here makes the members after it count up from 2: hex_ui_subwindow_open is
			/// 3, window_close is 4, and so on up to sting_christmas at 31, which matches Init's
			/// keys. No member has the value 1.
			/// </summary>
			hex_ui_subwindow_close = 2, 
			hex_ui_subwindow_open, 
			/// <summary>
			/// Two members share this line: window_close is 4 and sting_win is 5.
			/// </summary>
			window_close, sting_win, 
			sting_lose, 
			sting_win_interstitial, 
			sting_lose_interstitial, 
			collect_spoils, 
			battle_playerTurn, 
			battle_enemyTurn, 
			bat_ui_placecharacter, 
			bat_ui_fill, 
			battle_ready, 
			window_open, 
			hex_ui_button, 
			hex_ui_subbutton, 
			hex_ui_back, 
			bat_ui_button, 
			bat_ui_subbutton, 
			bat_ui_back, 
			ui_invalid, 
			door_break, 
			gen_boost, 
			gen_levelup,
			hex_collect_gold,
			hex_ui_tavern,
			sword_impact,
			wep_staff_crit_imp_02,
			sting_hallow,
			sting_christmas
			};
		
		public static AudioClip GetClip(SoundNames aSound){
			if(resourceSounds==null){
				Init();
			}
			// The enum is cast to its key, so SoundNames.sting_win becomes 5 and loads
			// HexMusic/sting_win. A value Init never added, such as (SoundNames)1, makes the
			// indexer throw KeyNotFoundException.
			AudioClip clip = (AudioClip)Resources.Load(resourceSounds[(int)aSound]);
			// Resources.Load gives null when no asset exists at that path, so a missing file
			// reaches the caller as null.
			if(clip!=null){
				return clip; //Return AudioClip
			}
			return null;
		}
	}
}
