using UnityEngine ;


#region Imports




#endregion

namespace taldavio.Local
{
	/// <summary>
	/// 	LocalSettings - basically mirrors the settings in taldavio.Class.GameSettings
	/// 	How to use the two:
	/// 		if something needs to be loaded at game start, add it to GameSettings, initialize it onto the server, and request it from mobile
	/// 		if something needs to be stored only locally, or can be fetched from the game client without the server and not lose integrity while the app is running, add it here
	/// 		For localStorage of data, see PlayerPrefsManager
	/// </summary>
	public class LocalSettings  {
	    public const int KONG_GAME_ID = 0;
        public const string KONG_MOBILE_API_KEY = "YOUR_KONG_MOBILE_API_KEY";
        public static string battleSceneName = "downloadAssets";
		public static  bool menuLogging = false;
		public static  bool battleLogging = false;
		public static bool optionMenu_AllowGems = false;
        public static bool optionMenu_AllowLoadChoice = false;
        public static bool optionMenu_AllowClearData = false;
        public static bool optionMenu_AllowForcePVP = false;
        public static bool optionMenu_AllowQualitySelect = false;
        public static  bool serverLogging = false;
		public static  bool debugConsole = false;
        public static bool devSettings = false;
		public static  bool debugConsoleLogging = false;
		public static bool loadLocalJSONs = false;
		public static bool optionMenu_AllowQuestSkip = false;
		public static bool requireConnectionInBattle = true;
		public static bool autoLogin = true;
        private static RateAppManager rateAppManager;
		public static bool forcePaladinPack = false;

        /// <summary>
        /// Lazily creates one RateManager GameObject that survives scene loads, and reuses its
        /// RateAppManager after that.
        /// </summary>
        public static IRateAppManager getRateManager()
        {
            
            if (rateAppManager == null){
                GameObject obj = new GameObject("RateManager");
                if (obj != null) {
                    rateAppManager = obj.AddComponent<RateAppManager>();
                    GameObject.DontDestroyOnLoad(obj);
                }
            }
            return rateAppManager;
        }
		/// <summary>
		/// Returns a new instance on every call, as do the notification, game-center and purchase
		/// getters below.
		/// </summary>
		public static IAnalytics getAnalyticsObj()
		{
			return new KeenKong();
		}

        public static INotificationManager getNotificationManager()
        {
            return new NotificationManager();
        }

        public static IGameCenterManager getGameCenterManager()
        {
            return new GCManager();
        }

        public static IPurchaseManager getPurchaseManager()
        {
            return new PurchaseManager();
        }
        /// <summary>
        /// Returns null when P31Prefs reports no iCloud document store, so callers must handle a
        /// null prefs manager.
        /// </summary>
        public static IPrefs getPrefsManager()
        {
            if (P31Prefs.iCloudDocumentStoreAvailable) {
                return new PrefsManager();
            }else{
                return null;
            }
        }
    }
}
