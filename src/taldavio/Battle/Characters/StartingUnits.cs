using Battle;
using taldavio.Battle.Tile;
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;


namespace taldavio.Battle.Characters
{
	/// <summary>
	/// Consist of available selectable units
    /// Singleton class should be initialzed once and then called to select units from
	/// </summary>
	public class StartingUnits
	{
        private static StartingUnits instance;
        //map id to hashset of chars
		private Dictionary<int,HashSet<Character>> chars;

		private StartingUnits()
		{
			init();
		}

        /// <summary>
        /// Created on first access and shared afterwards.
        /// </summary>
        public static StartingUnits Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StartingUnits();
                }
                return instance;
            }
        }

		private void init()
		{
            chars = new Dictionary<int, HashSet<Character>>();
		}

        /// <summary>
        /// Returns null when mapID has no entry, since TryGetValue leaves h at its default.
        /// </summary>
        public HashSet<Character> getChars(int mapID)
        {
            HashSet<Character> h;
            chars.TryGetValue(mapID, out h);
            return h;
        }
	}
}
