// Stand-in for the EZ GUI-style sprite library: UIScrollList, a scrolling list of items, and its items
// (IUIListObject, UIListItem, UIListItemContainer). The list really holds its items in order: it makes them
// from a prefab, adds, inserts, removes and clears them, parents them under itself (active) and lays them out
// top to bottom by their heights; a row taken out without being destroyed leaves the list's object,
// deactivated. The scroll position runs from 0 (top) to 1 (end), and items wholly outside the viewable area
// are clipped (not drawn; they can still be tapped, as a person would scroll to them first). A tap on an
// item, or on a control inside an item, makes it the last clicked control and the selected item.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>What a scroll list holds.</summary>
public interface IUIListObject : IUIObject
{
	/// <summary>The list holding the item, or null.</summary>
	UIScrollList List { get; set; }
}

/// <summary>A list row that is itself a button; a selected row shows the ACTIVE state.</summary>
public class UIListItem : UIButton, IUIListObject
{
	public bool isDraggable = true;

	protected bool m_selected;

	public UIScrollList List { get; set; }

	public bool selected
	{
		get { return m_selected; }
		set
		{
			m_selected = value;
			SetControlState(m_ctrlState);
		}
	}

	protected override void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		SetState(m_selected ? (int)CONTROL_STATE.ACTIVE : (int)s);
	}
}

/// <summary>A list row holding other controls; a tap on the row, or on a control in it, is reported to the list.</summary>
public class UIListItemContainer : MonoBehaviour, IUIListObject, StandIn.ITappable
{
	public UIScrollList List { get; set; }

	public void Tap()
	{
		if (!gameObject.activeInHierarchy)
			return;
		UIManager.NoteUIHit();
		if (List != null)
			List.DidClick(this, this);
	}
}

public class UIScrollList : MonoBehaviour
{
	/// <summary>Size of the window the items are seen through.</summary>
	public Vector2 viewableArea;
	public float scrollDecelCoef = 0.04f;
	public UISlider slider;

	protected List<IUIListObject> items = new List<IUIListObject>();
	protected float m_scrollPos;
	protected float m_contentExtents;
	protected IUIObject m_lastClicked;
	protected IUIListObject m_selectedItem;
	protected int m_scrollRun;

	public int Count
	{
		get { return items.Count; }
	}

	/// <summary>How much of the content lies outside the viewable area.</summary>
	public float UnviewableArea
	{
		get { return Mathf.Max(0f, m_contentExtents - viewableArea.y); }
	}

	public float ScrollPosition
	{
		get { return m_scrollPos; }
		set
		{
			m_scrollRun++;
			SetScroll(value);
		}
	}

	public IUIObject LastClickedControl
	{
		get { return m_lastClicked; }
	}

	public IUIListObject SelectedItem
	{
		get { return m_selectedItem; }
		set
		{
			UIListItem old = m_selectedItem as UIListItem;
			if (old != null && !ReferenceEquals(old, value))
				old.selected = false;
			m_selectedItem = value;
			UIListItem now = value as UIListItem;
			if (now != null)
				now.selected = true;
		}
	}

	public void SetSelectedItem(int index)
	{
		SelectedItem = GetItem(index);
	}

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= items.Count)
			return null;
		return items[index];
	}

	/// <summary>Makes an item from the prefab and adds it at the end.</summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		return AddItem(go);
	}

	/// <summary>
	/// Adds the object's list item at the end. An object that carries no list item (a prefab whose parts are
	/// not at hand) gets a UIListItemContainer as its row.
	/// </summary>
	public IUIListObject AddItem(GameObject go)
	{
		IUIListObject item = null;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			item = mb as IUIListObject;
			if (item != null)
				break;
		}
		if (item == null)
			item = go.AddComponent<UIListItemContainer>();
		AddItem(item);
		return item;
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, items.Count);
	}

	public void InsertItem(IUIListObject item, int index)
	{
		if (item == null)
			return;
		if (item.List != null && item.List != this)
			item.List.RemoveItem(item.List.items.IndexOf(item));
		bool moved = items.Remove(item);
		index = Mathf.Clamp(index, 0, items.Count);
		items.Insert(index, item);
		item.List = this;
		item.transform.parent = transform;
		item.gameObject.SetActive(true);
		LayoutItems();
		if (!moved)
			UpdateContentExtents(ItemExtent(item));
		ClipItems();
	}

	public void RemoveItem(int index)
	{
		RemoveItem(index, false);
	}

	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
			return;
		Forget(item);
		Drop(item, destroy);
		LayoutItems();
		UpdateContentExtents(-ItemExtent(item));
		ClipItems();
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items.ToArray())
		{
			Forget(item);
			Drop(item, destroy);
		}
		m_lastClicked = null;
		m_selectedItem = null;
		m_contentExtents = 0f;
		m_scrollPos = 0f;
	}

	/// <summary>Scrolls to pos (0 top, 1 end) at once.</summary>
	public void ScrollListTo(float pos)
	{
		ScrollPosition = pos;
	}

	/// <summary>Scrolls so that the item is at the top of the view (as far as the content allows), over scrollTime seconds.</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
			return;
		float start = 0f;
		for (int i = 0; i < index; i++)
			start += ItemExtent(items[i]);
		float target = UnviewableArea > 0f ? Mathf.Clamp01(start / UnviewableArea) : 0f;
		m_scrollRun++;
		if (scrollTime <= 0f || !gameObject.activeInHierarchy)
			SetScroll(target);
		else
			StartCoroutine(ScrollOverTime(target, scrollTime, m_scrollRun));
	}

	/// <summary>Lays the items out again and measures the content.</summary>
	public void PositionItems()
	{
		float total = 0f;
		foreach (IUIListObject item in items)
			total += ItemExtent(item);
		m_contentExtents = total;
		LayoutItems();
		ClipItems();
	}

	public void UpdateCamera()
	{
		foreach (SpriteRoot s in GetComponentsInChildren<SpriteRoot>(true))
			s.UpdateCamera();
	}

	protected virtual void UpdateContentExtents(float contentDelta)
	{
		m_contentExtents = Mathf.Max(0f, m_contentExtents + contentDelta);
		LayoutItems();
	}

	/// <summary>Marks the rows wholly outside the viewable area as clipped (not drawn) and the others as not.</summary>
	protected virtual void ClipItems()
	{
		if (viewableArea.y <= 0f)
			return;
		float top = m_scrollPos * UnviewableArea;
		float bottom = top + viewableArea.y;
		float start = 0f;
		foreach (IUIListObject item in items)
		{
			float extent = ItemExtent(item);
			SpriteRoot sprite = item as SpriteRoot;
			if (sprite != null)
				sprite.Clipped = extent > 0f && (start + extent <= top || start >= bottom);
			start += extent;
		}
	}

	/// <summary>A tap on the control: the list holding it (or the row it sits in) notes the click.</summary>
	public static void ReportClick(AutoSpriteControlBase control)
	{
		IUIListObject row = control as IUIListObject;
		if (row != null && row.List != null)
		{
			row.List.DidClick(control, row);
			return;
		}
		for (Transform t = control.transform.parent; t != null; t = t.parent)
		{
			foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			{
				row = mb as IUIListObject;
				if (row != null && row.List != null)
				{
					row.List.DidClick(control, row);
					return;
				}
			}
		}
	}

	public void DidClick(IUIObject control, IUIListObject row)
	{
		m_lastClicked = control;
		SelectedItem = row;
	}

	void Forget(IUIListObject item)
	{
		items.Remove(item);
		item.List = null;
		SpriteRoot sprite = item as SpriteRoot;
		if (sprite != null)
			sprite.Clipped = false;
		if (ReferenceEquals(m_selectedItem, item))
			m_selectedItem = null;
		if (m_lastClicked != null && (ReferenceEquals(m_lastClicked, item) || IsUnder(m_lastClicked.transform, item.transform)))
			m_lastClicked = null;
	}

	/// <summary>A row taken out is destroyed, or else taken out of the list's object and deactivated.</summary>
	void Drop(IUIListObject item, bool destroy)
	{
		if (destroy)
		{
			Destroy(item.gameObject);
			return;
		}
		item.transform.parent = null;
		item.gameObject.SetActive(false);
	}

	static bool IsUnder(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
				return true;
		}
		return false;
	}

	void SetScroll(float pos)
	{
		m_scrollPos = Mathf.Clamp01(pos);
		LayoutItems();
		ClipItems();
	}

	IEnumerator ScrollOverTime(float target, float time, int run)
	{
		float from = m_scrollPos;
		float t = 0f;
		while (t < time && run == m_scrollRun)
		{
			t += Time.deltaTime;
			SetScroll(Mathf.Lerp(from, target, t / time));
			yield return null;
		}
	}

	/// <summary>Puts each row below the one before it, moved up by the scroll.</summary>
	void LayoutItems()
	{
		float y = m_scrollPos * UnviewableArea;
		foreach (IUIListObject item in items)
		{
			Transform t = item.transform;
			if (t == null)
				continue;
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, y, p.z);
			y -= ItemExtent(item);
		}
	}

	/// <summary>A row's height: a sprite's own, or for a container the tallest sprite in it.</summary>
	static float ItemExtent(IUIListObject item)
	{
		SpriteRoot sprite = item as SpriteRoot;
		if (sprite != null)
			return sprite.height;
		float h = 0f;
		if (item.gameObject != null)
		{
			foreach (SpriteRoot s in item.gameObject.GetComponentsInChildren<SpriteRoot>(true))
				h = Mathf.Max(h, s.height);
		}
		return h;
	}
}
