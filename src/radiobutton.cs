/*
 * Lays out nine sprite pieces (four corners, four sides and a backdrop) as a stretchable frame
 * around a radio button, and keeps their look in step with the button's state. Awake finds the
 * camera under the object tagged UI_Camera and gives it to every piece. Start snaps the root to a
 * whole pixel and subscribes ToggleDelegate to the button. OnEnable schedules CustomUpdate, which
 * runs Arrange on every call in the editor but only once in play mode, until Refresh clears
 * m_HasResized. Arrange sizes the bands from m_Width and m_Height, places each piece in local
 * coordinates with downward as negative Y, then applies the anchor flags.
 */
using System;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable and the invoked CustomUpdate also run in the editor, where the
/// else branch of CustomUpdate re-arranges the frame on each call.
/// </summary>
[ExecuteInEditMode]
public class radiobutton : MonoBehaviour
{
	/// <summary>
	/// Serializable wrapper so each slot shows as a nested field; the code reads only
	/// m_PackedSprite, and ValidRefs tests the wrapper, not this sprite.
	/// </summary>
	[Serializable]
	public class UI_Piece
	{
		public PackedSprite m_PackedSprite;

	}


	/// <summary>
	/// The top-left corner's width and height become the inner offsets x and y in Arrange. Its
	/// width plus the top-right's width, and its height plus the bottom-left's, are the totals
	/// subtracted from the outer size.
	/// </summary>
	public radiobutton.UI_Piece m_Corner_TopLeft;

	public radiobutton.UI_Piece m_Corner_TopRight;

	public radiobutton.UI_Piece m_Corner_BottomLeft;
	
	public radiobutton.UI_Piece m_Corner_BottomRight;
	
	public radiobutton.UI_Piece m_Side_Left;
	
	public radiobutton.UI_Piece m_Side_Right;
	
	public radiobutton.UI_Piece m_Side_Top;

	public radiobutton.UI_Piece m_Side_Bottom;

	/// <summary>
	/// Fills the middle: Arrange stretches it in both directions, while the top and bottom sides
	/// stretch only in width and the left and right sides only in height.
	/// </summary>
	public radiobutton.UI_Piece m_Backdrop;

	/// <summary>
	/// Optional. When set, it is given the camera, sized to the full m_Width by m_Height, and its
	/// value changes drive ToggleDelegate.
	/// </summary>
	public UIRadioBtn m_Button;

	/// <summary>
	/// Outer size of the frame in the sprites' local units. Arrange raises negatives to 0, and a
	/// size below the corner totals leaves the middle bands at zero size.
	/// </summary>
	public float m_Width = 10f;

	public float m_Height = 10f;
	
	
	/// <summary>
	/// Anchor flags pick where the local origin sits. With none set, or only Left or Top, the
	/// origin is the top-left corner. Setting both flags of a pair centres the frame on that axis,
	/// and setting only Right or only Bottom puts the origin on that edge.
	/// </summary>
	public bool AnchorTop;
	public bool AnchorBottom;
	public bool AnchorLeft;
	public bool AnchorRight;
	
	/// <summary>
	/// Sums of the corner sizes, recomputed at the start of each Arrange.
	/// </summary>
	private float m_TotalCornerWidth;
	
	private float m_TotalCornerHeight;
	
	/// <summary>
	/// Set once CustomUpdate has arranged the frame in play mode; Refresh clears it so the next
	/// CustomUpdate arranges again.
	/// </summary>
	private bool m_HasResized;

	/// <summary>
	/// Stays null unless all refs are valid and Awake finds the tagged object with a camera under
	/// it. While null, camera setup and collider removal are skipped, and pixel rounding returns
	/// its input.
	/// </summary>
	private Camera m_Camera;

	/// <summary>
	/// True only if all nine piece wrappers are assigned; it does not look inside them at
	/// m_PackedSprite.
	/// </summary>
	private bool ValidRefs()
	{
		if (this.m_Corner_TopLeft == null || this.m_Corner_TopRight == null || this.m_Corner_BottomLeft == null || this.m_Corner_BottomRight == null)
		{
			return false;
		}
		if (this.m_Side_Left == null || this.m_Side_Right == null || this.m_Side_Top == null || this.m_Side_Bottom == null)
		{
			return false;
		}
		return !(this.m_Backdrop == null);
	}
	
	/// <summary>
	/// Only clears the flag. The new layout happens when CustomUpdate next runs in play mode, and
	/// here that call is scheduled only from OnEnable.
	/// </summary>
	public void Refresh()
	{
		this.m_HasResized = false;
	}
	
	private void Awake()
	{
		if (!this.ValidRefs())
		{
			return;
		}
		// The camera is looked up by tag and taken from a Camera on that object or one of its
		// children.
		GameObject gameObject = GameObject.FindGameObjectWithTag("UI_Camera");
		if (gameObject)
		{
			this.m_Camera = gameObject.GetComponentInChildren<Camera>();
			if (this.m_Camera != null)
			{
                this.m_Corner_TopLeft.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_TopRight.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_BottomLeft.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_BottomRight.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Bottom.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Left.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Right.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Top.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Backdrop.m_PackedSprite.SetCamera(this.m_Camera);
			}
		}
		else
		{
		}
	}
	
	private void Start()
	{
		if (this.m_Camera != null)
		{
			// Snaps the hierarchy's root, not just this object, to the nearest screen pixel on x
			// and y; z is kept.
			Transform root = base.transform.root;
			if (root != null)
			{
				root.position = this.round_p(root.position);
			}
            this.m_Corner_TopLeft.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Corner_TopRight.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Corner_BottomLeft.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Corner_BottomRight.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Side_Bottom.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Side_Left.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Side_Right.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Side_Top.m_PackedSprite.SetCamera(this.m_Camera);
            this.m_Backdrop.m_PackedSprite.SetCamera(this.m_Camera);
			if (this.m_Button != null)
			{
				this.m_Button.SetCamera(this.m_Camera);
			}
		}
		// The delegate is added whether or not a camera was found.
		if (this.m_Button != null)
		{
			this.m_Button.AddValueChangedDelegate(new EZValueChangedDelegate(this.ToggleDelegate));
		}
	}
	
	/// <summary>
	/// Runs on each value change of m_Button. A true Value plays animation index 1 on all nine
	/// pieces and false plays index 0. Then every piece takes the button's current Color, so the
	/// frame tints with it.
	/// </summary>
	private void ToggleDelegate(IUIObject obj)
	{
		// Ignores change events from any other control.
		if (obj == this.m_Button)
		{
			if (this.m_Button.Value)
			{
                this.m_Corner_TopLeft.m_PackedSprite.PlayAnim(1);
                this.m_Corner_TopRight.m_PackedSprite.PlayAnim(1);
                this.m_Corner_BottomLeft.m_PackedSprite.PlayAnim(1);
                this.m_Corner_BottomRight.m_PackedSprite.PlayAnim(1);
                this.m_Side_Bottom.m_PackedSprite.PlayAnim(1);
                this.m_Side_Left.m_PackedSprite.PlayAnim(1);
                this.m_Side_Right.m_PackedSprite.PlayAnim(1);
                this.m_Side_Top.m_PackedSprite.PlayAnim(1);
                this.m_Backdrop.m_PackedSprite.PlayAnim(1);
			}
			else
			{
                this.m_Corner_TopLeft.m_PackedSprite.PlayAnim(0);
                this.m_Corner_TopRight.m_PackedSprite.PlayAnim(0);
                this.m_Corner_BottomLeft.m_PackedSprite.PlayAnim(0);
                this.m_Corner_BottomRight.m_PackedSprite.PlayAnim(0);
                this.m_Side_Bottom.m_PackedSprite.PlayAnim(0);
                this.m_Side_Left.m_PackedSprite.PlayAnim(0);
                this.m_Side_Right.m_PackedSprite.PlayAnim(0);
                this.m_Side_Top.m_PackedSprite.PlayAnim(0);
                this.m_Backdrop.m_PackedSprite.PlayAnim(0);
			}
            this.m_Corner_TopLeft.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Corner_TopRight.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Corner_BottomLeft.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Corner_BottomRight.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Side_Bottom.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Side_Left.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Side_Right.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Side_Top.m_PackedSprite.SetColor(this.m_Button.Color);
            this.m_Backdrop.m_PackedSprite.SetColor(this.m_Button.Color);
		}
	}
	
	/// <summary>
	/// Order matters here. The corner totals and the offsets x and y must be read from the corner
	/// sprites before any band is sized, and right and bottom are derived from the backdrop's size
	/// after it is clamped.
	/// </summary>
	private void Arrange()
	{
		if (this.ValidRefs())
		{
			if (this.m_Width < 0f)
			{
				this.m_Width = 0f;
			}
			if (this.m_Height < 0f)
			{
				this.m_Height = 0f;
			}
            // The horizontal total uses the top corners and the vertical total the left corners;
            // the right and bottom corners' own sizes are not read.
            this.m_TotalCornerWidth = this.m_Corner_TopLeft.m_PackedSprite.width + this.m_Corner_TopRight.m_PackedSprite.width;
            this.m_TotalCornerHeight = this.m_Corner_TopLeft.m_PackedSprite.height + this.m_Corner_BottomLeft.m_PackedSprite.height;
            // Every piece gets both its x and y set absolutely below, so repeated Arrange calls in
            // the editor do not add up the anchor shifts applied at the end.
            this.UI_SetX(this.m_Corner_TopLeft, 0f);
            this.UI_SetY(this.m_Corner_TopLeft, 0f);
            this.UI_SetY(this.m_Side_Top, 0f);
            this.UI_SetX(this.m_Side_Left, 0f);
            this.UI_SetX(this.m_Corner_BottomLeft, 0f);
            this.UI_SetY(this.m_Corner_TopRight, 0f);
            float x = this.m_Corner_TopLeft.m_PackedSprite.width;
            float y = this.m_Corner_TopLeft.m_PackedSprite.height;
            // Example: width 40 with 8-wide corners gives a top band 24 wide; a width of 10 would
            // give -6, which is clamped to 0.
            this.m_Side_Top.m_PackedSprite.width = this.m_Width - this.m_TotalCornerWidth;
            if (this.m_Side_Top.m_PackedSprite.width < 0f)
			{
                this.m_Side_Top.m_PackedSprite.width = 0f;
			}
            // The top band and the backdrop start half a unit left of the corner edge, and the
            // backdrop and side bands start half a unit above it, so they slightly overlap the
            // top-left corner.
            this.UI_SetX(this.m_Side_Top, x - 0.5f);
            this.m_Backdrop.m_PackedSprite.width = this.m_Width - this.m_TotalCornerWidth;
            if (this.m_Backdrop.m_PackedSprite.width < 0f)
			{
                this.m_Backdrop.m_PackedSprite.width = 0f;
			}
            this.m_Backdrop.m_PackedSprite.height = this.m_Height - this.m_TotalCornerHeight;
            if (this.m_Backdrop.m_PackedSprite.height < 0f)
			{
                this.m_Backdrop.m_PackedSprite.height = 0f;
			}
            // right and bottom are the left and top edges of the right and bottom bands. Example:
            // width 40 with two 8-wide corners gives a backdrop 24 wide and right = 8 + 24 = 32;
            // the right pieces then sit at x 31.
            float right = x + this.m_Backdrop.m_PackedSprite.width;
            float bottom = y + this.m_Backdrop.m_PackedSprite.height;
            this.UI_SetX(this.m_Backdrop, x - 0.5f);
            this.UI_SetY(this.m_Backdrop, -(y - 0.5f));
            this.m_Side_Bottom.m_PackedSprite.width = this.m_Width - this.m_TotalCornerWidth;
            if (this.m_Side_Bottom.m_PackedSprite.width < 0f)
			{
                this.m_Side_Bottom.m_PackedSprite.width = 0f;
			}
            this.UI_SetX(this.m_Side_Bottom, x);
            // Right and bottom pieces sit one unit inside right/bottom, so neighbouring sprites
            // overlap by a pixel instead of leaving a gap after rounding.
            this.UI_SetY(this.m_Side_Bottom, -(bottom - 1f));
            // Example: height 30 with 8-tall corners gives side bands 14 tall, so bottom is 22 and
            // the bottom row sits at y -21.
            this.m_Side_Left.m_PackedSprite.height = this.m_Height - this.m_TotalCornerHeight;
            if (this.m_Side_Left.m_PackedSprite.height < 0f)
			{
                this.m_Side_Left.m_PackedSprite.height = 0f;
			}
            this.m_Side_Right.m_PackedSprite.height = this.m_Height - this.m_TotalCornerHeight;
            if (this.m_Side_Right.m_PackedSprite.height < 0f)
			{
                this.m_Side_Right.m_PackedSprite.height = 0f;
			}
            this.UI_SetX(this.m_Side_Right, right - 1f);
            this.UI_SetY(this.m_Side_Left, -(y - 0.5f));
            this.UI_SetY(this.m_Side_Right, -(y - 0.5f));
            this.UI_SetX(this.m_Corner_TopRight, right - 1f);
            this.UI_SetX(this.m_Corner_BottomRight, right - 1f);
            this.UI_SetY(this.m_Corner_BottomRight, -(bottom - 1f));
            this.UI_SetY(this.m_Corner_BottomLeft, -(bottom - 1f));
			// Example: width 40 with only AnchorRight shifts every piece by -40, placing the
			// frame's right edge near x 0. With both Left and Right set, the shift is -20, which
			// centres the frame.
			if (this.AnchorLeft || this.AnchorRight)
			{
				if (this.AnchorLeft && this.AnchorRight)
				{
					this.ShiftAll(new Vector3(-this.m_Width / 2f, 0f, 0f));
				}
				else if (this.AnchorLeft && !this.AnchorRight)
				{
				}
				else if (!this.AnchorLeft && this.AnchorRight)
				{
					this.ShiftAll(new Vector3(-this.m_Width, 0f, 0f));
				}
			}
			// Positive Y is up, so with only AnchorBottom a height of 30 lifts every piece by 30
			// and the bottom edge lands near y 0. With both flags set, the lift is half the
			// height.
			if (this.AnchorTop || this.AnchorBottom)
			{
				if (this.AnchorTop && this.AnchorBottom)
				{
					this.ShiftAll(new Vector3(0f, this.m_Height / 2f, 0f));
				}
				else if (this.AnchorTop && !this.AnchorBottom)
				{
				}
				else if (!this.AnchorTop && this.AnchorBottom)
				{
					this.ShiftAll(new Vector3(0f, this.m_Height, 0f));
				}
			}
			if (this.m_Button != null)
			{
				// The button covers the whole outer size, not just the backdrop.
				this.m_Button.width = this.m_Width;
				this.m_Button.height = this.m_Height;
			}
		}
	}
	
	/// <summary>
	/// Moves all nine pieces by the same local offset, so their layout relative to each other is
	/// kept.
	/// </summary>
	private void ShiftAll(Vector3 offset)
	{
        this.UI_ShiftX(this.m_Corner_TopLeft, offset.x);
        this.UI_ShiftY(this.m_Corner_TopLeft, offset.y);
        this.UI_ShiftZ(this.m_Corner_TopLeft, offset.z);
        this.UI_ShiftX(this.m_Corner_TopRight, offset.x);
        this.UI_ShiftY(this.m_Corner_TopRight, offset.y);
        this.UI_ShiftZ(this.m_Corner_TopRight, offset.z);
        this.UI_ShiftX(this.m_Corner_BottomLeft, offset.x);
        this.UI_ShiftY(this.m_Corner_BottomLeft, offset.y);
        this.UI_ShiftZ(this.m_Corner_BottomLeft, offset.z);
        this.UI_ShiftX(this.m_Corner_BottomRight, offset.x);
        this.UI_ShiftY(this.m_Corner_BottomRight, offset.y);
        this.UI_ShiftZ(this.m_Corner_BottomRight, offset.z);
        this.UI_ShiftX(this.m_Side_Bottom, offset.x);
        this.UI_ShiftY(this.m_Side_Bottom, offset.y);
        this.UI_ShiftZ(this.m_Side_Bottom, offset.z);
        this.UI_ShiftX(this.m_Side_Left, offset.x);
        this.UI_ShiftY(this.m_Side_Left, offset.y);
        this.UI_ShiftZ(this.m_Side_Left, offset.z);
        this.UI_ShiftX(this.m_Side_Right, offset.x);
        this.UI_ShiftY(this.m_Side_Right, offset.y);
        this.UI_ShiftZ(this.m_Side_Right, offset.z);
        this.UI_ShiftX(this.m_Side_Top, offset.x);
        this.UI_ShiftY(this.m_Side_Top, offset.y);
        this.UI_ShiftZ(this.m_Side_Top, offset.z);
        this.UI_ShiftX(this.m_Backdrop, offset.x);
        this.UI_ShiftY(this.m_Backdrop, offset.y);
        this.UI_ShiftZ(this.m_Backdrop, offset.z);
	}
	
	/// <summary>
	/// Applies the half-unit floor below to each component.
	/// </summary>
	private Vector3 round(Vector3 value)
	{
		value.x = this.round(value.x);
		value.y = this.round(value.y);
		value.z = this.round(value.z);
		return value;
	}
	
	/// <summary>
	/// Floors to the next lower multiple of 0.5: 3.7 gives floor(7.4)/2 = 3.5, and -0.2 gives
	/// floor(-0.4)/2 = -0.5.
	/// </summary>
	private float round(float value)
	{
		return Mathf.Floor(value * 2f) / 2f;
	}
	
	/// <summary>
	/// Rounds a piece's sprite size to whole units with Mathf.Round.
	/// </summary>
	private void round(radiobutton.UI_Piece ps)
	{
        ps.m_PackedSprite.width = Mathf.Round(ps.m_PackedSprite.width);
        ps.m_PackedSprite.height = Mathf.Round(ps.m_PackedSprite.height);
	}
	
	/// <summary>
	/// Snaps x and y to screen pixels and leaves z as it is.
	/// </summary>
	private Vector3 round_p(Vector3 value)
	{
		value.x = this.RoundToNearestPixel(value.x);
		value.y = this.RoundToNearestPixel(value.y);
		return value;
	}
	
	/// <summary>
	/// Converts units to pixels from the orthographic view height, rounds, and converts back.
	/// Example: Screen.height 600 and orthographicSize 5 give 60 pixels per unit, so 1.23 becomes
	/// 73.8, rounds to 74 and returns about 1.2333. Without a camera the value is returned
	/// unchanged.
	/// </summary>
	private float RoundToNearestPixel(float unityUnits)
	{
		if (this.m_Camera != null)
		{
			float valueInPixels = (float)Screen.height / (this.m_Camera.orthographicSize * 2f) * unityUnits;
			valueInPixels = Mathf.Round(valueInPixels);
			float result = valueInPixels / ((float)Screen.height / (this.m_Camera.orthographicSize * 2f));
			return result;
		}
		return unityUnits;
	}
	
	private void OnEnable()
	{
		// Schedules CustomUpdate with no delay and again after one second. In play mode, the
		// second call repeats camera setup and collider removal, but it arranges again only if
		// Refresh was called in between.
		base.Invoke("CustomUpdate", 0f);
		base.Invoke("CustomUpdate", 1f);
	}
	
	private void OnDisable()
	{
		// Drops any pending CustomUpdate calls, so a disable within the first second cancels the
		// delayed pass.
		base.CancelInvoke("CustomUpdate");
	}
	
	/// <summary>
	/// Destroys the BoxCollider on the sprite's object immediately, if there is one.
	/// </summary>
	private void RemoveBoxCollider(PackedSprite packed_sprite)
	{
		BoxCollider component = packed_sprite.GetComponent<BoxCollider>();
		if (component != null)
		{
			UnityEngine.Object.DestroyImmediate(component);
		}
	}
	
	private void CustomUpdate()
	{
		// In play mode, layout runs once per m_HasResized cycle; in the editor, the else branch
		// arranges on every call.
		if (Application.isPlaying)
		{
			if (this.m_Camera != null)
			{
                this.m_Corner_TopLeft.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_TopRight.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_BottomLeft.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Corner_BottomRight.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Bottom.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Left.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Right.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Side_Top.m_PackedSprite.SetCamera(this.m_Camera);
                this.m_Backdrop.m_PackedSprite.SetCamera(this.m_Camera);
				if (this.m_Button != null)
				{
					this.m_Button.SetCamera(this.m_Camera);
				}
                this.RemoveBoxCollider(this.m_Corner_TopLeft.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Corner_TopRight.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Corner_BottomLeft.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Corner_BottomRight.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Side_Bottom.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Side_Left.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Side_Right.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Side_Top.m_PackedSprite);
                this.RemoveBoxCollider(this.m_Backdrop.m_PackedSprite);
			}
			// The flag is set before the work, so this block runs once until Refresh. UpdateCamera
			// is called on every piece on both sides of Arrange, and the button's camera is set
			// again after each round.
			if (!this.m_HasResized && this.ValidRefs())
			{
				this.m_HasResized = true;
                this.m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
                this.m_Corner_TopRight.m_PackedSprite.UpdateCamera();
                this.m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
                this.m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
                this.m_Side_Bottom.m_PackedSprite.UpdateCamera();
                this.m_Side_Left.m_PackedSprite.UpdateCamera();
                this.m_Side_Right.m_PackedSprite.UpdateCamera();
                this.m_Side_Top.m_PackedSprite.UpdateCamera();
                this.m_Backdrop.m_PackedSprite.UpdateCamera();
				if (this.m_Button != null)
				{
					this.m_Button.SetCamera(this.m_Camera);
				}
				this.Arrange();
                this.m_Corner_TopLeft.m_PackedSprite.UpdateCamera();
                this.m_Corner_TopRight.m_PackedSprite.UpdateCamera();
                this.m_Corner_BottomLeft.m_PackedSprite.UpdateCamera();
                this.m_Corner_BottomRight.m_PackedSprite.UpdateCamera();
                this.m_Side_Bottom.m_PackedSprite.UpdateCamera();
                this.m_Side_Left.m_PackedSprite.UpdateCamera();
                this.m_Side_Right.m_PackedSprite.UpdateCamera();
                this.m_Side_Top.m_PackedSprite.UpdateCamera();
                this.m_Backdrop.m_PackedSprite.UpdateCamera();
				if (this.m_Button != null)
				{
					this.m_Button.SetCamera(this.m_Camera);
				}
			}
		}
		else
		{
			this.Arrange();
		}
	}
	
	/// <summary>
	/// The UI_Set helpers each replace one local coordinate of the piece's sprite and keep the
	/// other two; positions are relative to the sprite's parent.
	/// </summary>
	private void UI_SetX(radiobutton.UI_Piece ps, float X)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(X, ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z);
	}
	
	private void UI_SetY(radiobutton.UI_Piece ps, float Y)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, Y, ps.m_PackedSprite.transform.localPosition.z);
	}
	
	private void UI_SetZ(radiobutton.UI_Piece ps, float Z)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y, Z);
	}
	
	/// <summary>
	/// The UI_Shift helpers each add an offset to one local coordinate. ShiftAll uses them after
	/// Arrange has set absolute positions.
	/// </summary>
	private void UI_ShiftX(radiobutton.UI_Piece ps, float X)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x + X, ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z);
	}
	
	private void UI_ShiftY(radiobutton.UI_Piece ps, float Y)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y + Y, ps.m_PackedSprite.transform.localPosition.z);
	}
	
	private void UI_ShiftZ(radiobutton.UI_Piece ps, float Z)
	{
        ps.m_PackedSprite.transform.localPosition = new Vector3(ps.m_PackedSprite.transform.localPosition.x, ps.m_PackedSprite.transform.localPosition.y, ps.m_PackedSprite.transform.localPosition.z + Z);
	}
}
