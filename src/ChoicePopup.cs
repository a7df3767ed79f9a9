/*
 * Builds a notification popup with one or two choice buttons from a NotificationMessage. The
 * message overload picks the per-quality layout entry that matches statHold.RetinaQuality, finds
 * the button targets by object name and component type name, and applies positions, sizes and
 * extra components. It then passes the text and image URL to the string overload. When an image
 * URL is given, every child mesh is hidden and LoadImageURL loads the image from a local PNG cache
 * or the network, builds a background sprite, fits the window frame around it and shows the meshes
 * again. LoadImageURL reads message and message_index, which only the message overload sets.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChoicePopup : GameMenu
{
	// PUBLIC VARIABLES //
	public SpriteText txtHead, txtBody, txtLoading;
	
	// BUTTONS
	public UIRadioBtn button1;
	public UIRadioBtn button2;
	public MonoBehaviour target1, target2;
	public String function1, function2;
	
	public string background_url = string.Empty;
	public float image_load_timeout = 9.0f;
	
	// PRIVATE VARIABLES //
	private NotificationMessage message;
	/// <summary>
	/// Seconds left before Update destroys the popup. It counts down each frame from 30.
	/// </summary>
	private float lifeTime = 30.0f;
	
	/// <summary>
	/// Kept so that CleanUpDestroy can dispose the request after the image has been applied.
	/// </summary>
	private WWW loaded_www;
	/// <summary>
	/// After LoadImageURL this holds the packed 2048 atlas rather than the downloaded image, and
	/// CleanUpDestroy destroys it.
	/// </summary>
	private Texture2D generated_texture;
	/// <summary>
	/// Index into message.Json.qualities for the current device quality; -1 means no entry matched.
	/// </summary>
	private int message_index = -1;
	// METHODS //
	
	public void Setup(NotificationMessage message)
	{
		this.message = message;
		message.SpawnedPopup = this;
		
		// Create and cache the index
		if(message.Json.qualities != null && message.Json.qualities.Length > 0){
			// Takes the first entry whose Quality string names the current statHold.RetinaQuality;
			// any later match is ignored.
			for(int q = 0; q < message.Json.qualities.Length; q ++){
				statHold.Quality curr = (statHold.Quality)System.Enum.Parse(typeof(statHold.Quality), message.Json.qualities[q].Quality);
				if(curr == statHold.RetinaQuality){
					message_index = q;
					break;
				}
			}
		}
		
		// Bail if no index exists
		if(message_index < 0){
			// With no matching entry, none of the layout below is applied and the string overload
			// is never called, so the popup keeps its prefab text and buttons.
			D.LogError("Something went wrong with choice popup!", null);
			return;
		}
		
		//Find scripts
		MonoBehaviour choice1 = null;
		MonoBehaviour choice2 = null;
		
		GameObject tempObj = null;
		// Both the object name and the script type name must be set. GameObject.Find returns the
		// first active object with that name, and a missing object or component leaves the choice
		// null.
		if(!string.IsNullOrEmpty(message.Json.Choice1GameObject) && !string.IsNullOrEmpty(message.Json.Choice1ScriptType))
		{
			tempObj = GameObject.Find(message.Json.Choice1GameObject);
			if(tempObj != null){
				choice1 = tempObj.GetComponent(message.Json.Choice1ScriptType) as MonoBehaviour;
			}
		}
		
		if(!string.IsNullOrEmpty(message.Json.Choice2GameObject) && !string.IsNullOrEmpty(message.Json.Choice2ScriptType))
		{
			tempObj = GameObject.Find(message.Json.Choice2GameObject);
			if(tempObj != null){
				choice2 = tempObj.GetComponent(message.Json.Choice2ScriptType) as MonoBehaviour;
			}
		}
		
		// General position settings
		txtBody.transform.localPosition = new Vector3(message.Json.X, message.Json.Y, txtBody.transform.localPosition.z);
		
		// A per-quality position is used only when it has exactly two numbers (x, y); the button's
		// z is kept.
		if(message.Json.qualities[message_index].Button1Pos != null &&
			message.Json.qualities[message_index].Button1Pos.Length == 2 && 
			button1 != null)
		{
			button1.transform.localPosition = new Vector3(message.Json.qualities[message_index].Button1Pos[0], 
															message.Json.qualities[message_index].Button1Pos[1], 
															button1.transform.localPosition.z);
		}
		
		if(message.Json.qualities[message_index].Button2Pos != null && 
			message.Json.qualities[message_index].Button2Pos.Length == 2 && 
			button2 != null)
		{
			button2.transform.localPosition = new Vector3(message.Json.qualities[message_index].Button2Pos[0], 
															message.Json.qualities[message_index].Button2Pos[1], 
															button2.transform.localPosition.z);
		}
		
		// Button Scale settings
		if(message.Json.qualities[message_index].Button1Sca != null &&
			message.Json.qualities[message_index].Button1Sca.Length == 2 && 
			button1 != null)
		{
			// Button1Sca holds width then height, and UpdateCamera is called only after both are
			// set.
			button1.width = message.Json.qualities[message_index].Button1Sca[0];
			button1.height = message.Json.qualities[message_index].Button1Sca[1];
			button1.UpdateCamera();
		}
		
		if(message.Json.qualities[message_index].Button2Sca != null &&
			message.Json.qualities[message_index].Button2Sca.Length == 2 && 
			button2 != null)
		{
			button2.width = message.Json.qualities[message_index].Button2Sca[0];
			button2.height = message.Json.qualities[message_index].Button2Sca[1];
			button2.UpdateCamera();
		}
		
		if(message.Json.qualities[message_index].ButtonFontSca != null)
		{
			// ButtonFontSca entry 0 sizes button 1's label and entry 1 sizes button 2's, so a
			// one-entry array affects only button 1.
			if(message.Json.qualities[message_index].ButtonFontSca.Length > 0 && button1 != null){
				button1.GetComponentInChildren<SpriteText>().SetCharacterSize(message.Json.qualities[message_index].ButtonFontSca[0]);
			}
			
			if(message.Json.qualities[message_index].ButtonFontSca.Length > 1 && button2 != null){
				button2.GetComponentInChildren<SpriteText>().SetCharacterSize(message.Json.qualities[message_index].ButtonFontSca[1]);
			}
		}
		
		// Additional script section
		if(message.Json.ScriptsToAdd != null && message.Json.AddTargets != null &&
			message.Json.ScriptsToAdd.Length == message.Json.AddTargets.Length){
			// ScriptsToAdd and AddTargets are parallel arrays, and if their lengths differ nothing
			// is added. An empty target adds the script to the popup itself. A non-empty target is
			// a child path under this transform, and a path that isn't found skips that script.
			for(int j = 0; j < message.Json.ScriptsToAdd.Length; j ++){
				if(!string.IsNullOrEmpty(message.Json.ScriptsToAdd[j])){
					Component spt = null;
					if(!string.IsNullOrEmpty(message.Json.AddTargets[j])){
						Transform target_tr = transform.Find(message.Json.AddTargets[j]);
						if(target_tr != null){
							spt = target_tr.gameObject.AddComponent(message.Json.ScriptsToAdd[j]);
						}
					}
					else {
						spt = gameObject.AddComponent(message.Json.ScriptsToAdd[j]);
					}
					
					if(spt != null){
						// Each added component gets the whole message through a PassMessage call;
						// DontRequireReceiver means a component without that method raises no
						// error.
						spt.SendMessage("PassMessage",message, SendMessageOptions.DontRequireReceiver);
					} else{
						D.Log("[ChoicePopup]: Couldn't add '" + message.Json.ScriptsToAdd[j] + "'");
						D.Log("Should be: " + typeof(event_COH_splash).ToString());
					}
				}
			}
		}
		
		// The chosen quality entry's ImageURL decides whether a background image is loaded.
		Setup(message.Json.Title, 
				message.Json.Message, 
				message.Json.Button1Text, 
				message.Json.Button2Text, 
				choice1, 
				message.Json.Choice1TargetFunction, 
				choice2, 
				message.Json.Choice2TargetFunction, 
				message.Json.qualities[message_index].ImageURL);
	}
	
	public void Setup(string head, string body, string button1_text, string button2_text, MonoBehaviour choice1_target, String choice1_function, MonoBehaviour choice2_target, String choice2_function, string background_url = "")
	{
		this.background_url = background_url;
		
		// SET HEAD TEXT //
		txtHead.Text = HexworldMenuManager.ColorizeString(head);
		
		// SET BODY TEXT //
		txtBody.Text = HexworldMenuManager.ColorizeString(body);
		
		// SET BUTTON 1 TEXT //
		if(!string.IsNullOrEmpty(button1_text))
		{
			button1.GetComponentInChildren<SpriteText>().Text = HexworldMenuManager.ColorizeString(button1_text);
		}
		
		// SET BUTTON 2 TEXT //
		if(!string.IsNullOrEmpty(button2_text))
		{
			
			button2.GetComponentInChildren<SpriteText>().Text = HexworldMenuManager.ColorizeString(button2_text);
		}
		
		// SET TARGET AND FUNCTION  //
		target1 = choice1_target;
		// Button1Pressed and Button2Pressed read these four fields.
		target2 = choice2_target;
		function1 = choice1_function;
		function2 = choice2_function;

		// DEFAULTING //
		if(choice1_target == null)
		{
			choice1_target = this;
		}
		
		if(String.IsNullOrEmpty(choice1_function))
		{
			choice1_function = "CloseMe";
		}
		
		// A missing target or method for choice 2 makes this a single-button popup. Button 1 is
		// centred on x = 0, and button 2 is destroyed at once and its field set to null, so
		// LoadImageURL sees only one button.
		if(choice2_target == null || String.IsNullOrEmpty(choice2_function))
		{
			// SINGLE BUTTON SITUATION //
			button1.transform.localPosition = new Vector3(0, button1.transform.localPosition.y, button1.transform.localPosition.z);
			DestroyImmediate(button2.gameObject);
			button2 = null;
		}
		
		if(button2 != null)
		{
			// DEFAULTING //
			if(choice2_target == null)
			{
				choice2_target = this;
			}
			
			if(String.IsNullOrEmpty(choice2_function))
			{
				choice2_function = "CloseMe";
			}
		}
		
		// While the image loads, every child mesh is hidden so that only the loading text shows;
		// LoadImageURL turns them all back on at its end.
		if(!string.IsNullOrEmpty(background_url))
		{
			MeshRenderer[] renderers =  gameObject.GetComponentsInChildren<MeshRenderer>();
			if(renderers != null)
			{
				foreach(MeshRenderer rend in renderers)
				{
					rend.enabled = false;
				}
			}
			
			txtLoading.Text = "Loading...";
			// The loading label is also a child whose renderer the loop above just disabled, so it
			// is activated and its renderer enabled again here.
			txtLoading.gameObject.SetActive(true);
			txtLoading.renderer.enabled = true;
			StartCoroutine(LoadImageURL(background_url, head));
		}
		else
		{
			txtLoading.Text = string.Empty;
		}
	}
	
	
	/// <summary>
	/// Loads the image from url into background.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="head">Head.</param>
	IEnumerator LoadImageURL(string url, string head)
	{
		//Load any WWW files that came along with the package
		WWW www = null;

		// The cache name is built from the message ID, event ID and event type, so each event's
		// image is downloaded once and later read from persistentDataPath.
		string filename = "id" + message.ID + "_" + message.Json.EventID + "_" + message.Json.EventType + ".png";
		string filepath = Application.persistentDataPath + "/" + filename;

		//Check local data first
		if(File.Exists(filepath))
		{
			www = new WWW("file:///" + filepath);
			D.Log("Loaded: " + filepath);
		}
		
		//If file does not exist
		if(www == null)
		{
			www = new WWW(url);
		}

		// Suspends the coroutine until the request completes.
		yield return www;

		// On failure an error popup is shown and the whole popup is destroyed, so the hidden
		// meshes are never shown again.
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Error", "Failed to load event message, please try again.", 50f, 50f, 1, 0, true);
			Destroy(gameObject);
			yield break;
		}
		
		//GOOD , Setup image.
		loaded_www = www;
		txtLoading.Text = string.Empty;

		GameObject bg_go = new GameObject("background");

		// The sprite goes under the "offset" child and takes the popup's layer, so it is drawn
		// with the rest of the popup.
		bg_go.transform.parent = transform.FindChild("offset");
		bg_go.layer = gameObject.layer;
		bg_go.transform.localPosition = Vector3.zero;

		AutoSprite bg_sprite = bg_go.AddComponent<AutoSprite>();
		
		if(bg_sprite != null){
			Texture2D packed_texture = new Texture2D(2048, 2048,TextureFormat.RGB24 ,false);
			// LoadImageIntoTexture resizes this 1x1 texture to the image's own size.
			generated_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			loaded_www.LoadImageIntoTexture(generated_texture);
			
			// The PNG is written only on the first download and is re-encoded from the decoded
			// texture.
			if(!File.Exists(filepath))
			{
				File.WriteAllBytes(filepath, generated_texture.EncodeToPNG());
			}

			// The size is read now because generated_texture is destroyed and replaced by the
			// atlas below.
			int img_width 	= generated_texture.width;
			int img_height 	= generated_texture.height;

			Texture2D[] textures = new Texture2D[1] { generated_texture };
			// Packs the single image into an atlas of at most 2048 with no padding. new_uvs[0] is
			// the image's rectangle in that atlas and is passed to SetUVs below.
			Rect[] new_uvs = packed_texture.PackTextures(textures, 0, 2048);
			DestroyImmediate(generated_texture);

			// From here on the atlas is the texture that CleanUpDestroy destroys.
			generated_texture = packed_texture;

			//Check for cameras//
			GameObject cam_object = GameObject.FindGameObjectWithTag("UI_Camera");
			Camera ui_cam = null;
			
			if(cam_object != null){
				ui_cam = cam_object.GetComponentInChildren<Camera>();
				if(ui_cam != null){
					bg_sprite.SetCamera(ui_cam);
				}
			}
			//----//

			bg_sprite.SetTexture(packed_texture);
		
			// The sprite is sized to the original image's pixel width and height.
			bg_sprite.Setup((float)img_width, (float)img_height);

			//Turn off shadows.
			bg_sprite.renderer.castShadows = false;
			bg_sprite.renderer.receiveShadows = false;
			
			bg_sprite.transform.localPosition = Vector3.zero;
			Vector2 bg_sprite_dim = new Vector2(bg_sprite.width, bg_sprite.height);
			Renderer bg_renderer = bg_sprite.GetComponent<Renderer>();
			if(bg_renderer != null){
				bg_renderer.sharedMaterial.shader = Shader.Find("Unlit/Transparent");
			}
			
			bg_sprite.SetUVs(new_uvs[0]);
			
			// The window layout runs only if both "offset/backing" and "offset/backHeader" exist;
			// the meshes are shown again at the end either way.
			Transform temp_tr = transform.Find("offset/backing");
			if(temp_tr != null){
				window win_back = temp_tr.GetComponent<window>();
				
				temp_tr = transform.Find("offset/backHeader");
				if(temp_tr != null){
					window win_fore = temp_tr.GetComponent<window>();
					
					if(win_back != null){
						// The backing is 32 units larger than the sprite in each direction, with
						// its top-left corner at (-w/2, h/2) so that it centres on offset. For a
						// 400x300 image the backing is 432x332 at (-216, 166).
						win_back.m_Width 	= bg_sprite_dim.x + 32;
						win_back.m_Height 	= bg_sprite_dim.y + 32;
						win_back.transform.localPosition = new Vector3(-win_back.m_Width/2, win_back.m_Height/2, win_back.transform.localPosition.z);
						
						win_back.Refresh();
						
						win_fore.m_Width = bg_sprite_dim.x;
						// The header has the sprite's width and sits 20 below the backing's top
						// edge; in the example it is 400 wide at (-200, 146).
						win_fore.transform.localPosition = new Vector3(-win_fore.m_Width/2, win_back.m_Height/2 - 20, win_fore.transform.localPosition.z);
						win_fore.Refresh();
						
						// The title keeps its x and is moved to the header's vertical middle.
						txtHead.transform.localPosition = new Vector3(txtHead.transform.localPosition.x, win_fore.transform.localPosition.y - win_fore.m_Height/2, txtHead.transform.localPosition.z);
						
						// Destroy takes effect only at the end of the frame, so win_fore can still
						// be read below to place the cancel button.
						if(string.IsNullOrEmpty(message.Json.Title)){
							Destroy(win_fore.gameObject);
							Destroy(txtHead.gameObject);
						}
						
						temp_tr = transform.Find("offset/cancelButt");
						if(temp_tr != null){
							// The cancel button sits 16 inside the header's right end at the
							// header's vertical middle; in the example x = -200 + 400 - 16 = 184.
							temp_tr.transform.localPosition = new Vector3(win_fore.transform.localPosition.x + win_fore.m_Width - 16, 
																			win_fore.transform.localPosition.y - win_fore.m_Height/2, 
																			temp_tr.transform.localPosition.z);
						}
						
						if(button1 != null)
						{
							// A configured button 1 position is applied again here. Otherwise
							// button 1 is centred on the backing's bottom edge, at y = -166 in the
							// example.
							if(message != null && message.Json.qualities[message_index].Button1Pos != null && message.Json.qualities[message_index].Button1Pos.Length == 2){
								button1.transform.localPosition = new Vector3(message.Json.qualities[message_index].Button1Pos[0], 
																				message.Json.qualities[message_index].Button1Pos[1], 
																				button1.transform.localPosition.z);
							} else {
								button1.transform.localPosition = new Vector3(0, -win_back.m_Height/2, button1.transform.localPosition.z);
							}
						}
							
						if(button2 != null)
						{
							// With two buttons and no configured button 1 position, button 1 moves
							// a quarter of the width left of centre and button 2 defaults to a
							// quarter right on the bottom edge. That gives x = -108 and 108 for a
							// 432-wide backing.
							if(button1 != null && message.Json.qualities[message_index].Button1Pos == null){
								button1.transform.localPosition = new Vector3(-win_back.m_Width/4, button1.transform.localPosition.y, button1.transform.localPosition.z);
							}
							
							if(message != null && message.Json.qualities[message_index].Button2Pos != null && message.Json.qualities[message_index].Button2Pos.Length == 2){
								button2.transform.localPosition = new Vector3(message.Json.qualities[message_index].Button2Pos[0], 
																				message.Json.qualities[message_index].Button2Pos[1], 
																				button2.transform.localPosition.z);
							} else {
								button2.transform.localPosition = new Vector3(win_back.m_Width/4, -win_back.m_Height/2, button2.transform.localPosition.z);
							}
						}
						
						// A false ButtonVisibility entry destroys only the first MeshRenderer
						// found in that button's children, not the button object.
						if(message.Json.ButtonVisibility != null){
							MeshRenderer temp = null;
							if(message.Json.ButtonVisibility.Length > 0){
								if(!message.Json.ButtonVisibility[0] && button1 != null){
									temp = button1.GetComponentInChildren<MeshRenderer>();
									if(temp != null){
										Destroy(temp);
									}
								}
							}
							if(message.Json.ButtonVisibility.Length > 1){
								if(!message.Json.ButtonVisibility[1] && button2 != null){
									temp = button2.GetComponentInChildren<MeshRenderer>();
									if(temp != null){
										Destroy(temp);
									}
								}
							}
						}
						
						//Default off
						if(!message.Json.ShowBG){
							// The backing is removed unless ShowBG is set; its size has already
							// been used for the layout above.
							Destroy(win_back.gameObject);
						}
					}
				}
			}
		}
		
		// Shows the meshes hidden by the string overload again, now including the new background
		// sprite.
		MeshRenderer[] renderers =  gameObject.GetComponentsInChildren<MeshRenderer>();
		if(renderers != null)
		{
			foreach(MeshRenderer rend in renderers)
			{
				rend.enabled = true;
			}
		}
	}
	
	void OnDestroy()
	{
		CleanUpDestroy();
	}
	
	private void CleanUpDestroy()
	{
		// Frees the atlas and the request. This runs both from OnDestroy and from the lifetime
		// timeout in Update.
		if(generated_texture != null){
			Destroy(generated_texture);
		}
		
		if(loaded_www != null){
			loaded_www.Dispose();
		}
		
		Destroy(gameObject);
	}
	
	void Update()
	{
		// After 30 seconds of frame time lifeTime reaches 0 and the popup is destroyed; an open
		// tutorial sets it to -10, so the popup closes on that frame.
		lifeTime -= Time.deltaTime;
		
		if(statHold.TutorialOpen)
		{
			lifeTime = -10f;
		}
		
		if(lifeTime <= 0)
		{
			CleanUpDestroy();
		}
	}
	
	// MISC METHODS //
	public void CloseMe()
	{
		Destroy(gameObject);
	}
	//----	 END MISC METHODS	----// 
	
	//	BUTTON EVENT FUNCS		//
	public void Button1Pressed()
	{
		if(target1 != null && !String.IsNullOrEmpty(function1))
		{
			// The method is called by name with no arguments on target1. The popup is closed
			// afterwards in every case, even when there is no target.
			target1.Invoke(function1,0f);
		}
		CloseMe();
	}
	
	public void Button2Pressed()
	{
		if(target2 != null && !String.IsNullOrEmpty(function2))
		{
			target2.Invoke(function2,0f);
		}
		CloseMe();
	}
	//---- END BTN EVT FUNCS ----//
}
