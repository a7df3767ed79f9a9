using UnityEngine;

public class ParticleEffectTester : MonoBehaviour {

	public GameObject particleGameObject;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){
		// Looked up on every OnGUI call, so a destroyed particle object shows up as null on the
		// next click.
		ParticleEffectController p_controller = particleGameObject == null ? null : particleGameObject.GetComponent<ParticleEffectController>();


		if(GUI.Button(new Rect (50f, 50f, 70f, 30f), "fade in")){
			if(p_controller==null){
				Debug.Log ("the particle game object is unassigned or has been destroyed!");
			}
			else{
				p_controller.play(ParticleEffectController.FADE_IN);
			}			
		}
		if(GUI.Button(new Rect (50f, 120f, 70f, 30f), "fade out")){
			if(p_controller==null){
				Debug.Log ("the particle game object is unassigned or has been destroyed!");
			}
			else{
				p_controller.play(ParticleEffectController.FADE_OUT);
			}			
		}
		if(GUI.Button(new Rect (50f, 190f, 70f, 30f), "aux 1")){
			if(p_controller==null){
				Debug.Log ("the particle game object is unassigned or has been destroyed!");
			}
			else{
				// 3 and 4 match neither constant; BasicParticleEffectController ignores them, but
				// other overrides of play can use them.
				p_controller.play(3);
			}			
		}
		if(GUI.Button(new Rect (50f, 260f, 70f, 30f), "aux 2")){
			if(p_controller==null){
				Debug.Log ("the particle game object is unassigned or has been destroyed!");
			}
			else{
				p_controller.play(4);
			}			
		}

	}
}
