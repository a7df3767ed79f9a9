namespace taldavio.Battle.Characters.CPUChars
{
	/// <summary>
	/// When the AI may use a skill (Skill.cpuSkillType): only on a target whose HP is at or below
	/// the named percent. Any other type may be used on anyone.
	/// </summary>
	public static class PriorityChecker
	{
		public const int SKILLTYPE_LOW_HP_20 = 2;
		public const int SKILLTYPE_LOW_HP_10 = 3;
		public const int SKILLTYPE_LOW_HP_25 = 4;
		public const int SKILLTYPE_LOW_HP_50 = 5;
		public const int SKILLTYPE_LOW_HP_90 = 6;
	}
}
