using UnityEngine;
using System.Collections;  // For Coroutine
using System.IO;	// Needed to Read and Write files
using System.Collections.Generic; //Needed for lists
using System;
using Sfs2X.Entities.Data;
using System.Linq;

/// <summary>
/// Menu for a resettable dungeon: lists one difficulty's quests three to a floor, counts down to
/// the reset and closes itself when the countdown ends.
/// </summary>
public class ResetDungeonProgress: GameMenu 
{
	public SpriteText txtResetDate;
	public SpriteText txtBattlesDone;
	public SpriteText txtDifficulty;
	public SpriteText txtTop;
	public UIScrollList dungList;
	private EventManager.GachaOverallInfo storedInfo;
	private bool listIsPopulated = false;
	public GameObject wwwImageAnchor;
	public GameObject nextBattButton;
	public GameObject buttHardMode;
	public GameObject buttHellMode;
	
	private Hex myHex;
	private QuestStruct nextQuest;
	public PackedSprite left_arrow;
	public PackedSprite right_arrow;
	public UIProgressBar dungProgress;
	public float image_load_timeout = 7.0f;
	public float timeTillReset = 10.0f;
	private bool hasChampion = false;
	
	private List<WWW> loaded_wwws = new List<WWW>();
	private List<Texture2D> generated_textures = new List<Texture2D>();
	
	/// <summary>
	/// Static, so the chosen difficulty survives this menu being destroyed and opened again; 0 is
	/// normal, 1 hard, 2 hell, matching quest.isMain.
	/// </summary>
	private static int selectedDifficulty = 0;
	
	private List<int> holdQuests = new List<int>();
	private bool firstTimeOpen = true;
	
	/// <summary>
	/// The difficulty argument is never read; selectedDifficulty decides what is shown. Setup calls
	/// itself again to switch difficulty, so state is cleared here before being refilled.
	/// </summary>
	public void Setup(Hex ahex, int difficulty)
	{
		myHex = ahex;
		
		// The background image is only requested on the first open, so difficulty switches do not
		// load it again.
		if(DungeonInfo.wwwDungImg.ContainsKey(ahex.id) && firstTimeOpen)
		{
			string url = DungeonInfo.wwwDungImg[ahex.id];
			StartCoroutine(LoadImageURL(url, wwwImageAnchor));
		}
		
		//if there's a selecteddifficulty, and we're opening the menu for the first time, set difficulty to that
		if(selectedDifficulty != 0 && firstTimeOpen)
		{
			firstTimeOpen = false;
			Setup(myHex, selectedDifficulty);
			return;
		}
		foreach(UnitStruct unit in statHold.userUnits)
		{
			if(Database.classDB.GetClassInfoByID(unit.classID).rank >= 5)
			{
				hasChampion = true;
				break;
			}
		}
		List<QuestStruct> questList = Database.questDB.GetAllQuestsForHex(ahex.id);
		List<int> completedList = statHold.GetCompletedQuestIDList();
		int completedAmount = 0;
		int questAmount = 0;
		// With no quests for the hex the list, counters and buttons keep their previous state.
		if(questList.Count <= 0)
			return;
		
		if(holdQuests.Count > 0)
			holdQuests.Clear();
		
		
		dungList.ClearList(true);
		bool hasMain = false;
		bool hasHard = false;
		foreach(QuestStruct quest in questList)
		{
			if(quest.isMain == 1)
				hasMain = true;
			else if(quest.isMain == 2)
				hasHard = true;
			else
				continue;
		}
		// Hard lists isMain 1 quests and hell lists isMain 2 quests, so each falls back to normal
		// when that group is empty.
		if(selectedDifficulty == 1 && !hasMain)//if we are looking at hard, but there is no hard
		{
			selectedDifficulty = 0;
			Setup(myHex, selectedDifficulty);
			return;
		}
		else if(selectedDifficulty == 2 && !hasHard)//if we are looking at hell, but there is no hell
		{
			selectedDifficulty = 0;
			Setup(myHex, selectedDifficulty);
			return;
		}
		// Current time is the login epoch plus seconds since app start, so it moves forward even
		// when the device clock is changed.
		DateTime now = statHold.ConvertEpochTime((statHold.loginTime + (long)Time.realtimeSinceStartup));
		long nowTicks = now.Ticks;
		
		if(DungeonInfo.nextResetTimes.ContainsKey(ahex.id) && ahex.eventType <= 0)
		{
			if(DungeonInfo.nextResetTimes.ContainsKey(ahex.id))
			{
			
				// nextResetTimes holds tick counts; a reset already passed gives a negative value,
				// and Update then closes the menu on its next frame.
				DateTime nextResetTime = new DateTime((long)DungeonInfo.nextResetTimes[ahex.id]);
				TimeSpan ts = nextResetTime - now;
				timeTillReset = (float)ts.TotalSeconds;
			}
		}
		else if(ahex.eventType > 0)
		{
			foreach(DungeonInfo.ResetEventDungeonData eDung in DungeonInfo.ResetEventDungeonList)
			{
				int eID = EventManager.GetEventID(eDung.eventType);
				if(eDung.eventType == ahex.eventType)
				{
					timeTillReset = (float)EventManager.GetEventDungeonSecTillReset(eDung);
					break;
				}
			}
			txtTop.Text = "Event Dungeon";
		}
		bool setAsNext = false;
		bool isNext = false;
		bool isRewardSet = false;
		bool mainExists = false;
		bool hardExists = false;
		int floorCount = 1;
		int floorListCount = 1;
		foreach(QuestStruct quest in questList)
		{
			
			// The completed and next marks are per quest; setAsNext stays set once the next quest
			// is found, so a completed quest after it finds the keys out of order.
			isRewardSet = false;
			isNext = false;
			if(quest.isMain == 1)
				mainExists = true;
			if(quest.isMain == 2)
				hardExists = true;
			// Quests of the other difficulties are skipped after the exists flags are recorded for
			// the mode buttons.
			if(selectedDifficulty != quest.isMain)
				continue;
			if(setAsNext && completedList.Contains(quest.id))
			{
				List<int> keyList = new List<int>();
				if(Database.questDB.ResetDungeonRewards.ContainsKey(quest.id))
					keyList.Add(Database.itemDB.GetLimitedItem(Database.questDB.ResetDungeonRewards[quest.id]).kID);
				List<int> itemKeyList = Database.questDB.GetQuestKeys(quest.id);
				if(itemKeyList.Count > 0)
				{
					foreach(int itemKey in itemKeyList)
						keyList.Add(itemKey);
				}
				if(quest.startKey != 1)
					keyList.Add(quest.startKey);
				keyList.Add(quest.giveKey);
				SFSArray keyArray = new SFSArray();
				foreach(int key in keyList)
				{
					SFSObject keyData = new SFSObject();
					keyData.PutInt("keyID", key);
					keyData.PutInt("q",0);
					statHold.AddToUserKey(new KeyStruct(key, 0));
					keyArray.AddSFSObject(keyData);
				}
				ServerManager.Instance.addClientKey(keyArray);
				statHold.UpdateActiveQuests();
				HexworldMenuManager.Instance.OpenResetableDungeonProgress(myHex, selectedDifficulty);
				return;
			}
			if(completedList.Contains(quest.id))
			{
				isRewardSet = true;
				completedAmount++;
			}
			// The first quest not completed becomes nextQuest and is marked as next.
			if(!isRewardSet && !setAsNext)
			{
				setAsNext = true;
				isNext = true;
				nextQuest = quest;
			}
			questAmount++;
			//quest bar instantiate
			holdQuests.Add(quest.id);
			
			GameObject displayItem = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/ResetDungeonListItem"));
			string floorNameString = "Floor " + floorCount;
			string floorImage = DungeonInfo.GetFloorImageString(floorCount, quest.hexID);
			displayItem.GetComponentInChildren<ResetDungeonListItem>().Setup(quest, selectedDifficulty, isRewardSet, isNext, this, floorNameString, floorImage);
			dungList.AddItem(displayItem);
			floorListCount++;
			// Three list items share one floor number, so items 1-3 are Floor 1 and items 4-6 are
			// Floor 2.
			if(floorListCount > 3)//if we've added 3 floors already
			{
				floorListCount = 1;
				floorCount++;
			}
		}
		
		if(!mainExists)
			buttHardMode.SetActive(false);
		if(!hardExists)
			buttHellMode.SetActive(false);
		
			
		txtBattlesDone.Text = completedAmount + "/" + questAmount;
		// questAmount can be 0 when no quest matches the difficulty, giving NaN here.
		float barValue = ((float)completedAmount/(float)questAmount);
		
		// An unfinished dungeon is capped at 0.77 so the bar never looks full; 9/10 would show
		// 0.77, and only 10/10 shows 1.
		if(barValue < 1 && barValue > 0.77f)
			barValue = 0.77f;
		
		dungProgress.Value = barValue; 
		
		// With no quest left to fight the next-battle button is hidden.
		if(!setAsNext)//make sure theres a next quest, else have the nexBattButton be looked down
		{
			setNextBattleEnable(false);
		}
		else
		{
			setNextBattleEnable(true);	
		}
	}
	
	public void setNextBattleEnable(bool b)
	{
		nextBattButton.SetActive(b);	
	}
	
	void Update () 
	{
		Global.UpdateListArrows(dungList, left_arrow, right_arrow);
		// The countdown is counted down locally per frame from the value set in Setup.
		timeTillReset -= Time.deltaTime;
		if(myHex.eventType > 0)
			txtResetDate.Text = "Resets Daily in: " + statHold.GetTimerString((int)timeTillReset);
		else
			txtResetDate.Text = "Resets in: " + statHold.GetTimerString((int)timeTillReset);
		
		// Once the timer reaches zero the dungeons are reset and this menu is destroyed.
		if(timeTillReset <= 0)
		{
			HexWorldMainManager.Instance.ResetDungeons();
			CloseMenu();
		}
	}
	
	public void OpenRewards()
	{
		OpenSubmenu("eventMenu/event_resetDungeonRewards");
		// On phone quality levels the rewards submenu is scaled down to 55%.
		if (statHold.RetinaQuality ==  statHold.Quality.PHONE
			|| statHold.RetinaQuality ==  statHold.Quality.PHONE_NON_RETINA)
		{
			subMenu.transform.localScale = new Vector3(0.55f, 0.55f, 1f);	
		}
		subMenu.GetComponentInChildren<resetDungeonRewardMenu>().Setup(holdQuests);
	}
	
	public void SetDifficultyNormal()
	{
		firstTimeOpen = false;
		selectedDifficulty = 0;
		Setup(myHex, selectedDifficulty);
	}
	
	public void SetDifficultyHard()
	{
		firstTimeOpen = false;
		// Hard and hell both need a unit of class rank 5 or above, found in Setup; without one the
		// difficulty is left unchanged.
		if(!hasChampion)
		{
			HexworldMenuManager.Instance.OpenErrorPopup(null, "Hard mode locked!", "You must have a [#2E9AFE]champion[#FFFFFF] unit or higher to attempt this difficulty.", 50, 50, 1, true, -700);//worldHex, titleMessage, mainMessage, 50, 50, YesNoNum: 1
		}
		else
		{
			selectedDifficulty = 1;
			Setup(myHex, selectedDifficulty);
		}
	}
	
	public void SetDifficultyHell()
	{
		firstTimeOpen = false;
		if(!hasChampion)
		{
			HexworldMenuManager.Instance.OpenErrorPopup(null, "Nightmirror mode locked!", "You must have a [#2E9AFE]champion[#FFFFFF] unit or higher to attempt this difficulty.", 50, 50, 1, true, -700);//worldHex, titleMessage, mainMessage, 50, 50, YesNoNum: 1
		}
		else
		{
			selectedDifficulty = 2;
			Setup(myHex, selectedDifficulty);
		}
	}
									 
	public void NextBattlePressed()
	{
		QuestStruct nextQuestInfo = Database.questDB.GetNextQuestInfo(nextQuest);
		// The battle menu only opens while the next-battle button is active, which Setup ties to
		// there being a next quest.
		if(nextBattButton.activeInHierarchy)
		{
			HexworldMenuManager.Instance.OpenPreBattleSelectMenu(myHex, nextQuest, true, 75, 85, 1);
		}
	}
	
	public void CloseMenu()//this gets called by SubMenu Close
	{
		Destroy(this.gameObject);

	}

	void OnDestroy()
	{
		DestroyTextures(generated_textures);
	}
	
	//load background
	IEnumerator LoadImageURL(string url, GameObject target)
	{
		WWW www = null; 
		
		/* The below code  is for the image CACHING system in the menu.
		 * The loaded images get saved to a folder of this file name, and if it exists, it uses that file over the Resources file.
		 */
		//get only the filename off of the url
		string filename = "Rdung_" + Path.GetFileNameWithoutExtension(url) + ".png";
		string filepath = Application.persistentDataPath + "/" + filename;
		// A cached copy is read from local storage in place of downloading.
		if(File.Exists(filepath))
		{
			www = new WWW("file:///" + filepath);
		}
		if(www == null)
		{
			www = new WWW(url);
		}
		
		// Wait for download to complete
		// Originally, the code was:
        // yield return www
        // but this would suspend the coroutine until either the
        // image was downloaded or it threw an error (which is a long time to wait! :)
          
        // The technique we use now is pretty much the same, but it also checks
        // if we have enough time to load the image, and if not then it just
        // throws the error/timeout flag and carries on
        float elapsedTime = 0.0f;

        // Wait for download to complete
        while (!www.isDone)
        {
            // If we have run out of time, then throw an error and break out of here
            // so the rest of the coroutine can execute

            elapsedTime += Time.deltaTime;

            // On timeout the loop stops, and since isDone is still false no image is shown; the
            // menu just keeps its default background.
            if (elapsedTime >= image_load_timeout)
                break;

            yield return null;
        }

        // Yay, the file is downloaded!
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            // The WWW and packed texture are kept in lists held by this menu.
            loaded_wwws.Add(www);
                		
            GameObject bg_go = new GameObject("loaded_www");
            bg_go.transform.parent = target.transform;
            bg_go.layer = this.gameObject.layer;
                        
            bg_go.transform.localPosition = Vector3.zero;
            bg_go.transform.localScale = Vector3.one;
            
            AutoSprite bg_sprite = bg_go.AddComponent<AutoSprite>();
            if (bg_sprite != null)
            {
            	Texture2D packed_texture = new Texture2D(2048, 2048, TextureFormat.RGB24, false);
                Texture2D generated_texture = new Texture2D(1,1, TextureFormat.RGB24, false);
								
				www.LoadImageIntoTexture(generated_texture);
				// Only the first successful download is written to the cache; later loads come
				// from that file.
				if(!File.Exists(filepath))
				{
					//The below code  is for the image CACHING system in the menu.
 					//The loaded images get saved to a folder of this file name,
	                //so if a republish happens, the file is deleted, but this one will still load
					File.WriteAllBytes(filepath, generated_texture.EncodeToPNG());
				}
			   
				bg_sprite.SetAnchor(SpriteRoot.ANCHOR_METHOD.UPPER_LEFT);
				bg_sprite.transform.localScale = new Vector3(1.2f,1.2f,1);
			   
                int img_width = generated_texture.width;
                int img_height = generated_texture.height;
			   
			   	Texture2D[] textures = { generated_texture };
                // Packing into a 2048 atlas with no padding; images larger than 2048 are scaled
                // down to fit, and the returned rect is used as the sprite UVs.
                Rect[] new_uvs = packed_texture.PackTextures(textures, 0, 2048);
				// The one-pixel source texture is freed right away; only the packed copy stays in
				// use.
				GameObject.DestroyImmediate(generated_texture);
				
                generated_texture  = packed_texture;
                generated_textures.Add(generated_texture);

                GameObject cam_object;
                Camera ui_cam = null;
                
            	cam_object = GameObject.FindGameObjectWithTag("UI_Camera");            
	            if (cam_object != null)
	            {
	                ui_cam = cam_object.GetComponentInChildren<Camera>();
	                if (ui_cam != null)
	                    bg_sprite.SetCamera(ui_cam);
	            }
	            
	            if (ui_cam == null)
					D.LogWarning("[ChoicePopup]: No UI Camera found!", null);

			    bg_sprite.SetTexture(packed_texture);
			    // The sprite is sized from the downloaded image's pixel size, read before packing.
			    bg_sprite.Setup(img_width, img_height);

			    // We want no shadows at all on this item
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
            }
        }
    }
}
