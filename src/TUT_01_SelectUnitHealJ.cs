using UnityEngine;

/// <summary>
/// Tutorial box step of the first map tutorial: puts the box's button over the first (strongest) unit
/// of the pre-battle roster; the tap picks it for the battle and heals it for crowns if it is wounded.
/// With the roster empty the page is skipped.
/// </summary>
public class TUT_01_SelectUnitHealJ : TUT_base {
	private bool isFound = false;
	private float waitTime = 0.2f;
	private UnitListItem unit;
	
	void Update () {
		if( !isFound && myParent != null ) {
			if( waitTime <= 0 ) {
				isFound = true;
				PreBattleSelectMenu pm = GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>();
				if( pm.unitList.Count == 0 ) {
					IsDone();
					return;
				}
				unit = pm.unitList.GetItem(0).gameObject.GetComponentsInChildren<UnitListItem>(true)[0];
				myParent.SetTutButtonScript( unit.thisListItem.gameObject, this, "SelectAndHeal" );
			}
			
			waitTime -= Time.deltaTime;
		}
	}
	
	void SelectAndHeal() {
		int id = unit.unitInfo.id;
		unit.UnitSelected();
		foreach( PrebattleListItem picked in FindObjectsOfType<PrebattleListItem>() ) {
			if( picked.unitInfo.id == id ) {
				picked.HealPressed();
			}
		}
	}
}
