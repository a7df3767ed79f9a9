using UnityEngine;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// The per-turn work of a status: at the start of its character's turn it changes the
	/// character's HP by the status's amount (val3; negative hurts, as fire does, positive heals).
	/// </summary>
	public class CharStatusFunction
	{
		public CharStatus cs;

		public virtual void onTurnStart()
		{
			if (cs == null || cs.c == null || cs.c.dead || cs.val3 == 0)
			{
				return;
			}
			cs.c.adjustHP(cs.val3);
			if (cs.c.cc != null)
			{
				MenuManager.Instance.CreateScrollingTextMenu(cs.c.cc.transform.position, cs.val3 < 0 ? Color.red : Color.green,
					(cs.val3 > 0 ? "+" : string.Empty) + cs.val3, .2f, string.Empty, 2.0f, 2.0f, 25, 5);
			}
			if (cs.c.attributes.HP <= 0)
			{
				(taldavio.Battle.Helpers.BattleHelper.charManager as CharacterManager).addCharToDieList(cs.c);
			}
		}

		/// <summary>
		/// A copy for another status; it is bound to that status when the status is put on.
		/// </summary>
		public virtual CharStatusFunction clone()
		{
			return new CharStatusFunction();
		}
	}
}
