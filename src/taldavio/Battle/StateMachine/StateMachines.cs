namespace taldavio.Battle.StateMachine
{
	/// <summary>
	/// States that other machines put the battle state machine into: a cut-scene or scripted
	/// event running, and the battle being over.
	/// </summary>
	public static class StateMachines
	{
		public static class CutsceneStates
		{
			public static class StateMachine
			{
				public static class States
				{
					public const int CUSTOM_EVENT_STARTED = GameState.CUSTOM_EVENT;
				}
			}
		}

		public static class BattleStateMachine
		{
			public static class StateMachine
			{
				public static class States
				{
					public const int BATTLE_GAME_OVER = GameState.FINISH_BATTLE_PHASE;
				}
			}
		}
	}
}
