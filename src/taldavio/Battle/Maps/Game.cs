namespace taldavio.Battle.Maps
{
	/// <summary>
	/// The states a battle map's game ends in.
	/// </summary>
	public static class Game
	{
		public static class States
		{
			public static class CharacterStateMachine
			{
				public static class GameStates
				{
					/// <summary>
					/// One team has no units left.
					/// </summary>
					public const int GAME_END = taldavio.Battle.StateMachine.GameState.FINISH_BATTLE_PHASE;
				}
			}
		}
	}
}
