using taldavio.Battle.Characters.BattleTeams;

/// <summary>
/// Codes the battle's state machine asks for by name.
/// </summary>
public static class Constants
{
	/// <summary>
	/// Status codes (as held in a character's statuses and passives).
	/// </summary>
	public enum BattleStatusEffect
	{
		ScoutingRush = 88,		//an allied CPU character with it acts right after the player's
	}

	/// <summary>
	/// Who controls a team (TeamController.controlType).
	/// </summary>
	public enum ControlType
	{
		CPU_AI = TeamController.CONTROLLER_TYPE_LOCAL_CPU,
	}
}
