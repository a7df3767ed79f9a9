/*
 * Plays one character's action as a coroutine. It picks the selected skill or the basic attack,
 * rolls every target's outcome up front in resolve, passes the floating texts to ActionEffect and
 * plays the attack and its effect. It waits for ActionEffect to signal the impact, then applies
 * the outcomes. Once the effect finishes it sets the cooldown or clears limit-break points, gives
 * experience, sends the fallen to their death, syncs HP and deaths with the server and ends the
 * turn. ActionEffect's data is static and is reset for each action, so two actions running
 * together would share it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using taldavio.Skills;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// Plays out a character's action, its basic attack or its selected skill: rolls what each
	/// target takes, plays the attack and its effect, applies damage, healing and statuses when the
	/// hit lands, takes the fallen off the map, then ends the character's turn.
	/// </summary>
	public class ActionManager : MonoBehaviour
	{
		/// <summary>
		/// Created on first access, on a new GameObject of its own.
		/// </summary>
		private static ActionManager instance;

		public static ActionManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("ActionManager").AddComponent<ActionManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// What one target takes from the action.
		/// </summary>
		private class Outcome
		{
			public Character target;
			public int hpChange;
			public bool missed;
			public bool crit;
			public List<SkillAction> statuses = new List<SkillAction>();
		}

		/// <summary>
		/// The target's current tile serves as the centre for area reach and the effect.
		/// </summary>
		public void startAction(Character c, Character target)
		{
			StartCoroutine(performAction(c, target, target.currentTile));
		}

		/// <summary>
		/// With no target character, the effect is aimed at the tile's position and the actor's
		/// facing.
		/// </summary>
		public void startActionOnTile(Character c, TileID tid)
		{
			StartCoroutine(performAction(c, null, tid));
		}

		private IEnumerator performAction(Character c, Character target, TileID centre)
		{
			BattleHelper.stateMachine.actionStarted();
			// The skill is used only when the skill action is chosen and a skill is set; otherwise
			// the character's attack skill is played as a basic attack.
			bool usingSkill = c.selectedAction == Character.ACTION_SKILL && c.selectedSkill != null;
			CharSkill charSkill = usingSkill ? c.selectedSkill : null;
			Skill s = usingSkill ? charSkill.skill : c.getAttackSkill();

			Vector3 centrePos = TileTools.getTileCoords(centre, true);
			// A tile action has a null target, which is never the actor, so the actor still turns
			// to the tile.
			if (target != c)
			{
				c.faceTowardsTo(centrePos);
				if (target != null && !target.isFixedRotation())
				{
					target.faceTowardsTo(c.cc.transform.position);
				}
			}

			// Every roll is made before anything plays, so the floating texts show exactly what
			// applyOutcomes later applies.
			Dictionary<Character, Outcome> outcomes = resolve(c, s, usingSkill, target, centre);

			ActionEffect.reset();
			ActionEffect.data = new List<ActionFloatingData>();
			foreach (Outcome o in outcomes.Values)
			{
				// Targets without a controller still take their outcome but show no floating text.
				if (o.target.cc == null)
				{
					continue;
				}
				ActionEffect.data.Add(floatingDataFor(c, o));
			}

			bool crit = false;
			foreach (Outcome o in outcomes.Values)
			{
				crit |= o.crit;
			}
			// If any target was critically hit and the character has a crit skill, that skill's
			// animation plays instead.
			playAttackAnimation(c, (crit && c.getCritSkill() != null) ? c.getCritSkill() : s);

			ActionEffect effect = c.getCurrentEffect() as ActionEffect;
			ActionEffect.currentEffect = effect;
			if (target != null)
			{
				effect.initEffect(c.cc, target.cc, false);
			}
			else
			{
				effect.initEffect(c.cc, new SkillTarget(centrePos, c.cc.transform.eulerAngles));
			}

			// Outcomes land only at the effect's impact moment, not when the animation starts.
			while (!ActionEffect.isReadyToPlayGetHit())
			{
				yield return null;
			}

			int contribution = applyOutcomes(c, s, usingSkill, outcomes, centre);
			// Skills that do not play their own get-hit animations have them played here for each
			// floating entry.
			if (s.autoPlayGetHit)
			{
				foreach (ActionFloatingData d in ActionEffect.data)
				{
					SkillManager.Instance.playGetHitOnTarget(d, c);
				}
			}

			while (!ActionEffect.isEffectDone())
			{
				yield return null;
			}
			c.processPostSkillSequenceEvents();

			if (usingSkill)
			{
				// A limit break clears its team's points, and the combat menu then shows the
				// player team's points; other skills start their cooldown instead.
				if (charSkill.limitBreak)
				{
					BattleHelper.limitBreakManager.clearPoints(c.getTeam().getTeamID());
					UI46_CombatMenu.instance.SetLimitAmount(BattleHelper.limitBreakManager.getPoints(TeamManager.PLAYER_TEAM));
				}
				else
				{
					charSkill.coolDownTurnsRemaining = s.cooldownTurns;
				}
			}
			// Even an action that missed everything gives 1 experience.
			c.giveExp(Mathf.Max(1, contribution));

			// the fallen leave their team and play their death before the turn moves on
			bool anyDied = false;
			foreach (Outcome o in outcomes.Values)
			{
				// Only units still listed on their team are queued to die.
				if (o.target.attributes.HP <= 0 && o.target.getTeam().getChars().Contains(o.target))
				{
					(BattleHelper.charManager as CharacterManager).addCharToDieList(o.target);
					anyDied = true;
				}
			}
			if (anyDied)
			{
				(BattleHelper.charManager as CharacterManager).processCharToDieList();
				// Waits for the death animation plus 0.1 s before the turn moves on.
				yield return new WaitForSeconds(CharController.DEATH_TIME + 0.1f);
			}
			BattleHelper.charManager.updateHPOnServer();
			BattleHelper.charManager.updateDeathOnServer();

			c.selectedSkill = null;
			c.actionDone(false);
		}

		/// <summary>
		/// Rolls the action against each unit it reaches. A damaging action lands with the combined
		/// chance to hit on a unit of another team; a basic attack that lands may be critical.
		/// Healing and statuses always reach their targets, statuses only those that were not
		/// missed.
		/// </summary>
		private Dictionary<Character, Outcome> resolve(Character c, Skill s, bool usingSkill, Character target, TileID centre)
		{
			Dictionary<Character, Outcome> outcomes = new Dictionary<Character, Outcome>();
			bool aoe = s.properties != null && s.properties.Contains(Skill.PROPERTIES_AOE);
			List<SkillAction> actions = new List<SkillAction>();
			if (s.action != null)
			{
				actions.Add(s.action);
			}
			if (usingSkill && s.additionalActions != null)
			{
				foreach (SkillAction a in s.additionalActions)
				{
					if (a != null)
					{
						actions.Add(a);
					}
				}
			}

			// Without a skill, a basic attack falls back to the chosen target when nothing is
			// reached. With a hit chance of 0.8, a roll of 0.9 misses. A landed hit of 10 damage
			// with a multiplier of 1.5 becomes 15 on a crit.
			if (!usingSkill)
			{
				List<Character> hit = s.action == null ? new List<Character>() : SkillManager.getAffected(c, s, s.action, target, centre);
				if (hit.Count == 0 && target != null)
				{
					hit.Add(target);
				}
				foreach (Character t in hit)
				{
					Outcome o = outcomeFor(outcomes, t);
					if (Random.value > AttackManager.getCombinedChanceToHit(c, t))
					{
						o.missed = true;
						continue;
					}
					int dmg = AttackManager.getBasicAttackDamage(c, t, aoe);
					if (Random.value < AttackManager.getCritChance(c))
					{
						o.crit = true;
						dmg = Mathf.RoundToInt(dmg * AttackManager.CRIT_MULTIPLIER);
					}
					o.hpChange -= dmg;
				}
				return outcomes;
			}

			// Every skill action is applied to every unit it reaches. A unit already missed is
			// skipped by all later actions.
			foreach (SkillAction a in actions)
			{
				List<Character> affected = SkillManager.getAffected(c, s, a, target, centre);
				foreach (Character t in affected)
				{
					Outcome o = outcomeFor(outcomes, t);
					if (o.missed)
					{
						continue;
					}
					// Allies are never rolled for, so a damaging action always lands on them.
					bool enemy = t.getTeam() != c.getTeam();
					if (SkillManager.isDamageAction(a.skillStatus))
					{
						if (enemy && Random.value > AttackManager.getCombinedChanceToHit(c, t))
						{
							// A miss wipes the damage and statuses gathered from earlier actions
							// as well.
							o.missed = true;
							o.hpChange = 0;
							o.statuses.Clear();
							continue;
						}
						int dmg = SkillManager.getActionDamage(c, t, a, aoe);
						o.hpChange -= dmg;
						if (a.skillStatus == SkillStatus.ACTION_DRAIN_ATTACK)
						{
							// A drain heals the actor by half the damage, rounded down: 15 damage
							// heals 7.
							outcomeFor(outcomes, c).hpChange += dmg / 2;
						}
					}
					else if (a.skillStatus == SkillStatus.ACTION_HEAL)
					{
						o.hpChange += AttackManager.getHealAmount(c, t, a);
					}
					else
					{
						o.statuses.Add(a);
					}
				}
			}
			return outcomes;
		}

		/// <summary>
		/// The hit lands: HP changes (a unit that cheats death keeps 1 HP), statuses go on, tile
		/// effects and summons appear. Returns the damage and healing done, the acting unit's
		/// experience.
		/// </summary>
		private int applyOutcomes(Character c, Skill s, bool usingSkill, Dictionary<Character, Outcome> outcomes, TileID centre)
		{
			int contribution = 0;
			foreach (Outcome o in outcomes.Values)
			{
				Character t = o.target;
				if (o.hpChange < 0)
				{
					int dmg = -o.hpChange;
					// At 30 HP, 40 damage from a unit that cheats death becomes 29, leaving it at
					// 1.
					if (dmg >= t.attributes.HP && SkillManager.cheatsDeath(t))
					{
						dmg = t.attributes.HP - 1;
					}
					t.takeDamage(dmg);
					contribution += dmg;
				}
				else if (o.hpChange > 0)
				{
					int before = t.attributes.HP;
					t.adjustHP(o.hpChange);
					// Healing counts the HP actually gained, read before and after the call.
					contribution += t.attributes.HP - before;
				}
				if (t.healthBar != null)
				{
					t.healthBar.SetHP(t.attributes.HP, Mathf.Min(t.coreHP, t.attributes.HP), t.attributes.MaxHP);
				}
				// The fallen receive no statuses.
				if (t.attributes.HP <= 0)
				{
					continue;
				}
				foreach (SkillAction a in o.statuses)
				{
					SkillManager.Instance.applyStatusAction(c, s, a, t);
				}
			}
			// Tile actions go on the centre tile once per skill action, whether or not any target
			// was hit.
			if (usingSkill)
			{
				List<SkillAction> actions = new List<SkillAction>();
				actions.Add(s.action);
				if (s.additionalActions != null)
				{
					actions.AddRange(s.additionalActions);
				}
				foreach (SkillAction a in actions)
				{
					if (a != null)
					{
						SkillManager.Instance.applyTileAction(c.getTeam().getTeamID(), c, s, a, centre);
					}
				}
			}
			return contribution;
		}

		/// <summary>
		/// Keeps one Outcome per character, so several actions, and a drain that heals the actor,
		/// add into the same entry.
		/// </summary>
		private static Outcome outcomeFor(Dictionary<Character, Outcome> outcomes, Character t)
		{
			Outcome o;
			if (!outcomes.TryGetValue(t, out o))
			{
				o = new Outcome();
				o.target = t;
				outcomes.Add(t, o);
			}
			return o;
		}

		private static ActionFloatingData floatingDataFor(Character c, Outcome o)
		{
			string text;
			Color color;
			if (o.missed)
			{
				text = o.target.missText;
				color = Color.white;
			}
			else if (o.hpChange < 0)
			{
				text = (o.crit ? "CRIT! " : string.Empty) + o.hpChange;
				color = Color.red;
			}
			else if (o.hpChange > 0)
			{
				text = "+" + o.hpChange;
				color = Color.green;
			}
			else
			{
				// Without a miss or any HP change, the entry carries only a status: empty text in
				// yellow.
				text = string.Empty;
				color = Color.yellow;
			}
			string getHit = o.missed || o.hpChange >= 0 ? string.Empty : "getHit0";
			string hitEffect = o.missed || o.hpChange >= 0 ? null : "hitfx";
			// Only the first status is named in the second line. The hit sound is 0 on a miss and
			// 1 otherwise.
			return new ActionFloatingData(o.target.cc.transform.position, text, o.target.cc, getHit, hitEffect, c.cc, o.missed ? 0 : 1,
				o.statuses.Count > 0 ? ((Statuses)o.statuses[0].skillStatus).ToString() : string.Empty, color);
		}

		private static void playAttackAnimation(Character c, Skill s)
		{
			Animation anim = c.cc.animation;
			if (anim == null)
			{
				return;
			}
			// Tries the skill's numbered attack clip, falls back to attack0, and plays nothing if
			// neither exists.
			string clip = "attack" + s.attackNumber;
			if (anim[clip] == null)
			{
				clip = "attack0";
			}
			if (anim[clip] != null)
			{
				anim.CrossFade(clip, 0.1f, PlayMode.StopAll);
			}
		}
	}
}
