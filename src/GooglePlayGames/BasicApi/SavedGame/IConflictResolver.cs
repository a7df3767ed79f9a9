namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// Used by the <see cref="ConflictCallback"/> to provide the conflict solution.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Chooses the metadata to resolve the conflict with.  The metadata must be one of the
        /// provided metadatas to resolve the conflict or an exception is thrown.
        ///
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

    }

}
