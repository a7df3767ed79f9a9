using UnityEngine;

namespace taldavio.Battle.Interfaces
{
	/// <summary>
	/// For skill effects and effects for things like persistent hexes.
	/// </summary>
	public interface IEffect
	{
		/// <summary>
		/// Two overloads: the target is either a SkillTarget or another character's controller.
		/// </summary>
		void initEffect(CharController c, SkillTarget t);
		void initEffect(CharController c, CharController t);
		GameObject getGameObject();
		void destroyEffect();
	}
}
