/*
 * Shows a skill's name, icon and type animation, then destroys itself when a countdown set by
 * Setup runs out.
 */
using UnityEngine;

public class SkillNamePopup : MonoBehaviour
{
	public SpriteText txtName;
	public PackedSpriteSelector skillAvatar;
	public PackedSprite skillTypeSprite;
	
	/// <summary>
	/// Lifetime used if Setup is never called.
	/// </summary>
	private float m_Timer = 0.5f;
	
	public void Setup(string skillName, string skillIcon, float lifeTime, bool limitBreak)
	{
		// The lifetime is tripled, so passing 1 keeps the popup up for 3 seconds.
		lifeTime *= 3f;
		
		if (!string.IsNullOrEmpty(skillName))
		{
			txtName.Text = skillName;
		}
		
		m_Timer = lifeTime;
		
		if (!string.IsNullOrEmpty(skillIcon))
		{
			skillAvatar.SetSprite(skillIcon);
		}
		
		if (skillTypeSprite != null)
		{
			if (limitBreak)
			{
				skillTypeSprite.PlayAnim(1);
			}
			else 
			{
				skillTypeSprite.PlayAnim(0);
			}
		}
	}
	
	void Update()
	{
		m_Timer -= Time.deltaTime;
		if (m_Timer <= 0f)
		{
			DestroyImmediate(this.gameObject);
		}
	}
}
