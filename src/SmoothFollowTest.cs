/*
 * Eases this object toward the target's position every LateUpdate using iTween.MoveUpdate; the
 * target must be assigned.
 */
using UnityEngine;

public class SmoothFollowTest : MonoBehaviour {
	
	public GameObject target;
	public float speed = 2f;
	
	// Use this for initialization
	void Start () {
	
	}

	void LateUpdate(){
		iTween.MoveUpdate(gameObject, target.transform.position, speed);
	}
	
}
