/*
 * Integer codes for the battle state machine's states. They run from setup and starting-character
 * swapping through round, team, player, CPU and remote turns, then character selection and
 * movement, actions, camera waits, placement and the finish phase. Each start and end pair takes
 * consecutive values, with the start even and the end odd, from START_ROUND (2) through
 * END_REMOTE_TURN (11).
 */
using UnityEngine;

namespace taldavio.Battle.StateMachine
{
	public static class GameState
	{
		public const int GAME_SETUP = 0;
		public const int START_CHAR_SWAPPING = 1;
		public const int START_ROUND = 2;
		public const int END_ROUND = 3;
		public const int START_TEAM_TURN = 4;
		public const int END_TEAM_TURN = 5;
		public const int START_PLAYER_TURN = 6;
		public const int END_PLAYER_TURN = 7;
		public const int START_CPU_TURN = 8;
		public const int END_CPU_TURN = 9;
		public const int START_REMOTE_TURN = 10;
		public const int END_REMOTE_TURN = 11;
		public const int CHAR_SELECTED_FOR_MOVE = 12;
		/// <summary>
		/// CHAR_SELECTED_FOR_MOVE, CHAR_MOVING and CHAR_MOVE_DONE take consecutive values 12, 13
		/// and 14.
		/// </summary>
		public const int CHAR_MOVING = 13;
		public const int CHAR_MOVE_DONE = 14;
		public const int ACTION_IN_PROGRESS = 15;
		public const int WAIT_FOR_CAMERA = 16;
		public const int NOTHING_SELECTED = 18;
		public const int CUSTOM_EVENT = 19;
		public const int CHOOSING_PLAYER_TILE = 20;
		public const int PLACEMENT_PHASE = 21;
		public const int PLACEMENT_DRAGGING = 22;
		public const int FINISH_BATTLE_PHASE = 23;
	}
}
