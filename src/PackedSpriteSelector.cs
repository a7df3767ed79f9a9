using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shows one named state from the packed sprites under its children and hides the rest; runs in
/// edit mode too.
/// </summary>
[Serializable]
[ExecuteInEditMode]
public class PackedSpriteSelector : MonoBehaviour {
	[SerializeField][HideInInspector] private List<PackedSprite> m_PackedSprites = new List<PackedSprite>();
	[SerializeField][HideInInspector] private List<String> m_SpriteNames = new List<String>();
	[SerializeField][HideInInspector] private String m_SpriteName = String.Empty;
	[HideInInspector][SerializeField] private String m_PreviousSpriteName = String.Empty;
	public bool m_ForceEnableChildren = false;
	public bool m_AutoResize = false;

	UnityEngine.Camera m_UICam;

	// Use this for initialization
	void Awake ()
	{
		GameObject uiCamObj = GameObject.FindGameObjectWithTag("UI_Camera");
		if (uiCamObj != null)
		{
			m_UICam = uiCamObj.GetComponent<UnityEngine.Camera>();
		}

		// Everything is activated first so GetComponentsInChildren also finds sprites that start
		// inactive.
		gameObject.SetActive(true);
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.SetActive(true);
		}
		 
		// clear packed sprite list and sprite name list
		m_PackedSprites.Clear();
		m_SpriteNames.Clear();
			
		// loop through child objects of this game object
		foreach(Transform child in gameObject.transform)
		{
			// loop through children of the child game object
			
			PackedSprite[] these_packed_sprite = child.gameObject.GetComponentsInChildren<PackedSprite>();
			if(these_packed_sprite != null)
			{
				for(int i = 0; i < these_packed_sprite.Length; i++)
				{
					for(int j = 0; j < these_packed_sprite[i].States.Length; j++)
					{
						// States without a name are not listed, but their sprites are still
						// collected.
						if(these_packed_sprite[i].States[j].name != String.Empty)
						{
							// Names are not deduplicated; a name found in two sprites is listed
							// twice.
							m_SpriteNames.Add(these_packed_sprite[i].States[j].name);	
						}
					}
					
					m_PackedSprites.Add(these_packed_sprite[i]);
				}
			}	
		}

        // Synced before SetSprite so Update does not apply the same name again.
        m_PreviousSpriteName = m_SpriteName;
        if (m_SpriteName != String.Empty)
        {
			SetSprite(m_SpriteName);
		}
	}

	void OnBecameVisible() {
	    SetSprite(m_SpriteName);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While forced, the children stay active and name changes are not applied.
		if(m_ForceEnableChildren == true)
			SetActive(true);
		else
		{
			if(m_SpriteName != String.Empty && m_SpriteName != m_PreviousSpriteName)
			{
				// An unknown name clears the selection and hides every sprite.
				if(SetSprite(m_SpriteName) == false)
				{
					m_SpriteName = String.Empty;
					SetActive(false);
				}
				
				m_PreviousSpriteName = m_SpriteName;
			}
		}
	}

	public void SetColor(Color color)
	{
		foreach(PackedSprite ps in m_PackedSprites)
		{
			ps.SetColor(color);
			ps.UpdateCamera();
		}
	}
	
	public bool ReApplySprite(){
		return SetSprite(m_SpriteName);
	}
	/// <summary>
	/// The first sprite with a state of that name wins and all others stay inactive; with no match
	/// it returns false and every sprite is left hidden.
	/// </summary>
	public bool SetSprite(string name)
	{
		// The name is stored even when no sprite matches.
		m_SpriteName = name;
		m_PreviousSpriteName = name;
		SetActive(true);
		
		// loop through list of packed sprites
		for(int i = 0; i < m_PackedSprites.Count; i++)
		{
			m_PackedSprites[i].gameObject.SetActive(false);
		}
		
		int state_index = -1;
		
		// loop through list of packed sprites
		for(int i = 0; i < m_PackedSprites.Count; i++)
		{
			// get the state index for the name provided
			int temp_state_index = m_PackedSprites[i].GetStateIndex(name);
			
			// if the state index is valid, active the game object and set to use that state
			if(temp_state_index >= 0) 
			{
				state_index = temp_state_index;
				m_PackedSprites[i].gameObject.SetActive(true);
				m_PackedSprites[i].SetState(temp_state_index);
				
				if(!Application.isPlaying)
				{
					m_PackedSprites[i].autoResize = false;
				}
				else
				{
					// autoResize is off while sizing against the UI camera, then turned back on.
					m_PackedSprites[i].autoResize = false;
					m_PackedSprites[i].RenderCamera = m_UICam;
					m_PackedSprites[i].SetCamera(m_UICam);
					m_PackedSprites[i].CalcSize();
					m_PackedSprites[i].UpdateCamera();
					m_PackedSprites[i].autoResize = true;
				}
				
				if(gameObject.GetComponentInChildren<AutoMaterialSwap>() != null && Application.isPlaying)
				{
					gameObject.GetComponentInChildren<AutoMaterialSwap>().ForceSwap();
				}
				
				return true;
			}
		}

        // if we made it down here, we failed to set the sprite - do nothing we may not be initialized yet

        return false;
	}
	
	private void SetActive(bool state)
	{
		for(int i = 0; i < m_PackedSprites.Count; i++)
		{
			m_PackedSprites[i].gameObject.SetActive(state);
		}
	}
	
	public String CurrentSprite
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}

	public String[] SpriteNames
	{
		get 
		{			
			return m_SpriteNames.ToArray(); 
		}
	}
	
	public string PickRandom(bool apply)
	{
		if(m_SpriteNames.Count > 0)
		{
			int index = -1;
			bool pick = true;

			// "none" is never returned; if every name equals it, the loop never ends.
			string avoid = "none"; // names to avoid getting
			
			while(pick){
				// The int Range excludes its maximum, so the index always falls inside the list.
				index = UnityEngine.Random.Range(0, m_SpriteNames.Count);
				if(m_SpriteNames[index] != avoid){
					pick = false;
				}
			}
			
			if(apply)
			{
				SetSprite(m_SpriteNames[index]);
			}
			
			return m_SpriteNames[index];
		}
		
		return string.Empty;
	}
	
}
