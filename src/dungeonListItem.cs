/*
 * Fills one dungeon list row with the quest title and progress, plays the done icon when complete
 * or a countdown with the soon icon while the node is time-locked, and routes taps to the owning
 * menu's OpenRewards.
 */
using UnityEngine;

public class dungeonListItem :MonoBehaviour{

	public SpriteText txtName;
	public PackedSprite dIcon;

	private event_PVE_dungeonProgress parRef;

	public void Setup(event_PVE_dungeonProgress par, EventManager.DungeonNode dg, Hex aHex, string progress, bool complete){
		parRef = par;

		EventManager.EventObject myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.PVE_EVENTBEAR));

		this.GetComponent<UIListItem>().scriptWithMethodToInvoke = this;
		this.GetComponent<UIListItem>().methodToInvoke = "RewardsPressed";
		txtName.Text = Database.questDB.GetQuestByID(dg.qID).title + "\n"+progress;
		if(complete){
			dIcon.PlayAnim("done");
		}else{
			if(dg.timeL > 0){
				System.TimeSpan timeLeft = System.TimeSpan.FromSeconds(EventManager.GetTimeRemaining(myEventObj.type));
				// Example: 5000 s left in the event and timeL 3600 gives 1400 s, so the row shows
				// a countdown.
				float lockedTime = (float)timeLeft.TotalSeconds - dg.timeL;
				if(lockedTime > 0){
					txtName.Text = statHold.GetTimerString((int)lockedTime);
					dIcon.PlayAnim("soon");
				}
			}

		}





	}

	public void RewardsPressed(){
		parRef.OpenRewards();
	}
}
