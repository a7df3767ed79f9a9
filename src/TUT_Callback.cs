/*
 * Component base that hooks a subclass's TheCallback into the TutorialContainer found in its own
 * object's hierarchy and unhooks it later, plus helpers that collect descendants and filter them
 * by name. Only RegisterCallback stores the container that UnRegisterCallback uses.
 */
using UnityEngine;
using System.Collections.Generic;
public class TUT_Callback : MonoBehaviour
{
	private TutorialContainer m_TutorialContainer;

	public TutorialContainer GetTutorialContainer
	{
		get { return m_TutorialContainer; }
	}

	public virtual void TheCallback(){
		
	}
	
	/// <summary>
	/// Climbs parent links until none remains, so an unparented object returns itself; for
	/// A&gt;B&gt;C, passing C returns A.
	/// </summary>
	public static GameObject GetTopmostParent(GameObject gameobject)
	{
		GameObject current_gameobject = null;
		current_gameobject = gameobject;
		while(current_gameobject.transform.parent != null && current_gameobject.transform.parent.gameObject != null)
		{
			current_gameobject = current_gameobject.transform.parent.gameObject;
		}
		
		return current_gameobject;
	}
	
	public static void RegisterCallback(TUT_Callback callback_container)
	{
		GameObject topmost = GetTopmostParent(callback_container.gameObject);
		if(topmost != null)
		{
			// Searches the root and its descendants, so the container may sit anywhere in the
			// hierarchy; if none is found nothing is registered.
			callback_container.m_TutorialContainer = topmost.GetComponentInChildren<TutorialContainer>();
			if(callback_container.m_TutorialContainer != null)
			{
				callback_container.m_TutorialContainer.RegisterCallback(callback_container.TheCallback);
			}
		}
	}
	public static void UnRegisterCallback(TUT_Callback callback_container)
	{
		// Does nothing if registration found no container; the stored container is not cleared
		// here.
		if(callback_container.m_TutorialContainer != null)
		{
			callback_container.m_TutorialContainer.UnRegisterCallback(callback_container.TheCallback);
		}
	}
	
	protected List<GameObject> FindChildrenWithName(GameObject game_object, string child_name)
	{
		// Matches names exactly across all descendants, not just direct children.
		List<GameObject> gameobject_array = RecursiveFind(game_object.transform);
		List<GameObject> return_list = new List<GameObject>();
		
		foreach(GameObject gameobject in gameobject_array)
		{
			if(gameobject != null)
			{
				if(gameobject.name == child_name)
				{
					return_list.Add(gameobject);
				}
			}
		}
		return return_list;
	}
	
	/// <summary>
	/// Returns descendants with each child's own descendants ahead of the child; the starting
	/// transform itself is never included.
	/// </summary>
	protected List<GameObject> RecursiveFind(Transform _transform)
	{
		List<GameObject> return_list = new List<GameObject>();
		
		foreach(Transform child in _transform)
		{
			if (child != null)
			{
				List<GameObject> children_list =  RecursiveFind(child);
				if(children_list != null && children_list.Count > 0)
				{
					for(int i=0;i<children_list.Count;i++)
					{
						return_list.Add(children_list[i]);
					}
				}
				if(child.gameObject != null)
				{
					return_list.Add(child.gameObject);
				}
			}	
		}
		return return_list;
	}

	
}
