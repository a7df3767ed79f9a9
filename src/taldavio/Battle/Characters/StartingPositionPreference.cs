/*
 * Integer codes for a character's preferred starting row, ordered so front (1) is above mid (0),
 * which is above back (-1).
 */
using UnityEngine;

namespace taldavio.Battle.Characters
{
	public static class StartingPositionPreference
	{
		public const int FRONT_CHAR = 1;
		public const int MID_CHAR = 0;
		public const int BACK_CHAR = -1;
	}
}
