/*
 * Spawns a gunslinger buff visual on a character at construction and destroys it in onRemove. A
 * character that already holds an effect under the same key gets no second copy.
 */
using UnityEngine;

public class AttachGunslingerBuff : CharEvent {

	public AttachGunslingerBuff(GameObject go) : base(go)
	{
		fxObjName = "GunslingerBuff";
		CharController cc = _gameObject.GetComponent<CharController> ();
		taldavio.Battle.Characters.Character ch = cc.character as taldavio.Battle.Characters.Character;
		D.LogWarning ("turn start effect put gunslinger", null);
		if (ch.hasEffectGameObject (fxObjName) == false) 
		{
			GameObject fx = null;
			fx = Instantiate (Resources.Load ("prefabs/GunslingerBuff")) as GameObject;
			if (fx != null) {
				fx.transform.position = cc.transform.position;
				fx.transform.parent = cc.transform;
				Vector3 eu = cc.transform.eulerAngles;
				// Turns the effect a quarter turn from the character's yaw, so a character facing
				// 180 degrees gets an effect at 270.
				eu.y += 90;
				fx.transform.eulerAngles = eu;
				ch.addEffectGameObject (fxObjName, fx);
				fxGameObject = fx;
			}			
		}
	}
	
	
	public override void onRemove()
	{
		if (fxGameObject != null) {
			Destroy (fxGameObject);	
		}				
	}
}
