using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The status of a quest accept attempt.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// Quest accept was successful
        /// </summary>
        Success = 0,
        /// <summary>
        /// Quest accept failed due to invalid input
        /// </summary>
        BadInput = 1,
        /// <summary>
        /// Quest accept failed due to internal server error, should retry.
        /// </summary>
        InternalError = 2,
        /// <summary>
        /// Quest accept failed due to user is not authorized.
        /// </summary>
        NotAuthorized = 3,
        /// <summary>
        /// Quest accept failed due to an server timeout.
        /// </summary>
        Timeout = 4,
        /// <summary>
        /// The quest is no longer available.
        /// </summary>
        QuestNoLongerAvailable = 5,
        /// <summary>
        /// The quest has not started yet.
        /// </summary>
        QuestNotStarted = 6,
    }
}
