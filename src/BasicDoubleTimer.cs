using UnityEngine;
using System.Collections;

/// <summary>
/// Two-part effect on one target: the intro effect plays on the attacker, then the hit effect
/// on the target; the hit reaction is allowed when the hit effect lands, and the effect ends after
/// it.
/// </summary>
public class BasicDoubleTimer : ActionEffect
{
	public EffectTestParams ep;
	public GameObject hitEffect;
	public float introTime = 1f;
	public float hitTime = 0.5f;
	public float endTime = 1f;

	private CharController attacker;
	private CharController target;

	public override void initEffect(CharController c, CharController t)
	{
		attacker = c;
		target = t;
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
		if (hitEffect != null && target != null)
		{
			GameObject hit = Instantiate(hitEffect) as GameObject;
			hit.transform.position = target.transform.position;
			hit.transform.parent = transform;
		}
		yield return new WaitForSeconds(hitTime);
		readyForHitAni();
		yield return new WaitForSeconds(endTime);
		effectIsDone();
		Destroy(gameObject);
	}
}
