using UnityEngine;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// The lasting visual of a status: the effect prefab named fxName, kept on the character while
	/// the status lasts and put back at its turn start if it went missing.
	/// </summary>
	public class PersistentCharEffect
	{
		public CharStatus cs;
		public string fxName;
		private GameObject fx;

		public PersistentCharEffect(string fxName)
		{
			this.fxName = fxName;
		}

		public virtual void onTurnStart()
		{
			if (cs == null || cs.c == null || cs.c.cc == null || string.IsNullOrEmpty(fxName))
			{
				return;
			}
			if (fx != null)
			{
				return;
			}
			fx = Object.Instantiate(Resources.Load("prefabs/" + fxName)) as GameObject;
			if (fx != null)
			{
				fx.transform.position = cs.c.cc.transform.position;
				fx.transform.parent = cs.c.cc.transform;
			}
		}

		public virtual void onRemove()
		{
			if (fx != null)
			{
				Object.Destroy(fx);
			}
			fx = null;
		}

		public virtual PersistentCharEffect clone()
		{
			return new PersistentCharEffect(fxName);
		}
	}
}
