/*
 * On the first collision it stops the particles, hides the mesh and spawns an explosion prefab at
 * its position. The exploded flag makes later collisions do nothing.
 */
using UnityEngine;

public class fireball : MonoBehaviour {

	private bool exploded;
	void OnCollisionEnter() {
		if(exploded) {
			return;
		}
		ParticleSystem particles = gameObject.GetComponent<ParticleSystem> ();
		particles.Stop ();
		MeshRenderer ren = GetComponent<MeshRenderer> ();
		ren.enabled = false;

		GameObject explosion = Instantiate (Resources.Load("Battle/Prefabs/Effects/assets/fireballexplosion")) as GameObject;
		explosion.transform.position = transform.position;
		// The explosion is parented beside the fireball, not under it.
		explosion.transform.parent = this.transform.parent;
		exploded = true;
	}
}
