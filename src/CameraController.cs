using UnityEngine;

/// <summary>
/// The battle camera rig. The camera hangs from a chain of transforms, each eased on its own:
/// panEase (where on the map), camRotationEase (turn around the vertical), camPivotRotationEase
/// (tilt) and zoomEase (distance), with the camera at the end. Input moves them directly; the game
/// glides the pan to a point, or keeps it on a followed object.
/// </summary>
public class CameraController : MonoBehaviour
{
	public enum CameraMode
	{
		Standard,
	}

	/// <summary>
	/// Seconds a glide to a point takes.
	/// </summary>
	public const float MOVE_TIME = 0.5f;

	public static CameraController Instance;

	public Transform panEase;
	public Transform camRotationEase;
	public Transform camPivotRotationEase;
	public Transform zoomEase;

	/// <summary>
	/// The point the camera looks at: zoom distances are measured from it.
	/// </summary>
	public Transform t;

	public Camera cam;
	public bool isAutoMoving;
	public CameraMode mode = CameraMode.Standard;

	private Vector3 moveFrom;
	private Vector3 moveTo;
	private float moveStart;
	private GameObject lockObject;

	private Vector3 startPan;
	private Quaternion startRotation;
	private Quaternion startPivotRotation;
	private Vector3 startZoom;

	void Awake()
	{
		Instance = this;
		if (panEase == null)
		{
			panEase = newChild("panEase", transform);
		}
		if (camRotationEase == null)
		{
			camRotationEase = newChild("camRotationEase", panEase);
		}
		if (camPivotRotationEase == null)
		{
			camPivotRotationEase = newChild("camPivotRotationEase", camRotationEase);
		}
		// Each part of the rig hangs from the one before it.
		camRotationEase.parent = panEase;
		camPivotRotationEase.parent = camRotationEase;
		zoomEase.parent = camPivotRotationEase;
		// A rig left untilted and unzoomed starts looking nearly straight down (80 degrees) from 20 away.
		if (camPivotRotationEase.localRotation == Quaternion.identity)
		{
			camPivotRotationEase.localEulerAngles = new Vector3(80, 0, 0);
		}
		if (zoomEase == null)
		{
			zoomEase = newChild("zoomEase", camPivotRotationEase);
		}
		if (zoomEase.localPosition == Vector3.zero)
		{
			zoomEase.localPosition = new Vector3(0, 0, -20);
		}
		if (t == null)
		{
			t = panEase;
		}
		startPan = panEase.position;
		startRotation = camRotationEase.rotation;
		startPivotRotation = camPivotRotationEase.localRotation;
		startZoom = zoomEase.localPosition;
	}

	private static Transform newChild(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		child.localPosition = Vector3.zero;
		return child;
	}

	void Update()
	{
		if (lockObject != null)
		{
			panEase.position = lockObject.transform.position;
			return;
		}
		if (isAutoMoving)
		{
			float f = Mathf.Clamp01((Time.time - moveStart) / MOVE_TIME);
			panEase.position = Vector3.Lerp(moveFrom, moveTo, f * f * (3f - 2f * f));
			if (f >= 1f)
			{
				isAutoMoving = false;
			}
		}
	}

	/// <summary>
	/// The battle's camera joins the rig, at its end.
	/// </summary>
	public void addCamToController(Camera c)
	{
		if (c == null)
		{
			return;
		}
		cam = c;
		c.transform.parent = zoomEase;
		c.transform.localPosition = Vector3.zero;
		c.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Each reset stops whatever eases that part of the rig and hands it over to be moved
	/// directly.
	/// </summary>
	public Transform resetPanEase()
	{
		stopPanEase();
		return panEase;
	}

	public Transform resetZoomEase()
	{
		return zoomEase;
	}

	public Transform resetCamRotationEase()
	{
		return camRotationEase;
	}

	public Transform resetCamPivotRotationEase()
	{
		return camPivotRotationEase;
	}

	public void stopPanEase()
	{
		isAutoMoving = false;
	}

	public void moveCamToCoords(float x, float y, float z, iTween.EaseType easeType)
	{
		moveCamToCoords(new Vector3(x, y, z), easeType);
	}

	/// <summary>
	/// Glides the camera's point to pos over MOVE_TIME seconds.
	/// </summary>
	public void moveCamToCoords(Vector3 pos, iTween.EaseType easeType)
	{
		moveFrom = panEase.position;
		moveTo = pos;
		moveStart = Time.time;
		isAutoMoving = true;
	}

	public void moveCamInDirection(Vector3 dir, float distance)
	{
		moveCamToCoords(panEase.position + new Vector3(dir.x, 0, dir.z) * distance, iTween.EaseType.linear);
	}

	/// <summary>
	/// The camera follows the object until released.
	/// </summary>
	public void lockOnToObject(GameObject go)
	{
		lockObject = go;
		isAutoMoving = false;
	}

	public void releaseLockObject()
	{
		lockObject = null;
	}

	public void setMode(CameraMode newMode)
	{
		mode = newMode;
	}

	/// <summary>
	/// Back to the view the battle started with.
	/// </summary>
	public void resetCamera()
	{
		releaseLockObject();
		stopPanEase();
		panEase.position = startPan;
		camRotationEase.rotation = startRotation;
		camPivotRotationEase.localRotation = startPivotRotation;
		zoomEase.localPosition = startZoom;
		mode = CameraMode.Standard;
	}
}
