/*
 * Tweens the object's colour to full or 0.2 alpha over 0.33 seconds. fadeMode drops repeated
 * requests in the same direction.
 */
using UnityEngine;

public class MapHideObject : MonoBehaviour {

	private int fadeMode;
	
	public void fadeIn(){
		
		if(fadeMode == 0) return;
		
		fadeMode = 0;
		iTween.ColorTo(gameObject, new Color(1,1,1, 1), 0.33f);
	}
		
	public void fadeOut(){
		
		if(fadeMode == 1) return;
			
		fadeMode = 1;
		fadeMode = 1;
		iTween.ColorTo(gameObject, new Color(1,1,1, 0.2f), 0.33f);
	}

	
}
