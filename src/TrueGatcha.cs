/*
 * Runs the gacha purchase screen for one event. Setup reads the event from the database, shows its
 * price, and groups its entries into one list row per item ID. It then starts coroutines that
 * build the rows and fetch the two side images. Purchase sends the buy request after a unit-limit
 * check. Success records the drawn key, scrolls to its row and starts the effect, and
 * EffectComplete later grants the rewards saved by Success and re-enables the purchase button.
 * Purchase, PurchaseAgain and CancelPressed do nothing until the list is populated, and the
 * textures built for the images are destroyed with the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TrueGatcha : GameMenu 
{
	public SpriteText title;
	public SpriteText desc;
	public SpriteText collected;
	public SpriteText cost;
	public SpriteText cost2;
	public PackedSprite icon;
	public PackedSprite icon2;
	public PackedSprite left_arrow;
	public PackedSprite right_arrow;
	public UIScrollList list;
	public gachaEffect gacha_Effect;
	public GameObject purchaseButton, againbutt;
	
	// MEMBER VARS.
	
	private Database.GatchaEvent 		gatchaEvent		= null;
	private UnityEngine.Object gachaPrefab;
	private int 						gachaID			= 0;
	private List<Database.GatchaItem> 	items 			= new List<Database.GatchaItem>();
	/// <summary>
	/// Maps each item ID to the key IDs of every event entry with that item; PopulateList turns
	/// each entry of this map into one list row.
	/// </summary>
	private Dictionary<int, List<int>> 	item_count 		= new Dictionary<int, List<int>>();
	/// <summary>
	/// Rows created by PopulateList; Success uses an index into this list as the scroll list's item
	/// index.
	/// </summary>
	private List<gachaListItem> 		list_items 		= new List<gachaListItem>();
	/// <summary>
	/// Results of the last Success call, kept for EffectComplete.
	/// </summary>
	private int							last_key_id 	= 0;
	private Database.GatchaItem			last_item 		= null;
	private Sfs2X.Entities.Data.ISFSObject			last_sfsobject	= null;
	/// <summary>
	/// Time budget for the initial scroll nudge in Update; it starts above the 0.05 cutoff, so the
	/// nudge lasts about 0.05 seconds of frames.
	/// </summary>
	private float 						listShove 		= 0.1f;
	private GameObject					reward_go		= null;
	/// <summary>
	/// Prices set in Setup; at most one of them is nonzero, and both feed TryOpenAgainButt and the
	/// analytics event.
	/// </summary>
	private int myGoldCost;
	private int mySilvCost;
	public float        		 image_load_timeout   = 5.0f;
	public EZScreenPlacement bigavatar, bigavatarL;
	private EventManager.GachaOverallInfo storedInfo;
	
	private List<WWW>            loaded_wwws           = new List<WWW>(); // to keep em from being garbage collected after loading
	/// <summary>
	/// Packed textures created by LoadImageURL and destroyed in OnDestroy.
	/// </summary>
	private List<Texture2D>		 generated_textures    = new List<Texture2D>();
	
	/// <summary>
	/// Set at the end of PopulateList; it gates Update and the button handlers.
	/// </summary>
	private bool listIsPopulated;

		
	// CALLBACK FUNCTIONS.
	
	private void Awake()
	{
		// Phone quality levels use the phone list row prefab; every other level uses the default
		// one.
		if ( statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA )
		{
			gachaPrefab 	= Resources.Load("IPhone/trueGachaListItem_IPhone");
		}
		else
		{
			gachaPrefab 	= Resources.Load("prefabs/ListItems/trueGachaListItem");
		}
	}
	
	/// <summary>
	/// Places both side images against the camera named UICamera, and does nothing until both
	/// placements are assigned.
	/// </summary>
	private void PlaceBigImage() {
		if (bigavatar == null || bigavatarL == null)
			return;
		
		bigavatar.renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		bigavatar.PositionOnScreen();
		bigavatarL.renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		bigavatarL.PositionOnScreen();
	}
	
	public void Setup(EventManager.GachaOverallInfo gachaInfo)
	{
		storedInfo  = gachaInfo;
		
		// An unknown event ID leaves the menu blank: no prices, rows or images are set up.
		gatchaEvent = Database.GatchaDB.GetEvent(gachaInfo.ID);
		
		if (gatchaEvent == null)
			return;

		gachaID 		= gachaInfo.ID;
		
		title.Text 		= gachaInfo.name;
		desc.Text 		= gachaInfo.desc;

		// Gold takes precedence over silver, so an event with both costs shows and records only
		// the gold price. With neither cost, the event is shown as free and the currency icons are
		// hidden.
		if (gatchaEvent.goldCost > 0)
		{
			cost.Text = "[#6dddfd]" + gatchaEvent.goldCost + "[#]";
			cost2.Text = "[#6dddfd]" + gatchaEvent.goldCost + "[#]";
			icon.PlayAnim(0);
			icon2.PlayAnim(0);
			myGoldCost = gatchaEvent.goldCost;
		}
		else if (gatchaEvent.silverCost > 0)
		{
			cost.Text = "[#f3aa1e]" + gatchaEvent.silverCost + "[#]";
			cost2.Text = "[#f3aa1e]" + gatchaEvent.silverCost + "[#]";
			icon.PlayAnim(1);
			icon2.PlayAnim(1);
			mySilvCost = gatchaEvent.silverCost;
		}
		else
		{
			cost.Text = "FREE!";
			cost2.Text = "FREE!";
			icon.gameObject.SetActive(false);
			icon2.gameObject.SetActive(false);
		}

		// Groups entries by item ID. Example: entries (item 5, key 11), (item 5, key 12) and (item
		// 9, key 13) give {5: [11, 12], 9: [13]}, which become two rows, while items keeps all
		// three entries for key lookups.
		for (int i=0;i<gatchaEvent.items.Length;i++)
		{
			if ( !item_count.ContainsKey(gatchaEvent.items[i].itemID) )
			{
				item_count.Add(gatchaEvent.items[i].itemID, new List<int>(){gatchaEvent.items[i].keyID});
			}
			else
			{
				item_count[gatchaEvent.items[i].itemID].Add(gatchaEvent.items[i].keyID);
			}
			items.Add(gatchaEvent.items[i]);
		}

		gacha_Effect.SetParent(this);
		
		againbutt.SetActive(false);
		// list_items is still empty here, so this first pass shows 0 / 0; PopulateList refreshes
		// the count again once the rows exist.
		RefreshCount();
		
		if ( gachaInfo.imgL != null && gachaInfo.imgL.Length > 0 )
		{
			StartCoroutine(LoadImageURL(gachaInfo.imgL, bigavatarL.gameObject, true));
		}

		if ( gachaInfo.imgR != null && gachaInfo.imgR.Length > 0 )
		{
			StartCoroutine(LoadImageURL(gachaInfo.imgR, bigavatar.gameObject, false));
		}
		
		// Unity runs a coroutine up to its first yield inside StartCoroutine, so the rows and
		// listIsPopulated are already set when this call returns.
		StartCoroutine(PopulateList());

		PlaceBigImage();
	}

	/// <summary>
	/// Totals the collected keys against all keys across the rows. Example: rows at 1 of 2 and 0 of
	/// 1 give "1 / 3 collected".
	/// </summary>
	private void RefreshCount()
	{
		int total_count = 0;
		int collected_count = 0;
		for (int i=0;i<list_items.Count;i++)
		{
			list_items[i].UpdateCount();
			collected_count += list_items[i]._count;
			total_count += list_items[i].keys.Count;
		}
		collected.Text = collected_count + " / " + total_count + " collected";
	}

	private void Update()
	{
		if (!listIsPopulated)
			return;
		
		// Places the images again when the side image's camera is the one named Main Camera.
		if( bigavatar != null && bigavatar.renderCamera.name == "Main Camera") {
			PlaceBigImage();
		}
		
		Global.UpdateListArrows(list, left_arrow, right_arrow);
		
		// Destroyed objects compare equal to null in Unity, so the again button is hidden once the
		// reward popup is gone.
		if ( reward_go == null && againbutt.activeInHierarchy )
			againbutt.SetActive(false);
		
		// Right after population, this scrolls to item index 2 on each frame while listShove drops
		// by the frame time. At 60 fps it reaches the 0.05 cutoff after about three frames.
		if ( listShove > .05f && list.Count > 1 )
		{
			list.ScrollToItem(2, 0f);
			listShove -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Closes any open reward popup and hides the again button before buying again. The purchase
	/// button is hidden here and is turned back on only in EffectComplete.
	/// </summary>
	public void PurchaseAgain()
	{
		if (!listIsPopulated)
			return;
		
		purchaseButton.SetActive(false);
		if ( reward_go != null )
		{
			Destroy(reward_go.gameObject);
			reward_go = null;
		}
		againbutt.SetActive(false);
		Purchase();
	}
	
	public void Purchase() 
	{
		if (!listIsPopulated)
			return;
		
		// Refuses the purchase at 200 or more owned units, before any server call.
		if (statHold.userUnits.Count >= 200)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Cannot Buy!", "Unit limit reached!", 50f, 50f);
			return;
		}
		
		ServerManager.Instance.BuyGacha(gachaID);
	}
	
	/// <summary>
	/// Resolves which entry was drawn. A nonzero key_id is looked up directly in items. A zero
	/// key_id means the first row not yet fully collected supplies its first key with quantity
	/// zero, and that key's quantity in the player's keys is raised by one.
	/// </summary>
	public void Success(int key_id, Sfs2X.Entities.Data.ISFSObject sfsObject)
	{
		Database.GatchaItem item = null;
		if (key_id != 0) // only show what we got if its key_id is nonzero = real
		{
			for (int i=0;i<items.Count;i++)
			{
				if (items[i].keyID == key_id)
				{
					item = items[i];
					break;
				}
			}
		}
		else // if not, we must show the cross'd out items!
		{
			int keyID = 0;
			for (int i=0;i<list_items.Count;i++)
			{
				// if we have some not crossed out, pick the first one of them that hasnt been collected
				if ( list_items[i]._count != list_items[i].keys.Count )
				{
					for (int j=0;j<list_items[i].keys.Count;j++)
					{
						if ( list_items[i].keys[j].quantity == 0 )
						{
							keyID = list_items[i].keys[j].id;
							break;
						}
					}
					if ( keyID != 0 )
						break;
				}
			}

			// If every row is complete, keyID stays 0, no item is chosen, and only the count is
			// refreshed.
			if ( keyID != 0 )
			{
				for (int j=0;j<items.Count;j++)
				{
					if ( items[j].keyID == keyID )
					{
						item = items[j];
						break;
					}
				}

				if ( item != null )
				{
					KeyStruct myKey = statHold.GetUserKey(keyID);
					myKey.quantity++;
					statHold.AddToUserKey(myKey);
				}
			}
		}
		
		// Finds the first row holding the drawn key, scrolls there over half a second and updates
		// that row's count. The effect starts and the purchase button hides only when the list
		// returns an item at that index.
		if ( item != null )
		{
			gachaListItem gacha_item = null;
			int gacha_item_index = -1;
			for (int i=0;i<list_items.Count;i++)
			{
				for (int j=0;j<list_items[i].keys.Count;j++)
				{
					if ( list_items[i].keys[j].id == item.keyID )
					{
						gacha_item = list_items[i];
						
						list.ScrollToItem(i, 0.5f);
						
						gacha_item_index = i;
						break;
					}
				}

				if ( gacha_item != null )
					break;
			}
			
			if ( gacha_item != null )
			{
				gacha_item.UpdateCount();
				
				if ( gacha_Effect != null )
				{
					IUIListObject x = list.GetItem(gacha_item_index);
					if (x != null)
					{
						gacha_Effect.StartEffect();
						purchaseButton.SetActive(false);
					}
				}
			}
		}

		RefreshCount();
		
		// Saved for EffectComplete, which grants the rewards after the effect; a last_key_id of 0
		// makes it add every key.
		last_key_id 	= key_id;
		last_item 		= item;
		last_sfsobject	= sfsObject;
	}

	public void CancelPressed()
	{
		if (!listIsPopulated)
			return;
		
		// Destroying the menu also runs OnDestroy, which frees the packed textures.
		Destroy(this.gameObject);
	}

	void OnDestroy()
	{
		DestroyTextures(generated_textures);
	}
	
	/// <summary>
	/// Applies the server reward object, in which the giveItems object and the giveUnits array are
	/// each optional. Items go into the inventory and open the item reward popup. Units get their
	/// gear added, are created, and open the unit reward popup. All rewards are reported in one
	/// analytics call for the purchased itemID.
	/// </summary>
	private void GiveItem(int itemID, Sfs2X.Entities.Data.ISFSObject sfsObject) 
	{
		List<kongPackResource> kongPackResourcesIn = new List<kongPackResource>();
		Sfs2X.Entities.Data.SFSObject giveItems = (Sfs2X.Entities.Data.SFSObject)sfsObject.GetSFSObject("giveItems");
		if (giveItems != null) 
		{
			string[] keys = giveItems.GetKeys();
			List<ItemStruct> items_name = new List<ItemStruct>();
			for (int i = 0; i < keys.Length; i++) 
			{
				// Keys of giveItems are item IDs as text, each holding its quantity under q; a
				// non-numeric key makes int.Parse throw.
				int itemid = int.Parse(keys[i]);
				int q = ((Sfs2X.Entities.Data.SFSObject)giveItems.GetSFSObject(keys[i])).GetInt("q");
				InvItemStruct itemStruct = new InvItemStruct(itemid, q);
				statHold.AddToUserInventory(itemStruct);
				
				ItemStruct item = itemStruct.item;
				kongPackResource kongPackResource = new kongPackResource();
				kongPackResource.resource_subtype = "lv: " + item.level + " " + item.name + " rarity:" + item.rarity;
				kongPackResource.resource_type = "item";
				kongPackResource.resource_quantity = itemStruct.quantity;
				kongPackResource.delay_seconds = 0;
				kongPackResourcesIn.Add(kongPackResource);
				
				// The popup gets one entry per unit of quantity, so q = 3 adds the same item three
				// times.
				for (int j = 0; j < q; j++) 
				{
					items_name.Add(Database.itemDB.GetItemInfoByID(itemid));
				}				
			}
			HexworldMenuManager.Instance.OpenStoreRewardItemPopup(items_name, 0, true);
			TryOpenAgainButt();
			// The popup is found by its object name and moved to z -600 at this menu's x and y;
			// the unit popup below uses -500.
			reward_go = GameObject.Find("store rewardItem menu");
			if ( reward_go != null )
			{
				reward_go.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -600.0f);
			}
		}
		Sfs2X.Entities.Data.SFSArray giveUnits = (Sfs2X.Entities.Data.SFSArray)sfsObject.GetSFSArray("giveUnits");
		if (giveUnits != null)
		{
			for (int i = 0; i < giveUnits.Size(); i++) 
			{
				int unitItemID = giveUnits.GetSFSObject(i).GetInt("itemID");
				ItemStruct item = Database.itemDB.GetItemInfoByID(unitItemID);
				// val1 of a unit item is the tavern unit ID whose name, class, level, experience
				// and gear define the new unit. Each gear slot with an ID above zero also puts one
				// copy into the inventory.
				TavernUnitStruct tUnit = statHold.GetFromTavID(item.val1);
				if (tUnit.weapon > 0) 
				{
					statHold.AddToUserInventory(new InvItemStruct(tUnit.weapon, 1));
				}
				if (tUnit.armour > 0) 
				{
					statHold.AddToUserInventory(new InvItemStruct(tUnit.armour, 1));
				}
				if (tUnit.accessory1 > 0) 
				{
					statHold.AddToUserInventory(new InvItemStruct(tUnit.accessory1, 1));
				}
				if (tUnit.accessory2 > 0) 
				{
					statHold.AddToUserInventory(new InvItemStruct(tUnit.accessory2, 1));
				}
				// The dbid sent by the server becomes the new unit's ID.
				int dbID = giveUnits.GetSFSObject(i).GetInt("dbid");
				UnitStruct unit = new UnitStruct(dbID, tUnit.name, tUnit.classID, tUnit.unitLevel, tUnit.exp, tUnit.weapon, tUnit.armour, tUnit.accessory1, tUnit.accessory2, 1, false);
				statHold.AddToUserUnits(unit);
				HexworldMenuManager.Instance.allCharMenu.AddNewUnit(unit.id);
				ClassStruct classInfo = Database.classDB.GetClassInfoByID(unit.classID);
				kongPackResource kongPackResource = new kongPackResource();
				kongPackResource.resource_subtype = Database.classDB.unitRanks[classInfo.rank] + " " + classInfo.name + " lv" + statHold.GetCappedLevel(unit.exp, classInfo.rank);
				kongPackResource.resource_type = "unit";
				kongPackResource.resource_quantity = 1;
				kongPackResource.delay_seconds = 0;
				kongPackResourcesIn.Add(kongPackResource);
				HexworldMenuManager.Instance.OpenStoreRewardPopup(-10, unit.id, unit.name, unit.classID, item.rarity, 50f, 50f, 1, true);
				TryOpenAgainButt();
				// With several units, reward_go ends up holding the popup found after the last
				// one.
				reward_go = GameObject.Find("store reward menu");
				if ( reward_go != null )
				{
					reward_go.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -500.0f);
				}
			}
		}
		Dictionary<string, object>[] resourcesToSend = new Dictionary<string, object>[kongPackResourcesIn.Count];
		for (int k = 0; k < kongPackResourcesIn.Count; k++)
		{
			resourcesToSend[k] = kongPackResourcesIn[k].toDict();
		}
		int xpGained = 0;
		// Experience reported to analytics is the purchased item's val1 when it is positive,
		// otherwise 0.
		if (Database.itemDB.GetItemInfoByID(itemID).val1 > 0)
		{
			xpGained = Database.itemDB.GetItemInfoByID(itemID).val1;
		}
		AnalyticHelper.SendGameEconomyOffer("gacha purchase", Database.itemDB.GetItemInfoByID(itemID).name, myGoldCost, mySilvCost, null, 0, xpGained, null, true, "gacha_" + storedInfo.name, false, resourcesToSend);
	}
	
	/// <summary>
	/// Shows the again button only when gems strictly exceed the gold cost and coins strictly
	/// exceed the silver cost. With both costs at 0, any positive balance of each currency
	/// qualifies.
	/// </summary>
	private void TryOpenAgainButt() 
	{
		if (statHold.userCurrency.gem > myGoldCost && statHold.userCurrency.coin > mySilvCost) 
		{
			againbutt.SetActive(true);
		}
	}

	/// <summary>
	/// Uses what Success saved. Rewards are granted only when both an item and a server object were
	/// recorded. A zero key passes a zero-quantity key for every entry to statHold.AddToUserKey.
	/// </summary>
	public void EffectComplete()
	{
		if (last_item != null && last_sfsobject != null)
		{
			GiveItem(last_item.itemID, last_sfsobject);
		}
		
		if (last_key_id == 0) // give them all
		{
			for (int i=0; i<items.Count; i++)
			{
				KeyStruct myKey = new KeyStruct(items[i].keyID,0);
				
				statHold.AddToUserKey(myKey);
			}							
		}

		RefreshCount();
		purchaseButton.SetActive(true);
	}
	
	#region EXTERNAL LOAD IMAGE DATA
	private IEnumerator PopulateList()
	{
		foreach (KeyValuePair<int, List<int>> kvp in item_count)
		{
			// Creates one row per distinct item ID and gives it that ID and its key list; a prefab
			// without a gachaListItem adds no row.
			GameObject gacha_go = (GameObject)Instantiate(gachaPrefab);
			
			if ( gacha_go != null )
			{
				gachaListItem gacha_listitem = gacha_go.GetComponentInChildren<gachaListItem>();
				
				if ( gacha_listitem != null )
				{
					gacha_listitem.Setup(kvp.Key, kvp.Value);
						
					list_items.Add(gacha_listitem);
					
					EzListSaver.AddToList(list, gacha_go);
				}
			}
		}
		listIsPopulated = true;
		RefreshCount();

		yield return null;
	}
	
	/// <summary>
	/// Loads an event image. It prefers a PNG cached in persistentDataPath under a name built from
	/// the event ID, the event name and the URL's file name, and downloads from the URL otherwise.
	/// </summary>
	IEnumerator LoadImageURL(string url, GameObject target, bool isLeft)
	{
		if ( storedInfo == null )
			yield return null;
		
		// Load image from URL
		
		WWW www = null;
		
		string filename = "id" + storedInfo.ID + "_" + storedInfo.name + "_" + Path.GetFileNameWithoutExtension(url) + ".png";
		
		string filepath = Application.persistentDataPath + "/" + filename;
		
		if ( File.Exists(filepath) )
		{
			www = new WWW("file:///" + filepath);
			
			D.Log("Loaded: " + filepath);
		}
		
		if ( www == null ) // no file, need to make one though
		{
	    	www = new WWW(url);
			
			D.Log("Loaded: " + url);
		}
		
	    float elapsedTime = 0.0f;
	    
	    // Waits until the request finishes or image_load_timeout seconds of frame time pass. An
	    // unfinished or failed request logs an error and ends the coroutine with no sprite.
	    while (!www.isDone)
	    {
	        elapsedTime += Time.deltaTime;
	
	        if (elapsedTime >= image_load_timeout) break;
	
	        yield return null;
	    }
	
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			D.LogError ("[ChoicePopup]: " + www.error);
	    	yield break;
		}

		loaded_wwws.Add(www); // hold it til it dies so the image isn't taken out from under us
		
	    GameObject bg_go = new GameObject("loaded_www"); 
	    // The image object becomes a child of the target, at its origin and on this menu's layer.
	    bg_go.transform.parent 			= target.transform;
	    bg_go.layer 					= this.gameObject.layer;
	    bg_go.transform.localPosition 	= Vector3.zero;
	    bg_go.transform.localScale 		= Vector3.one;
	    AutoSprite bg_sprite 			= bg_go.AddComponent<AutoSprite>();

	    if (bg_sprite != null)
   		{
		    Texture2D packed_texture = new Texture2D(2048, 2048, TextureFormat.ARGB32, false);
		    
		    // LoadImageIntoTexture resizes this 1x1 texture to the image's size, which is why its
		    // width and height are read after the load.
		    Texture2D generated_texture    = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	www.LoadImageIntoTexture(generated_texture);
		    // Only the first download writes the cache file; later loads read that file back.
		    if (!File.Exists(filepath))
		    {
				File.WriteAllBytes(filepath, generated_texture.EncodeToPNG());
		    }
		    
		    // The left image anchors at its lower left corner, the right one at its lower right.
		    if ( isLeft )
		    {
		    	bg_sprite.SetAnchor(SpriteRoot.ANCHOR_METHOD.LOWER_LEFT);
		    }
		    else
		    {
		    	bg_sprite.SetAnchor(SpriteRoot.ANCHOR_METHOD.LOWER_RIGHT);
		    }
		
   			int img_width = generated_texture.width;
   			int img_height = generated_texture.height;
		
  			Texture2D[] tex_array = new Texture2D [] { generated_texture };
     		// Packing into a texture of at most 2048 pixels gives the UV rectangle later passed to
     		// SetUVs. The source texture is then destroyed, and only the packed one is kept for
     		// OnDestroy.
     		Rect[] new_uvs = packed_texture.PackTextures(tex_array, 0, 2048);
			
     		DestroyImmediate(generated_texture);
     		
	    	generated_texture = packed_texture;
			
			generated_textures.Add(generated_texture);
     		
     		GameObject cam_object = GameObject.FindGameObjectWithTag("UI_Camera");
			
			Camera ui_cam = null;
			
			if ( cam_object != null )
			{
				ui_cam = cam_object.GetComponentInChildren<Camera>();
				
				if ( ui_cam != null )
				{
					bg_sprite.SetCamera(ui_cam);
				}
			}
			
			if ( ui_cam == null )
			{
				D.LogWarning("[ChoicePopup]: No UI Camera found!");
			}
     		
     		bg_sprite.SetTexture(packed_texture);
    		bg_sprite.Setup(img_width, img_height);
   			bg_sprite.renderer.castShadows = false;
  			bg_sprite.renderer.receiveShadows = false;
    		bg_sprite.transform.localPosition = Vector3.zero;
    		Vector2 bg_sprite_dim = new Vector2(bg_sprite.width, bg_sprite.height);
	    	Renderer bg_renderer = bg_sprite.GetComponent<Renderer>();
    		if (bg_renderer != null)
    		{
		     	bg_renderer.sharedMaterial.shader = Shader.Find("Sprite/Vertex Colored, Fast");
    		}
    		bg_sprite.SetUVs(new_uvs[0]);
    		// The sprite starts fully transparent and FadeInSprite takes it to opaque over 3
    		// seconds.
    		bg_sprite.SetColor(new Color(1f, 1f, 1f, 0f));
    		
    		StartCoroutine(FadeInSprite(bg_sprite, 3));
	    }
	    
	    PlaceBigImage();
	}
	
	/// <summary>
	/// Lerps alpha from the starting alpha to 1 by elapsed time over the duration, then sets
	/// exactly 1. Example: starting from 0 with duration 3, alpha is 0.5 at 1.5 seconds.
	/// </summary>
	IEnumerator FadeInSprite(AutoSprite target, float duration)
	{
	    float timer = 0;
	    
	    Color old_color = target.Color;
	    
	    while (timer < duration)
	    {
	        if (target != null)
	        {
	        	target.SetColor(new Color(old_color.r, old_color.g, old_color.b, Mathf.Lerp(old_color.a, 1, timer / duration)));
	        }
	        timer += Time.deltaTime;
	        yield return null;
	    }
	
	    target.SetColor(new Color(old_color.r, old_color.g, old_color.b, 1));
	}
	#endregion
}
