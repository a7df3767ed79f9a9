// Stand-in for the EZ GUI-style sprite library: UITextField, a field the user types into, and IKeyFocusable.
// The Player's `type NAME TEXT` does what a person does: touches the field (input delegates), which takes the
// focus (focus delegates), types the text in place of what was there (at most maxLength characters) and ends with Return (commit delegates).
using System;
using UnityEngine;

/// <summary>A control that takes the keyboard's focus.</summary>
public interface IKeyFocusable
{
	string Content { get; }
}

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public class UITextField : AutoSpriteControlBase, IKeyFocusable, StandIn.ITypeable, StandIn.IShowsText
{
	public delegate void FocusDelegate(UITextField field);

	public string text = string.Empty;
	/// <summary>Most characters that typing puts in; 0 means no limit.</summary>
	public int maxLength;

	protected FocusDelegate focusDelegate;
	protected EZKeyboardCommitDelegate commitDelegate;
	protected bool m_maxLengthExceeded;

	public string Text
	{
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	public string Content
	{
		get { return Text; }
	}

	/// <summary>Whether the last typing ran past maxLength (the rest was dropped).</summary>
	public bool MaxLengthExceeded
	{
		get { return m_maxLengthExceeded; }
	}

	public string ShownText
	{
		get { return m_hidden ? string.Empty : text; }
	}

	public void Clear()
	{
		text = string.Empty;
		m_maxLengthExceeded = false;
	}

	public void AddFocusDelegate(FocusDelegate del)
	{
		focusDelegate = (FocusDelegate)Delegate.Combine(focusDelegate, del);
	}

	public void AddCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = (EZKeyboardCommitDelegate)Delegate.Combine(commitDelegate, del);
	}

	/// <summary>Replaces every commit delegate by this one.</summary>
	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	/// <summary>The field takes the keyboard's focus.</summary>
	public void GotFocus()
	{
		if (focusDelegate != null)
			focusDelegate(this);
	}

	public void Type(string typed)
	{
		Touch();
		if (!m_controlIsEnabled || m_hidden || !gameObject.activeInHierarchy)
			return;
		GotFocus();
		string s = typed ?? string.Empty;
		m_maxLengthExceeded = maxLength > 0 && s.Length > maxLength;
		if (m_maxLengthExceeded)
			s = s.Substring(0, maxLength);
		text = s;
		if (commitDelegate != null)
			commitDelegate(this);
	}
}
