// Stand-in for the game's content host (the CDN that the settings name for asset bundles): it serves each
// bundle asked for as a blank bundle, since no art is written; the engine stand-in then finds the bundle's
// assets among the project's resources. Its other folders are out of reach, as offline.
using StandIn;

namespace GameServer
{
    public partial class LocalGameServer
    {
        /// <summary>The host of the asset bundles (settings "assetbundles" folder).</summary>
        public const string ContentHost = "cdn.game-host.example";

        private void ServeAssetBundles()
        {
            // Its other folders stay out of reach, as offline: the game reads its own copies of those files.
            Engine.WebHosts[ContentHost] = (url, post) => url.Contains("/assetbundles/") ? "bundle" : throw new System.Net.WebException("Could not resolve host: " + ContentHost);
        }
    }
}
