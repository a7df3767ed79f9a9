namespace GooglePlayGames
{
    /// <summary>
    /// Changing these const values needs callers rebuilt, since constants compile into them.
    /// </summary>
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const int VersionInt = 2336;
        public const string VersionString = "0.9.20";
        public const string VersionKey = "00920";

        // Minimum GmsCore version for this plugin version.
        // Format is: Major version XXX, i.e. 9.8 = 908
        public const int MinGmsCoreVersionCode = 0;
    }
}
