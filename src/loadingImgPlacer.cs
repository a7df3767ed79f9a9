/*
 * At start, finds the UI camera, sets its orthographic size to 320 on phone quality levels, and
 * moves the sprite to the camera's position and then 50 units along the sprite's own z.
 */
using UnityEngine;

public class loadingImgPlacer : MonoBehaviour {

	private Camera uicam;
	public PackedSprite mysprite;

	// Use this for initialization
	void Start () {
		uicam=GameObject.Find("UICamera").GetComponent<Camera>();
		if(uicam!=null){
			if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
				uicam.orthographicSize = 320f; 
			}
			mysprite.transform.position=uicam.transform.position;
			mysprite.transform.Translate(new Vector3(0, 0, 50));
		}
	}
}
