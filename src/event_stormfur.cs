/*
 * Declares a reward list, a next-time label, a next button and hold fields for an event menu. Only
 * CancelPressed acts, closing the menu through CloseMenu.
 */
using UnityEngine;

public class event_stormfur : GameMenu {
	
	
	public UIScrollList rewardList;
	public SpriteText txtNextTime;
	public GameObject buttonNext;
	
	private float holdTimeNext;
	private int holdNextHex;
	private int lastUnconqHex;
	
	public void Setup() {
	}

    private void Update()
    {
	}
	
	public void CancelPressed() {
		CloseMenu();
	}
	
	public void BattlePressed() {
       
	}
}
