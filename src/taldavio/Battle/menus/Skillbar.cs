namespace taldavio.Battle.menus
{
	/// <summary>
	/// The slots of the battle skill bar, as Character.skillSelected numbers them.
	/// </summary>
	public static class Skillbar
	{
		public enum SelectedSkills
		{
			LIMIT_BREAK = 3,
		}
	}
}
