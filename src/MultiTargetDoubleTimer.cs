using UnityEngine;
using System.Collections;
using taldavio.Battle.Actions;

/// <summary>
/// Two-part effect on every target of the action: the intro effect plays on the attacker, then the
/// hit effect on each target in turn (the targets of ActionEffect.data); the hit reaction is
/// allowed once the last one lands.
/// </summary>
public class MultiTargetDoubleTimer : ActionEffect
{
	public EffectTestParams ep;
	public GameObject hitEffect;
	public float introTime = 1f;
	public float targetDelay = 0.3f;
	public float endTime = 1f;

	private CharController attacker;

	public override void initEffect(CharController c, CharController t)
	{
		attacker = c;
	}

	IEnumerator Start()
	{
		if (ep != null && ep.introEffect != null && attacker != null)
		{
			GameObject intro = Instantiate(ep.introEffect) as GameObject;
			intro.transform.position = attacker.transform.position;
			intro.transform.rotation = attacker.transform.rotation;
			intro.transform.parent = transform;
		}
		yield return new WaitForSeconds(introTime);
		if (ActionEffect.data != null)
		{
			foreach (ActionFloatingData d in ActionEffect.data)
			{
				if (hitEffect != null && d.targetController != null)
				{
					GameObject hit = Instantiate(hitEffect) as GameObject;
					hit.transform.position = d.targetController.transform.position;
					hit.transform.parent = transform;
				}
				yield return new WaitForSeconds(targetDelay);
			}
		}
		readyForHitAni();
		yield return new WaitForSeconds(endTime);
		effectIsDone();
		Destroy(gameObject);
	}
}
