/*
 * Shows a tutorial image in combat. Setup hides myBackObj and starts LoadImageURL with the link
 * for the quest ID. The image comes from a cached PNG if one exists, otherwise from the URL, with
 * a wait of about four seconds. On success a centred sprite is added under wwwLoadAnchor. Each
 * packed atlas is stored in generated_textures and destroyed together with the popup.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChoicePopupCombat : GameMenu
{
	public GameObject wwwLoadAnchor;
	public SpriteText fallbackText;
	public GameObject myBackObj;
	
	List<Texture2D> generated_textures = new List<Texture2D>();

	public void Setup(int questID)
	{
		D.LogWarning("LOADING IMAGE INBATTLE");
		myBackObj.SetActive(false);
        // questID is used directly as an index into TutorialWWWImageDB.tutWWWLinks.
        StartCoroutine(LoadImageURL(TutorialWWWImageDB.tutWWWLinks[questID], wwwLoadAnchor));
	}
	
	IEnumerator LoadImageURL(string url, GameObject target)
	{
		//Load any WWW files that came along with the package
		WWW www = null;
		
		// The cache name comes from the URL's file name without its extension; this method reads
		// that file but never writes it.
		string filename = "Rdung_" + Path.GetFileNameWithoutExtension(url) + ".png";
		string filepath = Application.persistentDataPath + "/" + filename;

		//Check local data first
		if(File.Exists(filepath))
		{
			www = new WWW("file:///" + filepath);
		}
		
		//If file does not exist
		if(www == null)
		{
			www = new WWW(url);
		}
		
		
		// Polls each frame instead of yielding on the request, so it can give up after 4 seconds
		// of frame time.
		float elapsedTime = 0.0f;
		while(www.isDone == false)
		{
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= 4f)
			{
				break;
			}
			yield return null;
		}

        // On timeout or error the coroutine just ends; myBackObj stays hidden and no sprite is
        // created.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			yield break;
		}

		GameObject bg_go = new GameObject("loaded_www");
		bg_go.transform.parent = target.transform;
	
		bg_go.layer = gameObject.layer;
		bg_go.transform.localPosition = Vector3.zero;
		bg_go.transform.localScale = Vector3.one;
	
		AutoSprite bg_sprite = bg_go.AddComponent<AutoSprite>();
		
		if(bg_sprite != null){
			Texture2D packed_texture = new Texture2D(2048, 2048,TextureFormat.RGB24 ,false);
			Texture2D generated_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			www.LoadImageIntoTexture(generated_texture);
			
			bg_sprite.SetAnchor(SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER);
			// A scale of 2 is set for every device, and the phone branch below replaces it with
			// 0.65.
			bg_sprite.transform.localScale = new Vector3(2,2,1);
			
			int img_width 	= generated_texture.width;
			int img_height 	= generated_texture.height;
			
			Texture2D[] textures = new Texture2D[1] { generated_texture };
			// The single image is packed into an atlas of at most 2048; new_uvs[0] is set on the
			// sprite at the end.
			Rect[] new_uvs = packed_texture.PackTextures(textures, 0, 2048);
			DestroyImmediate(generated_texture);
			
			generated_texture = packed_texture;
			// Atlases are kept in generated_textures and destroyed in OnDestroy.
			generated_textures.Add(generated_texture);
			
			//Check for cameras//
			GameObject cam_object = GameObject.FindGameObjectWithTag("UI_Camera");
			Camera ui_cam = null;
			
			if(cam_object != null){
				ui_cam = cam_object.GetComponentInChildren<Camera>();
				if(ui_cam != null){
					bg_sprite.SetCamera(ui_cam);
				}
			}
			
			if(ui_cam == null){
				D.LogWarning("[ChoicePopup]: No UI Camera found!");
			}
			//----//
			
			bg_sprite.SetTexture(packed_texture);
			
			bg_sprite.Setup((float)img_width, (float)img_height);
			
			//Turn off shadows.
			bg_sprite.renderer.castShadows = false;
			bg_sprite.renderer.receiveShadows = false;
			
			bg_sprite.transform.localPosition = Vector3.zero;
			Vector2 bg_sprite_dim = new Vector2(bg_sprite.width, bg_sprite.height);
			Renderer bg_renderer = bg_sprite.GetComponent<Renderer>();
			if(bg_renderer != null){
				bg_renderer.sharedMaterial.shader = Shader.Find("Sprite/Vertex Colored, Fast");
			}
			//Kind of a Hack

			if(statHold.RetinaQuality == statHold.Quality.PHONE || 
			   statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				bg_sprite.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
			}
			bg_sprite.SetUVs(new_uvs[0]);
		}
	}

	void OnDestroy()
	{
		DestroyTextures(generated_textures);
	}

	public void ClosePressed()
	{
		Destroy(gameObject);
	}
}
