using taldavio.Battle.Characters.BattleTeams;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// Who plays a team, as TeamController.controlType holds it.
	/// </summary>
	public static class ControllerType
	{
		public const int LocalPlayer = TeamController.CONTROLLER_TYPE_LOCAL_PLAYER;
	}
}
