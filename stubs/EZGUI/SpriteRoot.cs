// Stand-in for the EZ GUI-style sprite library: the sprite classes (SpriteRoot, SpriteBase, AutoSpriteBase,
// PackedSprite, AutoSprite) and their animation list. No mesh is drawn: a sprite keeps its size, colour,
// camera, anchor, texture, UVs, hidden flag and the animation or state it is showing, and returns them.
using UnityEngine;

/// <summary>One named animation (state) of a sprite.</summary>
[System.Serializable]
public class UVAnimation
{
	public string name = string.Empty;
	/// <summary>Number of frames; a frame set with SetFrame is kept within it when it is known.</summary>
	public int frameCount;
}

/// <summary>The root of every sprite: size, colour, camera, anchor, texture and visibility.</summary>
[RequireComponent(typeof(MeshRenderer))]
public class SpriteRoot : MonoBehaviour
{
	/// <summary>Where the sprite's origin sits on it.</summary>
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT,
		MIDDLE_CENTER,
		BOTTOM_RIGHT,
		LOWER_LEFT,
		LOWER_RIGHT
	}

	public float width;
	public float height;
	public Color color = Color.white;
	public Camera renderCamera;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	/// <summary>When set, CalcSize takes the size from the texture and the UVs.</summary>
	public bool autoResize;

	protected bool m_hidden;
	protected bool m_clipped;
	protected Texture2D m_texture;
	protected Rect m_uvs = new Rect(0f, 0f, 1f, 1f);

	public Color Color
	{
		get { return color; }
	}

	public Camera RenderCamera
	{
		get { return renderCamera; }
		set { SetCamera(value); }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
		ShowRenderer();
	}

	/// <summary>Set by a scroll list for a row outside its viewable area: the row is not drawn but stays in place.</summary>
	public bool Clipped
	{
		get { return m_clipped; }
		set
		{
			m_clipped = value;
			ShowRenderer();
		}
	}

	void ShowRenderer()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !m_hidden && !m_clipped;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	public virtual void SetCamera(Camera c)
	{
		renderCamera = c;
		CalcSize();
	}

	/// <summary>Recomputes what depends on the camera (the size, when it follows the texture).</summary>
	public virtual void UpdateCamera()
	{
		SetCamera(renderCamera);
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void Setup(float w, float h)
	{
		SetSize(w, h);
	}

	public void SetAnchor(ANCHOR_METHOD a)
	{
		anchor = a;
	}

	public void SetTexture(Texture2D tex)
	{
		m_texture = tex;
		Renderer r = GetComponent<Renderer>();
		if (r != null && r.sharedMaterial != null)
			r.sharedMaterial.mainTexture = tex;
	}

	public void SetUVs(Rect uvs)
	{
		m_uvs = uvs;
		CalcSize();
	}

	/// <summary>With autoResize, the size is the UV area of the texture in pixels.</summary>
	public void CalcSize()
	{
		if (autoResize && m_texture != null)
		{
			width = m_uvs.width * m_texture.width;
			height = m_uvs.height * m_texture.height;
		}
	}
}

/// <summary>A sprite that plays animations: the one it shows is kept by index and name.</summary>
public class SpriteBase : SpriteRoot
{
	public UVAnimation[] animations = new UVAnimation[0];

	protected int m_curAnimIndex = -1;
	protected string m_curAnimName = string.Empty;
	protected int m_curFrame;

	public int CurAnimIndex
	{
		get { return m_curAnimIndex; }
	}

	public UVAnimation GetAnim(string name)
	{
		int i = GetStateIndex(name);
		return i < 0 ? null : animations[i];
	}

	/// <summary>Index of the animation (state) of that name, or -1.</summary>
	public int GetStateIndex(string name)
	{
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i] != null && animations[i].name == name)
				return i;
		}
		return -1;
	}

	/// <summary>Shows animation number index; the index is kept even where the art's frames are missing.</summary>
	public virtual void PlayAnim(int index)
	{
		m_curAnimIndex = index;
		m_curAnimName = (index >= 0 && index < animations.Length && animations[index] != null) ? animations[index].name : string.Empty;
		m_curFrame = 0;
	}

	/// <summary>Shows the animation of that name; an unknown name leaves the index at -1 and keeps the name.</summary>
	public virtual void PlayAnim(string name)
	{
		m_curAnimIndex = GetStateIndex(name);
		m_curAnimName = name ?? string.Empty;
		m_curFrame = 0;
	}

	public void PlayAnim(UVAnimation anim)
	{
		if (anim == null)
			return;
		m_curAnimIndex = System.Array.IndexOf(animations, anim);
		m_curAnimName = anim.name;
		m_curFrame = 0;
	}
}

/// <summary>A sprite whose animations are its states.</summary>
public class AutoSpriteBase : SpriteBase
{
	public UVAnimation[] States
	{
		get { return animations; }
	}

	public virtual void SetState(int index)
	{
		PlayAnim(index);
	}

	/// <summary>Shows one frame of one animation.</summary>
	public void SetFrame(int anim, int frame)
	{
		PlayAnim(anim);
		if (anim >= 0 && anim < animations.Length && animations[anim] != null && animations[anim].frameCount > 0)
			frame = Mathf.Clamp(frame, 0, animations[anim].frameCount - 1);
		m_curFrame = frame;
	}
}

/// <summary>A sprite whose frames are packed into one atlas.</summary>
public class PackedSprite : AutoSpriteBase
{
}

/// <summary>A sprite set up from code with its own texture and UVs.</summary>
public class AutoSprite : AutoSpriteBase
{
}
