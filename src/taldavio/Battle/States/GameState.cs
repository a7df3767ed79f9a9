namespace taldavio.Battle.States
{
	/// <summary>
	/// The battle states the battle menus check, by what the player is doing.
	/// </summary>
	public static class GameState
	{
		/// <summary>
		/// A unit is selected and can be moved.
		/// </summary>
		public const int UNIT_MOVING = taldavio.Battle.StateMachine.StateMachine.States.PREPARING_TO_MOVE;
		public const int UNIT_MOVED = taldavio.Battle.StateMachine.StateMachine.States.CHARACTER_HAS_FINISHED_MOVE;
		public const int START_NEW_TURN = taldavio.Battle.StateMachine.StateMachine.States.START_NEXT_TURN;

		/// <summary>
		/// Nobody selected, between the units' actions.
		/// </summary>
		public const int ENEMY_TURN = taldavio.Battle.StateMachine.StateMachine.States.VIEWING_CHAR_INFO;
		public const int PLACING_PLAYERS = taldavio.Battle.StateMachine.StateMachine.SWAP;
	}
}
