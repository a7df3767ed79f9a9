/*
 * Spawns a prefab chosen by name as a persistent visual on a character and destroys it in
 * onRemove.
 */
using UnityEngine;

public class AttachPersistantEffect : CharEvent {
	
	public AttachPersistantEffect(GameObject go, string name) : base(go)
	{
		// The registry key does not depend on name, so while any persistent effect is registered,
		// a new one with a different prefab spawns nothing.
		fxObjName = "persistantEffect";
		CharController cc = _gameObject.GetComponent<CharController> ();
		taldavio.Battle.Characters.Character ch = cc.character as taldavio.Battle.Characters.Character;
		D.LogWarning ("turn start effect put persistant effect", null);
		if (ch.hasEffectGameObject (fxObjName) == false) 
		{
			GameObject fx = null;
			fx = Instantiate (Resources.Load ("prefabs/"+name)) as GameObject;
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
