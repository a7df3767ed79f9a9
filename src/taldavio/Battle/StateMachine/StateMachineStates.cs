namespace taldavio.Battle.StateMachine
{
    /// <summary>
    /// The states the battle moves through (as GameState numbers them), and the names the battle
    /// manager routes taps by.
    /// </summary>
    public partial class StateMachine
    {
        public static class States
        {
            public const int INITIAL_STATE = GameState.GAME_SETUP;
            public const int START_NEXT_TURN = GameState.START_PLAYER_TURN;
            public const int PREPARING_TO_MOVE = GameState.CHAR_SELECTED_FOR_MOVE;
            public const int CHAR_IS_MOVING = GameState.CHAR_MOVING;
            public const int CHARACTER_HAS_FINISHED_MOVE = GameState.CHAR_MOVE_DONE;
            public const int PERFORMING_ACTION = GameState.ACTION_IN_PROGRESS;
            public const int WAITING_FOR_CAMERA = GameState.WAIT_FOR_CAMERA;
            public const int VIEWING_CHAR_INFO = GameState.NOTHING_SELECTED;
        }

        /// <summary>
        /// Nobody selected: a tap on a unit shows it.
        /// </summary>
        public const int IDLE = States.VIEWING_CHAR_INFO;

        /// <summary>
        /// A turn has begun, or another unit's reach is shown: a tap on a unit shows it.
        /// </summary>
        public const int SHOW_MOVEMENT = States.START_NEXT_TURN;

        /// <summary>
        /// A unit is selected and has not moved: a tap on a tile moves it, on a unit targets it.
        /// </summary>
        public const int SELECT_ACTION = States.PREPARING_TO_MOVE;

        /// <summary>
        /// The selected unit has moved: it can still act on a unit or, with a tile skill, a tile.
        /// </summary>
        public const int SELECT_ACTION_TILE = States.CHARACTER_HAS_FINISHED_MOVE;

        /// <summary>
        /// The player places or swaps units before the battle.
        /// </summary>
        public const int SWAP = GameState.PLACEMENT_PHASE;

        /// <summary>
        /// The AI plays its team.
        /// </summary>
        public const int PLAY_ENEMY_AI = GameState.START_CPU_TURN;
    }
}
