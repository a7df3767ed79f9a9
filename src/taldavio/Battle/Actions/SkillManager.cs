using System.Collections.Generic;
using UnityEngine;
using taldavio.Skills;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Map;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// What skill actions do: whom an action reaches, the damage it deals, the statuses, tile
	/// effects and summons it puts down, and how a landed hit shows on its target.
	/// </summary>
	public class SkillManager : MonoBehaviour
	{
		/// <summary>
		/// The skill a hazardous tile (one with a chance, its dodge value) casts on itself when the
		/// battle starts.
		/// </summary>
		public const int TILE_HAZARD_SKILL_ID = 900;

		/// <summary>
		/// Team id of effects that belong to no team (the map's own).
		/// </summary>
		public const int NO_TEAM = -1;

		private static SkillManager instance;
		private static int nextSummonID = -1;

		public static SkillManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("SkillManager").AddComponent<SkillManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// The tile at x, z casts the map's hazard skill on itself.
		/// </summary>
		public void AutoUseSkillOnTile(int x, int z)
		{
			Skill s = Database.SkillDB.getData(TILE_HAZARD_SKILL_ID);
			if (s == null || s.action == null)
			{
				return;
			}
			applyTileAction(NO_TEAM, null, s, s.action, new TileID(x, z));
		}

		/// <summary>
		/// One target shows the landed hit: its hit effect, its get-hit animation, the floating
		/// text, the attacker's hit sound, and its get-hit events.
		/// </summary>
		public void playGetHitOnTarget(ActionFloatingData data, Character attacker)
		{
			if (data.targetController == null)
			{
				return;
			}
			Character targetChar = data.targetController.character as Character;
			if (!string.IsNullOrEmpty(data.hitEffect))
			{
				GameObject hfx = Resources.Load("Battle/Prefabs/Effects/" + data.hitEffect) as GameObject;
				ActionEffect proj = hfx == null ? null : hfx.GetComponent<ActionEffect>();
				if (proj != null)
				{
					proj = Object.Instantiate(proj) as ActionEffect;
					proj.name = data.hitEffect;
					proj.initEffect(data.attacker, data.targetController, true);
				}
			}
			Animation anim = data.targetController.animation;
			if (!string.IsNullOrEmpty(data.getHitAnim) && anim != null && anim[data.getHitAnim] != null && targetChar != null && !targetChar.dead)
			{
				anim.CrossFade(data.getHitAnim, 0.1f);
				targetChar.playIdle(1, true);
			}
			if (!string.IsNullOrEmpty(data.text))
			{
				MenuManager.Instance.CreateScrollingTextMenu(data.position, data.color, data.text, .2f, string.Empty, 2.0f, 2.0f, 25, 5);
			}
			if (data.attacker != null && data.hitSoundNum > 0)
			{
				CharSoundController attackerSounds = data.attacker.GetComponent<CharSoundController>();
				CharSoundController targetSounds = data.targetController.GetComponent<CharSoundController>();
				if (attackerSounds != null && attackerSounds.sounds != null && attackerSounds.sounds.getHitSounds != null
					&& attackerSounds.sounds.getHitSounds.Length > data.hitSoundNum && targetSounds != null)
				{
					targetSounds.playClip(attackerSounds.sounds.getHitSounds[data.hitSoundNum]);
				}
			}
			if (targetChar != null)
			{
				targetChar.processGetHitEvents();
			}
		}

		/// <summary>
		/// The units an action reaches. An action on the user reaches the user; otherwise the target
		/// (or the unit on the target tile), or with an area (aoe_size) every unit within that many
		/// tiles of the target tile, or of the user for an area around itself, that the skill may be
		/// used on: enemies, allies, the user.
		/// </summary>
		public static List<Character> getAffected(Character c, Skill s, SkillAction a, Character target, TileID centre)
		{
			List<Character> affected = new List<Character>();
			if (a.appliedOn == SkillAction.APPLY_ON_SELF && !a.aoe_self)
			{
				affected.Add(c);
				return affected;
			}
			if (a.aoe_size <= 0 && !a.aoe_self)
			{
				if (target == null && centre != null)
				{
					BattleTile bt = BattleHelper.mapManager.getTile(centre);
					target = bt == null ? null : bt.charOnTile as Character;
				}
				if (target != null)
				{
					affected.Add(target);
				}
				return affected;
			}
			TileID around = a.aoe_self ? c.currentTile : centre;
			foreach (ITeam team in BattleHelper.charManager.getTeamsInBattle().Values)
			{
				foreach (ICharacter ic in team.getChars())
				{
					Character t = ic as Character;
					if (t == null || t.dead || t.currentTile == null)
					{
						continue;
					}
					if (MovementManager.getDistanceToTargetChar(around, t) > a.aoe_size)
					{
						continue;
					}
					if (t == c ? !(s.isUsedOn(Skill.USED_ON_SELF) || s.isUsedOn(Skill.USED_ON_ALLIES))
						: t.getTeam() == c.getTeam() ? !s.isUsedOn(Skill.USED_ON_ALLIES) : !s.isUsedOn(Skill.USED_ON_ENEMIES))
					{
						continue;
					}
					affected.Add(t);
				}
			}
			return affected;
		}

		public static bool isDamageAction(int skillStatus)
		{
			switch (skillStatus)
			{
			case SkillStatus.ACTION_WEAPON_DAMAGE:
			case SkillStatus.ACTION_WEAPON_DAMAGE_TO_TEAM:
			case SkillStatus.ACTION_LINE_DAMAGE:
			case SkillStatus.ACTION_CROSS_DAMAGE:
			case SkillStatus.ACTION_DAMAGE_BASED_ON_MAX_HEALTH:
			case SkillStatus.ACTION_DAMAGE_BASED_ON_REMAINING_HEALTH:
			case SkillStatus.ACTION_DIAGONAL_LINE_DAMAGE:
			case SkillStatus.ACTION_MULTILANE_DAMAGE:
			case SkillStatus.ACTION_CONE_DAMAGE:
			case SkillStatus.ACTION_CHAR_OUTSIDE_CONE_DAMAGE:
			case SkillStatus.ACTION_DRAIN_ATTACK:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Damage of a damaging action: a share (pct) of the target's max or remaining HP for those
		/// actions, otherwise the user's basic hit scaled by pct (1 when none is given).
		/// </summary>
		public static int getActionDamage(Character c, Character t, SkillAction a, bool aoe)
		{
			switch (a.skillStatus)
			{
			case SkillStatus.ACTION_DAMAGE_BASED_ON_MAX_HEALTH:
				return Mathf.Max(1, Mathf.RoundToInt(t.attributes.MaxHP * a.pct));
			case SkillStatus.ACTION_DAMAGE_BASED_ON_REMAINING_HEALTH:
				return Mathf.Max(1, Mathf.RoundToInt(t.attributes.HP * a.pct));
			}
			float scale = a.pct > 0 ? a.pct : 1f;
			return Mathf.Max(1, Mathf.RoundToInt(AttackManager.getBasicAttackDamage(c, t, aoe) * scale));
		}

		/// <summary>
		/// A blow that would kill a unit with the cheat-death passive leaves it at 1 HP, with the
		/// passive's chance (val3 percent).
		/// </summary>
		public static bool cheatsDeath(Character t)
		{
			foreach (CharStatus cs in PassiveManager.getCombinedStatuses(t, SkillStatus.PASSIVE_CHEAT_DEATH))
			{
				if (Random.Range(0, 100) < cs.val3)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An action that puts something on a unit. Refresh lets it act again this turn; the rest
		/// become a timed status of the action's code lasting val1 turns, which a unit immune to
		/// disables may shake off when it disables.
		/// </summary>
		public void applyStatusAction(Character c, Skill s, SkillAction a, Character t)
		{
			switch (a.skillStatus)
			{
			case SkillStatus.ACTION_REFRESH:
				t.doRefresh();
				return;
			case SkillStatus.ACTION_STEAL_COINS:
				if (c.getTeam().getTeamID() == TeamManager.PLAYER_TEAM)
				{
					BattleOverData.numCoinsEarned += a.val3;
				}
				t.numTimesStolenFrom++;
				return;
			case SkillStatus.ACTION_SUMMON:
			case SkillStatus.ACTION_SUMMON_RANDOM_3:
			case SkillStatus.ACTION_PERSISTENT_TILE_EFFECT:
			case SkillStatus.ACTION_PERSISTENT_TILE_EFFECT_POISON_CLOUD:
				return;
			}
			if (isDisable(a.skillStatus) && t.isImmuneToDisables())
			{
				return;
			}
			CharStatus cs = new CharStatus();
			cs.status = a.skillStatus;
			// A status counts down at the start of its bearer's team turn, before the stunned are held
			// (CharacterManager.doTurnStartingStuff): a disable lasts val1 turns of its bearer's team.
			cs.turnsLeft = isDisable(a.skillStatus) ? a.val1 + 1 : a.val1;
			cs.val1 = a.val1;
			cs.val2 = a.val2;
			cs.val3 = a.val3;
			cs.val4 = a.val4;
			cs.val5 = a.val5;
			if (a.skillStatus == (int)Statuses.Burn || a.skillStatus == SkillStatus.PASSIVE_REGENERATOR_EFFECT)
			{
				cs.csf = new CharStatusFunction();
			}
			PassiveManager.addStatusEffect(t, cs);
		}

		/// <summary>
		/// The actions that act on the ground: a lasting tile effect on the target tile (and its
		/// area), which puts its status (val2, lasting val1 turns, amount val3) on whoever stands
		/// there; or summons of the classes val2 (to val4) next to it.
		/// </summary>
		public void applyTileAction(int teamID, Character c, Skill s, SkillAction a, TileID centre)
		{
			switch (a.skillStatus)
			{
			case SkillStatus.ACTION_PERSISTENT_TILE_EFFECT:
			case SkillStatus.ACTION_PERSISTENT_TILE_EFFECT_POISON_CLOUD:
				foreach (TileID tid in tilesAround(centre, a.aoe_size))
				{
					TileStatus ts = a.skillStatus == SkillStatus.ACTION_PERSISTENT_TILE_EFFECT_POISON_CLOUD ? new PoisonCloudTileStatus() : new TileStatus();
					ts.status = a.skillStatus;
					ts.turnsLeft = a.val1;
					ts.usedOn = teamID == NO_TEAM ? Skill.USED_ON_ENEMIES | Skill.USED_ON_ALLIES : s.usedOn & (Skill.USED_ON_ENEMIES | Skill.USED_ON_ALLIES);
					ts.casterTeam = teamID;
					ts.val1 = a.val1;
					ts.val2 = a.val2;
					ts.val3 = a.val3;
					CharStatus cs = new CharStatus();
					cs.status = a.val2;
					cs.val1 = a.val1;
					cs.val3 = a.val3;
					cs.csf = new CharStatusFunction();
					cs.pce = new PersistentCharEffect(null);
					ts.cs = cs;
					BattleHelper.getTSM().addTileStatus(tid, ts);
					ts.createEffect(tid);
					BattleTile bt = BattleHelper.mapManager.getTile(tid);
					if (bt.isCharOnTile())
					{
						BattleHelper.getTSM().onCharacterEnterTile(bt.charOnTile as Character, tid);
					}
				}
				break;
			case SkillStatus.ACTION_SUMMON:
				summon(c, a.val2, a.val3, centre);
				break;
			case SkillStatus.ACTION_SUMMON_RANDOM_3:
				foreach (int classID in new int[] { a.val2, a.val3, a.val4 })
				{
					TileID free = freeTileNear(centre);
					if (free != null)
					{
						summon(c, classID, a.val5, free);
					}
				}
				break;
			}
		}

		/// <summary>
		/// A copy of the battle's spawn unit of that class joins the summoner's team on the tile. It
		/// cannot act the turn it comes, and with a lifetime it vanishes after that many turns.
		/// </summary>
		private void summon(Character c, int classID, int lifetime, TileID tid)
		{
			BattleTile bt = BattleHelper.mapManager.getTile(tid);
			if (c == null || bt == null || bt.isCharOnTile() || BattleLoadData.importSpawns == null)
			{
				return;
			}
			Character spawn = null;
			foreach (ICharacter ic in BattleLoadData.importSpawns)
			{
				if (ic.getClassID() == classID && ic is Character)
				{
					spawn = (ic as Character).clone(c.team);
					break;
				}
			}
			if (spawn == null)
			{
				return;
			}
			spawn.id = nextSummonID--;
			spawn.currentTile = tid;
			c.team.addCharToTeam(spawn);
			spawn.instantiateGameObject();
			spawn.initSpawnStates();
			if (lifetime > 0)
			{
				CharStatus cs = new CharStatus();
				cs.status = (int)Statuses.DissipationSummon;
				cs.turnsLeft = lifetime;
				cs.val1 = lifetime;
				PassiveManager.addStatusEffect(spawn, cs);
			}
		}

		private static TileID freeTileNear(TileID centre)
		{
			for (int r = 1; r <= 3; r++)
			{
				foreach (TileID tid in tilesAround(centre, r))
				{
					BattleTile bt = BattleHelper.mapManager.getTile(tid);
					if (bt != null && !bt.isCharOnTile())
					{
						return tid;
					}
				}
			}
			return null;
		}

		private static List<TileID> tilesAround(TileID centre, int size)
		{
			List<TileID> tiles = new List<TileID>();
			for (int x = centre.X - size; x <= centre.X + size; x++)
			{
				for (int z = centre.Z - size; z <= centre.Z + size; z++)
				{
					TileID tid = new TileID(x, z);
					if (tid.getDistanceToTile(centre) <= size && BattleHelper.mapManager.getTile(tid) != null)
					{
						tiles.Add(tid);
					}
				}
			}
			return tiles;
		}

		private static bool isDisable(int skillStatus)
		{
			switch (skillStatus)
			{
			case SkillStatus.PASSIVE_STUN:
			case SkillStatus.PASSIVE_SILENCE:
			case SkillStatus.ACTION_FREEZE:
			case SkillStatus.PASSIVE_DISABLE_MOVEMENT:
			case SkillStatus.PASSIVE_DISABLE_MOVEMENT_ROOT:
			case SkillStatus.ACTION_TAUNTED:
			case SkillStatus.ACTION_BANISH:
				return true;
			}
			return false;
		}
	}
}
