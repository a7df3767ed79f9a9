/*
 * Each frame, writes a progress value clamped to 0–1, a selected flag as 0 or 1, and the sprite's
 * width and height into the renderer's material. Setup runs in Awake and runs again whenever the
 * renderer's material differs from the cached one, and each run resets m_Percentage to
 * m_StartPercentage.
 */
using System;
using UnityEngine;

public class Shader_ProgressUpdater : MonoBehaviour
{
	private Material m_Material;

	private AutoSpriteBase m_Sprite;

	public float m_Percentage;

	public float m_StartPercentage;

	public bool m_Selected;

	private void SetupMaterial()
	{
		if (renderer != null && renderer.material != null)
		{
			m_Material = renderer.material;
		}
		m_Sprite = gameObject.GetComponent<AutoSpriteBase>();
		m_Percentage = m_StartPercentage;
	}

	private void Awake()
	{
		SetupMaterial();
	}

	private void Update()
	{
		if (m_Material != null && renderer.material == m_Material)
		{
			// The value is clamped in place, so 1.4 is stored back as 1 and the clamped value
			// remains in the public field.
			if (m_Percentage > 1f)
			{
				m_Percentage = 1f;
			}
			else if (m_Percentage < 0f)
			{
				m_Percentage = 0f;
			}
			m_Material.SetFloat("Percentage", m_Percentage);
			m_Material.SetFloat("Selected", Convert.ToInt32(m_Selected));
			if (m_Sprite != null)
			{
				m_Material.SetFloat("_Width", m_Sprite.width);
				m_Material.SetFloat("_Height", m_Sprite.height);
			}
		}
		else
		{
			SetupMaterial();
		}
	}
}
