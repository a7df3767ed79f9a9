/*
 * Shows one timed event in the event scroll list. The entry loads its icon, counts down to the
 * event's end, and sends clicks to a menu action. Setup stores the event and clears the timer
 * text. Update waits one second, then calls SetImage. SetImage either shows the default sprite or
 * starts LoadAvatars, which reads a cached PNG or downloads one. Once an image is ready,
 * doneLoading lets Update add the parent object to the scroll list. The countdown is refreshed
 * every half second, and the entry removes itself when time runs out.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class EventNoticeListItem : MonoBehaviour 
{
	public SpriteText txt_Time;
	public PackedSprite backImage;
	public UIListItem myListItem;
	public GameObject myPar;
	public EventManager.EventObject myEO;

	private System.DateTime endTime;
	private System.DateTime loginTime;
	private System.DateTime currTime;

	private System.DateTime endDate;
	private System.TimeSpan time_left;

	public SpriteText m_Days;
	public SpriteText m_Days_txt;
	public SpriteText m_Hours;
	public SpriteText m_Hours_txt;
	public SpriteText m_Minutes;
	public SpriteText m_Minutes_txt;
	public SpriteText m_Seconds;
	public SpriteText m_Seconds_txt;

	/// <summary>
	/// Countdown refresh interval in seconds. It is reset to 0.5 each time it fires.
	/// </summary>
	private float tickUpdate = 0.5f;
	/// <summary>
	/// Delay before the icon is requested. It is set to -100 once fired, so SetImage runs only
	/// once.
	/// </summary>
	private float imageWaitTimer = 1.0f;
	/// <summary>
	/// Cooldown that blocks repeated OpenSplash clicks for two seconds.
	/// </summary>
	private float globalMessageTimer;

	private bool doneLoading;
	private bool addedToList;

	private GameObject spawnedGlobalMessage;

	public void Setup(EventManager.EventObject eo)
	{
		myEO = eo;
		backImage.gameObject.SetActive(false);
		// text2 names the public method on this component that the list item calls when clicked,
		// such as "OpenStoreItems". With no name, the item stays unwired.
		if (!string.IsNullOrEmpty(eo.text2))
		{
			myListItem.scriptWithMethodToInvoke = this;
			myListItem.methodToInvoke = eo.text2;
		}

		m_Hours.Text = string.Empty;
		m_Hours_txt.Text = string.Empty;
		m_Minutes.Text = string.Empty;
		m_Minutes_txt.Text = string.Empty;
		m_Seconds.Text = string.Empty;
		m_Seconds_txt.Text = string.Empty;

		// The countdown is measured from the login time, because the event's timeRemaining counts
		// from login.
		loginTime = statHold.ConvertEpochTime(statHold.loginTime);
	}

	private void LoadDefaultImage()
	{
		backImage.gameObject.SetActive(true);
		backImage.PlayAnim("event_eventgen");
		doneLoading = true;
	}
	private void SetImage()
	{
		if (myEO == null)
		{
			return;
		}

		// An empty icon name leaves doneLoading false, so the entry is never added to the scroll
		// list.
		if (!string.IsNullOrEmpty(myEO.icon))
		{
			if (myEO.icon == "event_eventgen")
			{
				LoadDefaultImage();
				return;
			}

			StartCoroutine(LoadAvatars(myEO.icon));
		}
	}

	private IEnumerator LoadAvatars(string imgName)
	{
		WWW myWWW = null;
		// The image is cached under the persistent data folder by name. A cached copy is read from
		// disk; otherwise it is fetched from the remote image folder.
		string filepath = Application.persistentDataPath + "/" + imgName;
		if (File.Exists(filepath))
		{
			myWWW = new WWW("file:///" + filepath);
		}
		if (myWWW == null)
		{
			myWWW = new WWW("http://game.cdn.studio.example/img/EventIcons/" + imgName + ".png");
		}
		
		const float kWWWTimeout = 10.0f;
		float elapsedTime = 0.0f;
		// Gives up after 10 seconds of frame time. The check after the loop treats an unfinished
		// request like an error.
		while (!myWWW.isDone) 
		{
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime >= kWWWTimeout)
			{
				break;
			}			
			yield return null;
		}
		
		
		if (!myWWW.isDone || !string.IsNullOrEmpty(myWWW.error))
		{
			LoadDefaultImage();
			yield break;	// break out of coroutine or will crash
		}
		
		GameObject bg_go = new GameObject("loadedimg");
		bg_go.transform.parent = this.transform;
		bg_go.layer = this.gameObject.layer;
		bg_go.transform.localPosition = Vector3.zero;
		PackedSprite bg_sprite = bg_go.AddComponent<PackedSprite>();
		
		if(bg_sprite != null)
		{
             // The download is decoded into a 1×1 texture, which LoadImageIntoTexture resizes to
             // the image. It is then packed into a 2048 texture, whose returned UV rect is applied
             // at the end.
             Texture2D packed_texture = new Texture2D(2048,2048,TextureFormat.ARGB32,false);
             Texture2D generated_texture = new Texture2D(1, 1,TextureFormat.ARGB32,false);
				
			myWWW.LoadImageIntoTexture(generated_texture);

			// Only a downloaded image is written back to disk, which fills the cache for later
			// runs.
			if (!File.Exists(filepath))
			{
				File.WriteAllBytes(filepath, generated_texture.EncodeToPNG());
			}
			
			
			int img_width = generated_texture.width;
			int img_height = generated_texture.height;
			
			Texture2D[] textures = new Texture2D[] { generated_texture };
			
			Rect[] new_uvs = packed_texture.PackTextures(textures, 0, packed_texture.width);
			
			// After packing, the decoded texture is destroyed; only the packed texture stays in
			// use.
			DestroyImmediate(generated_texture);
			
			generated_texture = packed_texture;
			
			GameObject cam_object = GameObject.Find("UICamera");
			Camera ui_cam = null;
			
			if(cam_object != null)
			{
				ui_cam = cam_object.GetComponentInChildren<Camera>();
				
				if(ui_cam != null)
				{					
					bg_sprite.SetCamera(ui_cam);
					bg_sprite.GetComponent<PackedSprite>().renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
				}
			}
			if(ui_cam == null)
			{
				D.LogWarning("[ChoicePopup]: No UI Camera found!");	
			}
			
			
			bg_sprite.SetTexture(packed_texture);
			bg_sprite.Setup(img_width, img_height);

			bg_sprite.renderer.castShadows = false;
			bg_sprite.renderer.receiveShadows = false;
			bg_sprite.transform.localPosition = Vector3.zero;

			Renderer bg_renderer = bg_sprite.GetComponent<Renderer>();
			if (bg_renderer != null)
			{
				bg_renderer.sharedMaterial.shader = Shader.Find("Sprite/Vertex Colored, Fast");
			}

			// Phone quality levels use a smaller scale (0.52) than the other levels (0.94).
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				bg_go.transform.localScale = new Vector3(0.52f, 0.52f, 1.0f);
			}
			else
			{
				bg_go.transform.localScale = new Vector3(0.94f, 0.94f, 1.0f);
			}
			
			bg_sprite.SetUVs(new_uvs[0]);
			// Setting doneLoading lets Update add the entry to the scroll list.
			doneLoading = true;
		}
	}
	
	// these are the locs in the prefab of EventListItem that can be clicked to go somewhere
	// eventGlobalMessage - only splash
	public void OpenSplash()
	{
		if (statHold.TutorialOpen)
			return;
		
		// Destroys any message this entry opened before spawning a new one, then starts a
		// two-second cooldown.
		if (globalMessageTimer <= 0f)
		{
			if (spawnedGlobalMessage != null)
			{
				Destroy(spawnedGlobalMessage);
			}

			HexworldMenuManager.Instance.CloseAllMenus();
			spawnedGlobalMessage = Global.SpawnGlobalMessage(myEO.ID);
			globalMessageTimer = 2.0f;
		}
	}

	// open all heroes
	public void OpenAllChar()
	{
		if (statHold.TutorialOpen)
			return;

		HexworldMenuManager.Instance.OpenAllCharMenu(50, 50, 1, AllCharMenu.subCharMenuType.info);	
	}

	// go to multi
	public void OpenMulti()
	{
		HexworldMenuManager.Instance.OpenMultiplayerMenu();
	}

	// open store (heroes screen)
	public void OpenStoreHeroes()
	{
		if (statHold.TutorialOpen)
			return;

		HexworldMenuManager.Instance.OpenStoreMenu("hero");
	}

	// open store (items screen)
	public void OpenStoreItems()
	{
		if (statHold.TutorialOpen)
			return;
		
		HexworldMenuManager.Instance.OpenStoreMenu("hot");
	}

	// open store (stones screen)
	public void OpenStoreStones()
	{
		if (statHold.TutorialOpen)
			return;
		
		HexworldMenuManager.Instance.OpenStoreMenu("item");
	}

	public void OpenStormfurProgress()
	{
		HexworldMenuManager.Instance.stormfurRewardMenu();
	}

	public void OpenMyRepeatDungeon()
	{
		// Opens the first repeatable-dungeon hex whose event type matches this event. Nothing
		// happens if there is no match.
		foreach (Hex h in HexWorldMainManager.Instance.hexArray)
		{
			if (h.isRepeatableDungeon && h.eventType == myEO.type)
			{
				h.ClickFromCode();
				return;
			}
		}
	}

	public void FBPressed()
	{
		openURL("https://www.facebook.com/ExampleStudio");
	}
	
	public void TwitPressed()
	{
		openURL("https://twitter.com/ExampleStudioPlay");
	}

	public void WebsitePressed()
	{
		openURL("http://studio.example/");
	}
	public void OpenChristmasStore()
	{
		HexworldMenuManager.Instance.OpenChristmasBuyMenu();
	}

	public void OpenHalloweenMenu()
	{
		HexworldMenuManager.Instance.OpenHalloweenBuyMenu();
	}

	public void OpenStoreVaults()
	{
		if (statHold.TutorialOpen)
			return;
		
		HexworldMenuManager.Instance.OpenStoreMenu("vault");
	}

	public void OpenGacha()
	{
		if (statHold.TutorialOpen)
			return;

		HexworldMenuManager.Instance.CloseAllMenus();
		HexworldMenuManager.Instance.OpenEventGachaMenu();
	}

	public void OpenTrueGacha()
	{
		if (statHold.TutorialOpen)
			return;
		
		HexworldMenuManager.Instance.OpenTrueGacha();
	}

	public void OpenWebsite()
	{
		if (!string.IsNullOrEmpty(myEO.weblink))
		{
			Application.OpenURL(myEO.weblink);
		}
	}
	
	private void openURL(string url)
	{
		Application.OpenURL(url);
	}

	#region Update loop
	private void Update()
	{
		// Adding to the list waits until the UI reference and the UI camera both exist, and
		// happens only once.
		if (doneLoading && !addedToList)
		{
			if (HexWorldMainManager.Instance.UIref != null && GameObject.Find("UICamera") != null)
			{
				HexWorldMainManager.Instance.UIref.eventScrollList.AddItem(myPar);
				HexWorldMainManager.Instance.UIref.eventScrollList.UpdateCamera();
				addedToList = true;
			}
		}

		if (imageWaitTimer > 0f)
		{
			imageWaitTimer -= Time.deltaTime;
			
			if (imageWaitTimer <= 0f)
			{
				imageWaitTimer = -100f;
				SetImage();
			}
		}

		if (globalMessageTimer > 0f)
		{
			globalMessageTimer -= Time.deltaTime;
		}

		tickUpdate -= Time.deltaTime;
		if (tickUpdate <= 0f)
		{
			tickUpdate = 0.5f;

			// Current time is the login epoch plus seconds since startup. For example, 90,000
			// seconds left shows "1 D 1 H", and 3,700 seconds shows "1 H 1 M".
			currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);
			endDate = this.loginTime.AddSeconds(myEO.timeRemaining);
			time_left = endDate - currTime;
			if (time_left.TotalDays >= 1)
			{
				m_Days.Text = ((int)time_left.TotalDays).ToString();
				m_Days_txt.Text = "D";
				m_Hours.Text = time_left.Hours.ToString();
				m_Hours_txt.Text = "H";
			}
			else if (time_left.TotalHours >= 1)
			{
				m_Days.Text = string.Empty;
				m_Days_txt.Text = string.Empty;
				m_Hours.Text = ((int)time_left.TotalHours).ToString();
				m_Hours_txt.Text = "H";
				m_Minutes.Text = time_left.Minutes.ToString();
				m_Minutes_txt.Text = "M";
				m_Seconds.Text = string.Empty;
				m_Seconds_txt.Text = string.Empty;
			}
			else if (time_left.TotalMinutes > 0)
			{
				m_Hours.Text = string.Empty;
				m_Hours_txt.Text = string.Empty;
				m_Minutes.Text = ((int)time_left.TotalMinutes).ToString();
				m_Minutes_txt.Text = "M";
				m_Seconds.Text = time_left.Seconds.ToString();
				m_Seconds_txt.Text = "S";
			}
			else if (time_left.TotalSeconds > 0)
			{
				m_Seconds.Text = ((int)time_left.TotalSeconds).ToString();
				m_Seconds_txt.Text = "S";
			}

			// Once the time runs out, the UI removes this event by ID, and the rest of the frame
			// is skipped.
			if (time_left.TotalSeconds <= 0)
			{
				HexWorldMainManager.Instance.UIref.RemoveEventItem(this.myEO.ID);
				return;
			}
		}
	}
	#endregion
}
