using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TutorialContainer class
/// </summary>
[System.Serializable]
public class TutorialContainer : MonoBehaviour
{
	public delegate void TC_Callback();
	
	[System.Serializable]
	public class ObjLocation
	{
		public GameObject m_Object;
		public Vector3 m_Position = Vector3.zero;
	}
	
	[System.Serializable]
	public class ObjBlock
	{
		public Vector3 m_Position = Vector3.zero;
		public Vector3 m_Dimensions = Vector3.zero;
	}

	public string 				m_AnalyticsMessage = string.Empty;
	public List<ObjBlock> 		m_Blockers;
			
	private TutorialSelector 	m_Owner;
	
	private List<GameObject>	m_CreatedObjects = new List<GameObject>();
	private List<TC_Callback> 	m_Callbacks = new List<TC_Callback>();
	
	public TutorialSelector Owner
	{
		set { m_Owner = value; }
	}
	
	/// <summary>
	/// Registers a Callback: Used to invoke a callback which is called on container objects
	/// </summary>
	/// <paran>
	///  TC_Callback callback: a delegate used for calling events
	///	</paran>
	public void RegisterCallback(TC_Callback callback)
	{
		// Duplicate delegates are ignored, so each callback runs at most once per Next.
		if(!m_Callbacks.Contains(callback))
		{
			m_Callbacks.Add(callback);
		}
	}
	
	/// <summary>
	/// Registers a Callback: Used to destroy a call back from being called
	/// </summary>
	/// <paran>
	///  TC_Callback callback: a delegate used for dompleting events
	///	</paran>	
	public void UnRegisterCallback(TC_Callback callback)
	{
		if(m_Callbacks.Contains(callback))
		{
			m_Callbacks.Remove(callback);
		}		
	}
	
	/// <summary>
	/// When a Tutorial Object is enabled, it will ensure it has updated colliders
	/// </summary>
	protected void OnEnable()
	{
		if(Application.isPlaying)
		{
			if(m_Blockers != null)
			{
				for(int i = 0; i < m_Blockers.Count; i++)
				{
					// One collider per blocker entry is created so that raycasts hit it instead of
					// the UI behind it, which blocks taps outside the allowed areas.
					GameObject blocker = new GameObject("blocker");
										
					if(blocker != null)
					{
						// Tracked so OnDestroy can remove the blockers; they are not parented to
						// this object.
						m_CreatedObjects.Add( blocker );
						
	  					blocker.transform.position = m_Blockers[i].m_Position;
						
	  					BoxCollider col = blocker.AddComponent<BoxCollider>();
						
	  					if(col != null)
	  					{
	  						col.size = new Vector3(m_Blockers[i].m_Dimensions.x, m_Blockers[i].m_Dimensions.y, m_Blockers[i].m_Dimensions.z);
	  					}
					}
	  			}
			}
		}
	}
	
	/// <summary>
	/// Event = OnDestroy: cleanup after destroying ourselves
	/// </summary>	
	protected void OnDestroy()
	{
	  	for(int i = 0; i < m_CreatedObjects.Count; i++)
	  	{
			if(m_CreatedObjects[i] != null){
				
				// The object is reactivated before it is destroyed.
				m_CreatedObjects[i].SetActive(true);
				Destroy( m_CreatedObjects[i] );
			}
	  	}
	}
	
	/// <summary>
	/// Every frame does a ray cast for collisions that trigger
	/// </summary>
	protected void Update()
	{   
        // Touch counts on the frame the finger goes down, and the mouse counts on the press
        // frame, so a held touch fires only once.
        if( (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0) )
        {
			Ray ray = ( Input.touchCount > 0 ) ? Camera.main.ScreenPointToRay( Input.GetTouch(0).position ) : Camera.main.ScreenPointToRay ( Input.mousePosition );
            
            RaycastHit hit;
            
            // Only the nearest collider is hit, so a blocker in front of a button stops that
            // button from being invoked.
            if(Physics.Raycast(ray, out hit) && hit.collider != null && ((Component)hit.collider).gameObject != null)
            {
            	UIButton button = ((Component)hit.collider).gameObject.GetComponent<UIButton>();
            	
            	if(button != null)
            	{
            		MonoBehaviour script = button.scriptWithMethodToInvoke;
            		
            		if(script != null)
            		{
	            		string method = button.methodToInvoke;
	            		
	            		if(method != null && method.Length > 0)
	            		{
	            			// Invoke with a zero delay runs the button's method through Unity's
	            			// message call, which bypasses the button's own input handling.
	            			script.Invoke(method, 0f);
	            		}
            		}
            	}
            }
        }
	}
	
	/// <summary>
	/// In the editor: Gizmos will draw unfilled boxes at the positions we specify
	/// </summary>
	protected void OnDrawGizmos()
	{
		if(m_Blockers != null)
		{
			for(int i = 0; i < m_Blockers.Count; i++)
			{
				if(m_Blockers[i] != null)
				{
					Gizmos.DrawWireCube( m_Blockers[i].m_Position, new Vector3(m_Blockers[i].m_Dimensions.x, m_Blockers[i].m_Dimensions.y, m_Blockers[i].m_Dimensions.z) );
				}
			}
		}
	}
	
	/// <summary>
	/// Next Button - used for UI buttons
	/// </summary>
	public void Next()
	{
		for(int i = 0; i < m_Callbacks.Count; i++)
		{
			if(m_Callbacks[i] != null)
			{
				m_Callbacks[i]();
			}
		}
		
		// Callbacks are one-shot; they are cleared before advancing, so they must be registered
		// again for each step.
		m_Callbacks.Clear();
		
		if(m_Owner != null)
		{
			m_Owner.NextTutorial();
		}
	}

	
	public void Restart()
	{
		if(m_Owner != null)
		{
			m_Owner.Restart();
		}
	}
	
    public void CompleteTutorial()
	{
		if(m_Owner != null)
		{
			m_Owner.CompleteTutorial();
		}
	}
}
