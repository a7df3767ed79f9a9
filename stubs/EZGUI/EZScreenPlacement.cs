// Stand-in for the EZ GUI-style sprite library: EZScreenPlacement, which keeps an object at a place on the
// screen. screenPos is in pixels from the screen's centre (x right, y up) and z is the distance in front of
// the render camera; the object is put there through the camera whenever it is placed.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;
	public Camera renderCamera;

	void Start()
	{
		PositionOnScreen();
	}

	public void PositionOnScreen()
	{
		Camera cam = renderCamera != null ? renderCamera : Camera.main;
		if (cam == null)
			return;
		Vector3 point = new Vector3(Screen.width * 0.5f + screenPos.x, Screen.height * 0.5f + screenPos.y, screenPos.z);
		transform.position = cam.ScreenToWorldPoint(point);
	}

	/// <summary>Places the object through the camera it has, or the main camera.</summary>
	public void SetCamera()
	{
		SetCamera(renderCamera != null ? renderCamera : Camera.main);
	}

	public void SetCamera(Camera c)
	{
		renderCamera = c;
		PositionOnScreen();
	}

	public void UpdateCamera()
	{
		PositionOnScreen();
	}
}
