// Stands in for GooglePlayGames.OurUtils (Google Play Games plugin helpers): the logger and the null check.
using System;

namespace GooglePlayGames.OurUtils
{
	public class Logger
	{
		public static bool DebugLogEnabled = false;

		public static void d(string msg)
		{
			if (DebugLogEnabled)
			{
				UnityEngine.Debug.Log(" [Play Games Plugin] DEBUG: " + msg);
			}
		}
	}

	public static class Misc
	{
		public static T CheckNotNull<T>(T value)
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}
			return value;
		}
	}
}
