/*
 * Fills a guild PvP event panel. It looks up event 12, shows the guild flag and event points, then
 * builds one scroll-list row for each reward in pvpRew. Each reward's limited item resolves to an
 * ItemStruct whose category selects the item, store-item or unit row prefab. Each row gets the
 * kills still needed, which becomes 0 once the guild's points reach the requirement, together with
 * a top-rank requirement. The buttons open the guild menu or the multiplayer menu, or close the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class event_GPVP_progress : MonoBehaviour {

	public SpriteText txtEventName;
	public SpriteText txtPoints;
	private int killNext;
	private int currKills;
	public UIScrollList rewardItemList;
	
	private UnityEngine.Object rewardUnitPrefab;
	private UnityEngine.Object rewardItemPrefab;
	private UnityEngine.Object rewardStoreItemPrefab;
	
	private EventManager.EventObject myEventObj;
	public PackedSprite flagImg;

	public void Setup() {
		D.LogWarning("GPVP SETUP >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>", null);
		myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(12));
		
		// With no such event the panel removes itself, and the return stops the rest of setup.
		if (myEventObj == null) {
			Destroy(gameObject);
			return;
		}
		
		// These three lists run in parallel by reward index, and entryCount indexes killReq and
		// topReq in the row loop.
		List<int> killReq = new List<int>();
		List<int> topReq = new List<int>();		
		List<ItemStruct> rewList = new List<ItemStruct>();
		
		
		flagImg.PlayAnim(statHold.userInfo.guildInfo.iconID);
		
		txtPoints.Text = statHold.userInfo.guildInfo.eventPoints.ToString();
		// The guild's event points count toward each reward's kill requirement.
		currKills = statHold.userInfo.guildInfo.eventPoints;
		
		// setup the list-----------------------
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			rewardItemPrefab = Resources.Load("prefabs/ListItems/eventItemListItem");
		} else {
			rewardItemPrefab = Resources.Load("prefabs/ListItems/eventItemListItem");
		}
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			rewardUnitPrefab = Resources.Load("prefabs/ListItems/eventUnitListItem");
		} else {
			rewardUnitPrefab = Resources.Load("prefabs/ListItems/eventUnitListItem");
		}
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			rewardStoreItemPrefab = Resources.Load("prefabs/ListItems/eventStoreListItem");
		} else {
			rewardStoreItemPrefab = Resources.Load("prefabs/ListItems/eventStoreListItem");
		}
		
		if (myEventObj.pvpRew != null) {
			for (int i = 0; i < myEventObj.pvpRew.Length; i++) {
				killReq.Add(myEventObj.pvpRew[i].kills);
				topReq.Add(myEventObj.pvpRew[i].topReq);
				rewList.Add(Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(myEventObj.pvpRew[i].liID).iID));
			}
		}
		
		int entryCount = 0;
		foreach (ItemStruct rewItem in rewList) {
			GameObject go = null;
			
			// The requirement is shown whole, not as a remainder. With a requirement of 100, 150
			// points show 0 and 40 points still show 100.
			int amtNeeded = killReq[entryCount];
			if (currKills >= amtNeeded) {
				amtNeeded = 0;
			}
			
			// Categories 1–6 are items, 7, 9 and 10 are store items, and 8 is a unit. Any other
			// category builds no row but still advances entryCount.
			if (rewItem.category >= 1 && rewItem.category <= 6) {
				//is item
				go = (GameObject)Instantiate(rewardItemPrefab);
				go.GetComponentInChildren<eventItemListItem> ().Setup (rewItem, amtNeeded, topReq[entryCount]);
			} else if (rewItem.category == 7 || rewItem.category == 9 || rewItem.category == 10) {
				//is store item
				Database.storeDB.StoreImport tImp = Database.storeDB.GetStoreItem( Database.storeDB.GetStoreItemID(rewItem.id, 1));
				
				
				go = (GameObject)Instantiate(rewardStoreItemPrefab);
				
				if (go != null) {
					go.GetComponentInChildren<eventStoreListItem>().Setup(rewItem, amtNeeded, topReq[entryCount]);
				}
			} else if (rewItem.category == 8) {
				//is unit
				TavernUnitStruct usus = statHold.GetFromTavID(rewItem.val1);
				
				// A unit reward not found in the tavern leaves go null, so it gets no row.
				if (usus != default(TavernUnitStruct)) {
					if (usus.tavID <= 0) {
						// The counter advances before continue so that later rewards still line up
						// with their kill and top requirements.
						entryCount++;
						continue;
					}
					
					go = (GameObject)Instantiate(rewardUnitPrefab);
					go.SetActive(true);
					go.GetComponentInChildren<eventUnitListItem>().Setup(usus.classID, usus.name, usus.unitLevel, amtNeeded, topReq[entryCount]);
				}
			} 
			
			
			if (go != null) {
				rewardItemList.AddItem(go);
			}
			
			entryCount++;
		}
	}
	
	public void GuildPressed() {
		HexworldMenuManager.Instance.OpenGuildmenu_main();
	}
	
	public void CancelPressed() {
		Destroy(gameObject);
	}
	
	public void BattlePressed() {
		// Opens the multiplayer menu with fixed arguments, whatever the panel state.
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, true, 50f, 50f, 1, null);
	}
	
	
}
