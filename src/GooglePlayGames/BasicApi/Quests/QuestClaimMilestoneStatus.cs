namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The status of a ClaimMilestone attempt.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary>
        /// ClaimMilestone was successful.
        /// </summary>
        Success = 0,
        /// <summary>
        /// ClaimMilestone failed due to invalid input
        /// </summary>
        BadInput = 1,
        /// <summary>
        /// ClaimMilestone failed due to internal server error, should retry.
        /// </summary>
        InternalError = 2,
        /// <summary>
        /// ClaimMilestone failed due to the player is not authorized (not signed in?)
        /// </summary>
        NotAuthorized = 3,
        /// <summary>
        /// ClaimMilestone failed due to an server timeout.  Should retry
        /// </summary>
        Timeout = 4,
        /// <summary>
        /// The milestone has already been claimed.
        /// </summary>
        MilestoneAlreadyClaimed = 5,
        /// <summary>
        /// ClaimMilestone failed in a manner that should not be retried.
        /// </summary>
        MilestoneClaimFailed = 6,
    }
}
