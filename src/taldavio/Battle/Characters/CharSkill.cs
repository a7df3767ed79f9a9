using taldavio.Skills;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// A skill as one character holds it in battle: the turns left before it can be used again,
	/// and whether it is the team's limit break.
	/// </summary>
	public class CharSkill
	{
		public Skill skill;
		public int coolDownTurnsRemaining;
		public bool limitBreak;

		public CharSkill(Skill skill)
		{
			this.skill = skill;
			this.coolDownTurnsRemaining = 0;
		}
	}
}
