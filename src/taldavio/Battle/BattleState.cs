using taldavio.Battle.StateMachine;

namespace taldavio.Battle
{
	/// <summary>
	/// Battle states in which a scripted battle ignores the player's taps: a team's turn being
	/// announced or ended, and the backstory playing.
	/// </summary>
	public static class BattleState
	{
		public const int teamStart = GameState.START_TEAM_TURN;
		public const int turnEnd = GameState.END_TEAM_TURN;
		public const int backstoryPlaying = GameState.CUSTOM_EVENT;
	}
}
