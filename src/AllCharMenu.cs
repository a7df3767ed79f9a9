/*
 * Shows the player's unit roster as a scrollable list, tracks the selected unit, and hosts one
 * sub-menu (info, fuse, inventory, promote or train) built from a prefab under this object. Awake
 * picks phone or standard prefabs and creates the stat panel. Setup fills the list, putting one
 * Hero first, and selects the first unit. ReOpen and resetUnitList top up or rebuild the rows
 * after the roster changes. UnitSelected is the hub: it refreshes the header texts, stat panel and
 * speedup section, then hands the unit to the open sub-menu or falls back to info. currMenuType
 * and subMenu are shared state, and SetSubMenu reuses the sub-menu when the type is unchanged and
 * replaces it otherwise.
 */
using UnityEngine;
using taldavio.Battle.Characters;

public class AllCharMenu : GameMenu {
	
	/// <summary>
	/// none is the starting value of currMenuType, so the first SetSubMenu call with any other type
	/// counts as a change and builds a new sub-menu.
	/// </summary>
	public enum subCharMenuType{ train, info, fuse, inventory, promote, unitCapBoost, none };	
	
	/// <summary>
	/// SetSubMenu compares against this to choose between refreshing and rebuilding, and
	/// UnitSelected and ResetUnit branch on it to route a unit change to the right sub-menu.
	/// </summary>
	public subCharMenuType currMenuType = subCharMenuType.none;
	
	public GameObject submenuAnchor;
	
	public UIScrollList unitList;
	public UIRadioBtn fuseButt, promoButt;
	public PackedSprite rank;
	public GameObject unitBoostCapObj;
	/// <summary>
	/// Row component of the current unit, set only by UnitSelected and resetUnitList. FusePressed,
	/// PromotePressed, UnitFusePressed and ChangeName read it without a null test, so they require
	/// a unit to have been selected.
	/// </summary>
	public UnitListItem selectedUnit;
	public UnitStatPanel statPanel;
	public UITextField txtNamefield;
	
	//unit Info
	public SpriteText txtName;
	public SpriteText txtExp;
	public SpriteText txtExpMax;
	public SpriteText txtUnitLevel;
	public SpriteText txtclassLvl;
	public SpriteText txtHeroCapMax;
	public UIProgressBar currExpBar;
	
	/// <summary>
	/// Prefab references filled in Awake; the phone and standard sets load from different resource
	/// paths.
	/// </summary>
	Object unitlistitem_prefab;
	Object charInfoPrefab;
	Object statpanelPrefab;
	Object promotePrefab;
	Object trainPrefab;
	Object fusePrefab;
	
	public SpeedupBlocker speedBlockSection;
	public EZScreenPlacement iphone_bottBar;
	// Iphone5
	public PackedSprite top_arrow;
	public PackedSprite bottom_arrow;

	public GameObject event_promoBadge;
	public GameObject normalPromoIcon;
	
	public FontAligner txtTapToChange;

	private static Object _console;

	private static string oldName = string.Empty;
	
	public static string OldName {
		get {return oldName;}
	}
	
	/// <summary>
	/// Writes owned units over the cap, e.g. 37 units with a limit of 50 gives "37/50"; Awake,
	/// Setup and ReOpen write the same text inline.
	/// </summary>
	public void UpdateHeroCapText() {
		if (txtHeroCapMax != null) {
			txtHeroCapMax.Text = statHold.userUnits.Count +"/"+ statHold.limitUnits;
		}
	}
	
	/// <summary>
	/// trainPrefab is loaded only in the phone branch, matching SetSubMenu, which builds a train
	/// sub-menu only on phone.
	/// </summary>
	void Awake(){
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			unitlistitem_prefab = Resources.Load("IPhone/unitListItem_IPhone") as Object;
			charInfoPrefab = Resources.Load("IPhone/CharacterInfo_IPhone") as Object;
			statpanelPrefab = Resources.Load("IPhone/UnitStatPanel_IPhone") as Object;
			promotePrefab = Resources.Load("IPhone/Promote_IPhone") as Object;
			trainPrefab = Resources.Load("IPhone/Train_IPhone") as Object;
			fusePrefab = Resources.Load("IPhone/Fuse_IPhone") as Object;
		}else{
			unitlistitem_prefab = Resources.Load("prefabs/ListItems/unitListItem") as Object;
			charInfoPrefab = Resources.Load("prefabs/Menus/CharacterInfo") as Object;
			statpanelPrefab = Resources.Load("prefabs/Menus/UnitStatPanel") as Object;
			promotePrefab = Resources.Load("prefabs/Menus/PromoteMenu") as Object;
			fusePrefab = Resources.Load("prefabs/Menus/FuseMenu") as Object;
		}
		
		if (txtHeroCapMax != null) {
			txtHeroCapMax.Text = statHold.userUnits.Count +"/"+ statHold.limitUnits;
		}
		
		// Once limitUnits is at or above 200 the cap-boost object is hidden; Setup and ReOpen
		// repeat this test.
		if (statHold.limitUnits >= 200) {
			if(unitBoostCapObj.activeInHierarchy){
				unitBoostCapObj.SetActive(false);
			}
		}

		// The stat panel is created once per menu and parented to it, so it moves and is destroyed
		// with the menu; only its local position differs by quality.
		statPanel = (Instantiate(statpanelPrefab) as GameObject).GetComponent<UnitStatPanel>();
		statPanel.transform.parent = gameObject.transform;
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			statPanel.transform.localPosition = new Vector3(0f, 0f, -10f);
		}else{
			statPanel.transform.localPosition = new Vector3(-285f, -65f, 412f);
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first row whose unit id matches, or null; rows scanned before
	/// the match are left active.
	/// </summary>
	public UnitListItem GetUnitInfo(int uID){
		unitList.gameObject.SetActive(true);
		for(int i=0; i<unitList.Count; i++){
			unitList.GetItem(i).gameObject.SetActive(true);
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
				return unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0];
			}
		}
		return null;
	}
	
	public void OpenStoreHeroes() {
		HexworldMenuManager.Instance.OpenStoreMenu("hero");
	}
	
	/// <summary>
	/// Builds the list from statHold.userUnits, selects the first unit and opens the info sub-menu.
	/// </summary>
	public void Setup(){
		
		Backdrop.make(gameObject, this);
		
		if (iphone_bottBar != null) {
			iphone_bottBar.renderCamera = HexworldMenuManager.Instance.uicamera;
			iphone_bottBar.SetCamera();
			iphone_bottBar.UpdateCamera();
			iphone_bottBar.PositionOnScreen();
		}

		#region update event badge
		// The badge is cleared here and only turned back on by the event check at the end of
		// Setup.
		event_promoBadge.SetActive(false);
		#endregion

		// Sentinel: it stays non-positive until a unit is added, so the first added unit's id is
		// recorded, which is the Hero's when one exists.
		int firstUnitID = -10;

		//ADD HERO FIRST
		foreach(UnitStruct u in statHold.userUnits){
			if(Database.classDB.GetClassInfoByID(u.classID).name == "Hero"){
				GameObject obj = Instantiate(unitlistitem_prefab) as GameObject;
				obj.GetComponentsInChildren<UnitListItem>(true)[0].Setup(u, true, this);
				unitList.AddItem(obj);
				if(firstUnitID <= 0){
					firstUnitID = u.id;
				}
				break;
			}
		}

		//ADD OTHERS
		foreach(UnitStruct u in statHold.userUnits){
			if(Database.classDB.GetClassInfoByID(u.classID).name != "Hero"){
				GameObject obj = Instantiate(unitlistitem_prefab) as GameObject;
				obj.GetComponentsInChildren<UnitListItem>(true)[0].Setup(u, true, this);
				unitList.AddItem(obj);
				if(firstUnitID <= 0){
					firstUnitID = u.id;
				}
			}
		}
		
		//SELECTED UNIT
		unitList.SetSelectedItem(0);
		if(firstUnitID > 0){
			UnitSelected(firstUnitID);
		}
		
		// With an empty roster no sub-menu is built and the speedup section is left as it was.
		if(selectedUnit != null){
			SetSubMenu(subCharMenuType.info, -10);
			speedBlockSection.Setup(selectedUnit, this);
		}			
		
		if(unitList.Count > 1){
			unitList.ScrollListTo(0);
		}
		
		if(txtHeroCapMax != null){
			txtHeroCapMax.Text = statHold.userUnits.Count +"/"+ statHold.limitUnits;
		}
		
		if(statHold.limitUnits >= 200){
			if(unitBoostCapObj.activeInHierarchy){
				unitBoostCapObj.SetActive(false);
			}
		}
		
		// While the event lookup returns a positive id, the event badge replaces the normal
		// promote icon.
		if(EventManager.GetEventID(10) > 0){
			event_promoBadge.SetActive(true);
			normalPromoIcon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each call instantiates a new cap menu, scales it to 0.6 on phone, parents it to this menu at
	/// z -100 and runs its Setup.
	/// </summary>
	public void AddUnitCap(){
		GameObject obj;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			obj = Instantiate(Resources.Load("menu/AddUnitCapMenu")) as GameObject;
			obj.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		}else{
			obj = Instantiate(Resources.Load("menu/AddUnitCapMenu")) as GameObject;
		}
		obj.transform.parent = gameObject.transform;
		obj.name = "addUnitCap menu";
		obj.transform.localPosition = new Vector3(0f, 0f, -100f);
		if(obj != null){
			obj.GetComponentInChildren<AddUnitCapMenu>().Setup();
		}
		
	}
	 
	/// <summary>
	/// Removes only the first row matching the id and stops; an unknown id changes nothing, and
	/// selectedUnit is not touched.
	/// </summary>
	public void RemoveUnit(int uID){
		unitList.gameObject.SetActive(true);
		for(int i=0; i<unitList.Count; i++){
			unitList.GetItem(i).gameObject.SetActive(true);
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
				unitList.RemoveItem(i, true);
				return;
			}
		}
	}
	
	/// <summary>
	/// Clamps the scroll position to the 0..1 range every frame, e.g. an overscroll of 1.05 is
	/// snapped back to 1, before the arrows are updated.
	/// </summary>
	void Update() {
		if(unitList.ScrollPosition < 0) {
			unitList.ScrollPosition = 0;
		}else if(unitList.ScrollPosition > 1) {
			unitList.ScrollPosition = 1;
		}

		Global.UpdateListArrows(unitList, top_arrow, bottom_arrow);
	}
	
	/// <summary>
	/// Only a change to the currently selected unit triggers a refresh.
	/// </summary>
	public void UnitValueChange(int uID){
		if(selectedUnit != null && selectedUnit.unitInfo.id == uID){
			UnitSelected(uID);
		}
	}
	
	/// <summary>
	/// Appends a row only when statHold returns a non-default UnitStruct for the id; it does not
	/// check whether a row for that id already exists.
	/// </summary>
	public void AddNewUnit(int uID){
		UnitStruct u = statHold.GetUnitInfoByID(uID);
		if(u != default(UnitStruct)){
			GameObject obj = Instantiate(unitlistitem_prefab) as GameObject;
			obj.GetComponentsInChildren<UnitListItem>(true)[0].Setup(u, true, this);
			unitList.AddItem(obj);
		}
	}
	
	/// <summary>
	/// Restores the menu when it is shown again: counter, bottom bar, button states, train popup,
	/// stat bonus, missing rows, selection and scroll, and then the info sub-menu.
	/// </summary>
	public void ReOpen(){
		if(txtHeroCapMax != null){
			txtHeroCapMax.Text = statHold.userUnits.Count +"/"+ statHold.limitUnits;
		}
		
		if(statHold.limitUnits >= 200){
			if(unitBoostCapObj.activeInHierarchy){
				unitBoostCapObj.SetActive(false);
			}
		}
		
		if(iphone_bottBar != null){
			iphone_bottBar.gameObject.SetActive(true);
			iphone_bottBar.UpdateCamera();
			iphone_bottBar.PositionOnScreen();
		}
		
		if( fuseButt != null && promoButt != null ){
			fuseButt.SetState(1);
			promoButt.SetState(1);
		}
		// The train popup is found by its object name and destroyed only when the train sub-menu
		// is the current type.
		if(currMenuType == subCharMenuType.train && GameObject.Find("popupTrain menu") != null){
			Destroy(GameObject.Find("popupTrain menu"));
		}
		
		statPanel.ClearDisplayBonus();
		
		// Adds each missing unit, stopping once the list has as many rows as the roster has units.
		if(statHold.userUnits.Count > unitList.Count){
			// E.g. with 6 units and 4 rows, each missing unit found adds a row; the second one
			// brings the list to 6 and the loop breaks. Rows whose units have left the roster are
			// not removed here.
			foreach(UnitStruct u in statHold.userUnits){
				bool flag = true;
				for(int i=0; i<unitList.Count; i++){
					unitList.GetItem(i).gameObject.SetActive(true);
					if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == u.id){
						flag = false;
						break;
					}
				}
				
				if(flag){
					GameObject obj = Instantiate(unitlistitem_prefab) as GameObject;
					obj.GetComponentsInChildren<UnitListItem>(true)[0].Setup(u, true, this);
					unitList.AddItem(obj);
					if(statHold.userUnits.Count <= unitList.Count){
						break;
					}
				}
			}
		}
		
		// Falls back to row 0, which requires the list to hold at least one row.
		if(selectedUnit == null){
			unitList.GetItem(0).gameObject.SetActive(true);
			UnitSelected(unitList.GetItem(0).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id);
		}
		
		if(selectedUnit != null){
			speedBlockSection.Setup(selectedUnit, this);
		}else{
			speedBlockSection.gameObject.SetActive(false);
		}
		
		// With more than 4 rows the list jumps straight (0 duration) to item 4.
		if(unitList.Count > 4){
			unitList.ScrollToItem(4, 0f);
		}		
		
		// If info is already open this only re-runs Setup on the existing info menu rather than
		// rebuilding it.
		SetSubMenu(subCharMenuType.info, -10);
	}
	
	/// <summary>
	/// The same type refreshes the existing subMenu through its component; a new type destroys the
	/// old one and instantiates, names and parents a replacement. forceInv is read only by
	/// AllItem.Setup in the inventory branches.
	/// </summary>
	public void SetSubMenu(subCharMenuType t, int forceInv = -10){		
		bool openEquip = true;
		if(t == currMenuType){
			openEquip = false;
		}
		// Fuse checkmarks are cleared on every call and re-enabled only by the fuse branches.
		SetFuseLockCheckmarkDisplay(false);
		
		if(openEquip == false){	
			if(t == subCharMenuType.info){
				if( fuseButt != null && promoButt != null ){
					fuseButt.SetState(1);
					promoButt.SetState(1);
				}
				if(selectedUnit != null){
					subMenu.GetComponent< CharacterInfo >().Setup(selectedUnit, this);
				}
			} else if(t == subCharMenuType.promote){
				if(selectedUnit != null){
					subMenu.GetComponent< PromoteMenu >().Setup(selectedUnit.unitInfo, this);
				}
			} else if(t == subCharMenuType.fuse){
				if(selectedUnit != null){
					SetFuseLockCheckmarkDisplay(true);
					subMenu.GetComponent< FuseMenu >().Setup(selectedUnit.unitInfo, this);
				}
			} else if(t == subCharMenuType.inventory){
				if(selectedUnit != null){
					selectedUnit.gameObject.SetActive(true);
					gameObject.SetActive(true);
					subMenu.GetComponent< AllItem >().Setup(this, forceInv);
				}
			} else if(t == subCharMenuType.train){
				// The train refresh exists only on phone.
				if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
					if(selectedUnit != null){
						subMenu.GetComponent< Train_IPhone >().Setup(selectedUnit.unitInfo);
					}
				}
			} else if(t == subCharMenuType.unitCapBoost){				
				AddUnitCap();
			}
			
			currMenuType = t;
		}else{	//OPEN NEW
		
			// Set before building, so the branches below test the new type.
			currMenuType = t;
			if(currMenuType == subCharMenuType.info){
				if( fuseButt != null && promoButt != null ){
					fuseButt.SetState(1);
					promoButt.SetState(1);
				}
				Destroy( subMenu);
				subMenu = null;
				subMenu = Instantiate (charInfoPrefab) as GameObject;
				subMenu.name = "info menu";
				subMenu.transform.parent = gameObject.transform;
				subMenu.transform.localPosition = new Vector3(0f,0f,0f);
				if(selectedUnit != null){
					subMenu.GetComponent< CharacterInfo >().Setup(selectedUnit, this);
				}
			} else if(currMenuType == subCharMenuType.fuse){
				SetFuseLockCheckmarkDisplay(true);
				Destroy( subMenu);
				subMenu = null;
				subMenu = Instantiate (fusePrefab) as GameObject;
				subMenu.name = "fuse menu";
				subMenu.transform.parent = gameObject.transform;
				subMenu.transform.localPosition = subMenu.GetComponent<SubMenu>().startPos;
				MaterialQualitySwapper.SetMyDisplayMaterial(subMenu);
				// FuseMenu.Setup is not called here; UnitFusePressed calls it right after this,
				// and UnitSelected does so on later selections.
				FuseMenu fuse = subMenu.GetComponentInChildren<FuseMenu>();
				if(fuse != null){
					fuse.holdPar = this;
				}
			}else if(currMenuType == subCharMenuType.inventory){
				Destroy( subMenu);
				subMenu = null;
				if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
					// The inventory prefab is loaded on every open rather than cached in Awake.
					subMenu = Instantiate (Resources.Load("IPhone/AllItemMenu_IPhone")) as GameObject;
				}else{
					subMenu = Instantiate (Resources.Load("prefabs/Menus/AllItemMenu")) as GameObject;
				}
				// BackPressed finds this sub-menu by the name "Inventory menu".
				subMenu.name = "Inventory menu";
				subMenu.transform.parent = gameObject.transform;
				MaterialQualitySwapper.SetMyDisplayMaterial(subMenu);
				if(selectedUnit != null){
					gameObject.SetActive(true);
					subMenu.GetComponent< AllItem >().Setup(this, forceInv);
				}
				if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
					// One-time help popup: the stored flag is set before opening, so it shows only
					// while the flag is still 0.
					if(UserPrefKeys.GetInt("IPH_inv_Opened", 0) == 0){
						UserPrefKeys.SetInt("IPH_inv_Opened", 1);
						HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.equip);
					}
				}
			}else if(currMenuType == subCharMenuType.train){
				// On standard quality nothing is built for train, so the previous sub-menu stays
				// and only currMenuType changes.
				if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
					Destroy( subMenu );
					subMenu = null;
					subMenu = Instantiate (trainPrefab) as GameObject;
					subMenu.name = "Train menu";
					subMenu.transform.parent = gameObject.transform;
					// Requires selectedUnit; TrainPressed and SubMenuTrain check for it before
					// reaching here.
					subMenu.GetComponentInChildren< Train_IPhone >().Setup(selectedUnit.unitInfo);
					//tutorial
					if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
						// The train help is also skipped while statHold.IsOnQuest(5) is true.
						if(UserPrefKeys.GetInt("IPH_train_Opened", 0) == 0 && !statHold.IsOnQuest(5)){
							UserPrefKeys.SetInt("IPH_train_Opened", 1);
							HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.train);
						}
					}
				}
			} else if(currMenuType == subCharMenuType.promote){
				Destroy( subMenu);
				subMenu = null;
				subMenu = Instantiate( promotePrefab ) as GameObject;
				subMenu.name = "Promote menu";
				subMenu.transform.parent = gameObject.transform;
				// Requires selectedUnit, which PromotePressed does not check for null.
				subMenu.GetComponent< PromoteMenu >().Setup(selectedUnit.unitInfo, this);	
				if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
					if(UserPrefKeys.GetInt("IPH_promo_Opened", 0) == 0){
						UserPrefKeys.SetInt("IPH_promo_Opened", 1);
						HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.promo);
					}
				}
			}else if(t == subCharMenuType.unitCapBoost){	//PLEASE BUY CAP POPUP USED IF INVENTORY FULL
				AddUnitCap();
			}
			
			// Every newly built sub-menu ends at the local origin, overriding any position set in
			// its branch.
			if(subMenu != null){
				subMenu.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		}// END OPEN NEW
	}
	
	/// <summary>
	/// Selects the unit only if a row carries its id; otherwise nothing changes.
	/// </summary>
	public void LookAtUnit(int uID){
		int i = 0;
		for(i=0; i<unitList.Count; i++){
			unitList.gameObject.SetActive(true);
			unitList.GetItem(i).gameObject.SetActive(true);
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
				UnitSelected(uID);
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks row g selected and clears the flag on every other row that had it set, so exactly one
	/// row shows as selected.
	/// </summary>
	void ManageSelectedVisuals(int g){
		unitList.gameObject.SetActive(true);
		if(unitList.GetItem(g).gameObject != null){
			unitList.GetItem(g).gameObject.GetComponentsInChildren<UIListItem>(true)[0].selected = true;
		}
		for(int i=0; i<unitList.Count; i++){
			if(i != g){
				if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UIListItem>(true)[0].selected == true){
					unitList.GetItem(i).gameObject.SetActive(true);
					unitList.GetItem(i).gameObject.GetComponentsInChildren<UIListItem>(true)[0].selected = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the first row matching uID is processed; an unknown id does nothing.
	/// </summary>
	public void UnitSelected(int uID){
	
		unitList.gameObject.SetActive(true);
		for(int i=0; i<unitList.Count; i++){
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
				unitList.GetItem(i).gameObject.SetActive(true);
				BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_2);
				ManageSelectedVisuals(i);
				SafeScrollToIndex(i);
				UnitStruct newUnit = unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo;
				
				rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(newUnit.classID).rank));
				
				selectedUnit = unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0];
				
				//unit info stuff
				txtNamefield.Text = newUnit.name.ToUpper();

				if(txtTapToChange != null) {
					txtTapToChange.Align();
				}
				
				// Experience is shown within the current level. E.g. if the thresholds for levels
				// 2 and 3 were 300 and 600, a level-3 unit with 450 exp gets nextLevelExp 150 and
				// max_exp 300, showing "150/300" and a bar at 0.5.
				int unitlevel = statHold.GetCappedLevel( newUnit.exp, Database.classDB.GetClassInfoByID(newUnit.classID).rank );
				int max_exp = (int)CharAttributes.GetExpNeededForNext(unitlevel, Database.classDB.GetClassInfoByID(newUnit.classID).rank);

				int nextLevelExp = 0;
				if(unitlevel > 1){
					nextLevelExp = newUnit.exp - (int)CharAttributes.GetExpNeededForNext((unitlevel-1), Database.classDB.GetClassInfoByID(newUnit.classID).rank);
					max_exp = max_exp - (int)CharAttributes.GetExpNeededForNext(unitlevel-1, Database.classDB.GetClassInfoByID(newUnit.classID).rank);
				}else{
					nextLevelExp = newUnit.exp;
				}

				// From level 20 on, only "max level" is written and txtExpMax keeps its earlier
				// text.
				if(unitlevel < 20){
					txtExp.Text = (new Color(0.047f, 0.93f, 0.95f, 1f)).ToString() + nextLevelExp.ToString();
					txtExpMax.Text = "/"+max_exp.ToString();
				}else if(unitlevel >= 20){
					txtExp.Text = "max level";
				}
				txtUnitLevel.Text = "Level "+unitlevel.ToString();
				txtclassLvl.Text = Database.classDB.unitRanks[Database.classDB.GetClassInfoByID(newUnit.classID).rank]+" "+Database.classDB.GetClassInfoByID(newUnit.classID).name;
				
				float percent = (float)nextLevelExp/(float)max_exp;
				currExpBar.Value = percent;
				
				statPanel.SetUnit(newUnit);
				if(selectedUnit != null){
					speedBlockSection.Setup(selectedUnit, this);
				}

				
				// Units reviving, promoting or training always reset to info, so an open fuse,
				// promote or inventory menu is never handed them.
				if(newUnit.rezInProgress == true || newUnit.isPromoting || newUnit.isTraining){
					SetSubMenu(subCharMenuType.info, -10);
					return;
				}
				
				// A unit that is not targettable while promote is open falls to the else branch
				// and is sent back to info.
				if(currMenuType == subCharMenuType.promote && newUnit.isTargettable()){
					subMenu.GetComponentInChildren< PromoteMenu >().SetUnit(newUnit);
				}else if(currMenuType == subCharMenuType.fuse){
					subMenu.GetComponentInChildren< FuseMenu >().Setup(newUnit,this);
				}else if(currMenuType == subCharMenuType.inventory){
					subMenu.GetComponentInChildren< AllItem >().UnitSelected(newUnit);
				}else{
					if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
						if(currMenuType == subCharMenuType.train){
							subMenu.GetComponentInChildren< Train_IPhone >().Setup(newUnit);
						}else{	// no blank unitlist- just select current subMenu
							if(currMenuType != subCharMenuType.fuse){
								SetSubMenu(subCharMenuType.info, -10);
							}
						}
					}else{	// no blank unitlist- just select current subMenu
						if(currMenuType != subCharMenuType.fuse){
							SetSubMenu(subCharMenuType.info, -10);
						}
					}
				}
					
				break;//don't need any more iterations
			}
		}
	}
	
	/// <summary>
	/// Works on selectedUnit; the uID argument is not read. The click sound plays only after the
	/// promoting, training and isAlive checks pass.
	/// </summary>
	public void UnitFusePressed(int uID){
		if(selectedUnit.unitInfo.isPromoting == true || selectedUnit.unitInfo.isTraining == true || selectedUnit.unitInfo.isAlive == 0){ return; }
		
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.window_open));

		SetSubMenu(subCharMenuType.fuse, -10);
		subMenu.GetComponent< FuseMenu >().Setup(selectedUnit.unitInfo, this);
	}
	
	/// <summary>
	/// Re-runs the matching row's Setup with fresh data from statHold, then refreshes whichever
	/// sub-menu is open.
	/// </summary>
	public void ResetUnit(int uID){
		UnitStruct newUnit = statHold.GetUnitInfoByID(uID);
		if(unitList.Count > 0){
			unitList.gameObject.SetActive(true);
			for(int i=0; i<unitList.Count
			    ; i++){
				unitList.GetItem(i).gameObject.SetActive(true);
				if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
					unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].Setup(newUnit, true, this);
					if(selectedUnit != null){
						speedBlockSection.Setup(selectedUnit, this);
					}
					// Train is switched to info first, so the info branch below then runs Setup
					// again on that new info menu.
					if(currMenuType == subCharMenuType.train){	//popup already open, close it.
						SetSubMenu(subCharMenuType.info, -10);
					}
					if(currMenuType == subCharMenuType.info){
						subMenu.GetComponent< CharacterInfo >().Setup(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0], this);
					}else if(currMenuType == subCharMenuType.promote){
						SetSubMenu(subCharMenuType.info, -10);
					}else if(currMenuType == subCharMenuType.inventory){
						subMenu.GetComponentInChildren< AllItem >().UnitUpdateDone(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo);
					}
					// USED FOR STAT PANEL UPDATE
					if( selectedUnit.unitInfo.id == uID && currMenuType != subCharMenuType.fuse ){
						UnitSelected(uID);
					}else if( currMenuType == subCharMenuType.fuse ){						
						statPanel.SetUnit(selectedUnit.unitInfo);
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Never scrolls to a lower target than 4 on standard or 2 on phone, e.g. g = 1 on standard
	/// scrolls to 4 and g = 7 scrolls to 7, each over 0.8.
	/// </summary>
	void SafeScrollToIndex(int g){
		if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA){
			if(g > 4){
				unitList.ScrollToItem(g, 0.8f);
			}else{
				unitList.ScrollToItem(4, 0.8f);
			}
		}else{
			if(g > 2){
				unitList.ScrollToItem(g, 0.8f);
			}else{
				unitList.ScrollToItem(2, 0.8f);
			}
		}
	}
	
	public void SetFuseLockCheckmarkDisplay(bool on){
		for(int i=0; i<unitList.Count; i++){
			unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].SetFuseCheckmarkDisplay(on);
		}
	}
	
	//pop-up done, reset unitlist
	public void resetUnitList(subCharMenuType subMen, int val1){
		statPanel.ClearDisplayBonus();

		if(selectedUnit != null ){
			selectedUnit.gameObject.SetActive(true);
		} else {
			return;
		}

		int idHold = selectedUnit.unitInfo.id;
		unitList.ClearList(true);
		foreach(UnitStruct u in statHold.userUnits){
			GameObject obj = Instantiate(unitlistitem_prefab) as GameObject;
			obj.GetComponentsInChildren<UnitListItem>(true)[0].Setup(u, true, this);
			obj.GetComponentsInChildren<UIListItem>(true)[0].isDraggable = false;
			unitList.AddItem(obj);
			if(u.id == idHold){
				unitList.gameObject.SetActive(true);
				selectedUnit = obj.GetComponentsInChildren<UnitListItem>(true)[0];
			}
		}
		// A none sub-menu returns to info and reselects the unit; any other type is reopened with
		// val1.
		if( subMen != subCharMenuType.none ){ //return to general menu - needed after equipping
			SetSubMenu(subMen, val1);
		}else if(selectedUnit != null ){
			SetSubMenu(subCharMenuType.info, val1);
			UnitSelected(selectedUnit.unitInfo.id);
		}
		
		speedBlockSection.Setup(selectedUnit, this);
	}
	
	/// <summary>
	/// Tries in order: close the train popup; on phone, drop the inventory object or close the
	/// whole menu when on info; otherwise return to info.
	/// </summary>
	public void BackPressed(){
		if(GameObject.Find("popupTrain menu") != null){
			Destroy( GameObject.Find("popupTrain menu") );
		} else if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			if(subMenu == null || currMenuType == subCharMenuType.info){
				if(GameObject.Find("Inventory menu") != null){
					Destroy( GameObject.Find("Inventory menu") );
					statPanel.ClearDisplayBonus();
				}else{
					ClosePressed();
				}
			} else {
				statPanel.ClearDisplayBonus();
				SetSubMenu(subCharMenuType.info, -10);
			}
		} else {
			statPanel.ClearDisplayBonus();
			SetSubMenu(subCharMenuType.info, -10);
		}
	}
	
	public void FusePressed(){
		UnitFusePressed( selectedUnit.unitInfo.id );
	}
	
	public void PromotePressed(){
		// The sound plays before the guard, so it is heard even when promotion is refused.
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.window_open));
		if(selectedUnit.unitInfo.isPromoting == true || selectedUnit.unitInfo.isTraining == true || selectedUnit.unitInfo.isAlive == 0){ return; }
		SetSubMenu(subCharMenuType.promote, -10);
	}
	
	public void ClosePressed() {
		HexWorldMainManager.Instance.UIref.BackButtPressed();
	}
	
	/// <summary>
	/// Sets promoGuard on every row with the id, since the loop does not stop at the first match.
	/// </summary>
	public void CreatePromoLock(int uID){
		unitList.gameObject.SetActive(true);
		for(int i=0; i<unitList.Count; i++){
			unitList.GetItem(i).gameObject.SetActive(true);
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID){
				unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].promoGuard = true;
			}
		}
	}
	
	public void TrainPressed(){
		// Unlike SubMenuTrain, this also refuses a unit that is already training.
		if(selectedUnit != null && selectedUnit.unitInfo.isAlive == 1 && selectedUnit.unitInfo.isPromoting == false && selectedUnit.unitInfo.isTraining == false){
			SetSubMenu(subCharMenuType.train, -10);
		}
	}
	
	public void SubMenuTrain(){
		if(selectedUnit != null && selectedUnit.unitInfo.isAlive == 1 && selectedUnit.unitInfo.isPromoting == false){
			SetSubMenu(subCharMenuType.train, -10);
		}
	}
	
	public void EquipPressed(){
		if(selectedUnit != null){
			// The 1 is passed as forceInv, which the info branches of SetSubMenu do not read.
			SetSubMenu(subCharMenuType.info, 1);
		}
	}
	
	public void ItemSlotPressed(int aSlot){
		// The slot reaches AllItem.Setup as forceInv.
		SetSubMenu(subCharMenuType.inventory, aSlot);
	}
	
	public void ChangeName(){
		// Takes the name from the first InputOnFocusSelectAll child's OriginalText and writes it
		// to statHold and then to the server; with no such child nothing happens.
		InputOnFocusSelectAll inputName = gameObject.GetComponentInChildren<InputOnFocusSelectAll>();
		if(inputName != null){
			statHold.ChangeUnitName(selectedUnit.unitInfo.id, inputName.OriginalText);
			ServerManager.Instance.ChangeUnitName(selectedUnit.unitInfo.id, inputName.OriginalText);
			txtNamefield.gameObject.SetActive(true);
			txtName.gameObject.SetActive(true);
		}
	}
	
	public void OpenBoost() {
		HexworldMenuManager.Instance.OpenAllCharMenu(45f, 55f, 1, subCharMenuType.fuse);
	}

	public void OpenAllCharMenu() {
		HexworldMenuManager.Instance.OpenAllCharMenu();
	}

	/// <summary>
	/// Moves the menu far off-screen instead of deactivating it, so its list and sub-menu persist;
	/// ReOpen re-enables the bottom bar hidden here.
	/// </summary>
	public void hide() {
		transform.position = new Vector3(-9999f, -9999f, -9999f);
		if(iphone_bottBar != null){
			iphone_bottBar.gameObject.SetActive(false);
		}
	}

	public void backdropClicked() {
		hide();
	}
	
	
 }
