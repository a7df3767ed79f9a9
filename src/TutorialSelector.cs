/*
 * Runs a numbered sequence of tutorial prefabs. One static instance is kept: a newer selector
 * destroys the older one, and a selector whose UserPrefKeys entry is already 1 destroys itself.
 * While enabled, CheckTutorials polls every 0.1 seconds and, when m_CurrentTutorial has changed,
 * destroys the previous TutorialContainer and instantiates the prefab at the matching path. The
 * new container gets this selector as owner, so its Next, Restart and CompleteTutorial calls come
 * back here. Static helpers show and hide one shared arrow and a set of effect objects keyed by
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSelector : MonoBehaviour
{
	static TutorialSelector 		m_Instance = null;
    public int						m_ftue_order = 0;
	/// <summary>
	/// A one-based index into m_TutorialsByPath, where -2 means no tutorial is showing. Any value
	/// outside 1..Count ends the sequence.
	/// </summary>
	public int 						m_CurrentTutorial;
	
	public static string 			m_ArrowResourcePath = "Tutorial/Tutorials/Battles/icon_arrow";
	/// <summary>
	/// The arrow and effect objects are static, so all selectors share them and they outlive any
	/// one selector until CleanUp destroys them.
	/// </summary>
	private static GameObject 		m_ArrowObject = null;
		
	public static string 			m_EffectResourcePath = "Tutorial/Tutorials/Battles/select_effect";
	private static GameObject 		m_EffectResourceObject = null;
	private static Dictionary<int, GameObject>
									m_EffectObjects = new Dictionary<int, GameObject>();
	
	public string 					m_TutorialType = string.Empty;
	/// <summary>
	/// Holds the last index CheckTutorials acted on. It starts at 0, so a current index of 0 loads
	/// nothing until it changes.
	/// </summary>
	private int						m_LastTutorial;
	private int						m_FirstTutorial;
	
	public string 					m_PlayerPrefKey = string.Empty;
	
	public List<string>				m_TutorialsByPath;
	
	private TutorialContainer 		m_PrevTutorial = null;

	public static void EnableArrow(Vector3 position)
	{
		LoadArrow();
		
		if(m_ArrowObject != null)
		{
			BounceAnim anim = m_ArrowObject.GetComponentInChildren<BounceAnim>();
			
			if(anim != null)
			{
				anim.SetOrigin(position);
			}
			
			m_ArrowObject.transform.position = position;
			m_ArrowObject.SetActive(true);
		}
	}
	
	public static void DisableArrow()
	{
		if(m_ArrowObject != null)
		{
			m_ArrowObject.SetActive(false);
		}
	}
	
	private static void LoadArrow()
	{
		// The prefab is loaded and instantiated only once, and later calls reuse the same arrow.
		if(m_ArrowObject == null && m_ArrowResourcePath != null && m_ArrowResourcePath.Length > 0)
		{
			GameObject obj = Resources.Load(m_ArrowResourcePath) as GameObject;
			
			if(obj != null)
			{
				m_ArrowObject = Instantiate(obj) as GameObject;
			}
		}
	}
	
	public static void EnableEffect(Vector3 position, int id = 0)
	{
		LoadEffect();
		
		if(m_EffectObjects != null && m_EffectResourceObject != null)
		{
			// An effect instance is created the first time each id is used. For example,
			// EnableEffect(p, 1) followed by EnableEffect(q, 2) leaves two separate effects.
			if(!m_EffectObjects.ContainsKey(id))
			{
				m_EffectObjects.Add(id, Instantiate(m_EffectResourceObject) as GameObject);
			}
			
			if(m_EffectObjects[id] != null)
			{
				BounceAnim anim = m_EffectObjects[id].GetComponentInChildren<BounceAnim>();
				
				if(anim != null)
				{
					anim.SetOrigin(position);
				}
				
				m_EffectObjects[id].transform.position = position;
				m_EffectObjects[id].SetActive(true);
			}
		}
	}
	
	public static void DisableEffect(int id = -1)
	{
		if(m_EffectObjects != null)
		{
			// A negative id, which is the default, hides every effect; any other id hides only
			// that effect, if it exists.
			if(id < 0)
			{
				foreach(GameObject effect in m_EffectObjects.Values)
				{
					if(effect != null)
					{
						effect.SetActive(false);
					}
				}
			}
			else if(m_EffectObjects.ContainsKey(id) && m_EffectObjects[id] != null)
			{
				m_EffectObjects[id].SetActive(false);
			}
		}
	}
	
	private static void LoadEffect()
	{
		if(m_EffectResourceObject == null && m_EffectResourcePath != null && m_EffectResourcePath.Length > 0)
		{
			m_EffectResourceObject = Resources.Load(m_EffectResourcePath) as GameObject;
		}
	}
	
	public static void CleanUp()
	{
		if(m_ArrowObject != null)
		{
			DestroyImmediate(m_ArrowObject);
			m_ArrowObject = null;
		}
		
		if(m_EffectObjects != null && m_EffectObjects.Count > 0)
		{
			foreach(KeyValuePair<int, GameObject> pair in m_EffectObjects)
			{
				if(pair.Value != null)
				{
					DestroyImmediate(pair.Value);
				}
			}
			
			// A fresh dictionary lets later EnableEffect calls create new instances.
			m_EffectObjects = new Dictionary<int, GameObject>();
		}
	}
	
	static public int CurrentTutorialIndex 
	{
		get 
		{
			if (m_Instance != null) 
			{
				return m_Instance.m_CurrentTutorial;
			}
			// Returns -1 when no selector is registered, and the setter does nothing in that case.
			D.LogWarning("No TutorialSelector found!");
			return -1;
		}
		
		set 
		{
			if (m_Instance != null) 
			{
				m_Instance.m_CurrentTutorial = value;
			}
		}
	}
	
	void Awake()
	{
		if(m_PlayerPrefKey != null && m_PlayerPrefKey.Length > 0)
		{
			if(!UserPrefKeys.HasKey(m_PlayerPrefKey))
			{
				UserPrefKeys.SetInt(m_PlayerPrefKey, 0);
			}
			
			if(UserPrefKeys.GetInt(m_PlayerPrefKey, 0) == 1)
			{
				// Returning here leaves m_Instance and statHold.TutorialOpen unchanged.
				Destroy(gameObject);
				D.Log("Tutorial '" + m_PlayerPrefKey + "' has already been completed!");
				return;
			}
		}
		
		if(m_Instance != null)
		{
			Destroy(m_Instance.gameObject);
			D.Log("Destroying old tutorial selector and replacing with a new one");
		}
		
            statHold.TutorialOpen = true;
		
		m_Instance = this;
    }
	
	void OnEnable()
	{
		if(Application.isPlaying)
		{
			m_FirstTutorial = m_CurrentTutorial;
			// Because this polls instead of reacting to calls, index changes from Next or
			// NextTutorial take effect within about 0.1 seconds.
			InvokeRepeating("CheckTutorials", 0.0f, 0.1f);
		}
	}
	
	void OnDisable()
	{
		CancelInvoke("CheckTutorials");
	}
	
	void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}
	}
	
	void CheckTutorials()
	{
		if(m_TutorialsByPath != null && m_TutorialsByPath.Count > 0 && m_LastTutorial != m_CurrentTutorial)
		{
			m_LastTutorial = m_CurrentTutorial;
			bool found = false;
			
			// For example, with three paths, index 3 loads m_TutorialsByPath[2], while index 4 or
			// 0 fails this test and leaves found false.
			if(m_CurrentTutorial > 0 && m_CurrentTutorial <= m_TutorialsByPath.Count)
			{
				if(m_PrevTutorial != null)
				{
				  if( UserPrefKeys.GetInt("tutorial_batt_001",0) == 1 && UserPrefKeys.GetInt("tutorial_batt_002",0) == 1 && UserPrefKeys.GetInt("tutorial_batt_003",0) == 1 )
				  {
				    if( m_CurrentTutorial == 2 )
				    {
					    Dictionary<string, object> args = new Dictionary<string, object>();
					    args.Add("ftue_order", m_ftue_order);
					    args.Add("tutorial_type", m_TutorialType);
					    args.Add("description", m_PrevTutorial.m_AnalyticsMessage);
					    args.Add("step_number", m_CurrentTutorial);
					    // This is always true here, because m_LastTutorial was set to
					    // m_CurrentTutorial at the top of this block.
					    bool final = (m_LastTutorial == m_CurrentTutorial);
					    args.Add("is_final", final);
					    D.LogWarning("[[[tut phase done]]]: "+m_TutorialType+" ftuO: "+m_ftue_order);
						  A.addEvent("tutorial_phase_completed", args);
						}
					}

					// After DestroyImmediate the old container compares equal to null at once. If
					// the next prefab then fails to load, the check below still ends the sequence.
					DestroyImmediate(m_PrevTutorial.gameObject);
				}
				
				
				if(m_TutorialsByPath[m_CurrentTutorial-1] != null)
				{
					found = true;
					
           			GameObject prefab = Resources.Load(m_TutorialsByPath[m_CurrentTutorial-1]) as GameObject;
					
					if(prefab != null)
					{
						GameObject obj = Instantiate(prefab) as GameObject;
					
						if(obj != null)
						{
							m_PrevTutorial = obj.GetComponent<TutorialContainer>();
							
							if(m_PrevTutorial != null)
							{
								m_PrevTutorial.Owner = this;
							}
						}
       				}
				}
			}
			
			if(!found && m_PrevTutorial != null)
			{
				DestroyImmediate(m_PrevTutorial.gameObject);
				m_PrevTutorial = null;
			}
			
			// Ending sets both indices to -2, so later checks see no change and stay idle until
			// the index is set to another value.
			if(m_PrevTutorial == null)
			{
				m_CurrentTutorial = -2;
				m_LastTutorial = -2;
			}
		}
	}
	
	public void NextTutorial()
    {
		m_CurrentTutorial++;
	}
	
	
	
	public static void Next()
	{
		if(m_Instance != null)
		{
			m_Instance.m_CurrentTutorial++;
		}
	}
	
	public void Restart()
	{
		m_CurrentTutorial = m_FirstTutorial;
	}

    public void CompleteTutorial()
    {
            statHold.TutorialOpen = false;

		// Storing 1 makes Awake destroy any selector that later starts with the same key.
		UserPrefKeys.SetInt(m_PlayerPrefKey, 1);
		
		// The selector destroys itself only when a container is showing.
		if(m_PrevTutorial != null)
        {
			Destroy(m_PrevTutorial.gameObject);
       		Destroy(gameObject);
   		}
	}
}
