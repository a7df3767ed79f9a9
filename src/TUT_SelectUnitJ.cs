using UnityEngine;

/// <summary>
/// Tutorial box step: puts the box's button over the row of the unit the page asks for, in the hero
/// list or the pre-battle roster, so the tap selects it. The page's speaker names the unit's class
/// (Q_Archer an archer, Q_Guard a guard cat); the fallen hero's tutorial asks for the fallen unit.
/// Without such a unit the page is skipped.
/// </summary>
public class TUT_SelectUnitJ : TUT_base {
	private bool isFound = false;
	private float waitTime = 0.2f;
	
	void Update () {
		if( !isFound && myParent != null ) {
			if( waitTime <= 0 ) {
				SearchForUnit();
			}
			
			waitTime -= Time.deltaTime;
		}
	}
	
	void SearchForUnit() {
		isFound = true;
		string speaker = myParent.myEntry.pages[myParent.currPage].avatarIcon.Substring(2).ToLower();
		foreach( UnitListItem item in FindObjectsOfType<UnitListItem>() ) {
			if( string.IsNullOrEmpty(item.thisListItem.methodToInvoke) ) continue;
			if( myParent.myEntry.tutID == 4 ? item.unitInfo.isAlive == 0 : Database.classDB.GetClassInfoByID(item.unitInfo.classID).avatar.StartsWith(speaker) ) {
				myParent.SetTutButtonScript( item.thisListItem.gameObject, item.thisListItem.scriptWithMethodToInvoke, item.thisListItem.methodToInvoke );
				return;
			}
		}
		IsDone();
	}
}
