/*
 * Each frame, feeds an overlay texture, an offset and scale, greyscale and gradient flags, an
 * image height and two colours into the renderer's material. The material and the AutoSpriteBase
 * are fetched in Awake and fetched again in Update while either is missing, and nothing is written
 * until both are present. UnitFrame copies the same settings from one instance in the layout the
 * shader receives: offset and scale in one Vector4, and the two flags as 0 or 1 in a Vector2.
 */
using System;
using UnityEngine;

public class Shader_TransScaleUpdater : MonoBehaviour
{
	public class UnitFrame
	{
		public string m_Name = string.Empty;
		public float m_ImageHeight;
		public Vector4 m_Offset = new Vector4();
		public Vector2 m_Booleans = new Vector2();
		public Color m_FirstColor = Color.black;
		public Color m_SecondColor = Color.black;

		public UnitFrame(Shader_TransScaleUpdater script)
		{
			if (script != null && script.gameObject != null)
			{
				this.m_Name = script.gameObject.name;
				this.m_Offset = new Vector4(script.m_Offset.x, script.m_Offset.y, script.m_Scale.x, script.m_Scale.y);
				this.m_Booleans = new Vector2(
					(float)Convert.ToDouble(script.m_UseGreyscale), 
					(float)Convert.ToDouble(script.m_UseGradient));
				m_ImageHeight = script.m_ImageHeight;
				m_FirstColor = script.m_FirstColor;
				m_SecondColor = script.m_SecondColor;
			}
		}
	}

	private Material m_Material;
	private AutoSpriteBase m_Sprite;
	private Texture2D m_OldOverlayTexture;

	public Texture2D m_OverlayTexture;
	public bool m_UseGreyscale;
	public bool m_UseGradient;
	public Vector2 m_Offset = new Vector2();
	public Vector2 m_Scale = new Vector2();
	public float m_ImageHeight = 1f;
	public Color m_FirstColor = Color.black;
	public Color m_SecondColor = Color.black;

	void Awake()
	{
		this.EnsureNonFuckery();
	}

	private bool EnsureNonFuckery()
	{
		// Outside play mode the shared material is taken, so edits made in the editor land on the
		// material asset itself.
		if (!Application.isPlaying)
		{
			if (renderer != null && renderer.sharedMaterial != null)
			{
				this.m_Material = renderer.sharedMaterial;
			}
			else return false;
		}
		else
		{
			if (renderer != null && renderer.material != null)
			{
				this.m_Material = renderer.material;
			}
			else return false;
		}

		this.m_Sprite = this.gameObject.GetComponent<AutoSpriteBase>();
		if (this.m_Sprite != null) return true;

		return false;
	}

	void Update()
	{
		shitUpdate();
	}

	private void shitUpdate()
	{
		if (this.m_Material == null || this.m_Sprite == null)
		{
			this.EnsureNonFuckery();
		}

		if (this.m_Material != null && this.m_Sprite != null)
		{
			if (this.m_OverlayTexture != null)
			{
				// ShaderCoordManager.Load runs only when one texture is swapped for another, not
				// on the first assignment while the old reference is still null.
				if (this.m_OverlayTexture != this.m_OldOverlayTexture && this.m_OldOverlayTexture != null)
				{
					ShaderCoordManager.Load(this);
				}
				this.m_Material.SetTexture("_OverlayTex", this.m_OverlayTexture);
				this.m_OldOverlayTexture = this.m_OverlayTexture;
			}
			// Offset goes in x and y and scale in z and w, the same packing that UnitFrame uses.
			this.m_Material.SetVector("_Offset", new Vector4(this.m_Offset.x, this.m_Offset.y, this.m_Scale.x, this.m_Scale.y));
			this.m_Material.SetFloat("_Greyscale", Convert.ToInt32(this.m_UseGreyscale));
			this.m_Material.SetFloat("_Gradient", Convert.ToInt32(this.m_UseGradient));
			this.m_Material.SetFloat("_Height", this.m_ImageHeight);
			this.m_Material.SetColor("_FirstColor", this.m_FirstColor);
			this.m_Material.SetColor("_SecondColor", this.m_SecondColor);
		}
	}

	public void Save()
	{
	}

	public bool Load()
	{
		return false;
	}
}
