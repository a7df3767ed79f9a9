/*
 * Builds battle and UI menus from prefabs under Resources, swapping in phone prefabs when the
 * quality setting is a phone one, and tracks them so they can be closed together. A lazily built
 * singleton holds the UI camera, the UIManager, a root "menuStuff" object and a map from integer
 * group keys to the menu objects spawned in each group. Open methods instantiate a prefab, name
 * it, place it in world space (PlaceMenu) or under the scene Canvas (PlaceMenuNew), configure its
 * component and register it with putIntoGroup. Later, CloseGroup, CloseAllMenus and
 * CloseAllGroupExcept destroy or hide the registered objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using taldavio.Battle.Characters;
using taldavio.Battle.Interfaces;

public class MenuManager 
{
	/// <summary>
	/// Groups of the battle menus, as CloseGroup takes them: the selected unit's action menu and
	/// the tile and character info.
	/// </summary>
	public static class MenuType
	{
		public const int UI_COMBAT_MENU = taldavio.Battle.menus.MenuInfo.LAYER_ACTION_MENU;
		public const int UI_TILE_CHARACTER = taldavio.Battle.menus.MenuInfo.LAYER_TERRAIN_MENU;
	}


	/// <summary>
	/// Backing field for the singleton. It is only assigned by the Instance getter and cleared by
	/// ResetInstance.
	/// </summary>
	private static MenuManager instance = null;
	/// <summary>
	/// Lazily builds the single MenuManager on first access. The constructor creates scene objects,
	/// so the first access must happen once a scene with a "UICamera" object is loaded.
	/// </summary>
	public static MenuManager Instance {
		get 
		{
			if (instance == null)
			{
				instance = new MenuManager();

			}
			return instance;
		}
	}

	private IList activeMenus;
	/// <summary>
	/// Root object created in the constructor. Several menus are re-parented under it after they
	/// are placed.
	/// </summary>
	public GameObject debugMenu;
	public GameObject menuStuff;
	public UIManager uim;
	public Camera uicamera;
	public IGameMenuCaller gmc;
	#region Group Stuff
	private Canvas myCanvas;
	/// <summary>
	/// Maps a group key to the menu GameObjects opened in that group. Destroyed objects stay in the
	/// lists and read as null afterwards, which is why every loop over these lists checks for null
	/// first.
	/// </summary>
	private Dictionary<int, ArrayList> groupDictionary = new Dictionary<int, ArrayList> ();
	#endregion

	/// <summary>
	/// Builds the camera and UIManager setup. On phone quality it sets the UI camera's orthographic
	/// size to 320 and broadcasts "UpdateCamera" so scripts under the camera can react. The
	/// UIManager is reused if one named "UImanager" exists; otherwise it is instantiated from a
	/// prefab under menuStuff.
	/// </summary>
	public MenuManager ()
	{
		uicamera = GameObject.Find ("UICamera").camera;
		if(uicamera!=null)
		{
			if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
			{
				uicamera.orthographicSize=320f;
				uicamera.BroadcastMessage("UpdateCamera",SendMessageOptions.DontRequireReceiver);
			}
		}
		menuStuff =new GameObject();
		menuStuff.name="menuStuff";
		
		//setup UI manager
		if(GameObject.Find("UImanager")==null)
		{
			GameObject uiclone=GameObject.Instantiate(Resources.Load("prefabs/Menus/UImanager")) as GameObject;
			uiclone.transform.parent=menuStuff.transform;
			uiclone.name="UImanager";
			uim=uiclone.GetComponent<UIManager>();
			uim.warnOnNonUiHits=false;	
		}
		else
		{
			uim=GameObject.Find("UImanager").GetComponent<UIManager>();
		}

		// The UIManager gets two cameras, the UI camera and the main camera, each with its own
		// mask value.
		EZCameraSettings[] SetUICams=new EZCameraSettings[2];
		Camera mCam=Camera.main;
		SetUICams[0] = new EZCameraSettings();
		SetUICams[0].camera = uicamera;
		SetUICams[0].mask = 512;
		SetUICams[1] = new EZCameraSettings();
		SetUICams[1].camera = mCam;
		uim.uiCameras=SetUICams;
		SetUICams[1].mask = 1;
	}
	public void Init ()
	{
	}
	public void setGameMenuCaller(IGameMenuCaller newgmc){
		gmc=newgmc;

	}

	/// <summary>
	/// Reports whether a singleton currently exists, for example so a caller can decide whether
	/// ResetInstance is worth calling.
	/// </summary>
	public static bool CanReset()
	{
		return instance != null;
	}
	/// <summary>
	/// Clears only the static reference. The next Instance access runs the constructor again, which
	/// creates another menuStuff object.
	/// </summary>
	public void ResetInstance()
	{
		instance = null;

	}
	/// <summary>
	/// Places a uGUI menu. It parents the menu under the object named "Canvas", found once and
	/// cached in myCanvas, then resets its scale and local position and zeroes sizeDelta so its
	/// size is set only by its anchors. A group key of 0 or less leaves the menu ungrouped.
	/// </summary>
	private void PlaceMenuNew(GameObject go, int aGroup)
	{
		RectTransform t = go.GetComponent<RectTransform>();
		if(myCanvas == null)
		{
			myCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
 		}
		t.transform.parent = myCanvas.transform;
		t.localScale = new Vector3(1, 1, 1);
		t.localPosition = new Vector3(0,0,0);
		t.sizeDelta = Vector2.zero;
		if(aGroup > 0)
		{
			putIntoGroup(go, aGroup);
		}
		
		
		
	}
	/// <summary>
	/// Places a world-space menu at a percentage of the UI camera's view. Percentages are clamped
	/// to 0..100, and a margin of half the menu's size keeps it inside the view. Example: ortho
	/// size 320 and aspect 1.5 give a view of 960x640; a menu 200 wide on a camera at x 0 gives
	/// minX -380 and maxX 380, so xPer 50 yields x 0.
	/// </summary>
	private void PlaceMenu(GameObject obj, float xPer, float yPer)
	{
		if(xPer < 0){
			xPer = 0;
		}else if(xPer > 100){
			xPer = 100;
		}
		if(yPer < 0){
			yPer = 0;
		}else if(yPer > 100){
			yPer = 100;
		}
		float width = 0;
		float height = 0;
		float zDepth = 50;
		if(obj.GetComponent<GameMenu>()!=null)
		{
			// getWidth minus half of itself is half the width, which is the margin from the view
			// edge to the menu's center.
			width=obj.GetComponent<GameMenu>().getWidth()-obj.GetComponent<GameMenu>().getWidth()/2;
			height=obj.GetComponent<GameMenu>().getHeight()-obj.GetComponent<GameMenu>().getHeight()/2;
		}

		// The prefab clone still has its original name at this point. Only a menu named exactly
		// "Action Menu" gets depth 100, and its vertical margin shrinks by 5, so it can sit 5
		// units closer to the top or bottom edge.
		if(obj.name=="Action Menu")
		{
			zDepth=100;
			height-=5f;
		}

		// Recovers the UI camera if it is missing, repeating the constructor's phone-size setup so
		// placement uses the same view size.
		if(uicamera==null)
		{
			uicamera=GameObject.Find("UICamera").camera;
			if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
			{
				uicamera.orthographicSize=320f;
				uicamera.BroadcastMessage("UpdateCamera",SendMessageOptions.DontRequireReceiver);
			}
		}
		float maxHeight = 2.0f * uicamera.orthographicSize;
		float maxWidth = maxHeight * uicamera.aspect;
		float minX = uicamera.transform.position.x - maxWidth / 2 + width;
		float maxX = uicamera.transform.position.x + maxWidth / 2 - width;
		float finalX = minX + (Mathf.Abs (minX - maxX) * (xPer * 0.01f));
		float minY = uicamera.transform.position.y - uicamera.orthographicSize + height;
		float maxY = uicamera.transform.position.y + uicamera.orthographicSize - height;
		float finalY = minY + (Mathf.Abs (minY - maxY) * (yPer * 0.01f));
		Vector3 v3 = new Vector3 (finalX, finalY, zDepth);
		obj.transform.position = v3;
	}
	/// <summary>
	/// Destroys every grouped menu with the given name in any group, so a menu can be reopened
	/// without leaving a copy behind. Menus that were never grouped are not found here. The list
	/// entries remain and read as null once Unity finishes the deferred destroy.
	/// </summary>
	private void CheckMenuAlreadyExists(string menuName)
	{
		foreach (ArrayList list in groupDictionary.Values)
		{
			for(int j=0;j<list.Count;j++)
			{
				if (((GameObject)list[j])!=null)
				{
					if(((GameObject)list[j]).name == menuName)
					{
						GameObject.Destroy(((GameObject)list[j]));
					}
				}
			}
		}
	}
	/// <summary>
	/// Appends obj to its group's list, creating the list on first use. An existing group is
	/// replaced with a copied list plus the new object, so the list that was stored before is not
	/// changed.
	/// </summary>
	private void putIntoGroup(GameObject obj, int groupKey)
	{
		ArrayList list;
		if (!groupDictionary.ContainsKey(groupKey))
		{
			list = new ArrayList();
			list.Add(obj);
			groupDictionary.Add(groupKey, list);
		}
		else
		{
			list = new ArrayList(groupDictionary[groupKey]);
			list.Add(obj);
			groupDictionary.Remove(groupKey);
			groupDictionary.Add(groupKey, list);
		}
	}
	/// <summary>
	/// Closes every group, then empties the dictionary. Objects that CloseGroup spares, such as the
	/// reward menu and hidden health bars, are no longer tracked afterwards, so no later close call
	/// can reach them.
	/// </summary>
	public void CloseAllMenus()
	{
		foreach (KeyValuePair<int, ArrayList> kvp in groupDictionary)
		{
			CloseGroup(kvp.Key);
		}
		groupDictionary.Clear();
	}
	/**
	 * 	Searches through a grouping of menus so that they can
	 * 	be closed by a group key (int value).
	 */
	public void CloseGroup(int groupKey)
	{
		if(groupDictionary.ContainsKey(groupKey))
		{
			ArrayList list = groupDictionary[groupKey];
			for(int i=0;i<list.Count;i++)
			{
				if (((GameObject)list[i])!=null)
				{
					if(((GameObject)list[i]).name != "HexBattleReward menu")
					{
						if(((GameObject)list[i]).name!="HealthBar")
						{
							GameObject.Destroy(((GameObject)list[i]));
						}
						else
						{
							((GameObject)list[i]).SetActive(false);
						}
							
					}
					
				}
			}
		}
	}
	/// <summary>
	/// Closes every group whose key is not listed in savedInt; deleter becomes true when the key is
	/// listed, and then the group is kept. The dictionary itself is not cleared. An empty array
	/// closes all groups.
	/// </summary>
	public void CloseAllGroupExcept(int[] savedInt){
		foreach (KeyValuePair<int, ArrayList> kvp in groupDictionary)
		{
			bool deleter=false;
			for(int i=0;i<savedInt.Length;i++){
				if(savedInt[i]==kvp.Key)
				{
					deleter=true;
				}
			}
			if(!deleter)
				CloseGroup(kvp.Key);
		}

	}
	public void OpenTextPopup		(string txt,	float lifeTime,		float xPercentOfScreen = 50f,	float yPercentOfScreen = 50f)
	{

		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/TextPopup"));
		go.name = "TextPopup Menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		putIntoGroup(go, 6);		//putting thes guys in 6 just to get them removed right away (not being in anything else)

		go.GetComponent<TextPopup>().Setup(txt, lifeTime);
	}
	/// <summary>
	/// Clears every tracked menu first, then shows the reward menu centered at 50%, 50%. Its name
	/// matches the exception in CloseGroup, so later group closes leave it open.
	/// </summary>
	public void OpenBattleRewardMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CloseAllMenus();


		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		go.name = "HexBattleReward menu";
		go.GetComponent<HexBattleRewardMenu>().Setup();
		PlaceMenu(go, 50,50); 
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Same flow as OpenBattleRewardMenu, but it passes the three reward counts to MultiSetup and
	/// parents the menu under menuStuff after placing it.
	/// </summary>
	public void OpenMultiRewardMenu (int coinR, int shieldR, int itemR, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CloseAllMenus();
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/HexBattleRew_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/HexBattleRewardMenu"));
		}
		go.name = "HexBattleReward menu";
		go.GetComponent<HexBattleRewardMenu>().MultiSetup(coinR, shieldR, itemR);
		PlaceMenu(go, 50,50); 
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// The popup is placed but not grouped, so no close method reaches it; lifeTime and the
	/// limitBreak flag are handed to its component.
	/// </summary>
	public void SkillNamePopup	(float lifeTime,string skillName,	string skillIcon, float xPercentOfScreen,	float yPercentOfScreen,		bool limitBreak)
	{
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/SkillNamePopup_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/SkillNamePopup"));
		}
		go.name = "SkillNamePopup";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.GetComponent<SkillNamePopup>().Setup(skillName, skillIcon, lifeTime, limitBreak);
	}
	/// <summary>
	/// Like SkillNamePopup, this popup is not added to any group.
	/// </summary>
	public void LimitBreakPopup	(int classID, float lifeTime,string limitName, float xPercentOfScreen,	float yPercentOfScreen)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/LimitBreakPopup"));
		go.name = "LimitBreak Popup";
		PlaceMenu(go, xPercentOfScreen,yPercentOfScreen);
		go.GetComponent<LimitBreakPopup>().Setup(classID, limitName,lifeTime);
	}

	/// <summary>
	/// Does nothing while chat is disabled. Otherwise it replaces any active "u46_AChatMenu" with a
	/// fresh one, optionally switches it to public chat, and places it under the Canvas without a
	/// group, since the key is 0.
	/// </summary>
	public void OpenChatMenu(bool openNormal = false)
	{
		if(ChatData.ChatIsDisabled())
		{
			return;
		}
		if(GameObject.Find("u46_AChatMenu")!=null)
			GameObject.Destroy(GameObject.Find("u46_AChatMenu"));
		
		UnityEngine.Object o = null;
		if(statHold.RetinaQuality ==statHold.Quality.RETINA || statHold.RetinaQuality ==statHold.Quality.NON_RETINA){
			o = Resources.Load("UI46/UI46_ChatMenu");
		}else{
			o = Resources.Load("UI46/UI46_ChatMenu");
		}
		
		GameObject go = (GameObject)GameObject.Instantiate(o);
		
		go.name = "u46_AChatMenu";

		if(openNormal)
		{
			go.GetComponent<UI46_ChatMenu>().EnablePublicChat();
		}

		PlaceMenuNew(go, 0);
	}
	/// <summary>
	/// Positions both the supplied image and the popup at pos before Setup receives the image and
	/// its inner offset, then groups the popup.
	/// </summary>
	public void CreateImagePopup	(GameObject anImg,	Vector3 innerOffset, Vector3 pos,float scale, int state,int whichGroup)
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("UI/imagePopup"));
		go.name = "ImagePopup Menu";
		go.transform.position.Scale(new Vector3(scale,0,scale));
		anImg.transform.position = pos;
		go.transform.position = pos;
		go.GetComponent<imagePopup>().Setup(anImg,innerOffset);
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Always goes into group 1 and is not placed by PlaceMenu, so it keeps the prefab's position.
	/// </summary>
	public void OpenBattleCutsceneForceFirst()
	{
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/CutScene_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/CutsceneMenu"));
		}
		go.name = "bcattleCutscene";
		go.GetComponent<CutsceneMenu>().SetupForceFirstCut();
		putIntoGroup(go, 1);
	}
	/// <summary>
	/// mainCam is assigned before Setup so the menu has a camera when it is set up; the menu is
	/// placed at the given world position.
	/// </summary>
	public void OpenFloatingChoiceMenu(Vector3 pos, float scale, float distMod, int whichGroup)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("menu/floatingChoiceMenu"));
		go.name = "FloatingChoice Menu";
		go.GetComponent<floatingChoiceMenu>().mainCam = Camera.main;
		go.transform.position = pos;
		go.GetComponent<floatingChoiceMenu>().Setup(scale, distMod);
		putIntoGroup(go, whichGroup);
	}
	public void CreateWhiteFlash()
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("prefabs/MenuEffects/WhiteFlash"));
	}

	/// <summary>
	/// Spawns a health bar half a unit above pos and returns its HealthBarCombat so the caller can
	/// update it. Its name is "HealthBar", so CloseGroup deactivates it rather than destroying it.
	/// </summary>
	public HealthBarCombat OpenHealthBar(Vector3 pos, Color color, float scale, int hpCurr, int coreHP, int hpMax, int whichGroup, bool showText){
		
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("IPhone/HealthBarCombat_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/HealthBarCombat"));
		}
		
		go.name = "HealthBar";
		go.transform.position = pos + new Vector3(0,0.5f,0);
		
		HealthBarCombat hb = go.GetComponentInChildren<HealthBarCombat>();
		hb.Setup(hpCurr, coreHP, hpMax, color, showText);
		
		go.transform.localScale = new Vector3(scale,scale,scale);
		
		putIntoGroup(go, whichGroup);
		
		return hb;
	}

	/// <summary>
	/// Removes any grouped download menu of the same name, then creates a new one and returns its
	/// component for progress updates.
	/// </summary>
	public DownloadProgressMenu OpenDownloadProgressMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CheckMenuAlreadyExists("DownloadProgress Menu");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/DownloadProgressMenu"));
		go.name = "DownloadProgress Menu";
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		
		putIntoGroup(go, whichGroup);
		return go.GetComponent<DownloadProgressMenu> ();
	}

	/// <summary>
	/// Replaces any active "combatStats" object, sets it up for the given character (null allowed
	/// by the default), and places it under the Canvas in group 1.
	/// </summary>
	public void OpenCombatStats(Character c = null)
	{
		if(GameObject.Find("combatStats")!=null)
			GameObject.Destroy(GameObject.Find("combatStats"));
		
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("UI46/UI46_CombatStats"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("UI46/UI46_CombatStats"));
		}
		
		go.name = "combatStats";
		
		go.gameObject.GetComponent<UI46_CombatStats>().Setup(c);
		
		
		PlaceMenuNew(go, 1);
	}
	/// <summary>
	/// Loads the same prefab on both quality branches and places it under the Canvas in whichGroup;
	/// a key of 0 or less leaves it ungrouped.
	/// </summary>
	public void OpenCombatMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("UI46/UI46_CombatMenu"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load("UI46/UI46_CombatMenu"));
		}
		go.name = "Combat Menu";
		
		PlaceMenuNew(go, whichGroup);
	}
	/// <summary>
	/// Replaces any grouped "TurnStart menu", places the new one, then shrinks it to 0.6 on phones.
	/// The name is set after placement, which is what later lets CheckMenuAlreadyExists find it.
	/// </summary>
	public void OpenTurnStartingMenu(float lifeSpan, float xPercentOfScreen, float yPercentOfScreen, int whichGroup = taldavio.Battle.menus.MenuInfo.LAYER_TURN_STARTING)
	{
		CheckMenuAlreadyExists("TurnStart menu");
		GameObject go;
		
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/turnStartingMenu"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/turnStartingMenu"));
		}
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go.transform.localScale = new Vector3(.6f,.6f,1f);
		}
		
		go.GetComponentInChildren<TurnStartingMenu>().lifespan = lifeSpan;
		go.name = "TurnStart menu";
		
		putIntoGroup(go, whichGroup);
	}
	public void OpenBattleboxPopup(BattleboxPopup.PopupType aType, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/BattleboxPopup"));
		go.name = "popup menu";
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		
		go.GetComponent<BattleboxPopup>().Setup(aType);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Not passed through PlaceMenu, so the menu keeps its prefab position; on non-phone qualities
	/// it is scaled to 1.4. It is grouped before Setup runs.
	/// </summary>
	public void OpenWinLossMenu(bool won, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CheckMenuAlreadyExists("WinLoss menu");
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/winLossMenu_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/winLossMenu"));
			go.transform.localScale = new Vector3(1.4f,1.4f,1);
		}
		go.name = "WinLoss menu";

		putIntoGroup(go, whichGroup);
		
		go.GetComponent<winlossMenu>().Setup(won);
	}
	/// <summary>
	/// Follows the same order as OpenTurnStartingMenu, and also parents the menu under menuStuff.
	/// </summary>
	public void OpenTurnDoneMenu(float lifeSpan, float xPercentOfScreen, float yPercentOfScreen, int whichGroup = taldavio.Battle.menus.MenuInfo.LAYER_TURN_STARTING)
	{
		CheckMenuAlreadyExists("TurnDone menu");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/turnDoneMenu"));
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		
		go.GetComponentInChildren<TurnDoneMenu>().lifespan = lifeSpan;
		
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go.transform.localScale = new Vector3(.6f,.6f,1f);
		}
		
		go.name = "TurnDone menu";
		
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Builds colored labels with bracketed color tags. For example, 12 and 30 give "[#00FF00]HP:
	/// [#FFFFFF]12 / 30".
	/// </summary>
	public void OpenPlayerInfoMenu2(string name, int hpCurrent, int hpMax, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CheckMenuAlreadyExists("playerInfo2 menu");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/playerInfoMenu"));
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		
		go.GetComponent<PlayerInfoMenu>().playerName.text = "[#00FF00]Name: [#FFFFFF]" + name;
		string bForSlurr = "[#00FF00]HP: [#FFFFFF]" + hpCurrent.ToString() + " / " + hpMax.ToString();
		go.GetComponent<PlayerInfoMenu>().hp.text = bForSlurr;
		
		go.name = "playerInfo2 menu";
		
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Only one tutorial choice popup is kept at a time; it is centered, set up for the quest and
	/// put in group 1.
	/// </summary>
	public void OpenTutorialPopup(int questID)
	{
		CheckMenuAlreadyExists("wwwTutPopup");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("prefabs/Menus/ChoicePopupCombat"));
		PlaceMenu(go,50,50);
		
		go.GetComponent<ChoicePopupCombat>().Setup(questID);
		
		go.name = "wwwTutPopup";
		
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, 1);
	}
	/// <summary>
	/// Accepts indexes 0 through 15. For example, 3 loads "tutorialMenus/tutorialMenu3" and names
	/// it "tut Menu3". Any other value is logged and creates nothing.
	/// </summary>
	public void OpenTutorialMenu(int which, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		if(which >= 0 && which < 16)
		{
			string name = "tut Menu" + which;
			string path = "tutorialMenus/tutorialMenu" + which;
			GameObject go = (GameObject)GameObject.Instantiate (Resources.Load (path));
			go.name = name;
			PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
			
			
			putIntoGroup(go, whichGroup);
		}
		else
		{
			D.Log("[MenuManager.cs]: tutorialMenu" + which + " not found!", null);
		}
	}
	
	
	/// <summary>
	/// Spawns floating text offset from obj's position, keeping obj's z. The text is not grouped.
	/// </summary>
	public void CreateScrollingTextMenu(GameObject obj, float displaceX, float displaceY, string txt, float txtSize, Color c, float lifespan, float yDist, string icon)
	{
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load ("IPhone/ScrollingText_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load ("menu/ScrollingText"));
		}
		go.GetComponentInChildren<ScrollingTextScript1>().SetText(txt, txtSize, c, lifespan,yDist, icon, -1);
		
		Vector3 v3 = new Vector3(obj.transform.position.x + displaceX, obj.transform.position.y + displaceY, obj.transform.position.z);
		go.transform.position = v3;
	}
	#region Scrolling Texts
	/// <summary>
	/// Spawns floating text 2 units above pos. Like the other overload, it is not added to any
	/// group.
	/// </summary>
	public void CreateScrollingTextMenu(Vector3 pos, Color c, string txt, float txtSize, string icon, float lifeInSeconds, float yDistToTravel, int percentToFadeAt, int whichGroup)
	{
		GameObject go;
		if(statHold.RetinaQuality ==statHold.Quality.PHONE || statHold.RetinaQuality ==statHold.Quality.PHONE_NON_RETINA)
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load ("IPhone/ScrollingText_IPhone"));
		}
		else
		{
			go = (GameObject)GameObject.Instantiate(Resources.Load ("menu/ScrollingText"));
		}
		
		go.GetComponentInChildren<ScrollingTextScript1>().SetText(txt, txtSize, c, lifeInSeconds,yDistToTravel, icon, -1);
		
		go.transform.position = new Vector3(pos.x, pos.y + 2, pos.z);
	}
	#endregion
	/// <summary>
	/// Shows a confirmation text, for example "use Heal on Knight?", with the skill's material put
	/// on the first MeshRenderer under SpriteHolder.
	/// </summary>
	public void OpenUseSkillMenu(string theSkill, string target, Material imgMat, string description, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CheckMenuAlreadyExists("useSkill menu");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/useSkillMenu"));
		go.name = "useSkill menu";
		
		//will look like: use ___ on ___?
		string theMenuText = "use " + theSkill + " on " + target + "?";
		
		go.GetComponent<useSkillMenu>().useSkillOn.text = theMenuText;
		go.GetComponent<useSkillMenu>().description.text = description;
		
		go.GetComponent<useSkillMenu>().SpriteHolder.GetComponentInChildren<MeshRenderer>().renderer.material = imgMat;
		
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);
	}
	public void OpenAttackInfoMenu(string aName, int aHpCurrent, int aHpMax, float aHitChance, int aDmg, string bName, int bHpCurrent, int bHpMax, float bHitChance, int bDmg, float  xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		CheckMenuAlreadyExists("AttackInfo Menu");
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("menu/attackInfoMenu"));
		// Each button invokes by name a method on this menu's own attackInfoMenu component:
		// "AttackPressed" or "CancelPressed".
		go.GetComponent<attackInfoMenu>().attackButt.GetComponent<UIButton>().scriptWithMethodToInvoke = go.GetComponent<attackInfoMenu>();
		go.GetComponent<attackInfoMenu>().attackButt.GetComponent<UIButton>().methodToInvoke = "AttackPressed";
		
		go.GetComponent<attackInfoMenu>().cancelButt.GetComponent<UIButton>().scriptWithMethodToInvoke = go.GetComponent<attackInfoMenu>();
		go.GetComponent<attackInfoMenu>().cancelButt.GetComponent<UIButton>().methodToInvoke = "CancelPressed";
		
		
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		// Each side lists name, HP as current / max, hit chance and damage under a green "You" or
		// red "Enemy" header.
		string str1 = "[#00FF00]You: \n[#FFFFFF]Name: " + aName + "\nHP: " + aHpCurrent.ToString() + " / " + aHpMax.ToString() + "\nHit Chance: " + aHitChance.ToString() + "\nDamage: " + aDmg.ToString();
		string str2 = "[#FF0000]Enemy: \n[#FFFFFF]Name: " + bName + "\nHP: " + bHpCurrent.ToString() + " / " + bHpMax.ToString() + "\nHit Chance: " + bHitChance.ToString() + "\nDamage: " + bDmg.ToString();
		
		go.GetComponent<attackInfoMenu>().side1.text = str1;
		go.GetComponent<attackInfoMenu>().side2.text = str2;
		
		go.transform.parent = menuStuff.transform;
		
		go.name = "AttackInfo Menu";
		
		putIntoGroup(go, whichGroup);
	}
	/// <summary>
	/// Creates a two-button popup whose buttons call the named functions on the given targets. If
	/// the prefab has no ChoicePopup component, the object is destroyed at once and not grouped.
	/// </summary>
	public void OpenChoicePopup	(string head,	string body,	float xPercentOfScreen,	float yPercentOfScreen,	string button1_text,
	                          	string button2_text,	MonoBehaviour choice1_target,	string choice1_function,
	                            MonoBehaviour choice2_target,	string choice2_function, int whichGroup, string background_url = "")
	{
		GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("prefabs/Menus/ChoicePopup"));
		go.name = "Choice menu";
		go.layer = LayerMask.NameToLayer ("gui"); //must be placed in gui for the button UIAnchor to work
		PlaceMenu(go,xPercentOfScreen,yPercentOfScreen);
		ChoicePopup cp = go.GetComponent<ChoicePopup> ();
		if (cp != null) 
		{
			cp.Setup (head, body, button1_text, button2_text, choice1_target, choice1_function, choice2_target,choice2_function,background_url);
			go.transform.parent = menuStuff.transform;
			// After re-parenting under menuStuff, the popup is pushed 100 units further along
			// local z.
			go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,go.transform.localPosition.z+100);
			putIntoGroup(go, whichGroup);
		} 
		else 
		{
			GameObject.DestroyImmediate(go);
		}
	}
	
	private void FadeInMenu ()
	{
	}
	private void FadeOutMenu ()
	{
	}
}
