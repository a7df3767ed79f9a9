/*
 * Spins the object about its local forward axis each frame while showme is set; otherwise
 * deactivates it at Start.
 */
using UnityEngine;

public class load_spin : MonoBehaviour
{
    public float velocity = 1;
	public bool showme = true;

	void Start(){
		if(!showme)
			gameObject.SetActive(false);
	}

	void Update()
	{
		if (showme)
		{
			transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * this.velocity);
		}
	}
}
