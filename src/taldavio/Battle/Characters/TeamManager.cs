namespace taldavio.Battle.Characters
{
	/// <summary>
	/// The ids of the two sides of a battle.
	/// </summary>
	public static class TeamManager
	{
		public const int PLAYER_TEAM = 0;
		public const int ENEMY_TEAM = 1;
	}
}
