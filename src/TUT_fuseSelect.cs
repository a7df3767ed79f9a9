/*
 * After a 0.2 second delay, scans the "fuse menu" list each frame for the entry whose unit classID
 * is 81, moves the tutorial box's button onto it and hands that entry to the box with the string
 * "Block1Selected". The search stops once a match is found. The retina-quality setting chooses
 * between two list-item component types and two ways of placing the button.
 */
using UnityEngine;

public class TUT_fuseSelect : TUT_base {
	private bool isFound = false;
	/// <summary>
	/// Update counts this down by frame time; the search starts at zero and repeats every frame
	/// until a match sets isFound.
	/// </summary>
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
		if(statHold.RetinaQuality == statHold.Quality.NON_RETINA || statHold.RetinaQuality == statHold.Quality.RETINA) {
			FuseMenu fm = GameObject.Find("fuse menu").GetComponent<FuseMenu>();
			// The list is activated before the scan, and GetComponentsInChildren is called with
			// true so inactive children are found as well.
			fm.fuseList.gameObject.SetActive(true);
			// The loop keeps going after a match, so if several items match, the last one decides
			// the button position.
			for(int q=0;q<fm.fuseList.Count;q++) {
				if(fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<fuseBlock>(true)[0].myUnit.classID == 81 ) {
					fuseListItem item = fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<fuseListItem>(true)[0];
					myParent.myButton.gameObject.transform.position = new Vector3(item.gameObject.transform.position.x, item.gameObject.transform.position.y, item.gameObject.transform.position.z-20);
			
					isFound = true;
			
					myParent.SetTutButtonScript( item.gameObject, fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<fuseListItem>(true)[0], "Block1Selected");
				}
			}
		} else {
			FuseMenu fm = GameObject.Find("fuse menu").GetComponent<FuseMenu>();
			fm.fuseList.gameObject.SetActive(true);
			for(int q=0;q<fm.fuseList.Count;q++) {
				if(fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<fuseBlock>(true)[0].myUnit.classID == 81 ) {
					fm.tutScroll();
					FuseListItem_IPhone item = fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(true)[0];
					isFound = true;
			
					myParent.SetTutButtonScript( item.gameObject, fm.fuseList.GetItem(q).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(true)[0], "Block1Selected");
					GameObject guyr = GameObject.Find("fuseTutAnchor");
					myParent.myButton.gameObject.transform.position = new Vector3(guyr.transform.position.x, guyr.transform.position.y, guyr.transform.position.z - 20);
					Vector3 tmp = myParent.myButton.gameObject.transform.localPosition;
					// Keeps x and y from the anchor but forces the local z to a fixed depth.
					myParent.myButton.gameObject.transform.localPosition = new Vector3(tmp.x, tmp.y, -834);
				}
			}
		}
	}
}
