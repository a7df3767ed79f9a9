/*
 * A frozen object that breaks by playing its break animation, spawning an optional effect as a
 * child at its origin, and destroying itself after breakTime. With autoBreak it does this
 * automatically autoBreakTime seconds after Awake.
 */
using UnityEngine;
using System.Collections;

public class FreezeObj : PersistentEffect {

	public GameObject breakEffect;
	public bool autoBreak;
	public string breakAnimName = "Cubetest_break";
	public float breakTime = 3f;
	public float autoBreakTime = 1f;
	
	// Use this for initialization
	void Awake () {
		D.Log("start");
		// autoBreak is read only in Awake, so it must be set on the prefab before instantiation.
		if (autoBreak){
			D.Log("auto break true");
			StartCoroutine(startAutoBreak());
		} else {
			D.Log("auto break false");
		}
	}
	
	public void breakObj(){
		D.Log("BREAKING");
		animation.Play(breakAnimName);
		startBreakEffect();
		// Destruction is delayed so the break animation and effect can play out.
		Destroy(this.gameObject,breakTime);
	}
	
	IEnumerator startAutoBreak(){
		D.Log("start auto break");
		yield return new WaitForSeconds(autoBreakTime);
		breakObj();
	}
	
	void startBreakEffect() {
		if (breakEffect == null)
		{
			return;
		}
		
		GameObject effect = Instantiate(breakEffect) as GameObject;
		effect.transform.parent = transform;
		effect.transform.localPosition = Vector3.zero;
	}
}
