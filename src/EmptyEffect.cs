using UnityEngine;

/// <summary>
/// The effect of an action that shows none (Battle/Prefabs/Effects/EmptyEffect): the hit lands and
/// the effect is over at once.
/// </summary>
public class EmptyEffect : ActionEffect
{
	void Start()
	{
		readyForHitAni();
		effectIsDone();
		Destroy(gameObject);
	}
}
