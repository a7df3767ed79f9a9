// Stand-in for the EZ GUI-style sprite library: SpriteText, a text label drawn from a bitmap font, and Rect3D.
// No mesh is drawn: the label keeps its text, colour, size, font, anchor, alignment, wrap width and hidden
// flag. Widths are measured with a nominal glyph advance of half the character size, since no font
// metrics are at hand. What the label shows (for the Player's `look`) is its text without colour codes.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>A rectangle in 3D space given by three of its corners.</summary>
public struct Rect3D
{
	public Vector3 topLeft;
	public Vector3 topRight;
	public Vector3 bottomLeft;

	public Rect3D(Vector3 tl, Vector3 tr, Vector3 bl)
	{
		topLeft = tl;
		topRight = tr;
		bottomLeft = bl;
	}
}

public class SpriteText : MonoBehaviour, StandIn.IShowsText
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Middle_Left
	}

	public enum Alignment_Type
	{
		Left
	}

	/// <summary>Colour codes inside a text: "[#RRGGBB]" ... "[#]" and a Color written as text, "RGBA(r, g, b, a)".</summary>
	static readonly Regex ColourCodes = new Regex(@"\[#[0-9A-Fa-f]{6,8}\]|\[#\]|RGBA\([^)]*\)");

	/// <summary>Width of one glyph as a share of the character size, where no font metrics are known.</summary>
	const float GlyphAdvance = 0.5f;

	public string text = string.Empty;
	public Color color = Color.white;
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public float maxWidth;
	public TextAsset font;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public Alignment_Type alignment = Alignment_Type.Left;

	protected bool m_hidden;
	protected Material m_material;
	protected Rect3D m_clippingRect;
	protected bool m_clipped;
	protected float m_totalWidth;
	protected float m_totalHeight;
	protected int m_displayLineCount;

	public string Text
	{
		get { return text; }
		set
		{
			text = value ?? string.Empty;
			UpdateMesh();
		}
	}

	public Color Color
	{
		get { return color; }
	}

	/// <summary>Distance from one line to the next.</summary>
	public float LineSpan
	{
		get { return characterSize * lineSpacing; }
	}

	/// <summary>Width of the widest shown line.</summary>
	public float TotalWidth
	{
		get
		{
			UpdateMesh();
			return m_totalWidth;
		}
	}

	public Rect3D ClippingRect
	{
		get { return m_clippingRect; }
		set
		{
			m_clippingRect = value;
			m_clipped = true;
		}
	}

	public string ShownText
	{
		get { return m_hidden ? string.Empty : ColourCodes.Replace(text ?? string.Empty, string.Empty); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
		UpdateMesh();
	}

	public void SetAnchor(Anchor_Pos a)
	{
		anchor = a;
	}

	public void SetAlignment(Alignment_Type a)
	{
		alignment = a;
	}

	/// <summary>Lines wider than w wrap at spaces; 0 means no wrapping.</summary>
	public void SetMaxWidth(float w)
	{
		maxWidth = w;
		UpdateMesh();
	}

	public void SetFont(TextAsset newFont, Material mat)
	{
		font = newFont;
		m_material = mat;
		UpdateMesh();
	}

	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	public int GetDisplayLineCount()
	{
		UpdateMesh();
		return m_displayLineCount;
	}

	public void CalcSize()
	{
		UpdateMesh();
	}

	/// <summary>Lays the text out in lines (wrapping at maxWidth) and measures it.</summary>
	public void UpdateMesh()
	{
		List<string> lines = Layout();
		m_displayLineCount = lines.Count;
		m_totalWidth = 0f;
		foreach (string line in lines)
			m_totalWidth = Mathf.Max(m_totalWidth, Measure(line));
		m_totalHeight = lines.Count * LineSpan;
	}

	float Measure(string s)
	{
		return s.Length * characterSize * GlyphAdvance;
	}

	List<string> Layout()
	{
		List<string> lines = new List<string>();
		string plain = ColourCodes.Replace(text ?? string.Empty, string.Empty);
		foreach (string para in plain.Split('\n'))
		{
			if (maxWidth <= 0f || Measure(para) <= maxWidth)
			{
				lines.Add(para);
				continue;
			}
			string line = string.Empty;
			foreach (string word in para.Split(' '))
			{
				string tried = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && Measure(tried) > maxWidth)
				{
					lines.Add(line);
					line = word;
				}
				else
				{
					line = tried;
				}
			}
			lines.Add(line);
		}
		return lines;
	}
}
