using taldavio.Battle.StateMachine;

namespace taldavio.Battle
{
	/// <summary>
	/// Battle states in which the scripted battles ignore the player: while the battle is set up,
	/// while a cut-scene plays and right after it.
	/// </summary>
	public static class BattleGameManager
	{
		public const int STATE_INITIALIZE = GameState.GAME_SETUP;
		public const int STATE_CUT_SCENE = GameState.CUSTOM_EVENT;
		public const int STATE_POST_CUT_SCENE = GameState.START_ROUND;
	}
}
