/*
 * Pulses the alpha of m_Eye_Glow's shared material between 0 and 1 every frame and keeps
 * m_MessageSpriteText showing m_Message.
 */
using UnityEngine;

public class testLoadScreen : MonoBehaviour {
	
	public Transform m_Eye_Glow;
	public SpriteText m_MessageSpriteText;

	private float m_Percentage = 0.0f;
	public float m_IncrementValue = 1.0f;
	public string m_Message = string.Empty;
	
	void Awake () 
	{
		if( null != m_MessageSpriteText ) 
		{
			m_MessageSpriteText.Text = m_Message;
		}
	}
	
	void Update () 
	{
		// Once the value passes a bound it is clamped and the direction flips; with an increment
		// of 1 one fade takes about a second.
		if( m_Percentage > 1.0f ) 
		{
			m_IncrementValue *= -1.0f;
			m_Percentage = 1.0f;
		}
		else if ( m_Percentage < 0.0f ) 
		{
			m_IncrementValue *= -1.0f;
			m_Percentage = 0.0f;
		}
		
		m_Percentage += m_IncrementValue * Time.deltaTime;
		if( null != m_Eye_Glow && null != m_Eye_Glow.renderer && null != m_Eye_Glow.renderer.sharedMaterial )
		{
			// Writing to sharedMaterial changes every renderer that uses this material.
			Color color = m_Eye_Glow.renderer.sharedMaterial.color;
			color.a = m_Percentage;
			m_Eye_Glow.renderer.sharedMaterial.color = color;
		}
		
		
		if( null != m_MessageSpriteText ) 
		{
			m_MessageSpriteText.Text = m_Message;
		}
	}
}
