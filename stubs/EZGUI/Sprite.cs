// Stand-in for the EZ GUI-style sprite library: the plain single-image Sprite. No mesh is drawn: it keeps
// its material and the pixel area of its texture that it shows.
using UnityEngine;

/// <summary>A sprite showing one area of its material's texture.</summary>
public class Sprite : SpriteRoot
{
	/// <summary>The material is the renderer's shared material, as the sprite draws with it.</summary>
	public void SetMaterial(Material mat)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.sharedMaterial = mat;
		m_texture = mat != null ? mat.mainTexture as Texture2D : null;
	}

	/// <summary>The area in pixels of the texture, turned into UVs where the texture is known.</summary>
	public void SetUVsFromPixelCoords(Rect pxCoords)
	{
		if (m_texture != null && m_texture.width > 0 && m_texture.height > 0)
			SetUVs(new Rect(pxCoords.x / m_texture.width, pxCoords.y / m_texture.height, pxCoords.width / m_texture.width, pxCoords.height / m_texture.height));
	}
}
