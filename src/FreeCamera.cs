/*
 * Moves a free-flying camera. Keys move it along its own axes, with shift and alt changing the
 * speed. A right mouse drag turns it and a middle mouse drag slides it. A left drag pans the main
 * camera so the point first clicked stays under the cursor.
 */
using UnityEngine;
 
/**
 * Free camera movement script
 * 
 * Controls:
 * 	- right mouse button: Look around
 *	- w/a/s/d/q/z: Move camera in direction
 *	- shift/alt: Slower/faster movement
 */
public class FreeCamera : MonoBehaviour
{
	public float m_camSpeed = 20f;
	public float m_accRatio = 2f;
 
	// Camera rotation
	float mRotX, mRotY;
	public float m_sensitivityX = 5f;
	public float m_sensitivityY = 5f;

	void Start() {
		// Seeds yaw and pitch from the starting rotation so the first right-drag goes on from it
		// instead of snapping.
		mRotX = transform.eulerAngles.y;
		mRotY = -transform.eulerAngles.x;		
	}
 
	void Update ()
	{
 		Debug.DrawLine(transform.position,transform.position+transform.forward*100);

		float speed = m_camSpeed;

		// Check speed boosters
		if (Input.GetKey(KeyCode.LeftShift)) {
			// With the default ratio of 2, shift gives 10 and alt gives 40; holding both gives
			// back 20.
			speed /= m_accRatio;
		}
		if (Input.GetKey(KeyCode.LeftAlt)) {
			speed *= m_accRatio;
		}
 
		// Check Key input to move
		if (Input.GetKey(KeyCode.W)) {
			transform.position += transform.forward*speed*Time.deltaTime;
		}
 
		if (Input.GetKey(KeyCode.S)) {
			transform.position += -transform.forward*speed*Time.deltaTime;
		}
 
		if (Input.GetKey(KeyCode.A)) {
			transform.position += -transform.right*speed*Time.deltaTime;
		}
 
		if (Input.GetKey(KeyCode.D)) {
			transform.position += transform.right*speed*Time.deltaTime;
		}
 
		if (Input.GetKey(KeyCode.Q)) {
			transform.position += transform.up*speed*Time.deltaTime;
		}
 
		if (Input.GetKey(KeyCode.Z)) {
			transform.position += -transform.up*speed*Time.deltaTime;
		}
 
		// Allow mouse movement for camera rotation and movement
		if (Input.GetKey(KeyCode.Mouse1)) {
			mRotX += Input.GetAxis("Mouse X") * m_sensitivityX;
			mRotY += Input.GetAxis("Mouse Y") * m_sensitivityY;
			 
			// Clamp the vertical axis
			if (mRotY > 89.9f) mRotY = 89.9f;
			if (mRotY < -89.9f) mRotY = -89.9f;
			 
			// Pitch is negated because a positive Euler X angle tilts the view down.
			transform.localEulerAngles = new Vector3(-mRotY, mRotX, 0);
		}
 
		if(Input.GetKey(KeyCode.Mouse2)) {
			Vector3 localp = transform.localPosition;
			localp += transform.right * Input.GetAxis("Mouse X") * 10;
			localp += transform.forward * Input.GetAxis("Mouse Y") * 10;
			transform.localPosition = localp;
		}
 

		// Panning starts only if the click ray hits a collider within 200 units.
		if (Input.GetMouseButtonDown (0)) {
			lastMousePos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (lastMousePos);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 200f)) {
				isPanning = true;
				lastHitPos = hit.point;
				lastCamPos = Camera.main.transform.position;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			isPanning = false;
		}

		if (isPanning) {
			Vector3 curMousePos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (curMousePos);

			// Intersects the current ray with the horizontal plane through the grabbed point:
			// origin y 10, point y 0 and direction y -0.5 give dist 20.
			float dist = (lastHitPos.y - ray.origin.y) / ray.direction.y;
			Vector3 hit = ray.origin + ray.direction * dist;

			Vector3 hitDiff = lastHitPos - hit;
			Debug.Log(ray.origin + " " + ray.direction);

			// Offsetting the saved camera position by the drift puts the grabbed point back under
			// the cursor.
			Camera.main.transform.position = lastCamPos + hitDiff;

			lastMousePos = curMousePos;
			ray = Camera.main.ScreenPointToRay (lastMousePos);
			RaycastHit raytest;
			// Casts again from the moved camera to refresh the grab point; on a miss the old point
			// is kept.
			if (Physics.Raycast (ray, out raytest, 200f)) {
				lastHitPos = raytest.point;
			}
			lastCamPos = Camera.main.transform.position;
		}


	}
	Vector3 lastCamPos = Vector3.zero;
	Vector3 lastHitPos = Vector3.zero;
	Vector3 lastMousePos = Vector3.zero;
	bool isPanning = false;
}
