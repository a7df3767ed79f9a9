using UnityEngine;
using taldavio.Skills;
using taldavio.Battle.Actions;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// The combat formulas: what an attack does and how likely it lands.
	/// </summary>
	public static class AttackManager
	{
		/// <summary>
		/// Damage multiplier of a critical hit.
		/// </summary>
		public const float CRIT_MULTIPLIER = 1.5f;

		/// <summary>
		/// Damage of one basic hit before hit and crit rolls. A normal attack sets the attacker's
		/// attack against the target's defence; an area (AOE) attack is magic and sets the
		/// attacker's skill against magic defence. Power p against defence d deals p*p/(p+d), so
		/// defence equal to the power halves the hit (40 against 40 deals 20). Berserk raises it, a
		/// class modifier against one of the target's properties changes it by its percent, and a
		/// protected target takes half. At least 1 while the attacker has any power.
		/// </summary>
		public static int getBasicAttackDamage(Character attacker, Character target, bool aoe)
		{
			int power = aoe ? attacker.attributes.Skill : attacker.attributes.Att;
			int defence = aoe ? target.attributes.MagicDef : target.attributes.Def;
			if (power <= 0)
			{
				return 0;
			}
			float dmg = power * (float)power / (power + Mathf.Max(defence, 0));
			dmg *= PassiveManager.getBerserkPct(attacker);
			if (attacker.modifiers != null && target.properties != null)
			{
				foreach (int property in target.properties)
				{
					int modifier;
					if (attacker.modifiers.TryGetValue(property, out modifier))
					{
						dmg *= 1f + modifier / 100f;
					}
				}
			}
			if (PassiveManager.getCombinedStatuses(target, (int)CharStatusLogic.Protect).Count > 0)
			{
				dmg *= 0.5f;
			}
			return Mathf.Max(1, Mathf.RoundToInt(dmg));
		}

		/// <summary>
		/// Chance (0 to 1) that the attacker's hit lands: its aim, less the share the target dodges
		/// (aim * (1 - dodge)). A target that is stunned, frozen or petrified, or attacked by a unit
		/// with the no-dodge passive, does not dodge.
		/// </summary>
		public static float getCombinedChanceToHit(Character attacker, Character target)
		{
			float aim = attacker.attributes.Aim;
			float dodge = Mathf.Clamp01(target.attributes.Dodge);
			if (PassiveManager.getCombinedStatuses(attacker, SkillStatus.PASSIVE_NO_DODGE).Count > 0
				|| target.attributes.statuses.ContainsKey(SkillStatus.PASSIVE_STUN)
				|| target.attributes.statuses.ContainsKey((int)Statuses.Freeze)
				|| target.attributes.statuses.ContainsKey((int)Statuses.Petrified))
			{
				dodge = 0f;
			}
			return Mathf.Clamp01(aim * (1f - dodge));
		}

		/// <summary>
		/// Chance (0 to 1) that a landed hit is critical.
		/// </summary>
		public static float getCritChance(Character attacker)
		{
			return Mathf.Clamp01(attacker.attributes.Crit);
		}

		/// <summary>
		/// HP a healing action restores: the healer's skill times the action's percent, plus its
		/// flat amount (val3). A target with the no-heal status gets nothing.
		/// </summary>
		public static int getHealAmount(Character healer, Character target, SkillAction a)
		{
			if (PassiveManager.getCombinedStatuses(target, (int)Statuses.NoHeal).Count > 0)
			{
				return 0;
			}
			return Mathf.Max(0, Mathf.RoundToInt(healer.attributes.Skill * a.pct) + a.val3);
		}
	}
}
