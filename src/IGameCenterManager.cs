/// <summary>
/// Contract to authenticate, report scores and achievement percentages, and show achievements.
/// </summary>
public interface IGameCenterManager
{
    void authenticate();
    void reportScore( long score, string leaderboardId );
    void reportAchievement( string identifier, float percent );
    void showAchievements();

}
