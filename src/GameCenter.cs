using UnityEngine;

using taldavio.Local;

/// <summary>
/// The platform's game service (sign-in, scores, achievements) through the manager that
/// LocalSettings names. Signing in also goes through Social's local user, and its answer is kept
/// in UserData for the login request.
/// </summary>
public class GameCenter
{
	private static GameCenter instance;
	private IGameCenterManager manager;

	public static GameCenter Instance
	{
		get
		{
			if (instance == null)
			{
				IGameCenterManager m = LocalSettings.getGameCenterManager();
				if (m != null)
				{
					instance = new GameCenter(m);
				}
			}
			return instance;
		}
	}

	private GameCenter(IGameCenterManager manager)
	{
		this.manager = manager;
	}

	public void authenticate()
	{
		manager.authenticate();
		Social.localUser.Authenticate((bool success) => {
			UserData.connectedToGameCenter = success;
			if (success)
			{
				UserData.gameCenterID = Social.localUser.id;
				UserData.gameCenterAlias = Social.localUser.userName;
			}
			D.Log("[GameCenter] signed in: " + success);
		});
	}

	public void reportScore(long score, string leaderboardId)
	{
		if (!UserData.connectedToGameCenter)
		{
			return;
		}
		manager.reportScore(score, leaderboardId);
	}

	public void reportAchievement(string identifier, float percent)
	{
		if (!UserData.connectedToGameCenter)
		{
			return;
		}
		manager.reportAchievement(identifier, percent);
	}

	public void showAchievements()
	{
		manager.showAchievements();
	}
}
