/*
 * Satisfies the game-center interface with empty methods, so each call does nothing.
 */
using System;

public class GCManager : IGameCenterManager
{
	public void authenticate(){}
	public void reportScore(Int64 score,string leaderboardId){}
	public void reportAchievement(string identifier, float percent){}
	public void showAchievements(){}

    
}
