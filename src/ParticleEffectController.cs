/*
 * Base for particle effects driven by play(state), which does nothing here.
 * BasicParticleEffectController maps FADE_IN to fadeIn, which starts every child particle system,
 * and FADE_OUT to the fadeOut coroutine, which stops them.
 */
using UnityEngine;
using System.Collections;


public class ParticleEffectController : MonoBehaviour {


	public const int FADE_IN = 1;
	public const int FADE_OUT = 2;

	public bool recycleable = false;
	public float fadeOutTime = 3f;//depend on particles

	public virtual void play( int state ){
	}

	protected virtual void fadeIn(){
		ParticleSystem[] ps_comps = GetComponentsInChildren<ParticleSystem>();
		if(ps_comps==null){
			return;
		}
		foreach(ParticleSystem ps in ps_comps){
			if(ps != null){
				ps.Play();
			}
		}
	}

	protected virtual IEnumerator fadeOut(){
		
		ParticleSystem[] psInChildren = GetComponentsInChildren<ParticleSystem>();
		
		if(psInChildren==null){
			yield break;
		} 
		
		foreach(ParticleSystem ps in psInChildren){
			
			if(ps != null){
				ps.Stop();
			}
		}
		// A non-recycleable effect is destroyed fadeOutTime seconds later, so particles already
		// emitted can finish; a recycleable one stays.
		if(!recycleable) {
			yield return new WaitForSeconds(fadeOutTime);
			Destroy(gameObject);
		}
	}
}
