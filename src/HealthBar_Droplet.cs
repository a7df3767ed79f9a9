/*
 * Animates stacked health and mana droplet bars toward the public m_Health and m_Mana values.
 * Update restarts one easing coroutine whenever either value changes, and the coroutine writes
 * each value to a main bar and to a lip bar that is m_LipWidth larger.
 */
using UnityEngine;
using System.Collections;

public class HealthBar_Droplet : MonoBehaviour {
	
	public UIProgressBar 	m_HealthBar;
	public UIProgressBar 	m_ManaBar;
	public UIProgressBar 	m_LipBar;
	public UIProgressBar 	m_LipBar2;
	
	public float 			m_Health;
	public float			m_Mana;
	public bool				m_InstantAnimation;
	
	public float			m_LipWidth 		= 5; // width of the lip of the droplets. 
	
	public Color			m_HealthColor 	= Color.white;
	public Color			m_ManaColor 	= Color.white;
	
	private float 			m_OldHealth 	= -1;
	private float 			m_OldMana		= -1;
	
	private float 			m_HealthAnim;
	private float 			m_ManaAnim;
	
	public float 			m_AnimationSpeed	= 1;
	
	Coroutine HealthAnimation;
	void Start () 
	{
		m_HealthBar.SetColor(m_HealthColor);
		m_ManaBar.SetColor(m_ManaColor);
		
		Color lipColor		= Color.white;
		
		// Lip bars use the bar colour darkened by 0.2 per channel, so white (1,1,1) becomes
		// (0.8,0.8,0.8).
		lipColor	= m_HealthColor;
		lipColor.r -= 0.2f;
		lipColor.g -= 0.2f;
		lipColor.b -= 0.2f;
		m_LipBar.SetColor(lipColor);
		
		lipColor	= m_ManaColor;
		lipColor.r -= 0.2f;
		lipColor.g -= 0.2f;
		lipColor.b -= 0.2f;
		m_LipBar2.SetColor(lipColor);
	}
	
	void Update () 
	{
		if ( m_Health != m_OldHealth || m_Mana != m_OldMana )
		{	
			if (HealthAnimation != null) 
			{
				StopAllCoroutines ();
			}
			// The coroutine's first step runs inside StartCoroutine, before the two lines below,
			// so it still reads the previous m_OldHealth and m_OldMana as its starting point.
			HealthAnimation = StartCoroutine (InterpolateValues (m_Health, m_Mana));
		}

		m_OldHealth = m_Health;
		m_OldMana = m_Mana;
	}
	
	private IEnumerator InterpolateValues(float targetHealth, float targetMana)
	{
		m_HealthAnim	= m_OldHealth;
		m_ManaAnim      = m_OldMana;
		
		while( m_HealthAnim != targetHealth || m_ManaAnim != targetMana) 
		{
			m_HealthAnim 	= Mathf.Lerp(m_HealthAnim, targetHealth, Time.deltaTime*m_AnimationSpeed );
			m_ManaAnim		= Mathf.Lerp(m_ManaAnim, targetMana	   , Time.deltaTime*m_AnimationSpeed );
			
			if (m_HealthBar != null && m_LipBar != null) 
			{
				m_HealthBar.Value = m_HealthAnim - m_LipWidth;
				m_LipBar.Value    = m_HealthAnim;
			}
			
			if (m_ManaBar != null && m_LipBar2 != null) 
			{
				// Mana stacks on top of health. With health 50, mana 30 and lip 5, the health bar
				// gets 45, its lip 50, the mana bar 75 and its lip 80.
				m_ManaBar.Value 	= m_HealthAnim + m_ManaAnim - m_LipWidth;
				m_LipBar2.Value 	= m_HealthAnim + m_ManaAnim;
			}
			
			yield return null;
		}
		
		HealthAnimation = null;
	}
}
