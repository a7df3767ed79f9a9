/*
 * Downloads an image as a coroutine and shows it as an AutoSprite on the given GameObject. It
 * stops after 5 seconds counted in scaled frame time. The image is loaded into a texture, packed
 * into a texture of up to 1024 with PackTextures, and the packed texture and its UV rect are
 * applied to the sprite. The sprite is bound to the camera tagged UI_Camera, if one is found.
 */
using UnityEngine;
using System.Collections;

public class ImageDownloader {

	private static float image_load_timeout = 5.0f;

	public static IEnumerator LoadImageURL(string url, GameObject bg_go) {
		WWW www = null;
		www = new WWW(url);
		
		float elapsedTime = 0.0f;
		while (!www.isDone) {
			// Time.deltaTime is scaled, so the timeout stretches with Time.timeScale.
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= image_load_timeout) {
				D.Log("loading TIMEOUT!");
				break;
			}
			yield return null;
		}
		// A timeout or an error ends the coroutine without adding anything to bg_go.
		if (www.isDone == false || !string.IsNullOrEmpty(www.error))
			yield break;

		AutoSprite bg_sprite = bg_go.AddComponent<AutoSprite>();
		if (bg_sprite != null) {
			Texture2D packed_texture = new Texture2D(1024, 1024, TextureFormat.RGBA32, false);
			Texture2D generated_texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
			packed_texture.filterMode = FilterMode.Point;
			packed_texture.wrapMode = TextureWrapMode.Clamp;
			generated_texture.filterMode = FilterMode.Point;
			generated_texture.wrapMode = TextureWrapMode.Clamp;

			// LoadImageIntoTexture resizes the 1x1 texture to the image's own size.
			www.LoadImageIntoTexture(generated_texture);
			packed_texture.Apply();
			generated_texture.Apply();

			bg_sprite.SetAnchor(SpriteRoot.ANCHOR_METHOD.BOTTOM_RIGHT);
			// The size is read before packing, so Setup uses the original pixel size even if
			// packing scales the image down to fit 1024.
			int img_width = generated_texture.width;
			int img_height = generated_texture.height;
			
			Texture2D[] textures = new Texture2D[1] { generated_texture };
			// With padding 0 and a one-item array, the returned rect covers the image's area in
			// the packed texture.
			Rect[] new_uvs = packed_texture.PackTextures(textures, 0, 1024);
			MonoBehaviour.DestroyImmediate(generated_texture);
			// The reference now points at the packed texture, so the later Apply calls act on live
			// data.
			generated_texture = packed_texture;

			GameObject cam_object = GameObject.FindGameObjectWithTag("UI_Camera");
			Camera ui_cam = null;
			if (cam_object != null) {
				ui_cam = cam_object.GetComponentInChildren<Camera>();
				if (ui_cam != null) {
					bg_sprite.SetCamera(ui_cam);
				}
			}
			if (ui_cam == null) {
				D.LogWarning("[ChoicePopup]: No UI Camera found!");
			}
			packed_texture.Apply();
			generated_texture.Apply();

			bg_sprite.SetTexture(packed_texture);
	
			bg_sprite.Setup(img_width, img_height);
			bg_sprite.renderer.castShadows = false;
			bg_sprite.renderer.receiveShadows = false;
			bg_sprite.transform.localPosition = Vector3.zero;
			
			Vector2 bg_sprite_dim = new Vector2(bg_sprite.width, bg_sprite.height);

			Renderer bg_renderer = bg_sprite.GetComponent<Renderer>();
			bg_sprite.SetUVs(new_uvs[0]);

			if (bg_renderer != null) {
				bg_renderer.sharedMaterial.shader = Shader.Find("Sprite/Vertex Colored, Fast");
			}

			bg_go.name = "loadedGO";
		}
		yield return new WaitForEndOfFrame();
	}
}
