// Stand-in for the EZ GUI-style sprite library: panels (UIPanelBase, UIInteractivePanel) and the
// UIPanelManager that brings one of its panels in at a time. A panel brought in is shown (its object active)
// and one dismissed is hidden once its transition has run; the transition lasts transitionDuration seconds
// on the engine's clock (0 where no art sets it, so it ends at once).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	public float transitionDuration;

	protected bool m_transitioning;
	protected int m_transitionRun;

	public bool IsTransitioning
	{
		get { return m_transitioning; }
	}

	public void BringIn()
	{
		gameObject.SetActive(true);
		StartTransition(true);
	}

	public void Dismiss()
	{
		if (!gameObject.activeInHierarchy)
		{
			DismissImmediate();
			return;
		}
		StartTransition(false);
	}

	public void DismissImmediate()
	{
		m_transitionRun++;
		m_transitioning = false;
		gameObject.SetActive(false);
	}

	void StartTransition(bool bringIn)
	{
		m_transitionRun++;
		if (transitionDuration <= 0f || !gameObject.activeInHierarchy)
		{
			m_transitioning = false;
			if (!bringIn)
				gameObject.SetActive(false);
			return;
		}
		m_transitioning = true;
		StartCoroutine(RunTransition(bringIn, m_transitionRun));
	}

	IEnumerator RunTransition(bool bringIn, int run)
	{
		float t = 0f;
		while (t < transitionDuration)
		{
			yield return null;
			if (run != m_transitionRun)
				yield break;
			t += Time.deltaTime;
		}
		m_transitioning = false;
		if (!bringIn)
			gameObject.SetActive(false);
	}
}

public class UIInteractivePanel : UIPanelBase
{
}

/// <summary>Holds the panels among its children and shows one of them at a time.</summary>
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		Auto
	}

	/// <summary>The panel shown first; the first child panel where none is set.</summary>
	public UIPanelBase initialPanel;

	protected List<UIPanelBase> m_panels;
	protected UIPanelBase m_curPanel;

	void Awake()
	{
		Collect();
	}

	/// <summary>Finds the panels among the children (again each time, as children come and go).</summary>
	void Collect()
	{
		m_panels = new List<UIPanelBase>();
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
			m_panels.Add(p);
		if (initialPanel == null && m_panels.Count > 0)
			initialPanel = m_panels[0];
		if (initialPanel != null && !m_panels.Contains(initialPanel))
			m_panels.Insert(0, initialPanel);
	}

	/// <summary>Brings in panel number index (in the order of the children), dismissing the one shown.</summary>
	public void BringIn(int index)
	{
		Collect();
		if (index < 0 || index >= m_panels.Count)
			return;
		UIPanelBase panel = m_panels[index];
		if (m_curPanel != null && m_curPanel != panel)
			m_curPanel.Dismiss();
		m_curPanel = panel;
		panel.BringIn();
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		Collect();
		if (m_curPanel != null)
			m_curPanel.Dismiss();
		m_curPanel = null;
	}

	public void DismissImmediate()
	{
		Collect();
		foreach (UIPanelBase p in m_panels)
		{
			if (p != null)
				p.DismissImmediate();
		}
		m_curPanel = null;
	}
}
