// Stand-in for the EZ GUI-style sprite library: UIManager, which sends pointer input to the controls, and
// EZCameraSettings. Here the Player's `tap` presses a control directly; the manager keeps its settings,
// answers whether a pointer hit the UI this frame, hands a mouse press that hit no control to the
// non-UI hit delegates, and gives the keyboard focus to a text field.
using System;
using UnityEngine;

/// <summary>A camera the UI is seen through and the layers it sees.</summary>
public class EZCameraSettings
{
	public Camera camera;
	public int mask = -1;
}

public class UIManager : MonoBehaviour
{
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);

	/// <summary>Set when a control was touched; cleared at the end of the frame that saw it.</summary>
	static bool s_pointerHitUI;

	public int rayMask = -1;
	public Camera rayCamera;
	public bool warnOnNonUiHits = true;
	/// <summary>The UI cameras; the manager has one slot to begin with.</summary>
	public EZCameraSettings[] uiCameras = new EZCameraSettings[] { new EZCameraSettings() };

	protected PointerInfoDelegate nonUIHitDelegate;
	protected IKeyFocusable m_focusObj;

	public IKeyFocusable FocusObject
	{
		get { return m_focusObj; }
		set
		{
			m_focusObj = value;
			UITextField textField = value as UITextField;
			if (textField != null)
				textField.GotFocus();
		}
	}

	public static void NoteUIHit()
	{
		s_pointerHitUI = true;
	}

	public bool DidAnyPointerHitUI()
	{
		return s_pointerHitUI;
	}

	public void AddNonUIHitDelegate(PointerInfoDelegate del)
	{
		nonUIHitDelegate = (PointerInfoDelegate)Delegate.Combine(nonUIHitDelegate, del);
	}

	void Update()
	{
		if (!s_pointerHitUI && Input.GetMouseButtonDown(0))
		{
			if (warnOnNonUiHits)
				Debug.LogWarning("[EZGUI] the pointer hit no control");
			if (nonUIHitDelegate != null)
			{
				POINTER_INFO ptr = new POINTER_INFO();
				ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
				nonUIHitDelegate(ptr);
			}
		}
	}

	void LateUpdate()
	{
		s_pointerHitUI = false;
	}
}
