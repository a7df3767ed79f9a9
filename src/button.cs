/*
 * Builds a resizable frame from nine UIButton pieces (four corners, four sides and a backdrop)
 * laid out to m_Width by m_Height, and makes them follow an optional main m_Button. Because of
 * ExecuteInEditMode it also lays out in the editor. OnEnable schedules CustomUpdate now and again
 * after one second. In play mode that pass hands each piece the UI camera, strips its BoxCollider
 * and, while m_HasResized is false, runs Arrange between two rounds of UpdateCamera; in edit mode
 * it just calls Arrange. ToggleDelegate copies the main button's color to the pieces, and
 * ButtonDelegate forwards its pointer input to them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class button : MonoBehaviour 
{
	/// <summary>
	/// Wraps one UIButton so a slot can be null-checked apart from its button; it is serializable
	/// so each slot is set in the inspector.
	/// </summary>
	[System.Serializable]
	public class UI_Piece
	{
		public UIButton m_Button;
	}
	
	/// <summary>
	/// Corners keep their own size and Arrange only moves them; TopLeft+TopRight widths and
	/// TopLeft+BottomLeft heights are the amounts subtracted from m_Width and m_Height.
	/// </summary>
	public UI_Piece m_Corner_TopLeft;
	public UI_Piece m_Corner_TopRight;	
	public UI_Piece m_Corner_BottomLeft;
	public UI_Piece m_Corner_BottomRight;	
	
	/// <summary>
	/// Arrange stretches these: top, bottom and backdrop to m_Width minus corner widths, left,
	/// right and backdrop to m_Height minus corner heights, each clamped at zero.
	/// </summary>
	public UI_Piece m_Side_Left;
	public UI_Piece m_Side_Right;
	public UI_Piece m_Side_Top;
	public UI_Piece m_Side_Bottom;
	public UI_Piece m_Backdrop;
	
	/// <summary>
	/// Optional main button whose color changes and pointer input drive the pieces; Arrange sizes
	/// it to the full m_Width by m_Height but never moves it.
	/// </summary>
	public UIButton m_Button;
	
	/// <summary>
	/// Overall size in the pieces' local units; Arrange clamps negative values to zero.
	/// </summary>
	public float m_Width = 10.0f;
	public float m_Height = 10.0f;
	
	private float  m_TotalCornerWidth;
	private float  m_TotalCornerHeight;	
	
	/// <summary>
	/// Arrange lays out from the top-left at local origin, x growing right and y growing downward
	/// as negative values; these flags then shift the whole frame.
	/// </summary>
	public  bool AnchorTop;
	public  bool AnchorBottom;
	public  bool AnchorLeft;
	public  bool AnchorRight;
	
	/// <summary>
	/// While false, the next play-mode CustomUpdate re-arranges and sets it true; Refresh only
	/// clears it, so the layout changes when CustomUpdate next runs, which the shown code schedules
	/// from OnEnable.
	/// </summary>
	private bool m_HasResized = false;
	/// <summary>
	/// Stays null when no object tagged UI_Camera holds a Camera, which skips the camera and
	/// collider steps in Start and CustomUpdate.
	/// </summary>
	private Camera m_Camera;

	/// <summary>
	/// Checks only the nine UI_Piece wrappers, not their m_Button; callers that pass this check
	/// then use each m_Button directly.
	/// </summary>
	private bool ValidRefs () 
	{
		if( null == m_Corner_TopLeft || 
			null == m_Corner_TopRight || 
			null == m_Corner_BottomLeft || 
			null == m_Corner_BottomRight )
		{
			return false;
		}
		if( null == m_Side_Left || 
			null == m_Side_Right || 
			null == m_Side_Top || 
			null == m_Side_Bottom )
		{
			return false;
		}
		if( null == m_Backdrop )
		{
			return false;
		}
		return true;
	}
	
	//if your width and height are changed directly, this function must be called to tell the UI button object to refresh itself
	public void Refresh()
	{
		m_HasResized = false;
	}
	
	/// <summary>
	/// The color delegate is registered before the piece check, so it is hooked up even when a
	/// piece is missing.
	/// </summary>
	void Awake()
	{
		if( null != m_Button )
		{
			m_Button.AddValueChangedDelegate( ToggleDelegate );
		}
		
		if( false == ValidRefs() )
		{
			return;
		}
		
		// find camera
		GameObject uiCamera = GameObject.FindGameObjectWithTag("UI_Camera");
		if (uiCamera)
		{
			m_Camera = uiCamera.GetComponentInChildren<Camera>();
			if (m_Camera != null){ 
				m_Corner_TopLeft.m_Button.SetCamera( m_Camera );
				m_Corner_TopRight.m_Button.SetCamera(  m_Camera );
				m_Corner_BottomLeft.m_Button.SetCamera( m_Camera );
				m_Corner_BottomRight.m_Button.SetCamera( m_Camera );
				m_Side_Bottom.m_Button.SetCamera(  m_Camera );
				m_Side_Left.m_Button.SetCamera( m_Camera );
				m_Side_Right.m_Button.SetCamera( m_Camera );
				m_Side_Top.m_Button.SetCamera( m_Camera );
				m_Backdrop.m_Button.SetCamera( m_Camera );
			}
		}
	}
	/// <summary>
	/// Snaps the root transform to whole screen pixels before camera setup; the input delegate is
	/// registered whether or not a camera was found.
	/// </summary>
	void Start () 
	{
		if( m_Camera != null )
		{
			Transform t = transform.root;
			if( null != t )
			{
				t.position = round_p( t.position );
			}

			m_Corner_TopLeft.m_Button.SetCamera( m_Camera );
			m_Corner_TopRight.m_Button.SetCamera(  m_Camera );
			m_Corner_BottomLeft.m_Button.SetCamera( m_Camera );
			m_Corner_BottomRight.m_Button.SetCamera( m_Camera );
			m_Side_Bottom.m_Button.SetCamera(  m_Camera );
			m_Side_Left.m_Button.SetCamera( m_Camera );
			m_Side_Right.m_Button.SetCamera( m_Camera );
			m_Side_Top.m_Button.SetCamera( m_Camera );
			m_Backdrop.m_Button.SetCamera( m_Camera );
			
			if( null != m_Button ){ m_Button.SetCamera( m_Camera ); }
			
		}
		
		if( null != m_Button )
		{
			m_Button.AddInputDelegate( ButtonDelegate );
	
		}
	}
	
	/// <summary>
	/// The cast makes this a reference comparison, so only a change raised by the main button
	/// itself is copied to the pieces.
	/// </summary>
	void ToggleDelegate( IUIObject obj)
	{
		if( (System.Object) obj ==  m_Button )
		{
			if( null != m_Corner_TopLeft && null!=m_Corner_TopLeft.m_Button ){ m_Corner_TopLeft.m_Button.SetColor(m_Button.Color); }
			if( null != m_Corner_TopRight && null!=m_Corner_TopRight.m_Button ){ m_Corner_TopRight.m_Button.SetColor(m_Button.Color); }
			if( null != m_Corner_BottomLeft && null!=m_Corner_BottomLeft.m_Button ){ m_Corner_BottomLeft.m_Button.SetColor(m_Button.Color); }
			if( null != m_Corner_BottomRight && null!=m_Corner_BottomRight.m_Button ){ m_Corner_BottomRight.m_Button.SetColor(m_Button.Color); }
			if( null != m_Side_Bottom && null!=m_Side_Bottom.m_Button ){ m_Side_Bottom.m_Button.SetColor(m_Button.Color); }
			if( null != m_Side_Left && null!=m_Side_Left.m_Button ){ m_Side_Left.m_Button.SetColor(m_Button.Color); }
			if( null != m_Side_Right && null!=m_Side_Right.m_Button ){ m_Side_Right.m_Button.SetColor(m_Button.Color); }
			if( null != m_Side_Top && null!=m_Side_Top.m_Button ){ m_Side_Top.m_Button.SetColor(m_Button.Color); }
			if( null != m_Backdrop && null!=m_Backdrop.m_Button ){ m_Backdrop.m_Button.SetColor(m_Button.Color); }
		}
	}
	/// <summary>
	/// Passes the same pointer info to every piece that exists; each slot is null-checked here
	/// because ValidRefs is not consulted.
	/// </summary>
	void ButtonDelegate(ref POINTER_INFO ptr)
	{
		if( null != m_Corner_TopLeft && null!=m_Corner_TopLeft.m_Button ){ m_Corner_TopLeft.m_Button.OnInput( ptr ); }
		if( null != m_Corner_TopRight && null!=m_Corner_TopRight.m_Button ){ m_Corner_TopRight.m_Button.OnInput( ptr ); }
		if( null != m_Corner_BottomLeft && null!=m_Corner_BottomLeft.m_Button ){ m_Corner_BottomLeft.m_Button.OnInput( ptr ); }
		if( null != m_Corner_BottomRight && null!=m_Corner_BottomRight.m_Button ){ m_Corner_BottomRight.m_Button.OnInput( ptr ); }
		
		if( null != m_Side_Bottom && null!=m_Side_Bottom.m_Button ){ m_Side_Bottom.m_Button.OnInput( ptr ); }
		if( null != m_Side_Left && null!=m_Side_Left.m_Button ){ m_Side_Left.m_Button.OnInput( ptr ); }
		if( null != m_Side_Right && null!=m_Side_Right.m_Button ){ m_Side_Right.m_Button.OnInput( ptr ); }
		if( null != m_Side_Top && null!=m_Side_Top.m_Button ){ m_Side_Top.m_Button.OnInput( ptr ); }
	
		if( null != m_Backdrop && null!=m_Backdrop.m_Button ){ m_Backdrop.m_Button.OnInput( ptr ); }
	}
	
	private void Arrange()
	{	
		if( true == ValidRefs() )
		{
			if( m_Width < 0.0f )
			{
				m_Width = 0.0f;
			}
			if( m_Height < 0.0f )
			{
				m_Height = 0.0f;
			}
			
			// Example: corners 8 wide and 6 high give a total corner width of 16 and a total
			// corner height of 12.
			m_TotalCornerWidth = m_Corner_TopLeft.m_Button.width + m_Corner_TopRight.m_Button.width;
			m_TotalCornerHeight = m_Corner_TopLeft.m_Button.height + m_Corner_BottomLeft.m_Button.height;
			
			UI_SetX( m_Corner_TopLeft, 0.0f );			UI_SetY( m_Corner_TopLeft, 0.0f );
			UI_SetY( m_Side_Top,0.0f );					UI_SetX( m_Side_Left,0.0f );
			UI_SetX( m_Corner_BottomLeft, 0.0f);		UI_SetY( m_Corner_TopRight, 0.0f );
			
			
			
			// The top-left corner's size is where the middle region starts, both across and down.
			float x = m_Corner_TopLeft.m_Button.width;
			float y = m_Corner_TopLeft.m_Button.height;
			
			//TOP
			{
				// Example: m_Width 40 with corner total 16 gives a top side 24 wide, placed at x
				// 7.5.
				m_Side_Top.m_Button.width = m_Width - m_TotalCornerWidth;
				if( m_Side_Top.m_Button.width < 0.0f ){ m_Side_Top.m_Button.width = 0.0f; }
				UI_SetX( m_Side_Top, x-0.5f );
			}
			//BACKDROP
			{
				m_Backdrop.m_Button.width = m_Width - m_TotalCornerWidth;
				if( m_Backdrop.m_Button.width < 0.0f ){ m_Backdrop.m_Button.width = 0.0f; }
				m_Backdrop.m_Button.height = m_Height - m_TotalCornerHeight;	
				if( m_Backdrop.m_Button.height < 0.0f ){ m_Backdrop.m_Button.height = 0.0f; }
			}
			
			// Right and bottom edges of the middle region: with x 8 and backdrop width 24,
			// recalc_x is 32, so the right side and right corners go at x 31.
			float recalc_x = x + m_Backdrop.m_Button.width ;
			float recalc_y = y + m_Backdrop.m_Button.height;
	
			// With x 8 and y 6 the backdrop sits at (7.5, -5.5); with m_Height 30 it is 18 high,
			// recalc_y is 24 and the bottom row goes at y -23.
			UI_SetX( m_Backdrop, x-0.5f );				UI_SetY( m_Backdrop, -(y-0.5f) );
			
			//BOTTOM
			{
				m_Side_Bottom.m_Button.width = m_Width - m_TotalCornerWidth;
				if( m_Side_Bottom.m_Button.width < 0.0f ){ m_Side_Bottom.m_Button.width = 0.0f; }
				UI_SetX( m_Side_Bottom, x );				UI_SetY( m_Side_Bottom, -(recalc_y-1.0f) );
			}
			//LEFT
			{
				m_Side_Left.m_Button.height = m_Height - m_TotalCornerHeight;
				if( m_Side_Left.m_Button.height < 0.0f ){ m_Side_Left.m_Button.height = 0.0f; }
			}
			//RIGHT
			{
				m_Side_Right.m_Button.height = m_Height - m_TotalCornerHeight;
				if( m_Side_Right.m_Button.height < 0.0f ){ m_Side_Right.m_Button.height = 0.0f; }
			}
			{
				UI_SetX( m_Side_Right, recalc_x-1.0f );		UI_SetY( m_Side_Left, -(y-0.5f) );
				UI_SetY( m_Side_Right, -(y-0.5f) );			UI_SetX( m_Corner_TopRight, recalc_x-1.0f );
				UI_SetX( m_Corner_BottomRight, recalc_x-1.0f);	UI_SetY( m_Corner_BottomRight, -(recalc_y-1.0f) );
				UI_SetY( m_Corner_BottomLeft, -(recalc_y-1.0f) );
				
			}
			
			//ANCHORING
			if( true == AnchorLeft || true == AnchorRight )
			{
				if( AnchorLeft && AnchorRight )
				{
					ShiftAll( new Vector3( -m_Width/2.0f, 0.0f, 0.0f ) );
				}
				else if( AnchorLeft && !AnchorRight )
				{
					
				}
				else if( !AnchorLeft && AnchorRight )
				{
					ShiftAll( new Vector3( -m_Width, 0.0f, 0.0f ) );
				}
			}
			// Vertically, AnchorTop alone keeps the origin at the top; both shift by +m_Height/2,
			// AnchorBottom alone by +m_Height.
			if( true == AnchorTop || true == AnchorBottom )
			{
				if( AnchorTop && AnchorBottom )
				{
					ShiftAll( new Vector3( 0.0f, m_Height/2.0f, 0.0f ) );
				}
				else if( AnchorTop && !AnchorBottom )
				{
					
				}
				else if( !AnchorTop && AnchorBottom )
				{
					ShiftAll( new Vector3( 0.0f, m_Height, 0.0f ) );
				}
			}
	 		
			if( null != m_Button )
			{
				m_Button.width = m_Width;
				m_Button.height = m_Height;
			}
		}
		
	}
	
	/// <summary>
	/// Adds the offset to the local position of all nine pieces; m_Button is not moved.
	/// </summary>
	private void ShiftAll( Vector3 offset )
	{
		UI_ShiftX( m_Corner_TopLeft, offset.x );	UI_ShiftY( m_Corner_TopLeft, offset.y ); UI_ShiftZ( m_Corner_TopLeft, offset.z );
		UI_ShiftX( m_Corner_TopRight, offset.x );	UI_ShiftY( m_Corner_TopRight, offset.y ); UI_ShiftZ( m_Corner_TopRight, offset.z );
		UI_ShiftX( m_Corner_BottomLeft, offset.x );	UI_ShiftY( m_Corner_BottomLeft, offset.y ); UI_ShiftZ( m_Corner_BottomLeft, offset.z );
		UI_ShiftX( m_Corner_BottomRight, offset.x );	UI_ShiftY( m_Corner_BottomRight, offset.y ); UI_ShiftZ( m_Corner_BottomRight, offset.z );
		
		UI_ShiftX( m_Side_Bottom, offset.x );	UI_ShiftY( m_Side_Bottom, offset.y ); UI_ShiftZ( m_Side_Bottom, offset.z );
		UI_ShiftX( m_Side_Left, offset.x );	UI_ShiftY( m_Side_Left, offset.y ); UI_ShiftZ( m_Side_Left, offset.z );
		UI_ShiftX( m_Side_Right, offset.x );	UI_ShiftY( m_Side_Right, offset.y ); UI_ShiftZ( m_Side_Right, offset.z );
		UI_ShiftX( m_Side_Top, offset.x );	UI_ShiftY( m_Side_Top, offset.y ); UI_ShiftZ( m_Side_Top, offset.z );
		UI_ShiftX( m_Backdrop, offset.x );	UI_ShiftY( m_Backdrop, offset.y ); UI_ShiftZ( m_Backdrop, offset.z );
	}
	
	private Vector3 round( Vector3 value )
	{
		value.x = round(value.x);
		value.y = round(value.y);	
		value.z = round(value.z);	
		
		return value;
	}
	
	private float round( float value )
	{
		return Mathf.Floor(value * 2) / 2;	//rounds down to half pixels
	}
	
	private void round( UI_Piece ps )
	{
		ps.m_Button.width = Mathf.Round(ps.m_Button.width);
		ps.m_Button.height = Mathf.Round(ps.m_Button.height);
		
		
	}
	
	/// <summary>
	/// Snaps x and y to the pixel grid and leaves z as it is.
	/// </summary>
	private Vector3 round_p( Vector3 value )
	{
		value.x = RoundToNearestPixel(value.x);
		value.y = RoundToNearestPixel(value.y);	
			
		return value;
	}
	
	/// <summary>
	/// Uses the orthographic size to get pixels per unit, Screen.height / (size*2). Example: height
	/// 768 and size 192 give 2 pixels per unit, so 10.3 becomes 20.6, rounds to 21, and returns
	/// 10.5; without a camera the value comes back unchanged.
	/// </summary>
	private float RoundToNearestPixel(float unityUnits)
	{   
	    if( m_Camera != null )
	    {
	    	float valueInPixels = Screen.height / (m_Camera.orthographicSize * 2) * unityUnits;
	    	valueInPixels = Mathf.Round(valueInPixels);
	    	
	    	float rounded =  valueInPixels / (Screen.height / ((m_Camera.orthographicSize * 2)));
	    	return rounded;
		}
		return unityUnits;
	}
	
	/// <summary>
	/// Two scheduled passes: the second repeats camera and collider setup a second later but
	/// arranges only if the flag was cleared in between.
	/// </summary>
	void OnEnable()
	{
		Invoke("CustomUpdate", 0);
		Invoke("CustomUpdate",1);
	}
	/// <summary>
	/// Cancels any pending pass so a disabled object is not re-arranged.
	/// </summary>
	void OnDisable()
	{
		CancelInvoke("CustomUpdate");
	}
	
	/// <summary>
	/// DestroyImmediate removes the collider at once; the pieces still get pointer events through
	/// ButtonDelegate.
	/// </summary>
	private void RemoveBoxCollider( UIButton button )
	{
		BoxCollider bc = button.GetComponent<BoxCollider>();
		
		if( null != bc )
		{
			DestroyImmediate(bc);	
		}
	}
		
	void CustomUpdate()
	{
		if( Application.isPlaying )
		{
			if( m_Camera != null )
			{
				m_Corner_TopLeft.m_Button.SetCamera( m_Camera );
				m_Corner_TopRight.m_Button.SetCamera(  m_Camera );
				m_Corner_BottomLeft.m_Button.SetCamera( m_Camera );
				m_Corner_BottomRight.m_Button.SetCamera( m_Camera );
				m_Side_Bottom.m_Button.SetCamera(  m_Camera );
				m_Side_Left.m_Button.SetCamera( m_Camera );
				m_Side_Right.m_Button.SetCamera( m_Camera );
				m_Side_Top.m_Button.SetCamera( m_Camera );
				m_Backdrop.m_Button.SetCamera( m_Camera );				
				if( null != m_Button ){ m_Button.SetCamera( m_Camera ); }

				RemoveBoxCollider( m_Corner_TopLeft.m_Button );
				RemoveBoxCollider( m_Corner_TopRight.m_Button );
				RemoveBoxCollider( m_Corner_BottomLeft.m_Button );
				RemoveBoxCollider( m_Corner_BottomRight.m_Button );
				
				RemoveBoxCollider( m_Side_Bottom.m_Button );
				RemoveBoxCollider( m_Side_Left.m_Button );
				RemoveBoxCollider( m_Side_Right.m_Button );
				RemoveBoxCollider( m_Side_Top.m_Button );
				
				RemoveBoxCollider( m_Backdrop.m_Button );
			}
			// The flag is set first so this runs once per Refresh. UpdateCamera is called on every
			// piece before Arrange reads the corner sizes and again after Arrange has changed
			// sizes and positions.
			if( m_HasResized == false && ValidRefs() )
			{
				m_HasResized = true;
				m_Corner_TopLeft.m_Button.UpdateCamera();
				m_Corner_TopRight.m_Button.UpdateCamera();
				m_Corner_BottomLeft.m_Button.UpdateCamera();
				m_Corner_BottomRight.m_Button.UpdateCamera();
				
				m_Side_Bottom.m_Button.UpdateCamera();
				m_Side_Left.m_Button.UpdateCamera();
				m_Side_Right.m_Button.UpdateCamera();
				m_Side_Top.m_Button.UpdateCamera();
					
				m_Backdrop.m_Button.UpdateCamera();
				if( null != m_Button ){ m_Button.SetCamera( m_Camera ); }
				
				
				
				Arrange();
				
				m_Corner_TopLeft.m_Button.UpdateCamera();
				m_Corner_TopRight.m_Button.UpdateCamera();
				m_Corner_BottomLeft.m_Button.UpdateCamera();
				m_Corner_BottomRight.m_Button.UpdateCamera();
				
				m_Side_Bottom.m_Button.UpdateCamera();
				m_Side_Left.m_Button.UpdateCamera();
				m_Side_Right.m_Button.UpdateCamera();
				m_Side_Top.m_Button.UpdateCamera();
					
				m_Backdrop.m_Button.UpdateCamera();
				if( null != m_Button ){ m_Button.SetCamera( m_Camera ); }
			}
			
		}
		else
		{
			// In edit mode each call re-arranges without the flag; Arrange does its own ValidRefs
			// check.
			Arrange();
			
		}
	}
	
	/// <summary>
	/// Each setter replaces one local coordinate and keeps the other two.
	/// </summary>
	private void UI_SetX( UI_Piece ps, float X )
	{
		ps.m_Button.transform.localPosition = new Vector3( X, ps.m_Button.transform.localPosition.y, ps.m_Button.transform.localPosition.z );
	}
	private void UI_SetY( UI_Piece ps, float Y )
	{
		ps.m_Button.transform.localPosition = new Vector3( ps.m_Button.transform.localPosition.x, Y, ps.m_Button.transform.localPosition.z );
	}
	private void UI_SetZ( UI_Piece ps, float Z )
	{
		ps.m_Button.transform.localPosition = new Vector3( ps.m_Button.transform.localPosition.x, ps.m_Button.transform.localPosition.y, Z );
	}
	
	/// <summary>
	/// Each shift adds to one local coordinate; ShiftAll calls all three per piece.
	/// </summary>
	private void UI_ShiftX( UI_Piece ps, float X )
	{
		ps.m_Button.transform.localPosition = new Vector3( ps.m_Button.transform.localPosition.x+X, ps.m_Button.transform.localPosition.y, ps.m_Button.transform.localPosition.z );
	}
	private void UI_ShiftY( UI_Piece ps, float Y )
	{
		ps.m_Button.transform.localPosition = new Vector3( ps.m_Button.transform.localPosition.x, ps.m_Button.transform.localPosition.y+Y, ps.m_Button.transform.localPosition.z );
	}
	private void UI_ShiftZ( UI_Piece ps, float Z )
	{
		ps.m_Button.transform.localPosition = new Vector3( ps.m_Button.transform.localPosition.x, ps.m_Button.transform.localPosition.y, ps.m_Button.transform.localPosition.z+Z );
	}

}
