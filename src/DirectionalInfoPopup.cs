/*
 * Lays out a resizable info popup with pre-title, title, two descriptions and optional spawned
 * content, plus an arrow that points from the popup's edge toward a target object. The property
 * setters only store values and set HasChanged. Update repositions and rotates the arrow every
 * frame, and redoes the background, text and content layout only when HasChanged or forceupdate is
 * set. Setup assigns everything in one call and runs Update immediately, so the popup is laid out
 * without waiting a frame.
 */
using UnityEngine;

public class DirectionalInfoPopup : MonoBehaviour
{
	/// <summary>
	/// Flags combine, so one horizontal and one vertical side can be set together; Update treats
	/// that pair as a corner.
	/// </summary>
	[System.Flags]
	public enum OrientationFlags
	{
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8
	}

    public GameObject m_BackingShifter;
    public GameObject m_ArrowTarget;
	public GameObject m_ArrowHolder;
	public window m_Background;
	public window m_BackgroundHeader;
    public SpriteText m_PreTitle;
    public SpriteText m_Title;
    public SpriteText m_MainDescription;
    public SpriteText m_SecondaryDescription;
    public Object m_ContentToSpawnInTitleRightSide;
    public Object m_ContentToSpawnInCenter;
    private GameObject m_ContentSpawned1;
    private GameObject m_ContentSpawned2;
    /// <summary>
    /// Receives the pixel height of the main description's displayed lines on each layout pass.
    /// </summary>
    public float testshits;

    /// <summary>
    /// Backing store for Width and Height. Update also raises either axis to 185 when it is written
    /// directly, but doing so does not set HasChanged.
    /// </summary>
    public Vector2 _dimensions = new Vector2(512.0f, 185f);
    public string _pre_title = string.Empty;
    public string _title = string.Empty;
    public string _main_desc = string.Empty;
    public string _second_desc = string.Empty;

    public bool forceupdate = true;

    /// <summary>
    /// Values below 185 are raised to 185, and every assignment sets HasChanged, even when the
    /// value is unchanged.
    /// </summary>
    public float Width
    {
        get { return _dimensions.x; }
        set
        {
            if (value < 185f)
                value = 185f;
            _dimensions.x = value;
            HasChanged = true;
        }
    }
    public float Height
    {
        get { return _dimensions.y; }
        set
        {
			if (value < 185f)
                value = 185f;
			_dimensions.y = value;
            HasChanged = true;
        }
    }
    /// <summary>
    /// Each text setter only stores the string and sets HasChanged; the label itself is updated
    /// during the next layout pass in Update.
    /// </summary>
    public string PreTitle
    {
        get { return _pre_title; }
        set
        {
            _pre_title = value;
            HasChanged = true;
        }
    }
    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            HasChanged = true;
        }
    }
    public string MainDescription
    {
        get { return _main_desc; }
        set
        {
            _main_desc = value;
            HasChanged = true;
        }
    }
    public string SecondaryDescription
    {
        get { return _second_desc; }
        set
        {
            _second_desc = value;
            HasChanged = true;
        }
    }

    /// <summary>
    /// Recomputed from zero on every Update; zero means the arrow target lies inside the box.
    /// </summary>
    private OrientationFlags Orientation { get; set; }
    public bool HasChanged { get; private set; }

    /// <summary>
    /// Ensures an arrow target exists and parents it at this popup's centre, so Update can always
    /// read its local position.
    /// </summary>
    private void Awake()
    {
        if (m_ArrowTarget == null)
        {
            m_ArrowTarget = new GameObject("arrow_target");
        }
        m_ArrowTarget.transform.parent = transform;
        m_ArrowTarget.transform.localPosition = Vector3.zero;
        HasChanged = true;
    }
    private void Start()
    {
        HasChanged = true;
    }
    /// <summary>
    /// Uses the popup's own position as both the position and the arrow target, which puts the
    /// target at the centre so the arrow sits mid-box. The stored size and texts are kept.
    /// </summary>
    public void Setup()
    {
        Setup(transform.position, transform.position, new Vector2(Width, Height), PreTitle, Title, MainDescription, SecondaryDescription);
    }
	
    /// <summary>
    /// Null or empty strings and null content leave the previous values in place. Dimensions pass
    /// through the setters, so each axis is at least 185.
    /// </summary>
    public void Setup(Vector3 position, Vector3 target, Vector2 dimensions, string pre_title, string title, string main_desc, string second_desc, Object content_to_spawn_in_center = null, Object content_to_spawn_in_title_right_side = null)
    {
        transform.position = position;
        m_ArrowTarget.transform.position = target;
        Width = dimensions.x;
        Height = dimensions.y;
        if (!string.IsNullOrEmpty(pre_title))
        {
            PreTitle = pre_title;
        }
        if (!string.IsNullOrEmpty(title))
        {
            Title = title;
        }
        if (!string.IsNullOrEmpty(main_desc))
        {
            MainDescription = main_desc;
        }
        if (!string.IsNullOrEmpty(second_desc))
        {
            SecondaryDescription = second_desc;
        }
        if (content_to_spawn_in_center != null)
        {
            m_ContentToSpawnInCenter = content_to_spawn_in_center;
        }
        if (content_to_spawn_in_title_right_side != null)
        {
            m_ContentToSpawnInTitleRightSide = content_to_spawn_in_title_right_side;
        }

        HasChanged = true;
        // Calling Update directly lays the popup out in the same frame.
        Update();
    }
    /// <summary>
    /// The target's local position is measured from the popup's centre, while the arrow holder uses
    /// coordinates from the top-left corner (x from 0 to Width, y from -Height to 0). Adding
    /// Width/2 and subtracting Height/2 converts between the two.
    /// </summary>
    private void Update()
    {
		float offs = 20;
        if (_dimensions.x < 185)
        {
            _dimensions.x = 185;
        }
        if (_dimensions.y < 185)
        {
            _dimensions.y = 185;
        }
        Orientation = 0;
        // Example: with Width 512 and Height 185, a target at local (300, 10) sets Right because
        // 300 >= 256. The holder goes to x = 492 and y = 10 - 92.5 = -82.5, and since 10 < 92.5 no
        // vertical flag is set.
        if (m_ArrowTarget.transform.localPosition.x >= Width / 2f)
        {
            Orientation |= OrientationFlags.Right;
			m_ArrowHolder.transform.localPosition = new Vector3(Width - offs, m_ArrowTarget.transform.localPosition.y - Height / 2f, m_ArrowHolder.transform.localPosition.z);
        }
        else if (m_ArrowTarget.transform.localPosition.x <= -Width / 2f)
        {
            Orientation |= OrientationFlags.Left;
			m_ArrowHolder.transform.localPosition = new Vector3(offs, m_ArrowTarget.transform.localPosition.y - Height / 2f, m_ArrowHolder.transform.localPosition.z);
        }
        if (m_ArrowTarget.transform.localPosition.y >= Height / 2f)
        {
            Orientation |= OrientationFlags.Top;
			m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowTarget.transform.localPosition.x + Width / 2f, - offs, m_ArrowHolder.transform.localPosition.z);
        }
        else if (m_ArrowTarget.transform.localPosition.y <= - Height / 2f)
        {
            Orientation |= OrientationFlags.Bottom;
			m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowTarget.transform.localPosition.x + Width / 2f, -Height + offs, m_ArrowHolder.transform.localPosition.z);
        }
		
		// Along the chosen edge the holder stays at least 24 units from each end, so the arrow
		// never runs past the box's ends.
		float clampSlot = 24f;
		
		if((Orientation & OrientationFlags.Left) == OrientationFlags.Left) {
			if(m_ArrowHolder.transform.localPosition.y < -Height + clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowHolder.transform.localPosition.x,-Height + clampSlot, m_ArrowHolder.transform.localPosition.z);
			}
			if(m_ArrowHolder.transform.localPosition.y > -clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowHolder.transform.localPosition.x,-clampSlot, m_ArrowHolder.transform.localPosition.z);
			}
		}
		if((Orientation & OrientationFlags.Right) == OrientationFlags.Right) {
			if(m_ArrowHolder.transform.localPosition.y < -Height + clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowHolder.transform.localPosition.x,-Height + clampSlot, m_ArrowHolder.transform.localPosition.z);
			}
			if(m_ArrowHolder.transform.localPosition.y > -clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(m_ArrowHolder.transform.localPosition.x,-clampSlot, m_ArrowHolder.transform.localPosition.z);
			}
		}
		if((Orientation & OrientationFlags.Top) == OrientationFlags.Top) {
			if(m_ArrowHolder.transform.localPosition.x < clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(clampSlot,m_ArrowHolder.transform.localPosition.y, m_ArrowHolder.transform.localPosition.z);
			}
			if(m_ArrowHolder.transform.localPosition.x > Width - clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(Width-clampSlot,m_ArrowHolder.transform.localPosition.y, m_ArrowHolder.transform.localPosition.z);
			}
		}
		if((Orientation & OrientationFlags.Bottom) == OrientationFlags.Bottom) {
			if(m_ArrowHolder.transform.localPosition.x < clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(clampSlot,m_ArrowHolder.transform.localPosition.y, m_ArrowHolder.transform.localPosition.z);
			}
			if(m_ArrowHolder.transform.localPosition.x > Width - clampSlot) {
				m_ArrowHolder.transform.localPosition = new Vector3(Width-clampSlot,m_ArrowHolder.transform.localPosition.y, m_ArrowHolder.transform.localPosition.z);
			}
		}
		
		// When the target lies past both a horizontal and a vertical edge, the arrow snaps to that
		// corner, inset by offs on both axes.
		if((Orientation & OrientationFlags.Left) == OrientationFlags.Left && (Orientation & OrientationFlags.Top) == OrientationFlags.Top) {
			m_ArrowHolder.transform.localPosition = new Vector3(offs,-offs, 0);
		}else if((Orientation & OrientationFlags.Right) == OrientationFlags.Right && (Orientation & OrientationFlags.Top) == OrientationFlags.Top) {
			m_ArrowHolder.transform.localPosition = new Vector3(Width - offs,-offs, 0);
		}else if((Orientation & OrientationFlags.Left) == OrientationFlags.Left && (Orientation & OrientationFlags.Bottom) == OrientationFlags.Bottom) {
			m_ArrowHolder.transform.localPosition = new Vector3(offs,-Height + offs, 0);
		}else if((Orientation & OrientationFlags.Right) == OrientationFlags.Right && (Orientation & OrientationFlags.Bottom) == OrientationFlags.Bottom) {
			m_ArrowHolder.transform.localPosition = new Vector3(Width - offs,-Height + offs, 0);
		}
		
		// A target inside the box leaves the arrow at the centre.
		if(Orientation == 0) {
			m_ArrowHolder.transform.localPosition = new Vector3(Width / 2f, - Height / 2f, 0);
		}
		
		// Atan2 gives the world angle to the target; subtracting 90 degrees turns the holder's
		// local up axis toward that direction.
		Vector3 dir = m_ArrowTarget.transform.position - m_ArrowHolder.transform.position;
		m_ArrowHolder.transform.localRotation = Quaternion.AngleAxis((Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg) - 90, Vector3.forward);			
		

        // Layout work runs only on a change, unless forceupdate is set, in which case it runs
        // every frame.
        if (HasChanged || forceupdate)
        {
            m_Background.m_Width = Width;
            m_Background.m_Height = Height;
            m_BackgroundHeader.m_Width = Width - 30f;
            HasChanged = false;
            m_Background.Refresh();
            m_BackgroundHeader.Refresh();
            // Moving the backing by half the size places its top-left corner at the popup's centre
            // offset, which is the origin that the positions below use.
            m_BackingShifter.transform.localPosition = new Vector3(-(Width / 2f),(Height / 2f),0);
            m_PreTitle.SetMaxWidth(Width - 24);
            m_Title.SetMaxWidth(Width - 24);
            m_MainDescription.SetMaxWidth(Width - 24);
            m_SecondaryDescription.SetMaxWidth(Width - 24);
			
            // Clips the main description to the background's width, from its top edge down to 54
            // units above the bottom.
            m_MainDescription.ClippingRect = new Rect3D(new Vector3(m_Background.transform.position.x, m_Background.transform.position.y, m_Background.transform.position.z),
                                                        new Vector3(m_Background.transform.position.x + Width, m_Background.transform.position.y, m_Background.transform.position.z),
                                                        new Vector3(m_Background.transform.position.x, m_Background.transform.position.y - (Height - 54f), m_Background.transform.position.z));
			testshits = (m_MainDescription.GetDisplayLineCount() * m_MainDescription.LineSpan) + (m_MainDescription.lineSpacing * m_MainDescription.GetDisplayLineCount());

            m_PreTitle.Text = PreTitle;
            m_Title.Text = Title;
            m_MainDescription.Text = MainDescription;
            m_SecondaryDescription.Text = SecondaryDescription;
            m_MainDescription.transform.localPosition = new Vector3(Width / 2f, m_MainDescription.transform.localPosition.y, m_MainDescription.transform.localPosition.z);
            m_SecondaryDescription.transform.localPosition = new Vector3(Width / 2f, -Height + 34f, m_SecondaryDescription.transform.localPosition.z);
            // Each content object is created only once, while its spawned reference is null, and
            // is repositioned on every layout pass to follow size changes.
            if (m_ContentToSpawnInCenter != null && m_ContentSpawned1 == null)
            {
                m_ContentSpawned1 = Instantiate(m_ContentToSpawnInCenter) as GameObject;
                m_ContentSpawned1.transform.parent = m_BackingShifter.transform;
            }
            if (m_ContentSpawned1 != null)
            {
                m_ContentSpawned1.transform.localPosition = new Vector3(Width / 2f, -Height / 2f - 48f, -1);
            }
            if (m_ContentToSpawnInTitleRightSide != null && m_ContentSpawned2 == null)
            {
                m_ContentSpawned2 = Instantiate(m_ContentToSpawnInTitleRightSide) as GameObject;
                m_ContentSpawned2.transform.parent = m_BackingShifter.transform;
            }
            if (m_ContentSpawned2 != null)
            {
                m_ContentSpawned2.transform.localPosition = new Vector3(Width - 48f, -40f, -1);
            }
        }
    }

    private void OnDrawGizmos()
    {
    }
}
