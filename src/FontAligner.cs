using UnityEngine;
using System.Collections.Generic;

// requires that this go be added to a child of a sprite text.
[ExecuteInEditMode]
public class FontAligner : MonoBehaviour
{
	private SpriteText		m_SpriteText		= null;
	private SpriteText		m_ParentSpriteText	= null;
	/// <summary>
	/// This starting value differs from the label's text, so the first Update while playing aligns
	/// once.
	/// </summary>
	private string 			m_PreviousText		= "ax#9";

	public float			m_ExtraSpacing		= 30; // extra spacing

	public bool				m_RightAlign		= false; // if we want will align to the previous items right most spacing

	private List<FontAligner> m_Children		= new List<FontAligner>();

	private void Start()
	{
		m_SpriteText = gameObject.GetComponent<SpriteText>();
		if (gameObject.transform.parent != null)
		{
			if (gameObject.transform.parent.gameObject != null)
				m_ParentSpriteText = gameObject.transform.parent.gameObject.GetComponent<SpriteText>();
		}

		// find any children text aligners, we have to manually tell them to align by calling align through the hierarchy!
		if (m_SpriteText != null)
		{
			// Children are gathered only when this object has its own SpriteText; group members
			// without one align every frame instead.
			foreach(Transform child in gameObject.transform)
			{
				FontAligner[] obj = child.gameObject.GetComponentsInChildren<FontAligner>();
				foreach(FontAligner obj2 in obj)
				{
					m_Children.Add(obj2);
				}
			}
		}
	}

	private void Update()
	{
		if (Application.isPlaying)
		{
			// align once
			if (m_SpriteText != null && m_SpriteText.Text != m_PreviousText)
			{
				m_PreviousText = m_SpriteText.Text;
				// Font is reapplied and size recalculated before Align, so the width reflects the
				// new text.
				m_SpriteText.SetFont(m_SpriteText.font, gameObject.renderer.sharedMaterial);
				m_SpriteText.CalcSize();
				Align();
			}
			else
			{
				if ( m_SpriteText == null ) // we're part of a group, align to the parent
					Align();
			}
		}
		else
		{
			// In the editor it aligns every frame, so layout edits show without entering play
			// mode.
			if (m_SpriteText != null && m_SpriteText.Text != m_PreviousText)
			{
				m_SpriteText.CalcSize();
			}

			Align();
		}
	}

	public void Align()
	{
		if (m_ParentSpriteText != null)
		{
			// Sits right of the parent label. Example: spacing 30 and parent width 120 give x =
			// 150, or -150 when right-aligned; an empty parent text gives 0.
			float offset = m_ExtraSpacing + m_ParentSpriteText.TotalWidth;

			if (m_ParentSpriteText.Text == string.Empty || m_ParentSpriteText.Text.Length <= 0)
				offset = 0;

			if (!m_RightAlign)
				transform.localPosition = new Vector3((offset), transform.localPosition.y, transform.localPosition.z);
			else
				transform.localPosition = new Vector3(-(offset), transform.localPosition.y, transform.localPosition.z);
		}	
		else
		{
			// With no parent label, the offset is just the extra spacing.
			transform.localPosition = new Vector3((m_ExtraSpacing), transform.localPosition.y, transform.localPosition.z); // just do the extra spacing		
		}

		// align kids
		foreach (FontAligner child in m_Children)
		{
			// Children are aligned after this one, so they work from the updated position.
			child.Align();
		}
	}
}
