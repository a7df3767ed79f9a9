using UnityEngine;

public class BasicParticleEffectController : ParticleEffectController {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The literals 1 and 2 equal FADE_IN and FADE_OUT; other states are ignored.
	/// </summary>
	public override void play( int state ){
		switch(state){
		case 1:
			fadeIn();
			break;
		case 2:
			StartCoroutine(fadeOut());
			break;
		default:
			break;
		}
	}
}
