using taldavio.Skills;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// Status codes the battle code asks for by name. A status is stored under its code in
	/// CharAttributes.statuses and in a character's passives, so most names are the SkillStatus code
	/// of the skill action that puts them on. AutoHeal and ExpBonus are stat ids: aura and passive
	/// stat statuses carry the stat id they change in val2.
	/// </summary>
	public enum Statuses
	{
		Recharge = SkillStatus.ACTION_REFRESH,
		Poison = SkillStatus.ACTION_PASSIVE_POISON,
		Silence = SkillStatus.PASSIVE_SILENCE,
		Freeze = SkillStatus.ACTION_FREEZE,
		Petrified = SkillStatus.PASSIVE_FREEZE,
		DissipationSummon = SkillStatus.PASSIVE_SUMMON_EXPIRATION,
		Burn = SkillStatus.PASSIVE_ON_FIRE,
		Smoke = SkillStatus.PASSIVE_SMOKE,
		FixedRotation = SkillStatus.PASSIVE_FIXED_ROTATION,
		CardinalFacing = SkillStatus.PASSIVE_CARDINAL_FACING,
		DisableImmunity = SkillStatus.PASSIVE_DISABLE_IMMUNITY,
		Trap = SkillStatus.ACTION_PERSISTENT_TILE_EFFECT,
		TrapEffectRoot = SkillStatus.PASSIVE_DISABLE_MOVEMENT_ROOT,
		PrincessBuff = SkillStatus.PASSIVE_PRINCESS_EFFECT,
		GunslingerBuff = SkillStatus.PASSIVE_GUNSLINGER_EFFECT,
		Taunt = SkillStatus.ACTION_TAUNTED,
		ProjectileReflect = SkillStatus.PASSIVE_REFLECT_PROJ,
		Banish = SkillStatus.ACTION_BANISH,
		NoHeal = SkillStatus.PASSIVE_HEAL_DISABLE,

		// Multi-turn attacks that keep a persistent effect on the attacker while they last.
		RhinosAttack = 90,
		ThousandBlades = 91,
		FinalArrows = 92,
		TwinSpinSword = 93,
		MagicMissiles = 94,
		SamuraiAttack = 95,
		ShieldY = 96,
		PumpUpOffense = 97,
		PumpUpDefense = 98,

		// stat ids, read through the aura and passive stat statuses
		AutoHeal = 12,
		ExpBonus = 13,
	}
}
