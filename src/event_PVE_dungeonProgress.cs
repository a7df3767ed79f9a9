/*
 * Builds the event dungeon menu by resolving which hex and active quest the battle button targets,
 * then listing every dungeon node of the bear PVE event with its completed-quest count. The battle
 * button is turned off when no target is found or while the targeted node is time-locked.
 * BattlePressed acts only after Setup has set hexref and questRef. List rows call back into
 * OpenRewards, which opens the rewards panel as a child of this menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class event_PVE_dungeonProgress : GameMenu {

	private EventManager.EventObject myEventObj;

	private UnityEngine.Object dungPrefab;

	public UIScrollList rewardList;

	public GameObject battleButt;

	public SpriteText txtNextBattleName;

	private Hex hexref;

	private QuestStruct questRef;

	public void Setup (Hex h = null, QuestStruct q = null){
		if(h != null){
			hexref = h;
		}
		if(q != null){
			questRef = q;
		}
		// When either reference is still missing, the first active quest whose hex is an event
		// node with eventType 11 supplies both, replacing any argument that was given.
		if(hexref == null || questRef == null){
			foreach(QuestStruct qz in statHold.activeQuests){
				if(HexWorldMainManager.Instance.GetHexByID(qz.hexID).IsEventNode() && HexWorldMainManager.Instance.GetHexByID(qz.hexID).eventType == 11){
					hexref = HexWorldMainManager.Instance.GetHexByID(qz.hexID);
					questRef = qz;
					break;
				}
			}
		}
		if(hexref == null || questRef == null){
			//no hex or quest to be found!
			battleButt.SetActive(false);
		}
		if(questRef != null){
			txtNextBattleName.Text = questRef.title;
		}

		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			//load prefab mobile
			dungPrefab = Resources.Load("prefabs/ListItems/dungeonListItem");
		}else{
			//load prefab web
			dungPrefab = Resources.Load("prefabs/ListItems/dungeonListItem");
		}
		// Without a positive event id no event info is fetched, and a null myEventObj ends Setup
		// before any rows are built.
		if(EventManager.GetEventID(EventManager.EVENT_TYPE.PVE_EVENTBEAR) > 0){
			myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.PVE_EVENTBEAR));
		}
		if(myEventObj == null){
			//the event has ended
			return;
		}
		TimeSpan timeLeftE = System.TimeSpan.FromSeconds(EventManager.GetTimeRemaining(myEventObj.type));
		
		if(myEventObj.dungNodes != null){
			List<int> completedQuests = statHold.GetCompletedQuestIDList();

			//parse each battle node
			//figure out which battles are completed
			foreach(EventManager.DungeonNode n in myEventObj.dungNodes){
				QuestStruct lTestQuest = Database.questDB.GetQuestByID (n.qID);
				int dgnCompCount = 0;

				// Only the node for the targeted quest can disable the battle button: with 3000 s
				// left in the event and timeL 1000, lockedTime is 2000, so that node is still
				// locked.
				if(questRef != null && n.qID == questRef.id){
					if(n.timeL > 0){
						TimeSpan timeLeft = System.TimeSpan.FromSeconds(EventManager.GetTimeRemaining(myEventObj.type));
						float lockedTime = (float)timeLeft.TotalSeconds - n.timeL;

						if(lockedTime > 0){
							battleButt.SetActive(false);
						}
					}
				}

				bool isComplete = false;
				// Walks n.i quests along the chain that starts at the node's quest and counts
				// those already completed; once the chain yields null, later iterations count
				// nothing.
				for (int ii=1; ii<=n.i;ii++){
					if(lTestQuest != null){
						if(completedQuests.Contains(lTestQuest.id)){
							dgnCompCount++;
						}
						lTestQuest = Database.questDB.GetNextQuestInfo(lTestQuest);
					}
				}
				// For n.i of 3 with two completed quests this reads 2/3 and the node is not
				// complete; three or more marks it complete.
				string dgnProgressStr = string.Empty+dgnCompCount+"/"+n.i;
				//increment the proper amt if completed

				if(dgnCompCount >= n.i){
					isComplete = true;
				}

				//create list item with dungNode
				GameObject lItm = (GameObject)UnityEngine.Object.Instantiate(dungPrefab);
				lItm.GetComponentInChildren<dungeonListItem>().Setup(this, n, hexref, dgnProgressStr, isComplete);
				rewardList.AddItem(lItm);
			}

		}

	}

	public void OpenRewards(){
		GameObject lTempGO;
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			//mobile prefab
			lTempGO =  (GameObject)UnityEngine.Object.Instantiate(Resources.Load("eventMenu/event_dungeonRewards"));
			// On phone-quality screens the rewards panel is shown at half scale.
			lTempGO.transform.localScale = new Vector3(0.5f,0.5f,1f);
		}else{
			//web prefab
			lTempGO =  (GameObject)UnityEngine.Object.Instantiate(Resources.Load("eventMenu/event_dungeonRewards"));
		}
		lTempGO.GetComponentInChildren<event_dungeonRewards>().Setup();
		//give name for destruction
		lTempGO.name = "pveDungeonRewards";
		// Parenting to this menu means the Destroy in CancelPressed also removes the rewards
		// panel.
		lTempGO.transform.parent = gameObject.transform;
		lTempGO.transform.localPosition = new Vector3(0,0,-200);
	}

	public void CancelPressed(){
		Destroy (gameObject);
	}

	public void BattlePressed(){
		// Does nothing unless both a hex and a quest are set; otherwise it focuses the map on that
		// hex and opens pre-battle selection for that quest.
		if(hexref != null && questRef != null){
			HexWorldMainManager.Instance.GetHexByID (hexref.id).AttemptSetFocusToThis();
			HexworldMenuManager.Instance.OpenPreBattleSelectMenu(hexref,questRef);
		}
	}


}
