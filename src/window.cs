/*
 * Builds a resizable nine-piece window frame from PackedSprite corners, sides and a backdrop. When
 * enabled it schedules CustomUpdate twice, once with no delay and once a second later. In play
 * mode each run gives every piece the UI camera and, once per Refresh, refreshes the pieces'
 * camera, calls Arrange and refreshes them again. Arrange sizes the sides and backdrop from
 * m_Width and m_Height minus the corner sizes, places every piece relative to the top-left corner
 * at the local origin, then shifts all of them for the anchor flags. Awake finds the camera by
 * tag, and Start snaps the hierarchy root to whole screen pixels.
 */
using System;
using UnityEngine;

#pragma warning disable 219
#pragma warning disable 162

/// <summary>
/// Lets OnEnable run in the editor; if CustomUpdate runs outside play mode it calls Arrange every
/// time, without the m_HasResized guard or any camera work.
/// </summary>
[ExecuteInEditMode()]
public class window : MonoBehaviour {
	[System.Serializable]
	public class UI_Piece
	{
		public PackedSprite m_PackedSprite;

	}
	
	/// <summary>
	/// Arrange only reads the corner sizes to derive the other pieces' sizes; it never resizes a
	/// corner.
	/// </summary>
	public UI_Piece m_Corner_TopLeft;
	public UI_Piece m_Corner_TopRight;
	public UI_Piece m_Corner_BottomLeft;
	public UI_Piece m_Corner_BottomRight;

	/// <summary>
	/// Arrange sets the width of the top and bottom sides and the height of the left and right
	/// sides.
	/// </summary>
	public UI_Piece m_Side_Left;
	public UI_Piece m_Side_Right;		
	public UI_Piece m_Side_Top;
	public UI_Piece m_Side_Bottom;
	
	/// <summary>
	/// The backdrop gets both its width and its height from the window size.
	/// </summary>
	public UI_Piece m_Backdrop;
	
	/// <summary>
	/// Top-left plus top-right width; written and read only inside Arrange.
	/// </summary>
	private float m_TotalCornerWidth;
	/// <summary>
	/// Top-left plus bottom-left height; written and read only inside Arrange.
	/// </summary>
	private float m_TotalCornerHeight;
	
	/// <summary>
	/// One-shot guard for play mode, set before the layout pass. Refresh only clears it, and the
	/// layout reruns when CustomUpdate next runs, which OnEnable schedules. OnDisable leaves it
	/// set, so re-enabling alone does not re-arrange.
	/// </summary>
	private bool m_HasResized = false;
	
	/// <summary>
	/// Set only in Awake, and only when every piece is present and a UI_Camera-tagged object has a
	/// Camera. While null, pixel snapping and all SetCamera calls are skipped.
	/// </summary>
	private Camera m_Camera;
	
	/// <summary>
	/// With no flags the top-left corner sits at the origin. Left and right together centre the
	/// window horizontally, right alone puts its right edge at the origin, and top and bottom work
	/// the same way vertically.
	/// </summary>
	public bool AnchorTop  = false;
	public bool AnchorBottom  = false;	
	public bool AnchorLeft  = false;	
	public bool AnchorRight  = false;	
	
	/// <summary>
	/// Target outer size in local units; Arrange clamps negative values to 0 and writes them back
	/// here.
	/// </summary>
	public float m_Width = 10;
	public float m_Height = 10;

	/// <summary>
	/// Checks only that the nine UI_Piece wrappers exist, not their m_PackedSprite.
	/// </summary>
	bool ValidRefs()
	{	
		if (m_Corner_TopLeft == null || m_Corner_TopRight == null || m_Corner_BottomLeft == null || m_Corner_BottomRight == null)
		{
			return false;
		}
		if (m_Side_Left == null || m_Side_Right == null || m_Side_Top == null || m_Side_Bottom == null)
		{
			return false;
		}
		if (m_Backdrop == null)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Marks the layout stale for the next play-mode CustomUpdate.
	/// </summary>
	public void Refresh()
	{
		m_HasResized = false;
	}
	
	void Awake()
	{	
		// Returning here leaves m_Camera null, so Start and CustomUpdate skip all camera work.
		if (!ValidRefs())
		{
			return;
		}
				
		GameObject go = GameObject.FindGameObjectWithTag("UI_Camera");
		if (go)
		{
			m_Camera = go.GetComponentInChildren<Camera>();
			if (m_Camera != null)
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
		}
	}
	
	/// <summary>
	/// Snaps the hierarchy root, not just this window, and sets x and y only; the camera is then
	/// assigned again.
	/// </summary>
	void Start()
	{
		//##############
		if (m_Camera != null)
		{
			Transform UX_Root = this.transform.root;
			if (UX_Root != null)
			{
				UX_Root.position = round_p(UX_Root.position);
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
		}

		//##############
	}
	
	/// <summary>
	/// Lays out in local units with the top-left corner at (0,0), x growing right and y growing
	/// negative downward. Each piece's x and y are set absolutely before any shift, so repeated
	/// calls do not drift.
	/// </summary>
	void Arrange()
	{
		if (!ValidRefs())
		{
			return;
		}
		
		if (m_Width < 0) { m_Width = 0; }
		if (m_Height < 0) { m_Height = 0; }
		
		//variables used for this method
			
		m_TotalCornerWidth = (m_Corner_TopLeft.m_PackedSprite).width + (m_Corner_TopRight.m_PackedSprite).width;
		// Only the left column's heights count here, just as only the top row's widths count
		// above.
		m_TotalCornerHeight = (m_Corner_TopLeft.m_PackedSprite).height + (m_Corner_BottomLeft.m_PackedSprite).height;
		
		//corners upon origin	
		UI_SetX(m_Corner_TopLeft,0);
		// The top-left corner is the origin; Side_Top's y, Side_Left's x and BottomLeft's x line
		// up with it.
		UI_SetY(m_Corner_TopLeft,0);
		
		UI_SetY(m_Side_Top,0);
		UI_SetX(m_Side_Left,0);
		UI_SetX(m_Corner_BottomLeft,0);

		UI_SetY(m_Corner_TopRight,0);
		
		//##############
		//##GEOMETRY ALGO#### 
		
				//top window side
					
					float topLeftWidth = (m_Corner_TopLeft.m_PackedSprite).width;
					float topLeftHeight = (m_Corner_TopLeft.m_PackedSprite).height;
					
					//horizontal piece
					(m_Side_Top.m_PackedSprite).width = m_Width - m_TotalCornerWidth;
					 //check if horizontal piece has negative width
					if ((m_Side_Top.m_PackedSprite).width < 0)
					{
						(m_Side_Top.m_PackedSprite).width = 0;
					}
					
					//move piece so it doesnt overlap corners
					UI_SetX(m_Side_Top,topLeftWidth - 0.5f);

					// The backdrop shares Side_Top's x, half a unit inside the top-left corner.
					float backDropX = topLeftWidth - 0.5f;
					
					//##//Backdrop 			  
					
					(m_Backdrop.m_PackedSprite).width = m_Width - m_TotalCornerWidth;
										
					//check if piece has negative width
					if ((m_Backdrop.m_PackedSprite).width < 0)
					{
						(m_Backdrop.m_PackedSprite).width = 0;
					}
					
					(m_Backdrop.m_PackedSprite).height = m_Height - m_TotalCornerHeight;
					
					//check if piece has negative height
					if ((m_Backdrop.m_PackedSprite).height < 0)
					{
						(m_Backdrop.m_PackedSprite).height = 0;
					}
					
					//so corners can be anchored against this width/height
					float myMaxW = topLeftWidth + (m_Backdrop.m_PackedSprite).width;
					// Built from the clamped backdrop size, so a window smaller than its corners
					// collapses to the corner size. Example: 10x10 corners and a 100x60 window
					// give a backdrop of 80x40, myMaxW 90 and myMaxH 50.
					float myMaxH = topLeftHeight + (m_Backdrop.m_PackedSprite).height;																		
					
					UI_SetX(m_Backdrop,backDropX );
					// Negated because rows below the origin have negative y; in the example this
					// is -9.5.
					UI_SetY(m_Backdrop,-(topLeftHeight - 0.5f));						
						
						
					
				
				//bottom window side
						
					//horizontal piece
					(m_Side_Bottom.m_PackedSprite).width = m_Width - m_TotalCornerWidth;
					 //check if horizontal piece has negative width
					if ((m_Side_Bottom.m_PackedSprite).width < 0)
					{
						(m_Side_Bottom.m_PackedSprite).width = 0;
					}
					
					//move piece so it doesnt overlap corners
					UI_SetX(m_Side_Bottom,topLeftWidth );	

					// Y of the bottom row before negation; in the example 49, so the bottom pieces
					// sit at y -49.
					var tlh_minus_1 = myMaxH - 1;
					UI_SetY(m_Side_Bottom,-(tlh_minus_1) );

					
					
					
				//left window side
					
					//vertical piece
					(m_Side_Left.m_PackedSprite).height = m_Height - m_TotalCornerHeight;
					
					//check if vertical piece has negative height
					if ((m_Side_Left.m_PackedSprite).height < 0)
					{
						(m_Side_Left.m_PackedSprite).height = 0;
					}
								
				
				//right window side				
					
					//vertical piece
					(m_Side_Right.m_PackedSprite).height = m_Height - m_TotalCornerHeight;
					
					//check if vertical piece has negative height
					if ((m_Side_Right.m_PackedSprite).height < 0)
					{
						(m_Side_Right.m_PackedSprite).height = 0;
					}

				//sidebars position
					UI_SetX(m_Side_Right,myMaxW - 1);	
					// Both vertical sides start half a unit below the top-left corner's height,
					// level with the backdrop; in the example the right side's x is 89.
					UI_SetY(m_Side_Left,-(topLeftHeight - 0.5f));	
					UI_SetY(m_Side_Right,-(topLeftHeight - 0.5f));									
					
					//corners
						//top											
						UI_SetX(m_Corner_TopRight,myMaxW - 1);						
						
						//bottom						
						UI_SetX(m_Corner_BottomRight,myMaxW - 1);
						
						// The bottom corners share Side_Bottom's y.
						UI_SetY(m_Corner_BottomRight,-tlh_minus_1);	
						UI_SetY(m_Corner_BottomLeft,-tlh_minus_1);	
				
		
		#region ANCHOR_CHEATS
		
		// With m_Width 100, both flags shift every piece by -50 in x and right alone shifts by
		// -100. Left alone keeps the layout as arranged.
		if (AnchorLeft || AnchorRight)
		{
			if (AnchorLeft && AnchorRight)	
			{
				ShiftAll(new Vector3(-m_Width / 2,0,0));
			}
			else if (AnchorLeft && !AnchorRight)
			{
				//idle
			}
			else if (!AnchorLeft && AnchorRight)
			{
				ShiftAll(new Vector3(-m_Width,0,0));
			}
		}
		
		if (AnchorTop || AnchorBottom)	
		{
			if (AnchorTop && AnchorBottom)
			{
				// Shifts go up, in positive y, because the layout extends down from the origin; a
				// height of 60 with both flags moves every piece up by 30.
				ShiftAll(new Vector3(0,m_Height / 2,0));
			}
			else if (AnchorTop && !AnchorBottom)
			{
				//idle
			}
			else if (!AnchorTop && AnchorBottom)
			{
				ShiftAll(new Vector3(0,m_Height,0));
			}
		}
		
		#endregion ANCHOR_CHEATS
		
		
	}
	
	/// <summary>
	/// Adds the offset to the local position of all nine pieces; Arrange only ever passes z = 0.
	/// </summary>
	void ShiftAll(Vector3 offset)
	{
		UI_ShiftX(m_Corner_TopLeft,offset.x);
		UI_ShiftY(m_Corner_TopLeft,offset.y);
		UI_ShiftZ(m_Corner_TopLeft,offset.z);

		UI_ShiftX(m_Corner_TopRight,offset.x);
		UI_ShiftY(m_Corner_TopRight,offset.y);
		UI_ShiftZ(m_Corner_TopRight,offset.z);

		UI_ShiftX(m_Corner_BottomLeft,offset.x);
		UI_ShiftY(m_Corner_BottomLeft,offset.y);
		UI_ShiftZ(m_Corner_BottomLeft,offset.z);

		UI_ShiftX(m_Corner_BottomRight,offset.x);
		UI_ShiftY(m_Corner_BottomRight,offset.y);
		UI_ShiftZ(m_Corner_BottomRight,offset.z);

		UI_ShiftX(m_Side_Bottom,offset.x);
		UI_ShiftY(m_Side_Bottom,offset.y);
		UI_ShiftZ(m_Side_Bottom,offset.z);

		UI_ShiftX(m_Side_Left,offset.x);
		UI_ShiftY(m_Side_Left,offset.y);
		UI_ShiftZ(m_Side_Left,offset.z);

		UI_ShiftX(m_Side_Right,offset.x);
		UI_ShiftY(m_Side_Right,offset.y);
		UI_ShiftZ(m_Side_Right,offset.z);

		UI_ShiftX(m_Side_Top,offset.x);
		UI_ShiftY(m_Side_Top,offset.y);
		UI_ShiftZ(m_Side_Top,offset.z);

		UI_ShiftX(m_Backdrop,offset.x);
		UI_ShiftY(m_Backdrop,offset.y);
		UI_ShiftZ(m_Backdrop,offset.z);		
		
	}
		
	/// <summary>
	/// Snaps each axis down to a multiple of 0.5 using the float overload.
	/// </summary>
	Vector3 round(Vector3 value)
	{
		value.x = round(value.x);
		value.y = round(value.y);
		value.z = round(value.z);
			
		return value;
	}
	
	float round(float value)
	{
		// Floors rather than rounds: 1.7 gives floor(3.4)/2 = 1.5, and -0.2 gives floor(-0.4)/2 =
		// -0.5.
		return (Mathf.Floor(value * 2) / 2);
	}
	
	void round(UI_Piece ps)
	{
		// Mathf.Round sends halves to the even integer, so 2.5 becomes 2.
		ps.m_PackedSprite.width =  Mathf.Round(ps.m_PackedSprite.width);
		ps.m_PackedSprite.height =  Mathf.Round(ps.m_PackedSprite.height);	
	}
	
	/// <summary>
	/// Snaps x and y to the pixel grid and leaves z as it was.
	/// </summary>
	Vector3 round_p(Vector3 value)
	{
		value.x = RoundToNearestPixel(value.x);
		value.y = RoundToNearestPixel(value.y);
			
		return value;
	}	
	
	float RoundToNearestPixel(float unityUnits)
	{
		if (m_Camera != null)
		{
			// Pixels per unit equal the screen height over the ortho view height. With a height of
			// 768 and orthographicSize 5 that is 76.8, so 1.23 units becomes 94.464, rounds to 94,
			// and returns about 1.224.
			float valueInPixels = (Screen.height / (m_Camera.orthographicSize * 2)) * unityUnits;
			valueInPixels = Mathf.Round(valueInPixels);
			float roundedUnityUnits = valueInPixels / (Screen.height / (m_Camera.orthographicSize * 2));
			return roundedUnityUnits;
		}
		else return unityUnits;
	}	
	#region HANDLING
	void OnEnable()
	{
		// The second call a second later reapplies the camera; in play mode it re-arranges only if
		// Refresh was called in between.
		Invoke("CustomUpdate",0);
		Invoke("CustomUpdate",1);
	}
	
	void OnDisable()
	{
		// A disable within that second drops the pending second call.
		CancelInvoke("CustomUpdate");
	}
	
	void CustomUpdate()
	{
		if (Application.isPlaying)
		{
			// m_Camera is non-null only if Awake's reference check passed, so the pieces existed
			// when it was set.
			if (m_Camera != null)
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
		
			if (!m_HasResized && ValidRefs())
			{
				// Set first, so a later call in play mode skips the layout until Refresh clears
				// it.
				m_HasResized = true;	
				
				//first pass - update gui cameras of components.
				m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
				m_Corner_TopRight.m_PackedSprite.UpdateCamera();
				m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
				m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
				m_Side_Bottom.m_PackedSprite.UpdateCamera();
				m_Side_Left.m_PackedSprite.UpdateCamera();
				m_Side_Right.m_PackedSprite.UpdateCamera();
				m_Side_Top.m_PackedSprite.UpdateCamera();
				m_Backdrop.m_PackedSprite.UpdateCamera();
			
				Arrange();
				
				//second pass - update gui cameras of components.
				m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
				m_Corner_TopRight.m_PackedSprite.UpdateCamera();
				m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
				m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
				m_Side_Bottom.m_PackedSprite.UpdateCamera();
				m_Side_Left.m_PackedSprite.UpdateCamera();
				m_Side_Right.m_PackedSprite.UpdateCamera();
				m_Side_Top.m_PackedSprite.UpdateCamera();
				m_Backdrop.m_PackedSprite.UpdateCamera();			
			}			
		}
		else
		{
			// Outside play mode the layout runs on every call, with no camera refresh.
			Arrange();
		}
	}	
	#endregion HANDLING
	
	void UI_SetX(UI_Piece ps, float X)
	{
		// Replaces one local axis and keeps the other two; the Y and Z setters work the same way.
		ps.m_PackedSprite.transform.localPosition = new Vector3(X,ps.m_PackedSprite.transform.localPosition.y,ps.m_PackedSprite.transform.localPosition.z);
	}
	
	void UI_SetY(UI_Piece ps, float Y)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x,Y,ps.m_PackedSprite.transform.localPosition.z);
	}
	
	void UI_SetZ(UI_Piece ps, float Z)
	{
		ps.m_PackedSprite.transform.localPosition =new Vector3(ps.m_PackedSprite.transform.localPosition.x,ps.m_PackedSprite.transform.localPosition.y, Z);
	}
	
	void UI_ShiftX(UI_Piece ps, float X)
	{
		// Adds to one local axis; ShiftAll relies on these three shift helpers.
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x + X,ps.m_PackedSprite.transform.localPosition.y,ps.m_PackedSprite.transform.localPosition.z);
	}
	
	void UI_ShiftY(UI_Piece ps, float Y)
	{
		ps.m_PackedSprite.transform.localPosition =new Vector3(ps.m_PackedSprite.transform.localPosition.x,ps.m_PackedSprite.transform.localPosition.y + Y,ps.m_PackedSprite.transform.localPosition.z);
	}
	
	void UI_ShiftZ(UI_Piece ps, float Z)
	{
		ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x,ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z + Z);
	}
}
