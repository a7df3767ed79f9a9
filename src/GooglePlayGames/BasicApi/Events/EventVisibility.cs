namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The displayed status of the event on the Events UI
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Not shown to player
        /// </summary>
        Hidden = 1,
        /// <summary>
        /// Shown to player
        /// </summary>
        Revealed = 2,
    }
}
