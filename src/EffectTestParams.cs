using UnityEngine;

/// <summary>
/// The settings of a two-part effect: the attack animation it goes with and the effect played on
/// the attacker before the attack's own.
/// </summary>
[System.Serializable]
public class EffectTestParams
{
	public int attackNum;
	public GameObject introEffect;
}
