/*
 * Holds per-texture lists of avatar frame data set in the inspector and exposes them through
 * static lookups. The first instance persists across scenes and becomes m_Instance; Load can also
 * find it by tag. Load copies the matching frame's offset, scale, greyscale and gradient flags,
 * height and two colours onto a Shader_TransScaleUpdater. GetFrameInfo and GetOverlayTexture go
 * through Avatars, which is null until an instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShaderCoordManager : MonoBehaviour
{
	private static ShaderCoordManager m_Instance = null;
	public static List<avatarObj_withtex> Avatars
	{
		get {
			if ( m_Instance != null )
			{
				return m_Instance.m_Avatars;
			}
			return null;
		}
	}
	
	[System.Serializable]
	public class avatarObj_withtex
	{
		[SerializeField] public Texture2D m_Texture;
		[SerializeField] public List<AvatarJsonHandler.avatarFrame> frameList = new List<AvatarJsonHandler.avatarFrame>();
	}
	[SerializeField] public List<avatarObj_withtex> m_Avatars = new List<avatarObj_withtex>();
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		// A duplicate destroys its GameObject at once, so only the first instance keeps serving
		// lookups.
		if(m_Instance == null)
		{
			m_Instance = this;
	    }
        else
        {
			DestroyImmediate(this.gameObject);
			return;
		}
	}
	
	static void Init () 
	{
		// Falls back to an object tagged "ShaderCoordManager" when no Awake has set the instance
		// yet.
		if (m_Instance == null) 
		{
			GameObject go = GameObject.FindGameObjectWithTag("ShaderCoordManager");
			if (go!=null)
				m_Instance = go.GetComponent<ShaderCoordManager>();
		}
	}
	
	/// <summary>
	/// Matches the texture by name and the frame by exact name and returns the first hit, or null
	/// when nothing matches. Callers need an instance already set, because Avatars is null before
	/// then.
	/// </summary>
	public static AvatarJsonHandler.avatarFrame GetFrameInfo ( string tex, string objName )
	{
		foreach( avatarObj_withtex avt in ShaderCoordManager.Avatars )
		{
			if( avt.m_Texture != null && avt.m_Texture.name == tex )
			{
				foreach(AvatarJsonHandler.avatarFrame af in avt.frameList)
				{
					if(af.name == objName)
					{
						return af;
					}
				}
			}
		}

		return null;
	}

	public static Texture2D GetOverlayTexture ( string aName )
	{
		foreach( avatarObj_withtex avt in ShaderCoordManager.Avatars )
		{
			if( avt.m_Texture != null && avt.m_Texture.name == aName )
			{
				return avt.m_Texture;
			}
		}

		return null;
	}

	public static void Populate()
	{
		
		
	}
	
	/// <summary>
	/// Unlike GetFrameInfo, it matches the texture by reference against m_OverlayTexture and the
	/// frame by the object's name. It stops after the first match, and if nothing matches it leaves
	/// the script untouched.
	/// </summary>
	public static void Load( Shader_TransScaleUpdater avatar_script )
	{
		Init();
		if ( m_Instance != null )
		{
			for ( int i = 0; i<m_Instance.m_Avatars.Count; i++)
			{
				if (m_Instance.m_Avatars[i].m_Texture == avatar_script.m_OverlayTexture)
				{
					for (int j = 0; j < m_Instance.m_Avatars[i].frameList.Count; j++ )
					{
						if ( m_Instance.m_Avatars[i].frameList[j].name.CompareTo(avatar_script.gameObject.name) == 0)
						{
							avatar_script.m_Offset = new Vector2(m_Instance.m_Avatars[i].frameList[j].x, 
								m_Instance.m_Avatars[i].frameList[j].y);
							avatar_script.m_Scale = new Vector2(m_Instance.m_Avatars[i].frameList[j].xs, 
								m_Instance.m_Avatars[i].frameList[j].ys);
							avatar_script.m_UseGreyscale = m_Instance.m_Avatars[i].frameList[j].greyScale;
							avatar_script.m_UseGradient = m_Instance.m_Avatars[i].frameList[j].gradient;
							avatar_script.m_ImageHeight = m_Instance.m_Avatars[i].frameList[j].height;
							avatar_script.m_FirstColor = new Color(m_Instance.m_Avatars[i].frameList[j].c1_r, 
								m_Instance.m_Avatars[i].frameList[j].c1_g, 
								m_Instance.m_Avatars[i].frameList[j].c1_b, 
								m_Instance.m_Avatars[i].frameList[j].c1_a);
							avatar_script.m_SecondColor = new Color(m_Instance.m_Avatars[i].frameList[j].c2_r, 
								m_Instance.m_Avatars[i].frameList[j].c2_g,  
								m_Instance.m_Avatars[i].frameList[j].c2_b,  
								m_Instance.m_Avatars[i].frameList[j].c2_a);
							return;
						}
					}
				}
			}
		}
	}
	
}
