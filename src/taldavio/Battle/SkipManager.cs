using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;

namespace taldavio.Battle
{
	/// <summary>
	/// The skip button: the unit taking its turn stops waiting on the camera and ends its walk at
	/// once, for the rest of its turn.
	/// </summary>
	public static class SkipManager
	{
		public static void skipPressed()
		{
			Character c = BattleHelper.stateMachine == null ? null : BattleHelper.stateMachine.getCurrentChar();
			if (c == null)
			{
				return;
			}
			c.skipMovement = true;
			skipMovementPhase();
		}

		/// <summary>
		/// The walk of the unit taking its turn ends on its last tile now.
		/// </summary>
		public static void skipMovementPhase()
		{
			Character c = BattleHelper.stateMachine == null ? null : BattleHelper.stateMachine.getCurrentChar();
			if (c != null && c.moving)
			{
				c.pathfinder.skipToEnd();
			}
		}
	}
}
