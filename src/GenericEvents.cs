/*
 * Attaches visual effect prefabs to a character for four status effects. Each class sets a name in
 * fxObjName and loads a prefab from Resources by path. It places the instance at the character's
 * position as a child of its transform and registers it on the character under that name, which
 * stops a second copy while one is registered. The silence and no-heal classes do this on each
 * onGetHit call, while the banish and projectile-reflect classes do it once in the constructor and
 * destroy their instance in onRemove. The new instance is kept in fxGameObject.
 */
using UnityEngine;

public class AttachSilenceEffect : CharEvent
{
	public AttachSilenceEffect(GameObject go) : base(go) {
		fxObjName = "silencedFx";
	}
	
	public override bool onGetHit() {
		CharController charController = _gameObject.GetComponent<CharController>();
		taldavio.Battle.Characters.Character character = charController.character as taldavio.Battle.Characters.Character;
		// The name check keeps repeated hits from stacking copies; once the effect is registered,
		// later hits go straight to the return.
		if (!character.hasEffectGameObject(fxObjName))
		{
			GameObject effectGO = null;
			// The as-cast yields null when the loaded asset is not a GameObject, and then nothing
			// is attached, registered or stored.
			effectGO = UnityEngine.Object.Instantiate(Resources.Load("prefabs/Aircrystal_silenced_effect")) as GameObject;
			if (effectGO != null)
			{
				effectGO.transform.position = charController.transform.position;
				// Setting the parent after the position makes the effect follow the character from
				// its current world position.
				effectGO.transform.parent = charController.transform;
				Vector3 rot = charController.transform.eulerAngles;
				// Only yaw changes: a character at euler angles (0, 30, 0) gives the effect (0,
				// 120, 0).
				rot.y += 90;
				effectGO.transform.eulerAngles = rot;

				character.addEffectGameObject(fxObjName, effectGO);
				fxGameObject = effectGO;
			}
		}
		return false;
	}
}


public class AttachNoHealEffect : CharEvent
{
	public AttachNoHealEffect(GameObject go) : base(go) {
		fxObjName = "noHealFx";
	}
	
	public override bool onGetHit() {
		CharController charController = _gameObject.GetComponent<CharController>();
		taldavio.Battle.Characters.Character character = charController.character as taldavio.Battle.Characters.Character;
		if (!character.hasEffectGameObject(fxObjName))
		{
			GameObject effectGO = null;
			effectGO = UnityEngine.Object.Instantiate(Resources.Load("prefabs/Darkcrystal_noheal_effect")) as GameObject;
			if (effectGO != null)
			{
				effectGO.transform.position = charController.transform.position;
				effectGO.transform.parent = charController.transform;
				Vector3 rot = charController.transform.eulerAngles;
				rot.y += 90;
				effectGO.transform.eulerAngles = rot;

				character.addEffectGameObject(fxObjName, effectGO);
				fxGameObject = effectGO;
			}
		}
		return false;
	}
}


public class AttachBanishEffect : CharEvent
{
	public AttachBanishEffect(GameObject go) : base(go) {
		fxObjName = "banishEffect";

		// Runs during construction, so this effect appears as soon as the event object is created
		// rather than on a hit.
		CharController charController = _gameObject.GetComponent<CharController>();
		taldavio.Battle.Characters.Character character = charController.character as taldavio.Battle.Characters.Character;
		if (!character.hasEffectGameObject(fxObjName))
		{
			GameObject effectGO = null;
			effectGO = UnityEngine.Object.Instantiate(Resources.Load("prefabs/Stormwitch_Critical_Tornado_Effect")) as GameObject;
			if (effectGO != null)
			{
				effectGO.transform.position = charController.transform.position;
				effectGO.transform.parent = charController.transform;
				Vector3 rot = charController.transform.eulerAngles;
				rot.y += 90;
				effectGO.transform.eulerAngles = rot;

				character.addEffectGameObject(fxObjName, effectGO);
				fxGameObject = effectGO;
			}
		}
	}

	public override void onRemove() {
		// Destroy is skipped when no effect object is held.
		if (fxGameObject != null){
			UnityEngine.Object.Destroy (fxGameObject);
		}
	}
}

public class AttachProjReflectEffect : CharEvent
{
	public AttachProjReflectEffect(GameObject go) : base(go) {
		fxObjName = "projReflectEffect";

		CharController charController = _gameObject.GetComponent<CharController>();
		taldavio.Battle.Characters.Character character = charController.character as taldavio.Battle.Characters.Character;
		if (!character.hasEffectGameObject(fxObjName))
		{
			GameObject effectGO = null;
			effectGO = UnityEngine.Object.Instantiate(Resources.Load("prefabs/Stormwitch_Skill_Shield_Effect")) as GameObject;
			if (effectGO != null)
			{
				effectGO.transform.position = charController.transform.position;
				effectGO.transform.parent = charController.transform;
				Vector3 rot = charController.transform.eulerAngles;
				rot.y += 90;
				effectGO.transform.eulerAngles = rot;
				
				character.addEffectGameObject(fxObjName, effectGO);
				fxGameObject = effectGO;
			}
		}
	}
	
	public override void onRemove() {
		if (fxGameObject != null){
			UnityEngine.Object.Destroy (fxGameObject);
		}
	}
}
