/*
 * Attaches a taunt marker visual to a character on construction and destroys it in onRemove.
 */
using UnityEngine;

public class AttachTauntEffect : CharEvent {

	public AttachTauntEffect(GameObject go) : base(go)
	{
		// The duplicate check uses this key, which differs from the prefab name loaded below.
		fxObjName = "tauntEffect";
		CharController cc = _gameObject.GetComponent<CharController> ();
		taldavio.Battle.Characters.Character ch = cc.character as taldavio.Battle.Characters.Character;

		if (ch.hasEffectGameObject (fxObjName) == false) 
		{
			GameObject fx = null;
			fx = Instantiate (Resources.Load ("prefabs/Brawler_Skill_BullseyeIcon_Effect")) as GameObject;
			// If the loaded asset is not a GameObject, the cast yields null and nothing is
			// attached or registered.
			if (fx != null) {
				fx.transform.position = cc.transform.position;
				fx.transform.parent = cc.transform;
				Vector3 eu = cc.transform.eulerAngles;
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
