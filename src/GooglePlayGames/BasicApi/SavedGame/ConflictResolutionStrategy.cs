namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// A conflict resolution strategy.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// The user with the longest play time will win between the conflicting saves.  Note
        /// that the datetime of the save is used as a tie breaker.
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// Use the original save as the resolved one.  Due to eventual consistency of cloud
        /// saves, there may be another conflict after this solution is chosen.  No retry or
        /// correcting state is applied..
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// Use the unmerged save as the resolved one.  Due to eventual consistency of cloud
        /// saves, there may be another conflict after this solution is chosen.  No retry or
        /// correcting state is applied.
        /// </summary>
        UseUnmerged = 2,
    }
}
