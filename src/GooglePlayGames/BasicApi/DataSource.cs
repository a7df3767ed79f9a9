namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Indicates whether to prioritize the server when loading data from the server.
    /// For example, snapshots and event counters are cached on the device. Use this
    /// to control whether cached values are returned, or whether the data should be
    /// loaded from the server.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Returns the data from cache if present, otherwise fetch from the network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Always try to fetch from network, even if local cache is available.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
