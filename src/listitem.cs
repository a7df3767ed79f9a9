/*
 * Builds a resizable frame out of nine PackedSprite pieces (four corners, four sides and a
 * backdrop), lays them out to m_Width by m_Height, and copies the attached list item's state onto
 * every piece. Awake registers ToggleDelegate with the list item and looks up the camera tagged
 * UI_Camera, and Start snaps the root transform to whole pixels. OnEnable schedules CustomUpdate,
 * which in play mode reassigns the camera, strips box colliders and runs Arrange while
 * m_HasResized is false. Outside play mode, CustomUpdate calls Arrange on every run, and
 * ExecuteInEditMode lets these callbacks fire in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class listitem : MonoBehaviour 
{
	/// <summary>
	/// Serializable so each piece can be filled in the inspector; every method here reads
	/// m_PackedSprite without a null check.
	/// </summary>
	[System.Serializable]
	public class UI_Piece
	{
		public PackedSprite	m_PackedSprite;
	}
	
	public UI_Piece			m_Corner_TopLeft;
	public UI_Piece			m_Corner_TopRight;
	public UI_Piece			m_Corner_BottomLeft;
	public UI_Piece			m_Corner_BottomRight;

	public UI_Piece			m_Side_Left;
	public UI_Piece			m_Side_Right;
	public UI_Piece			m_Side_Top;
	public UI_Piece			m_Side_Bottom;

	public UI_Piece			m_Backdrop;

	/// <summary>
	/// Set in Arrange from the top-left plus top-right corner widths and the top-left plus
	/// bottom-left corner heights.
	/// </summary>
	private float 			m_TotalCornerWidth;
	private float 			m_TotalCornerHeight;
	
	public UIListItem 		m_ListItem;
	
	private Camera 			m_Camera;

	/// <summary>
	/// Read at the end of Arrange: setting both flags on an axis centres the frame on the origin,
	/// Left or Top alone keeps the top-left origin, and Right or Bottom alone shifts by the full
	/// size.
	/// </summary>
	public bool 			AnchorTop		= false;
	public bool				AnchorBottom	= false;
	public bool				AnchorLeft		= false;
	public bool				AnchorRight		= false;
	
	/// <summary>
	/// Outer size of the frame in local units; Arrange clamps negative values to zero before using
	/// them.
	/// </summary>
	public float	m_Width			= 10;
	public float	m_Height		= 10;
	
	/// <summary>
	/// Set after the single play-mode layout pass in CustomUpdate; Refresh clears it so the next
	/// CustomUpdate lays out again.
	/// </summary>
	private bool				m_HasResized = false;

	/// <summary>
	/// Checks only that the nine UI_Piece slots exist, not their m_PackedSprite fields.
	/// </summary>
	private bool ValidRefs()
	{
		if(m_Corner_TopLeft == null || m_Corner_TopRight == null || m_Corner_BottomLeft == null || m_Corner_BottomRight == null)
		{
			return false;	
		}
	
		if(m_Side_Left == null || m_Side_Right == null || m_Side_Top == null || m_Side_Bottom == null)
		{
			return false;	
		}
	
		if(m_Backdrop == null)
		{
			return false;	
		}
		
		return true;
	}

	/// <summary>
	/// Only clears the flag; layout waits for the next CustomUpdate run, which only OnEnable
	/// schedules here.
	/// </summary>
	public void Refresh()
	{
		m_HasResized = false;
	}

	private void Awake()
	{
		
		// Runs before the ValidRefs check, so the delegate is registered even when pieces are
		// unassigned.
		if(m_ListItem != null)
		{
			m_ListItem.AddValueChangedDelegate(ToggleDelegate);	
		}
		
		
		if(ValidRefs() == false)
		{
			return;	
		}

		
		// With no tagged object or no Camera beneath it, m_Camera stays null, and Start and
		// CustomUpdate skip all camera work.
		GameObject cam = GameObject.FindGameObjectWithTag("UI_Camera");
        if( cam ) {
			m_Camera = cam.GetComponentInChildren<Camera>();
			if(m_Camera != null)
			{
				m_Corner_TopLeft.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_TopRight.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_BottomLeft.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_BottomRight.m_PackedSprite.SetCamera(m_Camera);
				
				m_Side_Bottom.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Left.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Right.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Top.m_PackedSprite.SetCamera(m_Camera);
				
				m_Backdrop.m_PackedSprite.SetCamera(m_Camera);
			}		
        } else {
       	}
	}

	private void Start()
	{
		if(m_Camera != null)
		{
			// The root is snapped before the camera is reassigned, so the whole hierarchy starts
			// on a pixel boundary.
			Transform parent = transform.root;
			if(parent != null)
			{
				// round_p snaps only x and y; z is kept.
				parent.position = round_p(parent.position);
			}
			
			m_Corner_TopLeft.m_PackedSprite.SetCamera(m_Camera);
			m_Corner_TopRight.m_PackedSprite.SetCamera(m_Camera);
			m_Corner_BottomLeft.m_PackedSprite.SetCamera(m_Camera);
			m_Corner_BottomRight.m_PackedSprite.SetCamera(m_Camera);
			
			m_Side_Bottom.m_PackedSprite.SetCamera(m_Camera);
			m_Side_Left.m_PackedSprite.SetCamera(m_Camera);
			m_Side_Right.m_PackedSprite.SetCamera(m_Camera);
			m_Side_Top.m_PackedSprite.SetCamera(m_Camera);
			
			m_Backdrop.m_PackedSprite.SetCamera(m_Camera);
			
			if(m_ListItem != null) m_ListItem.SetCamera(m_Camera);
		}
		
	}

	private void ToggleDelegate(IUIObject obj)
	{
		// Events from any other object are ignored.
		if(obj == m_ListItem)
		{
			
			// Animation index per state: NORMAL 0, OVER 1, ACTIVE 2, DISABLED 3, and a selected
			// item always uses 2. Any other state leaves -1, which skips the animation but still
			// applies the colour below.
			int index = -1;
			if(m_ListItem.selected == false)
			{

				switch(m_ListItem.controlState)
				{
				case UIButton.CONTROL_STATE.ACTIVE:
					index = 2;
				break;
				case UIButton.CONTROL_STATE.DISABLED:
					index = 3;
				break;
				case UIButton.CONTROL_STATE.NORMAL:
					index = 0;
				break;
				case UIButton.CONTROL_STATE.OVER:
					index = 1;
				break;
				}
			}
			else
			{
				index = 2;
			}
			
			if(index >= 0)
			{
				m_Corner_TopLeft.m_PackedSprite.PlayAnim(index);
				m_Corner_TopRight.m_PackedSprite.PlayAnim(index);
				m_Corner_BottomLeft.m_PackedSprite.PlayAnim(index);
				m_Corner_BottomRight.m_PackedSprite.PlayAnim(index);
				
				m_Side_Bottom.m_PackedSprite.PlayAnim(index);
				m_Side_Left.m_PackedSprite.PlayAnim(index);
				m_Side_Right.m_PackedSprite.PlayAnim(index);
				m_Side_Top.m_PackedSprite.PlayAnim(index);
				
				m_Backdrop.m_PackedSprite.PlayAnim(index);
			}
			
			
			//colors I'm counting on the main class to pass up the correct color here
			m_Corner_TopLeft.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Corner_TopRight.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Corner_BottomLeft.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Corner_BottomRight.m_PackedSprite.SetColor(m_ListItem.Color);
			
			m_Side_Bottom.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Side_Left.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Side_Right.m_PackedSprite.SetColor(m_ListItem.Color);
			m_Side_Top.m_PackedSprite.SetColor(m_ListItem.Color);
			
			m_Backdrop.m_PackedSprite.SetColor(m_ListItem.Color);
		}
	}

	/// <summary>
	/// Lays out in local space with the frame's top-left at the origin, x growing right and y
	/// negative downward. With 8x8 corners, m_Width 100 and m_Height 40, the corner totals are 16
	/// and 16. Top, bottom and backdrop are 84 wide, and the backdrop and sides are 24 tall. That
	/// gives right = 92 and bottom = 32, so right-hand pieces sit at x 91 and bottom pieces at y
	/// -31.
	/// </summary>
	private void Arrange()
	{
		if(ValidRefs() == false)
		{
			return;
		}

		if(m_Width < 0)
		{
			m_Width = 0;	
		}
		
		if(m_Height < 0)
		{
			m_Height = 0;	
		}

		// The bottom-right corner's size is never read.
		m_TotalCornerWidth = m_Corner_TopLeft.m_PackedSprite.width + m_Corner_TopRight.m_PackedSprite.width;
		m_TotalCornerHeight = m_Corner_TopLeft.m_PackedSprite.height + m_Corner_BottomLeft.m_PackedSprite.height;

		UI_SetX(m_Corner_TopLeft,	0);
		UI_SetY(m_Corner_TopLeft,	0);
		
		UI_SetY(m_Side_Top, 0);
		UI_SetX(m_Side_Left, 0);		

		UI_SetX(m_Corner_BottomLeft, 0);
		
		UI_SetY(m_Corner_TopRight, 0);

		
		float x	= m_Corner_TopLeft.m_PackedSprite.width;
		float y = m_Corner_TopLeft.m_PackedSprite.height;	
		
		m_Side_Top.m_PackedSprite.width = m_Width - m_TotalCornerWidth;
		if(m_Side_Top.m_PackedSprite.width < 0)
		{
			m_Side_Top.m_PackedSprite.width = 0;	
		}
		

		// The half-unit and one-unit pull-backs here and below make neighbouring pieces overlap
		// slightly instead of meeting edge to edge.
		UI_SetX(m_Side_Top,	x - .5f);
		
		m_Backdrop.m_PackedSprite.width = m_Width - m_TotalCornerWidth;
		if(m_Backdrop.m_PackedSprite.width < 0)
		{
			m_Backdrop.m_PackedSprite.width = 0;	
		}

		m_Backdrop.m_PackedSprite.height = m_Height - m_TotalCornerHeight;
		if(m_Backdrop.m_PackedSprite.height < 0)
		{
			m_Backdrop.m_PackedSprite.height = 0;	
		}

		// Inner edges come from the clamped backdrop size, so if m_Width is below the corner
		// total, right collapses to x.
		float right	= x + m_Backdrop.m_PackedSprite.width;
		float bottom = y + m_Backdrop.m_PackedSprite.height;
		
		UI_SetX(m_Backdrop,	x - .5f);
		
		UI_SetY(m_Backdrop, -(y - .5f));
		
		m_Side_Bottom.m_PackedSprite.width = m_Width - m_TotalCornerWidth;
		if(m_Side_Bottom.m_PackedSprite.width < 0)
		{
			m_Side_Bottom.m_PackedSprite.width = 0;	
		}

		UI_SetX(m_Side_Bottom, x);
		UI_SetY(m_Side_Bottom, -(bottom - 1));

		m_Side_Left.m_PackedSprite.height = m_Height - m_TotalCornerHeight;
		if(m_Side_Left.m_PackedSprite.height < 0)
		{
			m_Side_Left.m_PackedSprite.height = 0;	
		}

		m_Side_Right.m_PackedSprite.height = m_Height - m_TotalCornerHeight;
		if(m_Side_Right.m_PackedSprite.height < 0)
		{
			m_Side_Right.m_PackedSprite.height = 0;	
		}


		UI_SetX(m_Side_Right, right - 1);
		UI_SetY(m_Side_Left,	 -(y - .5f) );
		UI_SetY(m_Side_Right,	-(y - .5f) );

		UI_SetX(m_Corner_TopRight, right - 1);
		UI_SetX(m_Corner_BottomRight, right - 1);
		
		UI_SetY(m_Corner_BottomRight, -(bottom - 1));
		UI_SetY(m_Corner_BottomLeft, -(bottom - 1));
		
		// Shifts are added after the Set calls above have reset x and y, so repeated Arrange calls
		// do not pile them up. For example, m_Width 100 with both flags set moves every piece by
		// -50.
		if(AnchorLeft == true || AnchorRight == true)
		{
			if(AnchorLeft == true && AnchorRight == true)
			{
				ShiftAll(new Vector3(-m_Width / 2f, 0, 0));			
			}
			else if(AnchorLeft == true && AnchorRight == false)
			{
			}
			else if(AnchorLeft == false && AnchorRight == true)
			{
				ShiftAll(new Vector3(-m_Width, 0, 0));
			}
		}
		
		// The y shift is positive because the layout extends downward; AnchorBottom alone with
		// m_Height 40 lifts everything by 40, so the bottom edge sits on the origin.
		if(AnchorTop == true || AnchorBottom == true)
		{
			if(AnchorTop == true && AnchorBottom == true)
			{
				ShiftAll(new Vector3(0, m_Height / 2f, 0));			
			}
			else if(AnchorTop == true && AnchorBottom == false)
			{
			}
			else if(AnchorTop == false && AnchorBottom == true)
			{
				ShiftAll(new Vector3(0, m_Height, 0));
			}
		}
		
		
		if(m_ListItem != null)
		{
			// The list item receives the full outer size, corners included.
			m_ListItem.width = m_Width;
			m_ListItem.height = m_Height;
		}
	}

	/// <summary>
	/// Adds the offset to the local position of all nine pieces; every caller in this class passes
	/// a zero z.
	/// </summary>
	private void ShiftAll(Vector3 offset)
	{
		UI_ShiftX(m_Corner_TopLeft,	offset.x);
		UI_ShiftY(m_Corner_TopLeft,	offset.y);
		UI_ShiftZ(m_Corner_TopLeft,	offset.z);
		
		UI_ShiftX(m_Corner_TopRight,	offset.x);
		UI_ShiftY(m_Corner_TopRight,	offset.y);
		UI_ShiftZ(m_Corner_TopRight,	offset.z);
		
		
		UI_ShiftX(m_Corner_BottomLeft, offset.x);
		UI_ShiftY(m_Corner_BottomLeft, offset.y);
		UI_ShiftZ(m_Corner_BottomLeft, offset.z);
		
		UI_ShiftX(m_Corner_BottomRight, offset.x);
		UI_ShiftY(m_Corner_BottomRight, offset.y);
		UI_ShiftZ(m_Corner_BottomRight, offset.z);

		UI_ShiftX(m_Side_Bottom, offset.x);
		UI_ShiftY(m_Side_Bottom, offset.y);
		UI_ShiftZ(m_Side_Bottom, offset.z);
		
		UI_ShiftX(m_Side_Left, offset.x);
		UI_ShiftY(m_Side_Left, offset.y);
		UI_ShiftZ(m_Side_Left, offset.z);
		
		UI_ShiftX(m_Side_Right, offset.x);
		UI_ShiftY(m_Side_Right, offset.y);
		UI_ShiftZ(m_Side_Right, offset.z);
		
		
		UI_ShiftX(m_Side_Top, offset.x);
		UI_ShiftY(m_Side_Top, offset.y);
		UI_ShiftZ(m_Side_Top, offset.z);
		

		UI_ShiftX(m_Backdrop, offset.x);
		UI_ShiftY(m_Backdrop, offset.y);
		UI_ShiftZ(m_Backdrop, offset.z);
	}

	private Vector3 round(Vector3 value)
	{
		value.x =  round(value.x);
		value.y =  round(value.y);
		value.z =  round(value.z);
		
		return value;
	}
	
	/// <summary>
	/// Floors to the half unit at or below the value: 3.7 gives floor(7.4) = 7, then 3.5, and -0.2
	/// gives floor(-0.4) = -1, then -0.5.
	/// </summary>
	private float round(float value)
	{
		return ( ( Mathf.Floor(value * 2) ) / 2 );
	}

	/// <summary>
	/// Rounds the sprite's width and height to whole units without moving it.
	/// </summary>
	private void round(UI_Piece ps)
	{
		//need to round the texture 
		ps.m_PackedSprite.width = Mathf.Round(ps.m_PackedSprite.width);
		ps.m_PackedSprite.height = Mathf.Round(ps.m_PackedSprite.height);
	}

	private Vector3 round_p(Vector3 value)
	{
		value.x = RoundToNearestPixel(value.x);
		value.y = RoundToNearestPixel(value.y);
		return value;
	} 

	/// <summary>
	/// Pixels per unit are Screen.height divided by twice the orthographic size. With a 768-pixel
	/// screen and orthographicSize 192 that is 2, so 10.3 becomes 20.6, rounds to 21 and returns
	/// 10.5. Without a camera the value comes back unchanged.
	/// </summary>
	private float RoundToNearestPixel(float unityUnits) 
	{ 

		if(m_Camera != null)
		{
			float valueInPixels = (Screen.height/ (m_Camera.orthographicSize * 2)) * unityUnits; 
			valueInPixels = Mathf.Round(valueInPixels); 
			float roundedUnityUnits = valueInPixels / (Screen.height / (m_Camera.orthographicSize * 2)); 
			return roundedUnityUnits;
		}
		return unityUnits;
	} 

	private void OnEnable()
	{
		// Runs CustomUpdate twice, once with no delay and once a second later; OnDisable cancels
		// whichever is still pending.
		Invoke("CustomUpdate", 0);
		Invoke("CustomUpdate", 1);
	}
	
	private void OnDisable()
	{
		CancelInvoke("CustomUpdate");
	}
	
	private void RemoveBoxCollider(PackedSprite packed_sprite)
	{
		BoxCollider collider = packed_sprite.GetComponent<BoxCollider>();
		
		if(collider != null)
		{
			// DestroyImmediate removes the collider at once rather than at the end of the frame.
			DestroyImmediate(collider);					
		}
	}

	private void CustomUpdate()
	{
		// In play mode the camera assignment and collider removal repeat on every run, while
		// layout happens only while m_HasResized is false.
		if(Application.isPlaying == true)
		{
			if(m_Camera != null)
			{
				m_Corner_TopLeft.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_TopRight.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_BottomLeft.m_PackedSprite.SetCamera(m_Camera);
				m_Corner_BottomRight.m_PackedSprite.SetCamera(m_Camera);
				
				m_Side_Bottom.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Left.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Right.m_PackedSprite.SetCamera(m_Camera);
				m_Side_Top.m_PackedSprite.SetCamera(m_Camera);
				
				m_Backdrop.m_PackedSprite.SetCamera(m_Camera);
				
				if(m_ListItem != null) m_ListItem.SetCamera(m_Camera);

				RemoveBoxCollider(m_Corner_TopLeft.m_PackedSprite);
				RemoveBoxCollider(m_Corner_TopRight.m_PackedSprite);
				RemoveBoxCollider(m_Corner_BottomLeft.m_PackedSprite);
				RemoveBoxCollider(m_Corner_BottomRight.m_PackedSprite);
				
				RemoveBoxCollider(m_Side_Bottom.m_PackedSprite);
				RemoveBoxCollider(m_Side_Left.m_PackedSprite);
				RemoveBoxCollider(m_Side_Right.m_PackedSprite);
				RemoveBoxCollider(m_Side_Top.m_PackedSprite);
				
				RemoveBoxCollider(m_Backdrop.m_PackedSprite);
			}
		
			if(m_HasResized == false  && ValidRefs() == true)
			{
				m_HasResized = true;
				
				
				// The pieces are updated against the camera both before Arrange resizes and moves
				// them and again afterwards.
				m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
				m_Corner_TopRight.m_PackedSprite.UpdateCamera();
				m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
				m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
				
				m_Side_Bottom.m_PackedSprite.UpdateCamera();
				m_Side_Left.m_PackedSprite.UpdateCamera();
				m_Side_Right.m_PackedSprite.UpdateCamera();
				m_Side_Top.m_PackedSprite.UpdateCamera();
				
				m_Backdrop.m_PackedSprite.UpdateCamera();			
				if(m_ListItem != null) m_ListItem.SetCamera(m_Camera);
				
				Arrange();
				
				m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
				m_Corner_TopRight.m_PackedSprite.UpdateCamera();
				m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
				m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
				
				m_Side_Bottom.m_PackedSprite.UpdateCamera();
				m_Side_Left.m_PackedSprite.UpdateCamera();
				m_Side_Right.m_PackedSprite.UpdateCamera();
				m_Side_Top.m_PackedSprite.UpdateCamera();
				
				m_Backdrop.m_PackedSprite.UpdateCamera();			
				if(m_ListItem != null) m_ListItem.SetCamera(m_Camera);
			}
		}
		else
		{			
			// In the editor, layout runs on every call, with no m_HasResized or camera check.
			Arrange();
		}
	}

	/// <summary>
	/// The Set helpers replace one axis of localPosition and keep the other two; the Shift helpers
	/// below add to that axis instead.
	/// </summary>
	private void UI_SetX(UI_Piece ps, float X)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(X, ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z);
	}

	private void UI_SetY(UI_Piece ps, float Y)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, Y, ps.m_PackedSprite.transform.localPosition.z);
	}

	private void UI_SetZ(UI_Piece ps, float Z)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y, Z);
	}


	private void UI_ShiftX(UI_Piece ps, float X)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3((ps.m_PackedSprite.transform.localPosition.x + X), ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z);
	}

	private void UI_ShiftY(UI_Piece ps, float Y)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y + Y, ps.m_PackedSprite.transform.localPosition.z);
	}

	private void UI_ShiftZ(UI_Piece ps, float Z)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z + Z);
	}	

	
	
	
}
