// Stand-in for the EZ GUI-style sprite library: the pressable controls (UIButton, UIRadioBtn,
// UIStateToggleBtn, TweenButton), UIProgressBar, UISlider and their pointer events and delegates.
// The Player's `tap NAME` presses a control as a finger does: a PRESS and then a TAP go through OnInput,
// which calls the input delegates, tells a scroll list holding the control that it was clicked, changes the
// control's state or value, calls `methodToInvoke` on `scriptWithMethodToInvoke` by name (MonoBehaviour.Invoke)
// and the value-changed delegates.
using System;
using UnityEngine;

/// <summary>Anything the UI can hit.</summary>
public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; }
}

/// <summary>One pointer event handed to a control.</summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>A sprite that is also a control: it takes input and reports changes.</summary>
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected bool m_controlIsEnabled = true;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate = (EZInputDelegate)Delegate.Combine(inputDelegate, del);
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = (EZValueChangedDelegate)Delegate.Combine(changeDelegate, del);
	}

	public void OnInput(POINTER_INFO ptr)
	{
		OnInput(ref ptr);
	}

	/// <summary>Hands the event to the input delegates; a TAP is reported to the scroll list holding the control.</summary>
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled)
			return;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			UIScrollList.ReportClick(this);
	}

	/// <summary>A finger's tap on the control: a press, then a release over it. Disabled or hidden controls take none.</summary>
	protected void Touch()
	{
		if (!m_controlIsEnabled || m_hidden || !gameObject.activeInHierarchy)
		{
			Debug.Log("[EZGUI] " + name + " takes no touch (disabled or hidden)");
			return;
		}
		UIManager.NoteUIHit();
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.targetObj = this;
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		OnInput(ref ptr);
	}

	protected void ValueChanged()
	{
		if (changeDelegate != null)
			changeDelegate(this);
	}

	/// <summary>Calls the method by name on the script, as the engine's Invoke does.</summary>
	protected static void InvokeMethod(MonoBehaviour script, string method)
	{
		if (script != null && !string.IsNullOrEmpty(method))
			script.Invoke(method, 0f);
	}
}

public class UIButton : AutoSpriteControlBase, StandIn.ITappable
{
	/// <summary>The button's look; the number is also the index of the state shown.</summary>
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;

	protected CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	public void Tap()
	{
		Touch();
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled)
			return;
		base.OnInput(ref ptr);
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				SetControlState(CONTROL_STATE.ACTIVE);
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				SetControlState(CONTROL_STATE.NORMAL);
				Click();
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				SetControlState(CONTROL_STATE.NORMAL);
				break;
		}
	}

	protected virtual void Click()
	{
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		ValueChanged();
	}

	protected virtual void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		SetState((int)s);
	}
}

/// <summary>
/// A button that stays on until another of its group is turned on. The group is the radio buttons of the
/// same radioGroup under the same parent. State 0 shows on, 1 off.
/// </summary>
public class UIRadioBtn : AutoSpriteControlBase, StandIn.ITappable
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public int radioGroup;

	protected bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			SetState(value ? 0 : 1);
			if (m_value == value)
				return;
			m_value = value;
			if (value)
				TurnOffGroup();
			ValueChanged();
		}
	}

	public void Tap()
	{
		Touch();
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled)
			return;
		base.OnInput(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Value = true;
			InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		}
	}

	void TurnOffGroup()
	{
		Transform parent = transform.parent;
		if (parent == null)
			return;
		foreach (Transform sibling in parent)
		{
			foreach (UIRadioBtn other in sibling.GetComponents<UIRadioBtn>())
			{
				if (other != this && other.radioGroup == radioGroup && other.m_value)
					other.Value = false;
			}
		}
	}
}

/// <summary>A button that steps through its named states, one a press, wrapping round.</summary>
public class UIStateToggleBtn : AutoSpriteControlBase, StandIn.ITappable
{
	/// <summary>The states' names; the game's toggles have an "on" and an "off" state.</summary>
	public string[] stateNames = new string[] { "on", "off" };

	protected int m_curToggleState;

	public string StateName
	{
		get { return stateNames[m_curToggleState]; }
	}

	public void SetToggleState(string stateName)
	{
		int i = Array.IndexOf(stateNames, stateName);
		if (i < 0)
		{
			Debug.LogWarning("[EZGUI] " + name + " has no state named " + stateName);
			return;
		}
		SetToggleState(i);
	}

	public void SetToggleState(int s)
	{
		m_curToggleState = Mathf.Clamp(s, 0, stateNames.Length - 1);
		SetState(m_curToggleState);
	}

	public void Tap()
	{
		Touch();
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled)
			return;
		base.OnInput(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			SetToggleState((m_curToggleState + 1) % stateNames.Length);
			ValueChanged();
		}
	}
}

/// <summary>A button that slides between a left and a right state.</summary>
public class TweenButton : UIButton
{
	/// <summary>The state numbers of the button.</summary>
	public static class toggleState
	{
		public const int button_state_left = 0;
	}
}

/// <summary>A bar filled to Value (0 to 1).</summary>
public class UIProgressBar : AutoSpriteControlBase
{
	protected float m_value;

	public float Value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value)
				return;
			m_value = v;
			ValueChanged();
		}
	}
}

/// <summary>The knob that is dragged along a slider.</summary>
public class UIScrollKnob : AutoSpriteControlBase
{
}

/// <summary>A slider, as the scroll bar of a list; its knob is a child object made when first asked for.</summary>
public class UISlider : AutoSpriteControlBase
{
	protected UIScrollKnob m_knob;

	public UIScrollKnob GetKnob()
	{
		if (m_knob == null)
		{
			GameObject go = new GameObject(name + " - Knob");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			m_knob = go.AddComponent<UIScrollKnob>();
		}
		return m_knob;
	}
}
