using taldavio.Skills;
using taldavio.Battle.Actions;
using taldavio.Battle.Helpers;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// One status on a character: a passive it brought into battle, or a timed status put on it by
	/// a skill or a tile (turnsLeft counts down at the start of each of its team's turns). val1 is
	/// the duration it was given, val2 what it applies to (a stat id, a class, a character), val3
	/// its amount, val4 its reach.
	/// </summary>
	public class CharStatus
	{
		/// <summary>
		/// Statuses that keep a character from acting at the start of its team's turn.
		/// </summary>
		public static class ID
		{
			public const int DISABLE = SkillStatus.PASSIVE_STUN;
			public const int CHARM = (int)PassiveManager.passiveStatuses.controlEnemyViaAI;
			public const int NIGHTMARE = (int)Statuses.Petrified;
		}

		public int status;
		public int turnsLeft;
		public int val1;
		public int val2;
		public int val3;
		public int val4;
		public int val5;

		/// <summary>
		/// The character the status is on.
		/// </summary>
		public Character c;

		/// <summary>
		/// What the status does each turn while it lasts, when it does something.
		/// </summary>
		public CharStatusFunction csf;

		/// <summary>
		/// The lasting effect the status shows on its character, when it shows one.
		/// </summary>
		public PersistentCharEffect pce;

		public CharStatus()
		{
		}

		/// <summary>
		/// The status has ended. A summon's expiry status takes the summon with it.
		/// </summary>
		public void onRemove()
		{
			if (pce != null)
			{
				pce.onRemove();
			}
			if (c == null)
			{
				return;
			}
			if (status == (int)Statuses.DissipationSummon && !c.dead)
			{
				c.dead = true;
				c.onExpire();
			}
		}
	}
}
