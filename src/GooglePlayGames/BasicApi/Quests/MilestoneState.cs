namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The progress state of a milestone.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// No progress has been made on the milestone.
        /// </summary>
        NotStarted = 1,
        /// <summary>
        /// Some progress has been made towards the milestone.
        /// </summary>
        NotCompleted = 2,
        /// <summary>
        /// The milestone has been completed.
        /// </summary>
        CompletedNotClaimed = 3,
        /// <summary>
        /// The milestone has been claimed.
        /// </summary>
        Claimed = 4,
    }
}
