// Stand-in for the game's content host (the CDN that the settings name for asset bundles): it serves each
// bundle asked for as a blank bundle, since no art is written; the engine stand-in then finds the bundle's
// assets among the project's resources; the players' board (userLeaderboard.json) comes from the server's
// players (Social.cs). Its other folders are out of reach, as offline. The rate prompt's
// pictures (RateApp.BaseUrl's folder) and the tutorial splash pictures that some quests' battles load first
// (TutorialWWWImageDB's folder) are served blank too: an empty file, as no art is written.
using StandIn;

namespace GameServer
{
    public partial class LocalGameServer
    {
        /// <summary>The host of the asset bundles (settings "assetbundles" folder).</summary>
        public const string ContentHost = "cdn.game-host.example";
        /// <summary>The host of the rate prompt's pictures (RateApp.BaseUrl).</summary>
        public const string RatePictureHost = "cdn.studio.example";
        /// <summary>The host of the tutorial splash pictures (TutorialWWWImageDB).</summary>
        public const string TutorialPictureHost = "cdn.games.example";

        private void ServeAssetBundles()
        {
            // Its other folders stay out of reach, as offline: the game reads its own copies of those files.
            Engine.WebHosts[ContentHost] = (url, post) => url.Contains("/assetbundles/") ? "bundle" : url.Contains("/json/userLeaderboard.json") ? UserLeaderboardPage() : throw new System.Net.WebException("Could not resolve host: " + ContentHost);
            Engine.WebHosts[RatePictureHost] = (url, post) => url.Contains("/img/rma2/") ? string.Empty : throw new System.Net.WebException("Could not resolve host: " + RatePictureHost);
            Engine.WebHosts[TutorialPictureHost] = (url, post) => url.Contains("/img/tuts/") ? string.Empty : throw new System.Net.WebException("Could not resolve host: " + TutorialPictureHost);
        }
    }
}
