namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// A function that is invoked when a conflict needs to be persisted.
    /// </summary>
    /// <param name="resolver">The callback that should be invoked to resolve the conflict.</param>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
                                          byte[] originalData, ISavedGameMetadata unmerged,
                                          byte[] unmergedData);

}
