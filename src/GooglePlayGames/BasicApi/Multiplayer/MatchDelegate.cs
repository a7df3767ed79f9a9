using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.Multiplayer
{

    /// <summary>
    /// The delegate that is invoked when the native service determines a match has
    /// been accepted (perhaps by a headless notification interaction when the game
    /// was not running).
    /// </summary>
    /// <param name="match">The match that has been accepted.</param>
    /// <param name="shouldAutoLaunch">Whether the turn is ready to be received or requires
    /// presentation to the player.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

}
