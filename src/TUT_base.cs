/*
 * Tutorial step base: once Setup links a TutorialBox, IsDone advances it and removes this
 * component.
 */
using UnityEngine;

public class TUT_base : MonoBehaviour {
	public TutorialBox myParent;
	
	public void Setup( TutorialBox abox ) {
		myParent = abox;
	}
	
	public void IsDone() {
		if( myParent != null ) {
			myParent.NextPressed();
			Destroy( this );
		}
	}
}
