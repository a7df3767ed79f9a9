/*
 * Finds the pre-battle unit list entry whose unit classID equals findClassID and fits the
 * m_UIButton overlay to that entry's button. For about two seconds it keeps the overlay following
 * the button, then lines the arrow up with it. When called back, it marks the entry as selected in
 * the list and invokes the button's own handler. If no entry matches, Start advances the tutorial.
 */
using UnityEngine;


public class TUT_PREBAT_SelectUnit : TUT_Callback
{
	
	
	/// <summary>
	/// Compared against unitInfo.classID of each list item's UnitListItem.
	/// </summary>
	public int findClassID;
	
	public UIButton m_UIButton;
	public BounceAnim m_Arrow;
	
	
	private UIButton m_button;
	
	private PreBattleSelectMenu m_battle_menu;
	
	/// <summary>
	/// 20 ticks at 0.1 seconds is about 2 seconds of following.
	/// </summary>
	private int m_CallsLeft = 20;
	
	void Start()
	{
		TUT_Callback.RegisterCallback(this);
		
		GameObject go = GameObject.Find("prebattleselect menu");
		UIScrollList item_list;
		
		if(go != null)
		{
			m_battle_menu = go.GetComponent<PreBattleSelectMenu>();
			item_list = m_battle_menu.unitList;
			
		}
		else
		{
			item_list = new UIScrollList();
		}
		
		for (int i=0; i<item_list.Count; ++i)
		{
			// Items are activated first because GetComponentInChildren skips inactive objects by
			// default, and the lookup below would miss hidden entries.
			item_list.GetItem(i).gameObject.SetActive(true);
			
			if (item_list.GetItem(i).gameObject.GetComponentInChildren<UnitListItem>().unitInfo.classID == findClassID)
			{
				UIButton btn = item_list.GetItem(i).gameObject.GetComponentInChildren<UIButton>();
				if(btn!=null)
				{
					m_button = btn;
					
					if (m_UIButton != null)
					{
						D.Log ("[TUT PREBATTLE ] mbutt found");
						
						m_UIButton.width = btn.width;
						m_UIButton.height = btn.height;
						
						m_UIButton.transform.position = new Vector3(btn.transform.position.x, btn.transform.position.y, m_UIButton.transform.position.z);
						m_UIButton.UpdateCamera();
					}
				}
			}
		}
		
		// With no matching unit, this tutorial step is skipped.
		if(m_button == null && GetTutorialContainer != null)
		{
			GetTutorialContainer.Next();
		}
		if (m_button != null)
		{
			InvokeRepeating("FollowUnit", 0f, 0.1f);
		}
	}
	
	void FollowUnit()
	{
		if (m_button != null && m_UIButton != null && m_CallsLeft > 0)
		{
			m_UIButton.width = m_button.width;
			m_UIButton.height = m_button.height;
			
			m_UIButton.transform.position = new Vector3(m_button.transform.position.x, m_button.transform.position.y, m_UIButton.transform.position.z);
			--m_CallsLeft;
		}
		
		// Once the ticks run out, following stops and the arrow's y is set to the button's y,
		// keeping the arrow's x and z.
		if (m_CallsLeft <= 0)
		{
			CancelInvoke("FollowUnit");
			
			if (m_Arrow != null)
			{
				m_Arrow.SetOrigin( new Vector3(m_Arrow.transform.position.x, m_button.transform.position.y, m_Arrow.transform.position.z) );
			}
		}
	}
	
	public override void TheCallback()
	{
		D.Log ("[TUT PREBATTLE ] callback");
		if (m_button != null)
		{
			MonoBehaviour mono = m_button.scriptWithMethodToInvoke;
			if (mono != null)
			{
				string method = m_button.methodToInvoke;
				
				if (method != null && method.Length > 0)
				{
					// Selecting the item before invoking means the menu's handler sees this unit
					// as the current selection.
					if (m_battle_menu != null)
					{
						m_battle_menu.unitList.SelectedItem = m_button.gameObject.GetComponentInChildren<UIListItem>() as IUIListObject;
						
						D.Log ("[TUT PREBATTLE ] selected item: " + m_battle_menu.unitList.SelectedItem);
					}
					
					D.Log ("[TUT PREBATTLE ] invoking: " + method);
					mono.Invoke(method, 0f);
				}
			}
		}
	}
}
