/*
 * Each value is the code its status is stored under, so a stored status code can be cast to this
 * enum to name it for the combat stats panel. Immobilize and Root are separate codes.
 */
using taldavio.Skills;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// The statuses the combat stats panel lists, by the code they are stored under.
	/// </summary>
	public enum CharStatusLogic
	{
		Haste = SkillStatus.ACTION_HASTE,
		Stun = SkillStatus.PASSIVE_STUN,
		Poison = SkillStatus.ACTION_PASSIVE_POISON,
		Protect = SkillStatus.ACTION_PASSIVE_PROTECT,
		Invincible = SkillStatus.PASSIVE_CHEAT_DEATH,
		Silence = SkillStatus.PASSIVE_SILENCE,
		Berserk = SkillStatus.PASSIVE_BERSERK,
		Freeze = SkillStatus.ACTION_FREEZE,
		Immobilize = SkillStatus.PASSIVE_DISABLE_MOVEMENT,
		effectResist = SkillStatus.PASSIVE_DISABLE_IMMUNITY,
		Root = SkillStatus.PASSIVE_DISABLE_MOVEMENT_ROOT,
		Taunt = SkillStatus.ACTION_TAUNTED,
		ProjectileReflect = SkillStatus.PASSIVE_REFLECT_PROJ,
		Banish = SkillStatus.ACTION_BANISH,
		AntiMagic = SkillStatus.PASSIVE_ANTI_MAGIC_EFFECT,
		SharpEye = SkillStatus.PASSIVE_SHARPEYE_EFFECT,
		Reflective = SkillStatus.PASSIVE_REFLECT_EFFECT,
		Corrupted = SkillStatus.PASSIVE_CORRUPTED_EFFECT,
		Berserker = SkillStatus.PASSIVE_BERSERKER_EFFECT,
		Regenerator = SkillStatus.PASSIVE_REGENERATOR_EFFECT,
		/// <summary>
		/// Imperius shares its code with the AI-control passive; Blind and Bolstered use the fixed
		/// codes 101 and 102.
		/// </summary>
		Imperius = (int)PassiveManager.passiveStatuses.controlEnemyViaAI,
		Blind = 101,
		Bolstered = 102,
	}
}
