/*
 * Shows a unit avatar on a Sprite component. Awake caches the sprite, a child background selector
 * and the renderer's original material, and the SetSprite methods swap in an avatar material and
 * remember its name. OnEnable reapplies the remembered avatar from avatarManager, and OnDisable
 * restores the original material.
 */
using UnityEngine;

public class avatarLoader : MonoBehaviour
{
	private Sprite sprite;
	private PackedSpriteSelector background;
	private Material original_material;

	// For caching asset bundle on iOS
	AssetBundle ios_loadedBundle;

	private string avatar = string.Empty;

	void Awake()
	{
		sprite = GetComponent<Sprite>();
		
		if(sprite == null)
		{
			D.LogError("Could not find Sprite on avatarLoader!", this);
		}
		
		background = GetComponentInChildren<PackedSpriteSelector>();
		
		if(background == null)
		{
			D.LogError("Could not find background PackedSpriteSelector on avatarLoader!", this);
		}
		
		original_material = renderer.sharedMaterial;
	}
	
	public void SetColor( Color color ) {
		if( sprite != null ) {
			sprite.SetColor( color );
		}
	}
	public void SetSpriteFromAssetBundle(string name)
	{
		// If the bundle is unavailable, the material is cleared and the stored name stays as it
		// was.
		AssetBundle Bundle = DownloadManager.getAssetBundleRaw("u46_avatars", "u46_avatars");

		if(Bundle == null)
		{
			sprite.SetMaterial(null);
			return;
		}

		// This instantiates its own copy of the material. On a later OnEnable, the stored name is
		// looked up in avatarManager rather than reloaded from the bundle.
		Material temp = Object.Instantiate(Bundle.Load(name, typeof(Material))) as Material;
		avatar = name;
		
		sprite.SetMaterial(temp);
		// The UVs span the sprite's full width and height in pixels.
		sprite.SetUVsFromPixelCoords(new Rect(0, 0, sprite.width, sprite.height));
	}
	
	public void SetSprite(string name)
	{
		// Skips the change when the name is already shown or avatarManager has nothing for it, so
		// the current avatar stays in place.
		if(sprite != null && !avatar.Equals(name) && avatarManager.getAvatar(name) != null)
		{			
			avatar = name;
			sprite.SetMaterial(avatarManager.getAvatar(avatar));
			sprite.SetUVsFromPixelCoords(new Rect(0, 0, sprite.width, sprite.height));
		}
	}

	public void SetSprite(int ClassID)
	{
		// The class id indexes unitAvatars directly. The rank background is set only when the
		// avatar name is non-empty.
		string AvatarName = Database.classDB.unitAvatars[ClassID];

		if(!string.IsNullOrEmpty(AvatarName))
		{
			if(background != null)
			{
				ClassStruct cStruct = Database.classDB.GetClassInfoByID(ClassID);
				string rankBG = Database.classDB.unitRanks[cStruct.rank];

				if(!string.IsNullOrEmpty(rankBG))
				{
					background.SetSprite(rankBG);
				}
			}
			
			SetSprite(AvatarName);
		}
	}
	
	public string CurrentSprite
	{
		get { return avatar; }
	}
	
	void OnEnable()
	{
		if(avatar.Length > 0)
		{
			sprite.SetMaterial(avatarManager.getAvatar(avatar));
		}
	}
	
	void OnDisable()
	{
		sprite.SetMaterial(original_material);
	}
}
