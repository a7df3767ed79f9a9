/*
 * Shows an item's rating as a progress bar fill in quarter steps: COMMON gives 0.25 and ULTIMATE
 * gives 1. NONE or an unknown value leaves the bar unchanged.
 */
using UnityEngine;

public  class ItemStarRating : MonoBehaviour {	
	public UIProgressBar progresBar;

	public enum ITEM_RATING: int {
		NONE = 0,
		COMMON = 1,
		RARE = 2,
		MYTHIC = 3,
		ULTIMATE = 4
	}

	public void SetRating(int r) {
		D.LogWarning("ITEM IS SETTING RATING: "+r);
		if(r == (int)ITEM_RATING.COMMON) {
			progresBar.Value = 0.25f;
		}else if(r == (int)ITEM_RATING.RARE) {
			progresBar.Value = 0.5f;
		}else if(r == (int)ITEM_RATING.MYTHIC) {
			progresBar.Value = 0.75f;
		}else if(r == (int)ITEM_RATING.ULTIMATE) {
			progresBar.Value = 1f;
		}
	}
}
