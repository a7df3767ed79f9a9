// Stands in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): nobody is signed in here;
// Activate only logs and hands back the one platform object.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		public static bool DebugLogEnabled
		{
			get { return OurUtils.Logger.DebugLogEnabled; }
			set { OurUtils.Logger.DebugLogEnabled = value; }
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			OurUtils.Logger.d("Activating PlayGamesPlatform (stand-in: no Play Games services, not signed in).");
			return Instance;
		}
	}
}
