/*
 * Keeps a scroll list sized to a window's width, in edit mode as well as play mode. Awake finds
 * the list on this object and an interactive panel on the parent. Update acts only when the width
 * changes: it puts the panel at half the width and sets the list's viewable width 50 smaller.
 * Example: width 400 gives panel x 200 and viewable width 350.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ListWindowResizer : MonoBehaviour 
{
	public window m_TargetWindow;
	
	private UIInteractivePanel m_BloopPanel;
	
	private UIScrollList m_ScrollList;
	
	private float m_PrevWidth;
	
	void Awake()
	{
		if( transform.parent != null )
		{
			m_BloopPanel = transform.parent.gameObject.GetComponent<UIInteractivePanel>();
		}
		
		m_ScrollList = gameObject.GetComponent<UIScrollList>();
	}
	
	void Update()
	{
		if( m_TargetWindow != null && m_ScrollList != null && m_BloopPanel != null )
		{
			
			if( m_TargetWindow.m_Width != m_PrevWidth )
			{
				m_PrevWidth = m_TargetWindow.m_Width;
				
				m_BloopPanel.transform.localPosition = new Vector3(  m_TargetWindow.m_Width / 2, m_BloopPanel.transform.localPosition.y,  m_BloopPanel.transform.localPosition.z );
				m_ScrollList.viewableArea.x = m_TargetWindow.m_Width - 50;
				m_ScrollList.UpdateCamera();
				m_ScrollList.PositionItems();
			}
			
		}
	}
}
