using System.Collections.Generic;
using UnityEngine;
using taldavio.Skills;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// Reads a character's statuses: the passives it brought into battle and the timed statuses put
	/// on it (CharAttributes.statuses), both keyed by status code. Stat statuses carry the stat id in
	/// val2, the amount or percent in val3 and, for auras, the reach in tiles in val4. Stat ids: 1
	/// dodge, 2 attack, 3 aim, 4 crit, 5 defence, 7 skill, 8 movement, 9 attack range, 11 magic
	/// defence, 12 auto heal, 13 experience.
	/// </summary>
	public static class PassiveManager
	{
		public enum passiveStatuses
		{
			/// <summary>
			/// The unit is played by the AI, whichever team it is on.
			/// </summary>
			controlEnemyViaAI = 100,
		}

		/// <summary>
		/// Every status of the given code on the character, passives and timed ones together. Never
		/// null: an empty set when there are none.
		/// </summary>
		public static HashSet<CharStatus> getCombinedStatuses(ICharacter c, int status)
		{
			HashSet<CharStatus> ret = new HashSet<CharStatus>();
			if (c == null)
			{
				return ret;
			}
			HashSet<CharStatus> passives = c.getPassive(status);
			if (passives != null)
			{
				ret.UnionWith(passives);
			}
			CharAttributes attribs = c.getAttributes();
			CharStatusList csl;
			if (attribs != null && attribs.statuses != null && attribs.statuses.TryGetValue(status, out csl))
			{
				ret.UnionWith(csl.csl);
			}
			return ret;
		}

		/// <summary>
		/// Puts a timed status on the character, bound to it, and attaches the visual the status
		/// shows while it lasts.
		/// </summary>
		public static void addStatusEffect(Character c, CharStatus cs)
		{
			cs.c = c;
			if (cs.pce != null)
			{
				cs.pce.cs = cs;
			}
			if (cs.csf != null)
			{
				cs.csf.cs = cs;
			}
			CharStatusList csl;
			if (!c.attributes.statuses.TryGetValue(cs.status, out csl))
			{
				csl = new CharStatusList();
				c.attributes.statuses.Add(cs.status, csl);
			}
			csl.csl.Add(cs);

			if (c.cc == null)
			{
				return;
			}
			GameObject go = c.cc.gameObject;
			switch (cs.status)
			{
			case (int)Statuses.Silence:
				c.newCharEvent(new AttachSilenceEffect(go));
				break;
			case (int)Statuses.NoHeal:
				c.newCharEvent(new AttachNoHealEffect(go));
				break;
			case (int)Statuses.Banish:
				c.newCharEvent(new AttachBanishEffect(go));
				break;
			case (int)Statuses.ProjectileReflect:
				c.newCharEvent(new AttachProjReflectEffect(go));
				break;
			case (int)Statuses.Taunt:
				c.newCharEvent(new AttachTauntEffect(go));
				break;
			case (int)Statuses.PrincessBuff:
				c.newCharEvent(new AttachPrincessBuff(go));
				break;
			case (int)Statuses.GunslingerBuff:
				c.newCharEvent(new AttachGunslingerBuff(go));
				break;
			case (int)Statuses.RhinosAttack:
			case (int)Statuses.ThousandBlades:
			case (int)Statuses.FinalArrows:
			case (int)Statuses.TwinSpinSword:
			case (int)Statuses.MagicMissiles:
			case (int)Statuses.SamuraiAttack:
				c.newCharEvent(new AttachPersistantEffect(go, ((Statuses)cs.status).ToString()));
				break;
			}
		}

		/// <summary>
		/// Takes the timed statuses of the given codes off the character; any still running end
		/// here (onRemove). Passives stay.
		/// </summary>
		public static void removeStatuses(Character c, List<int> statusKeys)
		{
			if (c == null || statusKeys == null || c.attributes.statuses == null)
			{
				return;
			}
			foreach (int key in statusKeys)
			{
				CharStatusList csl;
				if (!c.attributes.statuses.TryGetValue(key, out csl))
				{
					continue;
				}
				c.attributes.statuses.Remove(key);
				foreach (CharStatus cs in csl.csl)
				{
					cs.onRemove();
				}
			}
		}

		/// <summary>
		/// At the start of battle: passives that show a lasting visual get it attached.
		/// </summary>
		public static void TryApplyPassivePersistantEffects(Character c)
		{
			if (c == null || c.cc == null)
			{
				return;
			}
			GameObject go = c.cc.gameObject;
			if (c.getPassive((int)Statuses.PrincessBuff) != null)
			{
				c.newCharEvent(new AttachPrincessBuff(go));
			}
			if (c.getPassive((int)Statuses.GunslingerBuff) != null)
			{
				c.newCharEvent(new AttachGunslingerBuff(go));
			}
			if (c.getPassive(SkillStatus.PASSIVE_TAUNT_EFFECT) != null)
			{
				c.newCharEvent(new AttachTauntEffect(go));
			}
			if (c.getPassive((int)Statuses.ProjectileReflect) != null)
			{
				c.newCharEvent(new AttachProjReflectEffect(go));
			}
		}

		public static bool isSilenced(Character c)
		{
			return getCombinedStatuses(c, (int)Statuses.Silence).Count > 0;
		}

		/// <summary>
		/// Percent of max HP that poison takes at the start of the unit's turn: the strongest poison
		/// on it.
		/// </summary>
		public static int getPoisonAmount(Character c)
		{
			int amount = 0;
			foreach (CharStatus cs in getCombinedStatuses(c, (int)Statuses.Poison))
			{
				amount = Mathf.Max(amount, cs.val3);
			}
			return amount;
		}

		/// <summary>
		/// Multiplier from percent stat passives (PASSIVE_STAT_PCT): 1 when none, 1.1 for one +10%.
		/// </summary>
		public static float getPassiveStatAdjustPct(Character c, int stat)
		{
			float pct = 1f;
			foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.PASSIVE_STAT_PCT))
			{
				if (cs.val2 == stat)
				{
					pct *= 1f + cs.val3 / 100f;
				}
			}
			return pct;
		}

		/// <summary>
		/// Flat stat change from amount passives (PASSIVE_ADJUST_STAT_AMOUNT). Haste adds its amount
		/// to movement (stat 8) and attack range adjust passives to attack range (stat 9).
		/// </summary>
		public static int getPassiveStatAdjustAmount(Character c, int stat)
		{
			int amount = 0;
			foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.PASSIVE_ADJUST_STAT_AMOUNT))
			{
				if (cs.val2 == stat)
				{
					amount += cs.val3;
				}
			}
			if (stat == 8)
			{
				foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.ACTION_HASTE))
				{
					amount += cs.val3;
				}
			}
			if (stat == 9)
			{
				foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.PASSIVE_ATTACK_RANGE_ADJUST))
				{
					amount += cs.val3;
				}
			}
			return amount;
		}

		/// <summary>
		/// Sum of the auras (PASSIVE_AURA_STAT_BOOST_PCT) of the character's team, itself included,
		/// that reach it and change this stat. A percent for the stats; for AutoHeal the HP healed.
		/// </summary>
		public static int getAuraStatBoost(Character c, int stat)
		{
			return sumAuras(c, SkillStatus.PASSIVE_AURA_STAT_BOOST_PCT, stat, true, true);
		}

		/// <summary>
		/// Sum of the inverted auras (PASSIVE_INVERTED_AURA): auras of the other teams' units that
		/// reach the character and change this stat, in percent.
		/// </summary>
		public static int getInvertedAuraBoost(Character c, int stat)
		{
			return sumAuras(c, SkillStatus.PASSIVE_INVERTED_AURA, stat, false, false);
		}

		/// <summary>
		/// What allies with a stat share aura (PASSIVE_STAT_SHARE_AURA) in reach give the character:
		/// val3 percent of their own unmodified stat.
		/// </summary>
		public static int getStatBoostFromSharePassive(Character c, int stat)
		{
			if (c == null || c.currentTile == null || BattleHelper.charManager == null)
			{
				return 0;
			}
			string statName = rawStatName(stat);
			if (statName == null)
			{
				return 0;
			}
			int boost = 0;
			foreach (ICharacter ic in allChars())
			{
				Character other = ic as Character;
				if (other == null || other == c || other.dead || other.currentTile == null || other.getTeam() != c.getTeam())
				{
					continue;
				}
				foreach (CharStatus cs in getCombinedStatuses(other, SkillStatus.PASSIVE_STAT_SHARE_AURA))
				{
					if (cs.val2 == stat && other.currentTile.getDistanceToTile(c.currentTile) <= cs.val4)
					{
						boost += other.attributes.GetRawAttribute(statName) * cs.val3 / 100;
					}
				}
			}
			return boost;
		}

		/// <summary>
		/// Berserk damage multiplier: each berserk passive adds up to val3 percent, growing as the
		/// unit loses HP (half HP gives half of it). 1 without berserk.
		/// </summary>
		public static float getBerserkPct(Character c)
		{
			float pct = 1f;
			if (c == null || c.attributes.MaxHP <= 0)
			{
				return pct;
			}
			float lost = 1f - c.attributes.HP / (float)c.attributes.MaxHP;
			foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.PASSIVE_BERSERK))
			{
				pct += cs.val3 / 100f * lost;
			}
			return pct;
		}

		/// <summary>
		/// The skill's reach for this character: a PASSIVE_SET_SKILL_MAX_RANGE naming the skill
		/// (val2 = skill id) sets it to val3; otherwise the skill's own max range.
		/// </summary>
		public static int getSkillMaxRange(ICharacter c, Skill s)
		{
			if (s == null)
			{
				return 0;
			}
			int range = s.getMaxRange();
			foreach (CharStatus cs in getCombinedStatuses(c, SkillStatus.PASSIVE_SET_SKILL_MAX_RANGE))
			{
				if (cs.val2 == s.skillID)
				{
					range = cs.val3;
				}
			}
			return range;
		}

		private static int sumAuras(Character c, int auraStatus, int stat, bool sameTeam, bool includeSelf)
		{
			if (c == null || c.currentTile == null || BattleHelper.charManager == null)
			{
				return 0;
			}
			int sum = 0;
			foreach (ICharacter ic in allChars())
			{
				Character other = ic as Character;
				if (other == null || other.dead || other.currentTile == null)
				{
					continue;
				}
				if (other == c && !includeSelf)
				{
					continue;
				}
				if ((other.getTeam() == c.getTeam()) != sameTeam)
				{
					continue;
				}
				foreach (CharStatus cs in getCombinedStatuses(other, auraStatus))
				{
					if (cs.val2 == stat && other.currentTile.getDistanceToTile(c.currentTile) <= cs.val4)
					{
						sum += cs.val3;
					}
				}
			}
			return sum;
		}

		/// <summary>
		/// Every character of every team, read without the side effects of getAllCharsInBattle.
		/// </summary>
		private static List<ICharacter> allChars()
		{
			List<ICharacter> all = new List<ICharacter>();
			foreach (ITeam t in BattleHelper.charManager.getTeamsInBattle().Values)
			{
				all.AddRange(t.getChars());
			}
			return all;
		}

		private static string rawStatName(int stat)
		{
			switch (stat)
			{
			case 1: return "Dodge";
			case 2: return "Att";
			case 3: return "Aim";
			case 4: return "Crit";
			case 5: return "Def";
			case 7: return "Skill";
			case 11: return "MagDef";
			}
			return null;
		}
	}
}
