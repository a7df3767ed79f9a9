using UnityEngine;

namespace taldavio.Battle.Actions
{
	/// <summary>
	/// What one target of an action shows when the hit lands: the text floating up from it (damage,
	/// heal, miss) in its colour, the get-hit animation and hit effect it plays, and the sound of
	/// the attacker's hit.
	/// </summary>
	public class ActionFloatingData
	{
		public Vector3 position;
		public string text;
		public CharController targetController;
		public string getHitAnim;
		public string hitEffect;
		public CharController attacker;
		public int hitSoundNum;
		/// <summary>
		/// A second line under the text, such as a status put on.
		/// </summary>
		public string subText;
		public Color color;

		public ActionFloatingData(Vector3 position, string text, CharController targetController, string getHitAnim, string hitEffect,
			CharController attacker, int hitSoundNum, string subText, Color color)
		{
			this.position = position;
			this.text = text;
			this.targetController = targetController;
			this.getHitAnim = getHitAnim;
			this.hitEffect = hitEffect;
			this.attacker = attacker;
			this.hitSoundNum = hitSoundNum;
			this.subText = subText;
			this.color = color;
		}
	}
}
