/*
 * Drives a defender-picking screen with two scroll lists: the roster of the user's units and the
 * picked defenders. On the first frame a coroutine fills them, putting units already flagged as
 * protectors into the pick list and the rest into the roster in descending ovr order. Selecting,
 * deselecting, altering or clearing units moves rows between the lists and keeps pickCount,
 * teamOvr and the labels in step. The confirm button appears only when six units are picked and
 * their summed ovr reaches 70% of the first six units' ovr after a power sort. defenderSelected
 * then records the picks locally and on the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DefenderSelectMenu : GameMenu,ICharacterSelectMenu {
	
	[SerializeField] protected SpriteText txtPlayerPower;
	[SerializeField] protected SpriteText txtChosen;
	[SerializeField] protected SpriteText txtChosenLeft;
	[SerializeField] protected SpriteText txtMinOvr;
	[SerializeField] protected UIScrollList unitList;
	[SerializeField] protected UIScrollList pickedList;
	[SerializeField] protected GameObject buttSetDef;
	
	[SerializeField] protected PackedSprite top_arrow1;
	[SerializeField] protected PackedSprite top_arrow2;
	[SerializeField] protected PackedSprite bottom_arrow1;
	[SerializeField] protected PackedSprite bottom_arrow2;

	/// <summary>
	/// pickCount and teamOvr mirror the pick list: each add raises them by one and by the unit's
	/// ovr, each deselect lowers them, and teamOvr is floored at zero.
	/// </summary>
	int pickMax = 6,teamOvr=0,pickCount=0;
	UnityEngine.Object unitlistPrefab;
	DefenderSelectListItem bli;
	
	/// <summary>
	/// Share of topOvr the picked team must reach; Setup turns it into topOvr_minValue.
	/// </summary>
	private const float topOvr_perc = .7f;
	int topOvr = 0,topOvr_minValue;

	/// <summary>
	/// The roster row prefab is chosen once by display quality, so every roster row built later by
	/// insertToRosterList or UnitAltered uses the same phone or regular layout.
	/// </summary>
	void Awake()
	{
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			unitlistPrefab = Resources.Load("IPhone/unitListItem_IPhone");
		}
		else {
			unitlistPrefab = Resources.Load("prefabs/ListItems/unitListItem");
		}
	}
	// Use this for initialization
	public void Setup () {
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			Backdrop.make(gameObject,this,530f);
		} else {
			Backdrop.make(gameObject,this,380f);
		}

		pickMax = 6;
		
		buttSetDef.SetActive(false);
		txtChosen.Text = "("+Color.white+"0"+Color.white+"/"+pickMax+")";
		txtChosen.Text = "("+Color.white+pickCount+Color.white+"/"+pickMax+")";
		txtPlayerPower.Text = teamOvr.ToString();
		
		// The threshold comes from the first six units after the power sort; with fewer than six
		// units the missing slots are skipped. For six units summing to 1000, topOvr_minValue is
		// floor(1000 * 0.7) = 700.
		statHold.sortUserCharactersByPower();
		topOvr = 0;
		for(int i=0;i<6;i++) {
			if(statHold.userUnits.Count <= i) {
				continue;
			}
			topOvr+=statHold.userUnits[i].GetOvrValue();
		}
		topOvr_minValue = (int)Mathf.Floor(topOvr * topOvr_perc);
	}
	
	/// <summary>
	/// Guards the coroutine start so the lists are filled once, on the first Update, and not again
	/// on later frames.
	/// </summary>
	bool listInitated = false;
	
	// Update is called once per frame
	void Update () {
		Global.UpdateListArrows(unitList,top_arrow1,bottom_arrow1);
		Global.UpdateListArrows(pickedList,top_arrow2,bottom_arrow2);
		
		if(!listInitated) {
			listInitated = true;
			StartCoroutine(InitiatePlayerLists());
		}
	}
	
	/// <summary>
	/// Rebuilds the roster row for the unit with fresh data from statHold, then tries to pick that
	/// unit through UnitSelected.
	/// </summary>
	public void UnitAltered(int uID) {
		UnitStruct us = statHold.GetUnitInfoByID(uID);
		
		unitList.gameObject.SetActive(true);
		
		int i=0;
		
		for(i=0;i<unitList.Count;i++) {
			unitList.GetItem(i).gameObject.SetActive(true);
			if(unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == uID) {//remove item
				GameObject units = (GameObject)Instantiate(unitlistPrefab);
				
				units.GetComponentsInChildren<UnitListItem>(true)[0].Setup(us,true);
				
				// Inserting the new row at i pushes the old row to i+1, which is then removed, so
				// the unit keeps its place in the roster order.
				unitList.InsertItem(units.GetComponentsInChildren<UIListItem>(true)[0],i);
				unitList.RemoveItem(i+1);
				break;
			}
		}
		
		unitList.gameObject.SetActive(true);
		// The rebuilt row at i is passed to UnitSelected, which moves the unit into the pick list
		// unless it is already picked or the list is full.
		if(unitList.GetItem(i).gameObject != null && unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0] != null) {
			UnitSelected(us,unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0]);
		}
	}
	
	/// <summary>
	/// Yields after each unit, so a large roster is spread over frames. Protector units go through
	/// AddToPickList, which updates the totals, and the count labels are refreshed after each one.
	/// </summary>
	IEnumerator InitiatePlayerLists() {
		
		foreach(UnitStruct us in statHold.userUnits) {
			if(us.isProtector) {
				this.AddToPickList(us);
				txtChosenLeft.Text = (pickMax - pickCount).ToString();
				txtChosen.Text = "("+Color.white+pickCount+Color.white+"/"+pickMax+")";
			}else{
				this.insertToRosterList(us);
			}
			yield return 0;
		}
	}
	
	/// <summary>
	/// Refreshes the minimum label's colour and the button's visibility, and returns whether
	/// teamOvr reaches topOvr_minValue. The pick count does not affect the return value.
	/// </summary>
	bool CheckMinOvr() {
		bool enbButt = false;
		txtMinOvr.Text = topOvr_minValue.ToString();
		if(teamOvr < topOvr_minValue) {
			txtMinOvr.SetColor(Color.red);
			buttSetDef.SetActive(false);
		}else{
			txtMinOvr.SetColor(Color.green);
			// The button needs the minimum and six picks together. For example, with a minimum of
			// 700 and teamOvr of 720 from five picks, the label turns green, the button stays
			// hidden and the method returns true.
			if(pickCount >= 6) {
				buttSetDef.SetActive(true);
			}
			enbButt = true;
		}
		
		if(pickCount < 6) {
			buttSetDef.SetActive(false);
		}
		return enbButt;
	}
	
	/// <summary>
	/// Linear search of the picked rows by unit id, reading the first DefenderSelectListItem under
	/// each row.
	/// </summary>
	bool PickListContains(int uID) {
		int i=0;
		
		pickedList.gameObject.SetActive(true);
		
		for(i=0;i<pickedList.Count;i++) {
			pickedList.GetItem(i).gameObject.SetActive(true);
			if(pickedList.GetItem(i).gameObject.GetComponentsInChildren<DefenderSelectListItem>(true)[0].unitInfo.id == uID) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A unit that is already picked is ignored, and so is any unit once pickCount reaches pickMax.
	/// Otherwise the unit is added, the labels and the minimum check are refreshed, and the first
	/// roster row with its id is removed.
	/// </summary>
	public void UnitSelected(UnitStruct unitInfo,UnitListItem uref) {
		if(PickListContains(unitInfo.id)) {
			return;
		}else if(pickCount>=pickMax) {
			return;
		}
		
		this.AddToPickList(unitInfo);
		unitList.gameObject.SetActive(true);
		
				CheckMinOvr();
				
				txtChosenLeft.Text = (pickMax - pickCount).ToString();
				txtChosen.Text = "("+Color.white+pickCount+Color.white+"/"+pickMax+")";
				
				for(int j=0;j<unitList.Count;j++) {
					unitList.GetItem(j).gameObject.SetActive(true);
					if(unitList.GetItem(j).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo.id == unitInfo.id) {
						unitList.RemoveItem(j);
						break;
					}
				}
	}
	
	/// <summary>
	/// Removes the unit's row from the pick list, subtracts its ovr and one pick, refreshes the
	/// labels and the minimum check, and then returns the unit to the roster.
	/// </summary>
	public void UnitDeselected(int unitID) {
		UnitStruct ourStruct = statHold.GetUnitInfoByID(unitID);
		
		for(int i=0;i<pickedList.Count;i++) {
			IUIListObject item = pickedList.GetItem(i);
			if(item != null) {
				pickedList.gameObject.SetActive(true);
				DefenderSelectListItem selectitem = item.gameObject.GetComponentsInChildren<DefenderSelectListItem>(true)[0];
				if(selectitem != null) {
					UnitStruct dsls = selectitem.unitInfo;
					if(dsls.id == ourStruct.id) {
						// teamOvr is clamped at zero so the power label never shows a negative
						// total.
						pickCount-=1;
						teamOvr-=dsls.GetOvrValue();
						if(teamOvr<0){
							teamOvr = 0;
						}
						txtPlayerPower.Text = teamOvr.ToString();
						txtChosenLeft.Text = (pickMax - pickCount).ToString();
						txtChosen.Text = "("+Color.white+pickCount+Color.white+"/"+pickMax+")";
						
						// The row is removed from the list and its GameObject destroyed at once;
						// the break stops the loop before it reads the shifted items.
						pickedList.RemoveItem(i);
						
						if(item != null) {
							GameObject.DestroyImmediate(item.gameObject);
						}
						
						break;
					}
				}
			}
		}
		
		CheckMinOvr();
		unitList.gameObject.SetActive(true);
		// The unit goes back to the roster only if no roster row already has its id, so a deselect
		// does not create a duplicate entry.
		for(int i=0;i<unitList.Count;i++) {
			IUIListObject item = unitList.GetItem(i);
			if(item != null) {
				UnitListItem uitem = item.gameObject.GetComponentsInChildren<UnitListItem>(true)[0];
				
				if(uitem!= null && uitem.unitInfo.id == unitID) {
					return;
				}
			}
		}
		insertToRosterList(ourStruct);
	}
	
	/// <summary>
	/// Inserts the row before the first roster entry with a strictly lower ovr, or appends it if
	/// there is none, which keeps the list in descending order. For rows with ovr 90, 80, 80 and
	/// 70, a new 80 gets index 3, after the existing 80s and before the 70.
	/// </summary>
	private void insertToRosterList(UnitStruct us) {
		GameObject units = (GameObject)Instantiate(unitlistPrefab);
		if(units != null) {
			UnitListItem uli = units.GetComponentsInChildren<UnitListItem>(true)[0];
			if(uli != null) {
				uli.Setup(us, true);
				
				uli.isPreBattle = true;
				int newovr = us.GetOvrValue();
				int index = -1;
				
				for(int i=0; i<unitList.Count; i++) {
					IUIListObject item = unitList.GetItem(i);
					if(item != null) {
						
						UnitListItem unitItem = item.gameObject.GetComponentsInChildren<UnitListItem>(true)[0];
						if(unitItem != null) {
							int ovr = unitItem.unitInfo.GetOvrValue();
							if(ovr < newovr) {
								index = i;
								break;
							}
						}
					}
				}
				
				IUIListObject iobj = units.GetComponent<UIListItemContainer>();
				if(iobj != null) {
					if(index >= 0) {
						unitList.InsertItem(iobj, index);
					}else
						unitList.AddItem(iobj);
				}
			}
		}
	}
	
	public void closePressed() {
		backdropClicked();
	}
	
	public void backdropClicked() {
		CloseMenu();
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10,false);
	}
	
	/// <summary>
	/// Builds a non-draggable pick row for the unit, adds it to pickedList, raises the totals and
	/// rechecks the minimum. The chosen count labels are left to the callers, which update them
	/// right after.
	/// </summary>
	public void AddToPickList(UnitStruct us)
	{
		GameObject kk;
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) { // iPhone
			kk = (GameObject) Instantiate(Resources.Load("IPhone/DefenderSelectListItem_IPhone"));
		}
		else {
			kk = (GameObject) Instantiate(Resources.Load("prefabs/ListItems/DefenderSelectListItem"));
		}

		kk.GetComponentInChildren<DefenderSelectListItem>().Setup(us,this);
		kk.GetComponentInChildren<UIListItem>().isDraggable = false;
		kk.SetActive(true);
		EzListSaver.AddToList(pickedList,kk);
		teamOvr+=us.GetOvrValue();
		pickCount+=1;
		txtPlayerPower.Text = teamOvr.ToString();
		CheckMinOvr();
	}
	
#region events
	
	/// <summary>
	/// Does nothing unless the minimum is met. Otherwise it clears the old protector flags, flags
	/// each picked unit, sends the picked ids with the top unit power to the server, and returns to
	/// the multiplayer menu.
	/// </summary>
	public void defenderSelected() {
		if(!this.CheckMinOvr()) {
			return;
		}
		
		statHold.clearProtectors();
		
		HexworldMenuManager.Instance.OpenLoadShield(50f,50f,HexworldMenuManager.preLoadShield.MainMenu);
		
		List<UnitStruct> unitList = new List<UnitStruct>();
		List<int> _idlist = new List<int>();
		
		for(int i=0;i<pickedList.Count;i++) {
			GameObject ps = pickedList.GetItem(i).gameObject;
			ps.SetActive(true);
			DefenderSelectListItem[] dls = ps.GetComponentsInChildren<DefenderSelectListItem>(true);
			UnitStruct us = dls[0].unitInfo;
			unitList.Add(us);
			statHold.SetUserUnitProtector(us.id,true);
			
			_idlist.Add(us.id);
		}
		// The units are sorted again after the protector flags change and before the top power is
		// read for the server call.
		statHold.sortUserCharactersByPower();
		int topPower = statHold.getTopUnitPower();
		
		ServerManager.Instance.SetDefaultUnits(_idlist,topPower);
		
		
		// The key is added only when it is missing, and both the local record and the server are
		// told, so saving again does not grant it a second time.
		if(!statHold.UserHasKey(2043)) {
			statHold.AddToUserKey(new KeyStruct(){id=2043,quantity=1});
			
			ServerManager.Instance.addClientKey(2043,1);
		}
		
		this.CloseMenu();
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10,false);
	}
	
	/// <summary>
	/// Each UnitDeselected call removes the row at i, so i is stepped back to read the row that
	/// moves into that slot. The loop ends when the pick list is empty.
	/// </summary>
	public void ClearAll() {
		
		for(int i=0;i<pickedList.Count;i++) {
			IUIListObject item = pickedList.GetItem(i);
			if(item != null) {
				item.gameObject.SetActive(true);
				DefenderSelectListItem selectitem = item.gameObject.GetComponentsInChildren<DefenderSelectListItem>(true)[0];
				if(selectitem != null) {
					UnitDeselected(selectitem.unitInfo.id);
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes the display of the first roster row with this id using current unit data, without
	/// moving or picking it.
	/// </summary>
	public void ResetList(int uID) {
		for(int i=0;i<unitList.Count;i++) {
			unitList.GetItem(i).gameObject.SetActive(true);
			UnitStruct us = unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].unitInfo;
			
			if(us.id == uID) {
				unitList.GetItem(i).gameObject.GetComponentsInChildren<UnitListItem>(true)[0].Setup(statHold.GetUnitInfoByID(uID), true);
				break;
			}
		}
	}
#endregion
}
