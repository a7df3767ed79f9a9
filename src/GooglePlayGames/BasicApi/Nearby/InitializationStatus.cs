using GooglePlayGames.OurUtils;
using L = GooglePlayGames.OurUtils.Logger;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.Nearby {
    /// <summary>
    /// The initialization status of the multiplayer service.
    /// </summary>
    public enum InitializationStatus {
        /// <summary>
        /// Successful initialization.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Initialization was aborted due to the Google Play Games
        /// services cloud component needing to update.
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// Initialization was aborted due to an internal error.
        /// </summary>
        InternalError = 2,
    }
}
