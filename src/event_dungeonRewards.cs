/*
 * Lists event 11's dungeon nodes as reward rows. It picks the phone or default row prefab, then
 * instantiates one row per node, hands the node to PVERewListItem.Setup and appends the row to
 * rewardList. Nothing is added when the event or its node list is missing.
 */
using UnityEngine;

public class event_dungeonRewards : GameMenu {

	public UIScrollList rewardList;
	
	private EventManager.EventObject myEventObj;
	
	private Object rewardItemPrefab;
	
	public void Setup() {
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			rewardItemPrefab = Resources.Load("IPhone/event/PVERewListItem_IPhone");
		} else {
			rewardItemPrefab = Resources.Load("prefabs/ListItems/PVERewListItem");
		}
		
		myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(11));
		
		if (myEventObj != null && myEventObj.dungNodes != null) {
			foreach (EventManager.DungeonNode node in myEventObj.dungNodes) {
				GameObject go = (GameObject)Instantiate(rewardItemPrefab);
				go.GetComponentInChildren<PVERewListItem>().Setup(node);

				rewardList.AddItem(go);
			}
		}
	}

	public void CancelPressed() {
		Destroy(gameObject);
	}
}
