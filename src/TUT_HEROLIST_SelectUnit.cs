/*
 * Finds the hero list entry whose displayed name matches m_UnitName and lays the m_UIButton
 * overlay over it. For about two seconds it keeps the overlay following that entry, then aligns
 * the arrow to it. When called back, it presses the entry by invoking the entry's own handler. If
 * no entry matches, Start advances the tutorial straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TUT_HEROLIST_SelectUnit : TUT_Callback
{
	
	
	public UIButton m_UIButton;
	public BounceAnim m_Arrow;
	public string m_UnitName = string.Empty;
	
	
	private UIListItem m_found_hero;
	
	private PreBattleSelectMenu m_battle_menu;
	
	/// <summary>
	/// Remaining FollowUnit ticks; 20 ticks at 0.1 seconds keep the overlay following for about 2
	/// seconds.
	/// </summary>
	private int m_CallsLeft = 20;
	
	void Start()
	{
		TUT_Callback.RegisterCallback(this);
		
		GameObject go = GameObject.Find("AllCharMenu");
		
		if(go != null)
		{
			// Only the first unitList child is searched; extra ones just produce the warning
			// below.
			List<GameObject> children = FindChildrenWithName( go, "unitList" );
			if (children != null && children.Count > 0)
			{
				List<GameObject> listItem_children = FindChildrenWithName( children[0], "herolist_listitem" );
				if (listItem_children != null && listItem_children.Count > 0)
				{
					foreach (GameObject thisGO in listItem_children)
					{
						List<GameObject> txtItemChildGO = FindChildrenWithName( thisGO, "txtItemName" );
						if (txtItemChildGO != null && txtItemChildGO.Count > 0)
						{
							SpriteText todo= txtItemChildGO[0].GetComponentInChildren<SpriteText>();
							if(todo!=null)
							{
								string heroName = todo.Text;
								
								// Names are compared case-insensitively, so "Knight" matches
								// "knight". If several entries match, the last one in the loop
								// wins.
								if (heroName.ToLower() == m_UnitName.ToLower())
								{
									UIListItem btn = thisGO.GetComponentInChildren<UIListItem>();
									if(btn!=null)
									{
										m_found_hero = btn;
										
										if (m_UIButton != null)
										{
											m_UIButton.width = btn.width;
											m_UIButton.height = btn.height;
											
											m_UIButton.transform.position = new Vector3(btn.transform.position.x, btn.transform.position.y, m_UIButton.transform.position.z);
											m_UIButton.UpdateCamera();
										}
									}
								}
							}
						}
					}
				}
			}
			
			if (children.Count > 1)
			{
				D.LogWarning(  "TUT_HEROLIST_SelectUnit: more than one unitlist found!!!!!!" );
			}
		}
		
		
		// With no matching hero there is nothing to highlight, so this step is skipped.
		if(m_found_hero == null && GetTutorialContainer != null)
		{
			GetTutorialContainer.Next();
		}
		if (m_found_hero != null)
		{
			InvokeRepeating("FollowUnit", 0f, 0.1f);
		}
	}
	
	void FollowUnit()
	{
		// The countdown only advances while the overlay button exists, so FollowUnit keeps
		// repeating until it does.
		if (m_found_hero != null && m_UIButton != null && m_CallsLeft > 0)
		{
			m_UIButton.width = m_found_hero.width;
			m_UIButton.height = m_found_hero.height;
			
			m_UIButton.transform.position = new Vector3(m_found_hero.transform.position.x, m_found_hero.transform.position.y, m_UIButton.transform.position.z);
			--m_CallsLeft;
		}
		
		// After the last tick, the arrow keeps its own x and z but takes the hero entry's y.
		if (m_CallsLeft <= 0)
		{
			CancelInvoke("FollowUnit");
			
			if (m_Arrow != null)
			{
				m_Arrow.SetOrigin( new Vector3(m_Arrow.transform.position.x, m_found_hero.transform.position.y, m_Arrow.transform.position.z) );
			}
		}
	}
	
	/// <summary>
	/// Forwards the tutorial press to the real list item's handler, which is scheduled with zero
	/// delay.
	/// </summary>
	public override void TheCallback()
	{
		D.Log("m_found_hero: " + m_found_hero);
		if (m_found_hero != null)
		{
			MonoBehaviour mono = m_found_hero.scriptWithMethodToInvoke;
			if (mono != null)
			{
				string method = m_found_hero.methodToInvoke;
				
				if (method != null && method.Length > 0)
				{
					D.Log("m_found_hero pressing '" + m_UnitName + "' button");
					mono.Invoke(method, 0f);
				}
			}
		}
	}
}
