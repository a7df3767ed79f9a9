/*
 * Turns a UITextField into a field that clears on focus, shows its previous text as a hint in a
 * child ghost SpriteText, and restores that text if the user commits nothing. Start hooks the
 * focus, input and commit delegates. has_focus stops the focus setup from repeating until a commit
 * resets it.
 */
using UnityEngine;

public class InputOnFocusSelectAll : MonoBehaviour
{
	private UITextField		m_TextField;
	private SpriteText		m_SpriteTextGhost;

	public string			OriginalText		= string.Empty;

	private bool			has_focus			= false;

	private void Start()
	{
		m_TextField = gameObject.GetComponent<UITextField>();
		if (m_TextField != null)
		{
			m_SpriteTextGhost = gameObject.GetComponentInChildren<SpriteText>();
			if (m_SpriteTextGhost != null)
			{
			}

			OriginalText = m_TextField.Text;

			m_TextField.AddFocusDelegate(ObtainedFocus);
			((AutoSpriteControlBase)m_TextField).AddInputDelegate(InputDel);
			m_TextField.AddCommitDelegate(CommittedText);
		}
	}

	/// <summary>
	/// Sets the text, obviously.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	public void SetText(string text)
	{
		OriginalText = text;
		m_TextField.Text = text;
	}

	private void ObtainedFocus(UITextField field)
	{
		D.Log(field.name + " obtained focus");
		if (!has_focus)
		{
			D.Log("doing focus setup");
			if (m_TextField != null)
			{
				// enable ghost
				if (m_SpriteTextGhost != null)
				{
					m_SpriteTextGhost.gameObject.SetActive(true);
					m_SpriteTextGhost.Text = OriginalText; // transfer text to ghost text
				}

				m_TextField.Text = string.Empty;

				has_focus = true;
			}
		}
		else
		{
			D.LogWarning("should have gotten focus...");
		}
	}

	/// <summary>
	/// Once the field exceeds maxLength, keeps only its first maxLength - 1 characters, so 9 are
	/// kept when maxLength is 10.
	/// </summary>
	private void InputDel(ref POINTER_INFO del)
	{
		if ( m_TextField.MaxLengthExceeded )
		{
			m_TextField.Text = m_TextField.Text.Remove(m_TextField.maxLength - 1);
		}
	}

	private void CommittedText(IKeyFocusable control)
	{
		// take ghost text and turn it into reg text
		if (m_TextField.Text.Length > 0)
		{
			// A non-empty commit becomes the new remembered text, and an empty one puts the
			// remembered text back.
			OriginalText = m_TextField.Text;
		}
		else
		{
			m_TextField.Text = OriginalText;
		}

		if (m_SpriteTextGhost != null)
		{
			m_SpriteTextGhost.gameObject.SetActive(false);
		}
		m_TextField.gameObject.SetActive(true);

		has_focus = false;
	}
}
