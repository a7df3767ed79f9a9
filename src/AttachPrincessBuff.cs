/*
 * Spawns the princess buff visual on a character and destroys it in onRemove, skipping the spawn
 * if the character already registers this key.
 */
using UnityEngine;

public class AttachPrincessBuff : CharEvent {
	
	public AttachPrincessBuff(GameObject go) : base(go)
	{
		fxObjName = "PrincessBuff";
		CharController cc = _gameObject.GetComponent<CharController> ();
		taldavio.Battle.Characters.Character ch = cc.character as taldavio.Battle.Characters.Character;
		
		if (ch.hasEffectGameObject (fxObjName) == false) 
		{
			GameObject fx = null;
			fx = Instantiate (Resources.Load ("prefabs/PrincessBuff")) as GameObject;
			if (fx != null) {
				fx.transform.position = cc.transform.position;
				fx.transform.parent = cc.transform;
				Vector3 eu = cc.transform.eulerAngles;
				eu.y += 90;
				fx.transform.eulerAngles = eu;
				ch.addEffectGameObject (fxObjName, fx);
				// This field is set only when this instance spawned the effect, so onRemove leaves
				// alone a copy made by an earlier event.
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
