/*
 * About every 0.1 seconds, snaps this object onto black_bar when it exists, then shifts it by
 * (400, 0, -300) in its own local axes.
 */
using UnityEngine;

public class TUT_placeSkipButt : MonoBehaviour
{
	bool isfound = false;
	float timepass = 0;
	float tickmax = 0.1f;

	// Update is called once per frame
	void Update ()
	{
		timepass = timepass + Time.deltaTime;
		if (timepass > tickmax) {
			timepass = 0;
			if (GameObject.Find ("black_bar") != null) {

				transform.position = GameObject.Find ("black_bar").transform.position;
				transform.Translate (new Vector3 (400, 0, -300));



			}
		}
	}
}
