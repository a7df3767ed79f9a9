namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The progress state of the quest.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// The quest has not yet started.
        /// </summary>
        Upcoming = 1,
        /// <summary>
        /// The quest has started.
        /// </summary>
        Open = 2,
        /// <summary>
        /// The player is participating in the quest.
        /// </summary>
        Accepted = 3,
        /// <summary>
        /// The quest has been completed, and the rewards can be claimed.
        /// </summary>
        Completed = 4,
        /// <summary>
        /// The quest has expired.
        /// </summary>
        Expired = 5,
        /// <summary>
        /// The player has failed to complete the quest in the allocated time.
        /// </summary>
        Failed = 6,
    }
}
