/*
 * A persistent effect that, when asked to play its outro, starts its break animation and destroys
 * its own game object breakTime seconds later.
 */
using UnityEngine;
using taldavio.Battle.Tile;

public class TrapObj : PersistentEffect {

	public string breakAnimName = "Cubetest_break";
	public float breakTime = 3f;
	public TrapObj() : base() {
		
	}
	#region Unity Callbacks

// Use this for initialization
	void Awake () {
	
	}
	#endregion Unity Callbacks

	#region Public Interface

//perform a certain animation type
	public void play(int effectId) {
		if(effectId == PersistentEffect.Outro) {
			animation.Play(breakAnimName);
			GameObject.Destroy(this.gameObject, breakTime);
		}
	}

	#endregion Public Interface
}
