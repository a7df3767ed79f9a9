using UnityEngine;

/// <summary>
/// Turns this object to match the main camera's rotation at a fixed interval.
/// </summary>
public class BTUT_ArrowFaceCamera : MonoBehaviour
{
	/// <summary>
	/// The camera this object turns to face
	/// </summary>
	private Camera m_UICamera;
	
	/// <summary>
    /// This slot defines how often this object should query the camera 
	/// and turn to face it.  Units are expressed in seconds.
    /// </summary>
	public float m_UpdateInterval = 0.01f;
	
	void OnEnable()
	{
		// The camera is read on each enable. Without a main camera, the object never turns.
		m_UICamera = Camera.main;
		if (m_UICamera != null)
			InvokeRepeating("FaceCamera", 0f, m_UpdateInterval);
	}
	
	void OnDisable()
	{
		if (m_UICamera != null)
			CancelInvoke("FaceCamera");
	}
	
	
	void FaceCamera()
	{
		if (m_UICamera != null)
		{
			transform.LookAt(m_UICamera.transform.position);
			// Copying the camera's angles replaces the LookAt result, so the object ends up
			// parallel to the camera rather than pointing at it.
			transform.eulerAngles = m_UICamera.transform.eulerAngles;
		}
	}
}
