/*
 * Builds, positions and tears down the hex world's pop-up menus through one lazily created
 * instance. Most Open methods follow one path: return early while setup is unfinished or a
 * cutscene is open, report a "menu_opened" event, close other menus, load a prefab chosen by the
 * screen quality setting, rename it, place it in front of the UI camera with PlaceMenu, parent it
 * under the menuStuff root and register it in a numbered group. The names given to the
 * instantiated objects are the keys that CloseMenu, CloseGroup and the GameObject.Find checks
 * match on, so renaming a menu changes which close paths reach it. CloseAllMenus destroys every
 * grouped menu and clears currentMenu and menuLocker. The UI46 methods parent to a scene Canvas
 * instead and are not registered in any group.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using taldavio.Battle;
using taldavio.Battle.Interfaces;

public class HexworldMenuManager {
	/// <summary>
	/// Root object created by the constructor. Most menus are parented under it, so it holds the
	/// live menu hierarchy.
	/// </summary>
	public GameObject menuStuff;
	/// <summary>
	/// The scene's UIManager, found or instantiated in the constructor and configured there.
	/// </summary>
	public UIManager uim;
	/// <summary>
	/// Camera whose orthographic view PlaceMenu maps percentages onto. Assigned from the object
	/// named "UICamera".
	/// </summary>
	public Camera uicamera;
	/// <summary>
	/// Menu caller object. It is set to a new hexMenuCaller in the constructor and can be replaced
	/// through setGameMenuCaller.
	/// </summary>
	public IHexworldMenuCaller gmc;

	/// <summary>
	/// Tag for the menu currently in front, such as "AllCharMenu" or "store reward menu". Only some
	/// Open methods set it, and the string can differ from the object's name: OpenStoreMenu stores
	/// "storeMenu" on an object named "store menu". CloseAllMenus and some CloseMenu calls reset it
	/// to empty.
	/// </summary>
	public string currentMenu;
	/// <summary>
	/// Set to true by every PlaceMenu call and back to false by CloseMenu and CloseAllMenus.
	/// </summary>
	public bool menuLocker;

	/// <summary>
	/// While true, most Open methods return without doing anything, and CloseAllMenus closes
	/// nothing.
	/// </summary>
	public bool cutsceneOpen;
	/// <summary>
	/// Counts pointer hits that missed every UI control, via MyDelegate. Being a short, it wraps to
	/// a negative value after 32767 increments in the default unchecked context.
	/// </summary>
	public short otherHit = 0;
	/// <summary>
	/// Persistent hero menu. It is created once by InstantiateAllCharMenu and then hidden and shown
	/// again rather than destroyed and re-created on each open.
	/// </summary>
	public AllCharMenu allCharMenu;

	/// <summary>
	/// Maps a group number to the menu GameObjects opened into it. putIntoGroup appends to it.
	/// CloseGroup and CloseMenu remove entries, and CloseAllMenus clears it.
	/// </summary>
	Dictionary<int, System.Collections.ArrayList> groupDictionary = new Dictionary<int, System.Collections.ArrayList>();
	
	/// <summary>
	/// Canvas used by the UI46 menus. It is looked up by name on first use and then cached.
	/// </summary>
	private Canvas myCanvas;

	/// <summary>
	/// Backing field for Instance. ResetInstance sets it to null, so the next Instance access
	/// builds a new manager.
	/// </summary>
	private static HexworldMenuManager instance = null;


	//This is the delegate we set to catch when other stuff (besides uis) is hit around them
	public static void MyDelegate(POINTER_INFO ptr)
	{
		// The delegate is static so it can be registered before a method group on an instance
		// would be needed. It does nothing when no manager exists.
		if (instance != null) {
			instance.otherHit += 1;
		}
	}
	//just tells other sc4ripts that we currently have a reset that they can call.. cross script resetting is bad I know, but we usually focus on speed over anything else on this game
	public static bool CanReset()
	{	return (instance != null);
	}

	public void Init()
	{
	}

	// Use this for initialization
	public HexworldMenuManager() {
		// The constructor expects objects named "UICamera" and (optionally) "UImanager" in the
		// scene. Without a "UICamera" object, Find returns null and this line throws.
		uicamera = GameObject.Find ("UICamera").camera;

		// Each construction, including one after ResetInstance, creates a new "menuStuff" root.
		menuStuff = new GameObject ();
		menuStuff.name = "menuStuff";

		// Both branches apply the same UIManager settings. The only difference is whether the
		// manager is loaded from the prefab and parented under menuStuff, or taken from the scene.
		if(GameObject.Find("UImanager") == null){
			D.Log("[  HEX WORLD MENU MANAGER ] no UImanager found! creating one!");
			
			GameObject go = GameObject.Instantiate( Resources.Load("prefabs/Menus/UImanager") ) as GameObject;
			go.transform.parent = menuStuff.transform;
			go.name = "UImanager";
			
			uim = go.GetComponent<UIManager>();
			// Raycasts use the main camera with mask 512, while the first UI camera entry is
			// pointed at the UI camera.
			uim.rayMask = 512;
			uim.rayCamera = Camera.main;
			
			uim.warnOnNonUiHits = false;
			
			EZCameraSettings cameraInfo = uim.uiCameras[0];
			cameraInfo.camera = uicamera;
			
			// Registers MyDelegate so that pointer hits outside UI controls increment otherHit.
			uim.AddNonUIHitDelegate(new UIManager.PointerInfoDelegate(MyDelegate));
			
		}else{
			uim = GameObject.Find("UImanager").GetComponent<UIManager>();
			uim.rayMask = 512;
			uim.rayCamera = Camera.main;
			uim.warnOnNonUiHits = false;
			EZCameraSettings cameraInfo = uim.uiCameras[0];
			cameraInfo.camera = uicamera;
			uim.AddNonUIHitDelegate(new UIManager.PointerInfoDelegate(MyDelegate));
		}

		// The default caller. setGameMenuCaller can replace it later.
		gmc = new hexMenuCaller();
	}

	public static HexworldMenuManager Instance {
		get {
			// Created lazily on first access. Every static path in this class that reaches the
			// manager goes through this property, apart from MyDelegate and CanReset.
			if( instance == null ) {
				instance = new HexworldMenuManager ();
			}
			return instance;
		}
	}


	/// <summary>
	/// Replaces the menu caller that the constructor assigned.
	/// </summary>
	public void setGameMenuCaller(IHexworldMenuCaller newgmc)
	{	gmc = newgmc;
	}

	public void ResetInstance( ) {

		// Releases the hero menu reference before the singleton is dropped, so that a later
		// Instance starts without one.
		if ( allCharMenu != null ) {
			UnityEngine.GameObject.Destroy( allCharMenu );
			allCharMenu = null;
		}
		D.Log (">>>>>>>>>>>> HMM RESET: ALLCHAR: "+allCharMenu);
		// Dropping the reference makes the next Instance access run the constructor again, which
		// finds the UI objects and creates a new menuStuff root.
		instance = null;
	}

	/// <summary>
	/// Maps percentages of the UI camera's view to a world position. 0,0 is the bottom-left corner
	/// and 100,100 is the top-right.
	/// </summary>
	private void PlaceMenu(GameObject obj, float xPer, float yPer) {
		// Every placed menu marks the manager as locked. The close methods are what unlock it.
		menuLocker = true;

		// Out-of-range inputs are clamped, so -10 becomes 0 and 130 becomes 100. A menu can
		// therefore never be placed outside the camera's view.
		if ( xPer < 0 ) {
			xPer = 0;
		} else if( xPer > 100 ) {
			xPer = 100;
		}

		if ( yPer < 0 ) {
			yPer = 0;
		} else if ( yPer > 100 ) {
			yPer = 100;
		}

		// The z value is an absolute world depth, not an offset from the camera. Only an object
		// named "Action Menu" gets 100; everything else gets 90.
		float zDist = 90;

		if(obj.name == "Action Menu")
			zDist = 100;

		// An orthographic camera shows 2 × orthographicSize vertically and that height × aspect
		// horizontally. For example, size 5 and aspect 1.6 give a view 10 units high and 16 units
		// wide.
		float ySize = 2*uicamera.orthographicSize;
		float xSize = ySize * uicamera.aspect;

		float xmin = uicamera.transform.position.x - (xSize/2);
		float xmax = uicamera.transform.position.x + (xSize/2);

		float xra = Mathf.Abs(xmin - xmax);
		// Continuing that example with the camera at x = 0: xmin = -8 and the range is 16. xPer 50
		// gives 0, and xPer 75 gives -8 + 12 = 4.
		float xPos = xmin + ( xra*(xPer*.01f) );

		// With the camera at y = 0 and size 5, ymin = -5 and the range is 10. yPer 85 then gives
		// -5 + 8.5 = 3.5, and yPer 50 gives the centre, 0.
		float ymin = uicamera.transform.position.y - uicamera.orthographicSize;
		float ymax = uicamera.transform.position.y + uicamera.orthographicSize;
		
		float yra = Mathf.Abs(ymin - ymax);
		float yPos = ymin + ( yra*(yPer*.01f) );

		// Callers set the parent after this call. Assigning Transform.parent keeps the world
		// position, so the placement survives the reparenting.
		Vector3 pos = new Vector3( xPos, yPos, zDist );
		obj.transform.position = pos;

	}

	private void UI46_PlaceMenu( GameObject go, int aGroup ) {
		RectTransform menu = go.GetComponent<RectTransform>();
		
		// The Canvas is found by the name "Canvas" once and then reused for every UI46 menu.
		if ( myCanvas == null ) {
			myCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}

		// UI46 menus are parented to the Canvas and are not added to groupDictionary. CloseGroup,
		// CloseMenu and the group loop in CloseAllMenus therefore never reach them.
		menu.transform.SetParent( myCanvas.transform );
		menu.localScale = new Vector3( 1,1,1 );
		menu.localPosition = Vector3.zero;
		menu.sizeDelta = Vector2.zero;
	}

	public void CloseMenu(string name)
	{
		// Only these names clear currentMenu, and only these store names reset the bottom bar
		// button animations. Other names just remove the matching objects.
		if(name == "UnitSelection menu" ||  name == "Inventory menu")
		{
			Instance.currentMenu = string.Empty;
		}
		if( name == "store menu" || name == "storeFront menu")
		{
			HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
		}
		// Unlocks the manager even if no object named `name` was found.
		menuLocker = false;
		
		// Loops over a copy of the keys. Every group is searched, and every object with a matching
		// name is destroyed, so duplicates in several groups all go.
		foreach (int i in new List<int>(groupDictionary.Keys)) {
			if (groupDictionary.ContainsKey(i)) {
				ArrayList aList = groupDictionary[i];
				for (int j = 0; j < aList.Count; j++) {
					// Unity's overloaded == reports destroyed objects as null. Entries for menus
					// destroyed elsewhere are pruned here, and j-- makes the shifted next entry
					// get checked. For example, in [A, null, B], index 1 is removed and B is
					// checked next.
					if ((GameObject)aList [j] == null) {
						aList.RemoveAt (j);
						j--;
					} else if (((GameObject)aList [j]).name == name) {
						UnityEngine.GameObject.Destroy ((GameObject)aList [j]);
						aList.RemoveAt (j);
						j--;
					}
				}
			}
		}
	}

	public void RefreshMenus()
	{
		foreach (int i in new List<int>(groupDictionary.Keys)) {
			if (groupDictionary.ContainsKey(i)) {
				ArrayList aList = groupDictionary[i];
				for (int j = 0; j < aList.Count; j++) {
					// Each live grouped object must carry a GameMenu component, because the result
					// of GetComponent is used without a check.
					if ((GameObject)aList [j] != null)
					{
						((GameObject)aList [j]).GetComponent<GameMenu>().RefreshMenu();
					}
				}
			}
		}
	}

	public void putIntoGroup(GameObject obj, int groupKey) 
	{
		ArrayList groupList;
		// A first insert creates the group. Later inserts copy the existing list, append to the
		// copy and put the copy back under the same key. A list reference taken earlier will
		// therefore not see the new entry. The same object can be added more than once.
		if (!groupDictionary.ContainsKey (groupKey)) {
			groupList = new ArrayList ();
			groupList.Add (obj);
			groupDictionary.Add (groupKey, groupList);
		} else {
			groupList = new ArrayList (groupDictionary [groupKey]);
			groupList.Add (obj);
			groupDictionary.Remove (groupKey);
			groupDictionary.Add (groupKey, groupList);
		}
	}

	public bool CloseAllMenus()
	{
		bool returnVal = false;

		// During a cutscene nothing is closed, and false is returned.
		if(cutsceneOpen)
		{	return returnVal;
		}

		bool mightReverse = false;

		// If a reward popup is in front, the store is reopened on its hero tab after everything
		// else has closed.
		if( currentMenu == "RewardPopup" )
		{
			mightReverse = true;
		}

		// Closing the hero menu while it shows its inventory sub-menu first saves unit equipment
		// to the server. This check uses allCharMenu without a null test, so it relies on
		// allCharMenu existing whenever currentMenu is "AllCharMenu".
		if(currentMenu == "AllCharMenu" && allCharMenu.currMenuType == AllCharMenu.subCharMenuType.inventory)
		{
			ServerManager.Instance.SaveUnitEquipment(true); //We need the report 
			returnVal = true;
		}
		
		if(GameObject.Find("fullInvScrollList") != null)
		{
			if( GameObject.Find("fullInvScrollList").activeInHierarchy )
			{	GameObject.Find("fullInvScrollList").SetActive(false);
			}
		}

		// The name menu and the info popup are not registered in groups, so they are found and
		// destroyed by name here.
		if(GameObject.Find("kong menu") != null){
			UnityEngine.GameObject.Destroy(GameObject.Find ("kong menu"));
			returnVal = true;
		}
			
		if(GameObject.Find("menuInfoPopup") != null){
			UnityEngine.GameObject.Destroy(GameObject.Find ("menuInfoPopup"));
			returnVal = true;
		}

		// The hero menu is only hidden, never destroyed, so OpenAllCharMenu can show the same
		// instance again.
		if(allCharMenu != null)
		{
			allCharMenu.hide();
		}
		if(currentMenu == "AllCharMenu")
		{
			returnVal = true;
			allCharMenu.hide();
		}
			
		// CloseGroup only removes items from the lists, so enumerating the dictionary itself is
		// not disturbed.
		foreach(KeyValuePair<int, ArrayList> entry in groupDictionary) {

			CloseGroup(entry.Key);

		}
		// Clearing the dictionary also drops the references to any "Quest menu" objects that
		// CloseGroup left alive. Those objects remain in the scene but are no longer tracked.
		groupDictionary.Clear();
		HexWorldMainManager.Instance.UIref.SetBottState(UIControl.bottBarState.Panel);
		menuLocker = false;
		// This reset has to happen before the store is reopened: OpenStoreMenu calls CloseAllMenus
		// again, and with currentMenu empty that second call does not reopen the store a second
		// time.
		Instance.currentMenu = string.Empty;

		if(mightReverse)
		{
			Instance.OpenStoreMenu("hero", 50, 50, 1);
		}

		// True when something that needs a report was closed: the inventory save, the name menu,
		// the info popup or the hero menu.
		return returnVal;
	}

	public void CloseGroup(int groupKey) 
	{
		if (groupDictionary.ContainsKey (groupKey)) {
			ArrayList aList = groupDictionary [groupKey];
			for (int i = 0; i < aList.Count; i++) {
				if((GameObject)aList[i] != null){
					// Closing a battle reward menu plays the "collect spoils" sound as it is
					// destroyed.
					if(((GameObject)aList[i]).name == "HexBattleReward menu"){
						BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.collect_spoils));
					}
					// Quest menus survive group closing and stay in the list. Only
					// CloseMenu("Quest menu") removes them here.
					if(((GameObject)aList[i]).name != "Quest menu")
					{
						UnityEngine.GameObject.Destroy((GameObject)aList[i]);
						// Step back after removal so the entry that moved into slot i is not
						// skipped. Null entries are left in place.
						aList.RemoveAt(i);
						i--;
					}
				}
			}
		}
	}

	public static void ButtBounceDelegate(ref POINTER_INFO ptr)
	{
		// On press, the button object or one of its children gets its MouseBloop flag set. Release
		// and release-off events are only logged.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			BloopButton(ptr.targetObj.gameObject);

		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			D.Log("button was RELEASED: " + ptr.targetObj.gameObject.name);
		}
	}

	static void BloopButton(GameObject button)
	{
		// Buttons without a MouseBloop component anywhere in their hierarchy are left untouched.
		MouseBloop mb = button.GetComponentInChildren<MouseBloop>();
		if(mb != null)
		{
			mb.m_Touched = true;
		}
	}

	public void CloseAllGroupExcept(int[] savedInt) 
	{
		bool keepOpen;
		
		// A group is closed unless its key appears in savedInt. For example, with groups {1, 3}
		// and savedInt [3], only group 1 is closed. An empty array closes every group. Unlike
		// CloseAllMenus, this method leaves the dictionary keys, currentMenu and menuLocker as
		// they were.
		foreach(KeyValuePair<int, ArrayList> entry in groupDictionary) {
			
			keepOpen = false;
			for(int i = 0; i < savedInt.Length; i++)
			{
				if(savedInt[i] == entry.Key)
				{
					keepOpen = true;
				}
			}
			
			if(!keepOpen)
			{
				CloseGroup(entry.Key);
			}
			
		}
	}

	public void OpenChristmasBuyMenu()
	{
		// The seasonal purchase menus below share one pattern: clear other menus, load the prefab,
		// halve its scale on phone qualities, set it up, name it, centre it, parent it under
		// menuStuff and put it in group 1.
		CloseAllMenus ();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("menu/ChristmasBuyMenu")) as GameObject;
			go.transform.localScale= new Vector3(.5f, .5f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/ChristmasBuyMenu")) as GameObject;
		}

		go.GetComponent<ChristmasBuyMenu>().Setup();
		go.name = "ChristmasBuyMenu";
		// PlaceMenu sets the world position before reparenting, and the parent assignment that
		// follows keeps it.
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, 1);
	}

	public void OpenHalloweenBuyMenu()
	{
		CloseAllMenus ();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("menu/HalloweenBuyMenu")) as GameObject;
			go.transform.localScale= new Vector3(.5f, .5f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/HalloweenBuyMenu")) as GameObject;
		}
		
		go.GetComponent<HalloweenBuy>().Setup();
		go.name = "HalloweenBuyMenu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, 1);
	}

	
	public void OpenResetableDungeonProgress(Hex hex, int diff)
	{
		// The hex and difficulty are passed straight to the menu's Setup.
		CloseAllMenus();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("menu/ResetDungeonProgress")) as GameObject;
			go.transform.localScale= new Vector3(.5f, .5f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/ResetDungeonProgress")) as GameObject;
		}
		
		go.GetComponent<ResetDungeonProgress>().Setup(hex, diff);
		go.name = "ResetDungeonProgress";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, 1);
	}

	public void stormfurRewardMenu()
	{
		CloseAllMenus();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("menu/stormfurRewardMenu")) as GameObject;
			go.transform.localScale= new Vector3(.5f, .5f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/stormfurRewardMenu")) as GameObject;
		}
		
		go.GetComponent<event_stormfur>().Setup();
		go.name = "stormfurRewardMenu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, 1);
	}

	public void OpenQuitMenu()
	{
		CloseAllMenus();
		
		// The object is not renamed, so it keeps Unity's "(Clone)" suffixed name. CloseMenu calls
		// therefore need that name, not "quit menu", which OpenQuitPopup uses for the same prefab.
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/ExitPopup"));
		
		PlaceMenu(go, 50, 50);
		
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, 1);
	}

	public void OpenPrizeSpinner()
	{	
		
		CloseAllMenus();
		
		GameObject go = GameObject.Instantiate(Resources.Load("menu/PrizeSpinner")) as GameObject;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			// The spinner uses its own phone scale of 0.44 rather than the 0.5 or 0.48 used by
			// other menus.
			go.transform.localScale= new Vector3(.44f, .44f, 1f);
		}
		
		if (go != null) {
			go.name = "PrizeSpinner";
			go.GetComponent<PrizeSpinner>().Setup();
			
			PlaceMenu(go, 50, 50);
			go.transform.parent = menuStuff.transform;
			putIntoGroup(go, 1);
		}
	}

	public void OpenTrueGacha()
	{	

		CloseAllMenus();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/TrueGacha_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/TrueGacha")) as GameObject;
		}

		if (go != null) {
			go.name = "TrueGacha";

			// Setup gets the current gacha info from EventManager, and only if a TrueGatcha
			// component exists on the object or its children.
			TrueGatcha yolo = go.GetComponentInChildren<TrueGatcha>();
			if(yolo!=null)
			{
				yolo.Setup(EventManager.GetCurrentGachaInfo());
			}
			
			PlaceMenu(go, 50, 50);
			go.transform.parent = menuStuff.transform;
			putIntoGroup(go, 1);
		}
	}

	public void OpenEventGachaMenu()
	{	

		CloseAllMenus();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/event/EventGachaMenu_IPhone")) as GameObject;
		}
		else{
			go = GameObject.Instantiate(Resources.Load("menu/EventGachaMenu")) as GameObject;
		}
		go.name = "event gacha menu";
		
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		
		// Unlike most menus, this one runs Setup after it has been placed and parented.
		go.GetComponentInChildren<EventGachaMenu>().Setup();

		putIntoGroup(go, 1);
	}

	public void OpenNotificationPopup(string words, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		// Besides the usual guards, no notification is shown while the hero menu is in front.
		if( !HexWorldMainManager.Instance.setupOver || cutsceneOpen || currentMenu == "AllCharMenu" )
			return;
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_subwindow_close));

		GameObject go = (GameObject)(GameObject.Instantiate(Resources.Load("menu/NotificationPopup")));
		// The popup is named "TileAction menu", so CloseMenu("TileAction menu") is what removes
		// it. It does not close any other menu and is registered in the group the caller chooses.
		go.name = "TileAction menu";
		go.GetComponent<NotificationPopup>().Setup(words);
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
		go.GetComponent<GameMenu>().AnimateIn();
	}

	public void OpenMenuInfoPopup(tempInfoPopup.tempPopType atype)
	{
		// This popup is neither grouped nor parented. CloseAllMenus removes it by its name,
		// "menuInfoPopup".
		GameObject go = (GameObject)(GameObject.Instantiate(Resources.Load("Tutorial/Tutorials_IPhone/tempInfoPopup")));
		go.name = "menuInfoPopup";
		
		go.GetComponent<tempInfoPopup>().Setup(atype);
		
		PlaceMenu(go, 50, 50);
		// z is forced to -790 after PlaceMenu, overriding PlaceMenu's depth of 90. Non-phone
		// qualities also double the scale.
		go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, -790);
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA){
			go.transform.localScale = new Vector3(2f,2f,2f);
		}
	}

	public void OpenServerBlocker(string optionalMessage = "" )
	{
		// Only one blocker exists at a time, and none is shown once the server has responded.
		if( statHold.serverHasResponded )
			return;

		if (GameObject.Find ("ServResponseBlock") != null)
			return;
		
		GameObject go = (GameObject)(GameObject.Instantiate(Resources.Load("menu/ServResponseBlock")));
		go.name = "ServResponseBlock";

		// An empty message keeps the prefab's own text. A message is applied only if the
		// ServerBlockerWait component and its text field exist.
		if( optionalMessage.Length > 0 )
		{
			ServerBlockerWait displayTextHolder = go.GetComponent<ServerBlockerWait>();
			if(displayTextHolder!=null)
			{
				if(displayTextHolder.displayText!= null)
				{
					displayTextHolder.displayText.Text = optionalMessage;
				}
			}
		}
		
		// The blocker is not grouped or parented, so none of the close methods in this class
		// destroy it.
		PlaceMenu(go, 50, 50);
	}

	public void OpenOptionsMenu()
	{
		
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		CloseAllMenus ();	
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/Options_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/OptionMenu")) as GameObject;
		}
		
		go.name = "options menu";

		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA){
			PlaceMenu(go, 50, 50);
		}else{
			PlaceMenu(go, 50, 50);
		}
		
		// This menu is registered in its group before it is parented and set up.
		putIntoGroup(go, 1);
		
		go.transform.parent = menuStuff.transform;
		go.GetComponent<OptionMenu>().Setup();
	}

	/// <summary>
	/// Loads the hero menu for the current quality, parents it under menuStuff and hides it before
	/// Setup runs. It stays alive for reuse.
	/// </summary>
	public void InstantiateAllCharMenu() {
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			allCharMenu = ((GameObject)(GameObject.Instantiate( Resources.Load("IPhone/AllChars_IPhone") ))).GetComponent<AllCharMenu>();
		}else{
			allCharMenu = ((GameObject)(GameObject.Instantiate( Resources.Load("prefabs/Menus/AllChars") ))).GetComponent<AllCharMenu>();
		}

		allCharMenu.gameObject.name = "AllCharMenu";
		allCharMenu.transform.parent = menuStuff.transform;

		allCharMenu.hide();
		
		allCharMenu.Setup();
	}

	public void OpenAllCharMenu()
	{	OpenAllCharMenu(50, 50, 1, AllCharMenu.subCharMenuType.none);
	}
	public void OpenAllCharMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup, AllCharMenu.subCharMenuType forceSub = AllCharMenu.subCharMenuType.none)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
		{	return;
		}

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "hero menu");
		theData.Add ("sub_menu_name", null);
		// Reports the hero menu opening through A.addEvent with no sub-menu name.
		A.addEvent ("menu_opened", theData);

		if( allCharMenu == null)
		{
			InstantiateAllCharMenu();
		}


		// CloseAllMenus hides allCharMenu and clears currentMenu. That is why the menu is
		// activated and currentMenu is set only after this call.
		CloseAllMenus();
		allCharMenu.gameObject.SetActive(true);
		currentMenu = "AllCharMenu";
		
		// Phones centre the menu, while other qualities place it slightly higher, at 55% of the
		// height.
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			PlaceMenu(allCharMenu.gameObject, 50, 50);
		}else{
			PlaceMenu(allCharMenu.gameObject, 50, 55);
		}

		allCharMenu.ReOpen();

		int unitIndex = 0; //scroll index of unit on top of list.
		allCharMenu.unitList.gameObject.SetActive(true);
		// When a sub-menu is forced and no unit is selected, the first list item (scroll index 0)
		// becomes the selection. This requires the unit list to be non-empty. The unit is then
		// selected again after the sub-menu switch, except for the fuse sub-menu.
		if(forceSub != AllCharMenu.subCharMenuType.none){

			if(allCharMenu.selectedUnit == null && allCharMenu.unitList != null)
			{
				allCharMenu.unitList.gameObject.SetActive(true);
				allCharMenu.selectedUnit = ((IUIObject)allCharMenu.unitList.GetItem(unitIndex)).gameObject.GetComponentsInChildren<UnitListItem>()[0];
				allCharMenu.UnitSelected(allCharMenu.selectedUnit.unitInfo.id);
			}

			allCharMenu.SetSubMenu(forceSub);
			if(forceSub != AllCharMenu.subCharMenuType.fuse)
			{
				allCharMenu.UnitSelected(allCharMenu.selectedUnit.unitInfo.id);
			}
		}
	}
	

	/// <summary>
	/// Groups a load shield can be opened into.
	/// </summary>
	public static class preLoadShield
	{
		/// <summary>
		/// Group number used when a load shield is opened for the main menu.
		/// </summary>
		public const int MainMenu = 1;
	}

	public void OpenLoadShield(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		// A load shield does not close other menus. It is placed at the given percentages and
		// tracked in the given group.
		GameObject go = (GameObject)(GameObject.Instantiate( Resources.Load("menu/LoadShield") ));
		go.name = "LoadShield";

		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
	}
	

	public void OpenTrainPopup(CharacterInfo ci, UnitStruct aUnit , SkillListItem aref, PassiveGroupClass aSkill, int tierSlot, int currRank, int maxRank, int xx, int yy, int whichGroup)
	{
		// Only one training popup exists at a time. Any previous one is found by name and
		// destroyed first.
		if(GameObject.Find("popupTrain menu") != null){
			UnityEngine.GameObject.Destroy(GameObject.Find("popupTrain menu"));
		}
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "hero menu");
		theData.Add ("sub_menu_name", "train popup");
		A.addEvent ("menu_opened", theData);
		
		GameObject go = (GameObject)(GameObject.Instantiate( Resources.Load("menu/TrainPopup") ));
		go.name = "popupTrain menu";
		// This popup is not placed with PlaceMenu, so menuLocker is left unchanged. It is
		// positioned at the hero menu's sub-menu anchor and parented to the given character's
		// object, and it is not added to a group.
		go.transform.parent = ci.gameObject.transform;
		go.transform.position = allCharMenu.submenuAnchor.transform.position;
		
		// The hero menu is switched to its training sub-menu before the popup's Setup runs.
		allCharMenu.SubMenuTrain();
		go.GetComponent<CharacterTrainPopup>().Setup(aUnit, aref, aSkill, tierSlot, currRank, maxRank);
	}

	public void OpenTrainPopup_IPhone(UnitStruct aUnit , TrainListItem_IPhone aref, PassiveGroupClass aSkill, int tierSlot, int currRank, int maxRank, string ava, int xx, int yy, int whichGroup)
	{
		if(GameObject.Find("popupTrain menu") != null){
			UnityEngine.GameObject.Destroy(GameObject.Find("popupTrain menu"));
		}
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "hero menu");
		theData.Add ("sub_menu_name", "train popup");
		A.addEvent ("menu_opened", theData);
		
		GameObject go = (GameObject)(GameObject.Instantiate( Resources.Load("IPhone/TrainPopup_IPhone") ));
		go.name = "popupTrain menu";
		// The phone variant is centred, parented under the hero menu's sub-menu and set up with a
		// null list item. The avatar string then sets its icon.
		PlaceMenu(go, 50, 50);
		go.transform.parent = allCharMenu.subMenu.transform;

		go.GetComponent<CharacterTrainPopup>().Setup(aUnit, null, aSkill, tierSlot, currRank, maxRank);
		go.GetComponent<CharacterTrainPopup>().SetIcon(ava);
	}

	public void OpenLeagueCollectRewardMenu( Database.multiplayerDB.Divisions mydiv, int anItemID )
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		CloseAllMenus ();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/LeagueCollectRewardMenu_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/LeagueCollectRewardMenu")) as GameObject;
		}

		go.name = "LeagueCollectRewardMenu";
		// currentMenu is set after CloseAllMenus, because that call would otherwise clear it
		// again.
		currentMenu = "LeagueCollectRewardMenu";
		
		go.GetComponent<LeagueCollectRewardMenu>().Setup( mydiv, anItemID );
		
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, 1);
	}

	public void OpenStoreMenu(string focus, float xPercentOfScreen = 50, float yPercentOfScreen = 50, int whichGroup = 1)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
		return;

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "store menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);


		CloseAllMenus ();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/StoreMenu_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/StoreMenu")) as GameObject;
		}
		// The store is always centred. currentMenu is "storeMenu" while the object is named "store
		// menu", and CloseMenu compares against the object name.
		PlaceMenu(go, 50, 50);

		go.name = "store menu";

		currentMenu = "storeMenu";
		go.GetComponent<StoreMenu>().Setup(focus);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
		go.GetComponent<GameMenu>().AnimateIn();
	}



	public void OpenStoreRewardItemPopup( List<ItemStruct> newItems, int thisPack, bool wasGacha=false, string forceTitle = "" )
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "store rewardItem menu");
		A.addEvent ("menu_opened", theData);

		// If another popup is in front, this is not a gacha result and a unit reward popup is
		// showing, everything is closed. Otherwise, if another popup is in front, only an existing
		// item popup is destroyed. If an item popup is already current, nothing is closed and the
		// new one stacks on top of it.
		if(currentMenu != "store rewardItem menu" && wasGacha == false
		   && GameObject.Find ("store reward menu") != null
		   )
		{
			CloseAllMenus();
		}
		else if(currentMenu != "store rewardItem menu")
		{
			UnityEngine.GameObject.Destroy(GameObject.Find ("store rewardItem menu"));
		}

		GameObject go;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/StoreRewardItem_IPhone")) as GameObject;
			go.GetComponent<StoreRewardItemPopup>().Setup(newItems, thisPack, wasGacha, forceTitle);
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/StoreRewardItemPopup")) as GameObject;
			go.GetComponent<StoreRewardItemPopup>().Setup(newItems, thisPack, wasGacha, forceTitle);
		}

		go.name = "store rewardItem menu";

		currentMenu = "store rewardItem menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		// Item reward popups always go in group 3, whatever group other menus use.
		putIntoGroup(go, 3);
		
		// Gacha results are pulled forward to local z -50 so they draw in front of the gacha menu
		// left open above.
		if( wasGacha == true)
		{	go.transform.localPosition = new Vector3( go.transform.localPosition.x, go.transform.localPosition.y, -50f); //Has to be to make it go in front of the gacha :(
		}
	}

	public void OpenStoreRewardPopup(int itempack, int uID, string n1, int class1, int myrare, float xPercentOfScreen, float yPercentOfScreen, int whichGroup, bool wasGacha = false)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "store bought menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);

		// A previous unit reward popup is destroyed on its own for normal purchases. For gacha
		// results, all menus are closed instead.
		if(GameObject.Find("store reward menu") != null && wasGacha == false){
			UnityEngine.GameObject.Destroy(GameObject.Find("store reward menu"));
		}else if(GameObject.Find("store reward menu") != null){
			CloseAllMenus();
		}
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/StoreRewardUnit_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/StoreRewardPopup")) as GameObject;
		}
		
		go.name = "store reward menu";
		currentMenu = "store reward menu";
		go.GetComponent<StoreRewardPopup>().Setup(uID, n1, class1, itempack, myrare, wasGacha);
		// The popup is always centred.
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
		go.GetComponent<GameMenu>().AnimateIn();
	}

	public void OpenMultiPlayerMenuIntoRewards(int forceNmyID, float xPercentOfScreen, float yPercentOfScreen, int whichGroup )
	{
		if( !HexWorldMainManager.Instance.setupOver || cutsceneOpen )
			return;
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "multiplayer menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		// Any remaining multiplayer menu is removed by name after CloseAllMenus, which catches one
		// not tracked in a group.
		if(GameObject.Find("multiplayer menu")){
			UnityEngine.GameObject.Destroy(GameObject.Find ("multiplayer menu"));
		}

		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/MultiplayerMain_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/MultiplayerMenu")) as GameObject;
		}
		
		go.name = "multiplayer menu";
		currentMenu = "multiplayer menu";
		// This variant opens the multiplayer menu directly on its rewards view for the given id
		// and, unlike OpenMultiplayerMenu, does not animate in.
		go.GetComponent<MultiplayerMenu>().SetupIntoRewards( forceNmyID );
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
	}
	
	public void OpenMultiplayerMenu(int forceNmyID = -10, bool autoFindMatch = false, float xPercentOfScreen = 50, float yPercentOfScreen = 50, int whichGroup = 1, string forceLeaderboardOpen=null )
	{
		
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	


		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "multiplayer menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		if(GameObject.Find("multiplayer menu")){
			UnityEngine.GameObject.Destroy(GameObject.Find ("multiplayer menu"));
		}
		
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/MultiplayerMain_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/MultiplayerMenu")) as GameObject;
		}
		
		go.name = "multiplayer menu";
		currentMenu = "multiplayer menu";
		// forceNmyID defaults to -10, and forceLeaderboardOpen defaults to null.
		go.GetComponent<MultiplayerMenu>().Setup( forceNmyID, autoFindMatch, forceLeaderboardOpen );
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
		go.GetComponent<GameMenu>().AnimateIn();
	}

	public void OpenAchieveMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{	if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "achivement menu");
		A.addEvent ("menu_opened", theData);
		
		
		CloseAllMenus();
		GameObject go = (GameObject)(GameObject.Instantiate( Resources.Load("prefabs/Menus/AchievementMenu") ));

		go.name = "achieve menu";
		currentMenu = "achieve menu";
		// The achievement menu is placed slightly off-centre, at 47% across and 52% up.
		PlaceMenu(go, 47, 52);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, whichGroup);
		go.GetComponent<GameMenu>().AnimateIn();
	}

	public void OpenKongNameMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		// The name menu closes nothing first. It is placed where the caller asks, and
		// CloseAllMenus destroys it by its name, "kong menu".
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("menu/KongNameMenu") );
		go.name = "kong menu";
		D.Log ("opening name menu");
		
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.transform.parent = menuStuff.transform;
		go.GetComponent<KongNameMenu>().Setup();
		putIntoGroup(go, whichGroup);
	}

	public void OpenPreBattleSelectMenu( Hex theHex, QuestStruct qs, bool showPlay = true, float xPercentOfScreen = 75, float yPercentOfScreen = 85, int whichGroup = 1 )
	{	if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "pre battle menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/PreBattle_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/PreBattleSelectMenu")) as GameObject;
		}
		go.name = "prebattleselect menu";

		// Placement depends only on the quality setting: centred on phones, 75% across and 85% up
		// otherwise.
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			PlaceMenu(go, 50, 50);
		}else{
			PlaceMenu(go, 75, 85);
		}
		go.transform.parent = menuStuff.transform;	
		go.GetComponent<PreBattleSelectMenu>().Setup( theHex, qs, showPlay );
		putIntoGroup(go, whichGroup);
	}


	/// UI 46 ///

	public void UI46_OpenOptionsMenu()
	{
		// The UI46 openers below load prefabs from the UI46 folder, run Setup and attach the
		// result to the cached Canvas through UI46_PlaceMenu.
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		CloseAllMenus ();	
		
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI46/UI46_OptionMenu") );
		go.name = "options menu";
		
		go.GetComponent<UI46_OptionMenu>().Setup();
		
		UI46_PlaceMenu( go, 1 );
	}

	public void UI46_OpenCraftingMenu()
	{	
		CloseAllMenus();
		
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI46/UI46_CraftingMenu") );
		
		go.name = "UI46_CraftingMenu";
		
		go.gameObject.GetComponent<UI46_CraftingMenu>().Setup();
		
		UI46_PlaceMenu( go, 1 );
	}

	public void UI46_OpenChatMenu()
	{
		// Chat opens nothing while ChatData reports chat as disabled, and it does not close other
		// menus.
		if( ChatData.ChatIsDisabled() )
			return;

		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI46/UI46_ChatMenu") );
		go.name = "u46_AChatMenu";
		
		go.gameObject.GetComponent<UI46_ChatMenu>().Setup();

		UI46_PlaceMenu( go, 1 );
	}

	public void UI46_OpenNewUserRewards()
	{
		// New-user rewards open with no setup, cutscene or close-all checks.
		GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI46/UI46_NewUserRewards") );
		go.name = "UI46_NewUserRewards";
		
		go.gameObject.GetComponent<UI46_NewUserRewards>().Setup();
		
		UI46_PlaceMenu( go, 1 );
	}

	public void OpenGuildmenu_main()
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
		return;	

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "guild menu main");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/Guildmenu_main_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/Guildmenu_main")) as GameObject;
		}
		
		
		go.name = "guildmain menu";
		currentMenu = "guildmain menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		go.GetComponent<Guildmenu_main>().Setup();
		putIntoGroup(go, 1);
	}

	public void OpenGuildmenu_browse()
	{	

		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "guild menu browse");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			// Both qualities load the same browse prefab. Phones scale it to 0.48.
			go = GameObject.Instantiate(Resources.Load("menu/Guildmenu_browse")) as GameObject;
			go.transform.localScale= new Vector3(.48f, .48f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/Guildmenu_browse")) as GameObject;
		}
		
		
		// This object is named "guildmain browse", which is the name CloseMenu must use for it.
		go.name = "guildmain browse";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		go.GetComponent<Guildmenu_browse>().Setup();
		putIntoGroup(go, 1);
	}

	public void OpenFullInvMenu()
	{
		
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
		return;
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "full inventory menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		CloseAllMenus ();
		
		GameObject go;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("menu/FullInventoryMenu")) as GameObject;
			go.transform.localScale= new Vector3(.48f, .48f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/FullInventoryMenu")) as GameObject;
		}
		
		
		// CloseAllMenus hides any active "fullInvScrollList" object, but it destroys this menu
		// only through its group.
		go.name = "full inventory menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		go.GetComponent<FullInventoryMenu>().Setup();
		putIntoGroup(go, 1);
	}

	public void OpenConsumeMenu()
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		CloseAllMenus ();
		
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/ConsumableMenu_IPhone")) as GameObject;
			go.transform.localScale= new Vector3(.48f, .48f, 1f);
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/ConsumableMenu")) as GameObject;
		}
		
		go.name = "consume menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		go.GetComponent<ConsumableMenu>().Setup();
		
		putIntoGroup(go, 1);
	}

	public void OpenPreBattleSelectMenuMulti(	int oppID, List<UnitStruct> nmys,int chosenMapID,int mapMaxUnits, bool isrev, 
	                                       		bool isValentine)
	{
		
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	
		
		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "pre battle menu multi");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);
		
		
		
		CloseAllMenus ();
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/PreBattle_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/PreBattleSelectMenu")) as GameObject;
		}

		go.name = "prebattleselect menu";
		// Unlike the single-player pre-battle menu, the multiplayer one records itself in
		// currentMenu. It is set up through MultiSetup with the opponent data.
		currentMenu = "prebattleselect menu";
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			PlaceMenu(go, 50, 50);
		}else{
			PlaceMenu(go, 75, 85);
		}
		go.transform.parent = menuStuff.transform;
		go.GetComponent<PreBattleSelectMenu>().MultiSetup( oppID, nmys, chosenMapID, mapMaxUnits, isrev, isValentine);
		putIntoGroup(go, 1);
	}

	public void OpenTilePreview(Hex theHex, QuestStruct qs, bool showPlay, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{	
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	
		
		// Only an earlier tile preview is replaced. Other menus stay open.
		CloseMenu ("TilePreview");

		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_subwindow_open));

		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/TilePreview_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("prefabs/Menus/TilePreview")) as GameObject;
		}

		go.name = "TilePreview";
		// Previews sit at 50% across and 64% up, whatever percentages the caller passes.
		PlaceMenu(go, 50, 64);
		go.transform.parent = menuStuff.transform;
		
		go.GetComponent<TilePreview>().Setup( theHex, qs, showPlay );

		putIntoGroup(go, whichGroup);
	}

	public void OpenQuitPopup()
	{	if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	
		
		
		CloseAllMenus ();
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/ExitPopup"));
		go.name = "quit menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		putIntoGroup(go, 1);
	}

	public void OpenCollectLimitedReward( int LIID, string head, string body )
	{	if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;	
		
		
		CloseAllMenus ();
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/CollectLimitedReward"));
		go.name = "LIID collect menu";
		PlaceMenu(go, 50, 50);
		go.transform.parent = menuStuff.transform;
		// Non-phone qualities enlarge this popup by 1.3 on x and y after it is parented.
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA){
			go.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
		}
		
		go.GetComponent<CollectLimitedReward>().Setup( LIID, head, body );
		
		putIntoGroup(go, 1);
	}



	public void OpenErrorPopup(Hex theHex, string head, string body, float xPercentOfScreen, float yPercentOfScreen, int whichGroup, bool ontop = false, int transZ = 0)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		// When ontop is true, the popup opens over the current menus instead of replacing them.
		if( !ontop )
			CloseAllMenus();
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ErrorPopup"));
		go.name = "Error menu";
		// The hex is stored on the popup before Setup runs.
		go.GetComponent<ErrorPopup>().calledHex = theHex;
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.GetComponent<ErrorPopup>().Setup(head, body);
		go.transform.parent = menuStuff.transform;
		
		// A non-zero transZ moves the popup along its own z axis, since Translate defaults to
		// local space. With 0, it keeps PlaceMenu's depth.
		if( transZ > 0 || transZ < 0 )
		{
			go.transform.Translate( new Vector3( 0, 0, transZ ) );
		}
		
		putIntoGroup(go, whichGroup);
	}

	public void CreateStatusPopup(string head, string desc, string action, statusPopup.ClickAction anAction, int classID, int uID = -10)
	{
		// Only one status popup exists at a time. It also needs both "ShopTut" values to be
		// non-zero, and the hero menu must exist with its y position at or below -9000.
		if(GameObject.Find("statuspoppop")){
			return;
		}

		if(UserPrefKeys.GetInt("ShopTut", 0) == 0 || PlayerData.GetInt("ShopTut",0) == 0)
		{	return;
		}
		if(allCharMenu == null || allCharMenu.gameObject.transform.position.y > -9000)
		{	return;
		}
		GameObject go;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			go = GameObject.Instantiate(Resources.Load("IPhone/statusPopup_IPhone")) as GameObject;
		}
		else{
			go = GameObject.Instantiate(Resources.Load("Retina/statusPopup")) as GameObject;
		}
		 
		// The popup is placed near the top of the view and parented under menuStuff, but it is not
		// grouped, so the group close methods leave it alone.
		go.name = "statuspoppop";
		PlaceMenu(go, 50, 90);
		go.GetComponent<statusPopup>().Setup(head, desc, action, anAction, classID, uID);
		go.transform.parent = menuStuff.transform;

	}
	
	public void OpenErrorPopupWithUnitCapBoost(string head, string body, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		// At 200 or more units, a plain error popup with a fixed message replaces the caller's
		// body text and closes all other menus. Below that, the boost popup opens on top of the
		// current menus.
		if( statHold.limitUnits >= 200 )
		{
			OpenErrorPopup( head, "You are at the max. unit count! Boost some units to free up space.", xPercentOfScreen, yPercentOfScreen, whichGroup, 0, true );
		}
		else
		{
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
			
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ErrorPopup"));
			go.name = "Error menu";
			PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
			// The popup is placed 15 units in front of the UI camera along z, replacing
			// PlaceMenu's depth.
			go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, Instance.uicamera.transform.position.z+15);
			go.GetComponent<ErrorPopup>().SetupUnitCapBoost(head, body);
			go.transform.parent = menuStuff.transform;
			
			putIntoGroup(go, whichGroup);
		}
	}
	
	public void OpenErrorPopupWithStore(string head, string body, string cat = "vault", float xPercentOfScreen = 50, float yPercentOfScreen = 50, int whichGroup = 1, bool closeAll = false)
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		// Unlike OpenErrorPopup, the store variant keeps other menus open unless closeAll is true.
		// The store category defaults to "vault".
		if( closeAll )
			CloseAllMenus();
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ErrorPopup"));
		go.name = "Error menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, Instance.uicamera.transform.position.z+15);
		go.GetComponent<ErrorPopup>().SetupStore(head, body, cat);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);	
	}
	
	public void OpenErrorPopup(string head, string body, float xPercentOfScreen = 50, float yPercentOfScreen = 50, int whichGroup = 1, int transZ = 0, bool closeAllMenu = true )
	{
		if( !HexWorldMainManager.Instance.setupOver || cutsceneOpen ) 
			return;

		// Other menus are closed by default. This happens before the popup is registered, so the
		// new popup is not caught by the close.
		if( closeAllMenu )
			CloseAllMenus();
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ErrorPopup"));
		go.name = "Error menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.GetComponent<ErrorPopup>().Setup(head, body);
		go.transform.parent = menuStuff.transform;
		
		if( transZ > 0 || transZ < 0 )
		{
			go.transform.Translate( new Vector3( 0, 0, transZ ) );
		}
		
		putIntoGroup(go, whichGroup);
	}
	
	public void OpenChoicePopup(string head, string body, float xPercentOfScreen, float yPercentOfScreen, string button1_text, string button2_text, MonoBehaviour choice1_target, string choice1_function, MonoBehaviour choice2_target = null, string choice2_function = null, int whichGroup = 1, string background_url = "")
	{
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ChoicePopup"));
		go.name = "Choice menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		// The popup is moved 260 units along its local -z axis after placement. Other menus are
		// not closed.
		go.transform.Translate( new Vector3( 0.0f, 0.0f, -260.0f ) );
		
		ChoicePopup popup = go.GetComponent<ChoicePopup>();
		
		// If the prefab lacks ChoicePopup, the object is destroyed immediately and never
		// registered in a group.
		if( popup != null)
		{
			popup.Setup( head, body, button1_text, button2_text, choice1_target, choice1_function, choice2_target, choice2_function, background_url);
			go.transform.parent = menuStuff.transform;
			putIntoGroup(go, whichGroup);
		}
		else
		{
			GameObject.DestroyImmediate( go );
		}
	}
	
	/// <summary>
	/// Returns the popup's GameObject, or null when setup is unfinished, a cutscene is open or the
	/// component is missing. This overload applies no z shift.
	/// </summary>
	public GameObject OpenChoicePopup(NotificationMessage message, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		if( !HexWorldMainManager.Instance.setupOver || cutsceneOpen)
			return null;
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.ui_invalid));
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load ("prefabs/Menus/ChoicePopup"));
		go.name = "Choice menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		
		ChoicePopup popup = go.GetComponent<ChoicePopup>();
		
		if( popup != null)
		{
			popup.Setup(message);
			
			go.transform.parent = menuStuff.transform;
			putIntoGroup(go, whichGroup);
			return popup.gameObject;
		}
		else
		{
			GameObject.DestroyImmediate(go);
			return null;
		}
	}
	
	public void OpenDefenderMenu()
	{
		GameObject go;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/DefenderSelectMenu_IPhone"));
		}else{
			go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/DefenderSelectMenu"));
		}
		// The defender menu is grouped but not parented under menuStuff. Non-phone qualities place
		// it at 58% height.
		go.name = "defender select menu";

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			PlaceMenu(go, 50, 50);
		}else{
			PlaceMenu(go, 50, 58);
		}

		go.GetComponent<DefenderSelectMenu>().Setup();
		
		putIntoGroup(go, 1);
	}
	
	public void OpenInfoPopup(int infoID, float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{
		
		if (!HexWorldMainManager.Instance.setupOver || cutsceneOpen) 
			return;
		
		// The unusual name "info menuasdf" is the lookup key used to replace any existing info
		// popup. Keep the two strings in sync.
		GameObject obj = GameObject.Find("info menuasdf");
		if(obj != null)
		{
			UnityEngine.GameObject.Destroy(obj);
		}
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/InfoPopup"));
		go.name = "info menuasdf";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		go.GetComponent<PopupInfo>().Setup(infoID);
		go.transform.parent = menuStuff.transform;
		
		putIntoGroup(go, whichGroup);
		
	}
	
	public void OpenArmyMenu(float xPercentOfScreen, float yPercentOfScreen, int whichGroup)
	{

		if(!HexWorldMainManager.Instance.setupOver || cutsceneOpen)
				return;
		
		// Only a previous army menu is closed. Other menus stay open.
		CloseMenu ("Army menu");

		Dictionary<String, object> theData = new Dictionary<String, object>();
		theData.Add ("menu_name", "unit inventory menu");
		theData.Add ("sub_menu_name", null);
		A.addEvent ("menu_opened", theData);

		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.window_open));
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/Menus/Inventory"));
		go.name = "Army menu";
		PlaceMenu(go, xPercentOfScreen, yPercentOfScreen);
		
		go.transform.parent = menuStuff.transform;
				
		putIntoGroup(go, whichGroup);

	}
	


	public void CreateScrollingTextMenu(GameObject obj, float displaceX, float displaceY, string txt, float txtSize, Color c, float lifespan, float yDist, string icon)
	{
		// Uses the object's current world position as the base point.
		CreateScrollingTextMenu(obj.transform.position, displaceX, displaceY, txt, txtSize, c, lifespan, yDist, icon);
	}
	public void CreateScrollingTextMenu(Vector3 pos, float displaceX, float displaceY, string txt, float txtSize, Color c, float lifespan, float yDist, string icon)
	{
		GameObject go;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = (GameObject)GameObject.Instantiate(Resources.Load("IPhone/ScrollingText_IPhone"));
		}else{
			go = (GameObject)GameObject.Instantiate(Resources.Load("menu/ScrollingText"));
		}
		// Scrolling text is neither grouped nor parented and is not placed with PlaceMenu, so
		// menuLocker is unchanged. The prefab must have a ScrollingTextScript1 component in its
		// hierarchy.
		go.name = "scrollingtextt";

		ScrollingTextScript1 txe = go.GetComponentInChildren<ScrollingTextScript1>();
		
		txe.SetText(txt, txtSize, c, lifespan, yDist, icon);	//Clears out the previous string sets up for a new one
		// The final position is the given world point shifted by the x and y displacements. z
		// comes from pos unchanged.
		go.transform.position = pos + new Vector3(displaceX, displaceY, 0f);
		
	}

	public void OpenClassesMenu()
	{
		CloseAllMenus ();		
		
		GameObject go;

		if(statHold.RetinaQuality == statHold.Quality.PHONE ||statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			go = GameObject.Instantiate(Resources.Load("IPhone/ClassesUnlocked_IPhone")) as GameObject;
		}else{
			go = GameObject.Instantiate(Resources.Load("menu/ClassesUnlocked")) as GameObject;
		}

		// Setup runs only if ClassesUnlocked is found. The menu is then centred and grouped, but
		// not parented under menuStuff.
		if (go != null) {
			go.name = "Classes Menu";
			
			ClassesUnlocked clu = go.GetComponentInChildren<ClassesUnlocked>();
			if(clu != null)
			{
				clu.Setup();
			}
			
			PlaceMenu(go, 50, 50);
			
			putIntoGroup(go, 1);
		}
	}

	
	public static string ColorizeString(Dictionary<String, String> strings_and_colors, string input)
	{
		string output = input;

		foreach(KeyValuePair<String, String> kvp in strings_and_colors)
		{
			// Entries with a null or empty key or a null colour are skipped. Each key is used as a
			// case-insensitive regex pattern, so any regex characters in it act as pattern syntax.
			if( kvp.Key != null && kvp.Key.Length > 0 && kvp.Value != null )
			{
				Regex theRegEx = new Regex(kvp.Key, RegexOptions.IgnoreCase);
				// The lambda reads output while Replace runs, before the assignment below, so
				// Evaluators.Wrap receives the text as it stood before this key's pass. The
				// replacement text is built from the key as written, not from the matched text.
				MatchEvaluator anEval = new MatchEvaluator(match => Evaluators.Wrap(match, output, "[#" + kvp.Value + "]" + kvp.Key + "[#]"));
				// Each key is applied in turn to the result of the previous one, so later keys
				// also see the tags added by earlier keys.
				output = theRegEx.Replace(output, anEval); 
			}
		}
		
		return output;
	}
	public static string ColorizeString(string input)
	{
		Dictionary<String, String> strings_and_colors = new Dictionary<String, String>();

		// The pattern "COIN" also matches the first four letters of "COINS", and "CROWN" likewise
		// matches within "CROWNS".
		strings_and_colors.Add ("COIN", "f3aa1e");
		strings_and_colors.Add ("COINS", "f3aa1e");
		strings_and_colors.Add ("GOLD", "f3aa1e");
		strings_and_colors.Add ("CROWN", "6dddfd");
		strings_and_colors.Add ("CROWNS", "6dddfd");

		return ColorizeString(strings_and_colors, input);
	}
}
