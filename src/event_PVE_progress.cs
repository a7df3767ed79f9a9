/*
 * Shows the progress menu of the running event, taking the bear PVE event before the black powder
 * dungeon: its name, time left, battles done out of the total, reward rows, and a countdown to the
 * next time-locked node. If neither event id is positive, Setup returns early and leaves the texts
 * unset. CalculateNextBattleTime finds the soonest unlock once, and Update then counts that value
 * down on screen about once a second.
 */
using UnityEngine;
using System;

public class event_PVE_progress : GameMenu {

	public SpriteText txtTitle;
	public SpriteText txtInstructions;

	public SpriteText txtTimeLeft;
	public SpriteText txtBattlesDone;
	public SpriteText txtBattlesTotal;
	public SpriteText txtNextBattleTime;

	private EventManager.EventObject myEventObj;

	/// <summary>
	/// tickUpdate delays the first refresh by 0.2 s and then spaces refreshes a second apart;
	/// timeTillNext starts negative so no countdown shows until a locked node is found.
	/// </summary>
	private float tickUpdate = 0.2f;
	private float timeTillNext = -10f;
	private bool aTimeSet = false;

	private UnityEngine.Object rewardItemPrefab;

	public UIScrollList rewardList;

	public void Setup(){
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA){
			//IPHONE PREFAB PRELOADED
			rewardItemPrefab = Resources.Load("IPhone/event/PVERewListItem_IPhone");
		}else{
			rewardItemPrefab = Resources.Load("prefabs/ListItems/PVERewListItem");
		}
		if(EventManager.GetEventID(EventManager.EVENT_TYPE.PVE_EVENTBEAR) > 0){
			myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.PVE_EVENTBEAR));
		}else if(EventManager.GetEventID(EventManager.EVENT_TYPE.BLACKPOWDER_DUNGEON) > 0){
			myEventObj = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.BLACKPOWDER_DUNGEON));
		}
		if(myEventObj == null){
			//the event has ended
			return;
		}
		TimeSpan timeLeftE = System.TimeSpan.FromSeconds(EventManager.GetTimeRemaining(myEventObj.type));

		if(myEventObj.dungNodes != null){
			foreach(EventManager.DungeonNode n in myEventObj.dungNodes){
				// Only nodes with a positive liID get a reward row.
				if(n.liID > 0){
					GameObject lItm = (GameObject)UnityEngine.Object.Instantiate(rewardItemPrefab);
					lItm.GetComponentInChildren<PVERewListItem>().Setup(n);
					rewardList.AddItem(lItm);
				}
			}
		}

		txtTitle.Text = myEventObj.name;

		txtTimeLeft.Text = statHold.GetTimerString((int)timeLeftE.TotalSeconds);

		txtBattlesDone.Text = EventManager.eBattlesDone.ToString();

		txtBattlesTotal.Text = "out of "+EventManager.eBattleCount.ToString();

		txtInstructions.Text = "Conquer event flags to earn bonus rewards. New flags unlock over time!";

		CalculateNextBattleTime();




	}
	void CalculateNextBattleTime(){
		aTimeSet = false;
		if(myEventObj != null){
			TimeSpan timeLeftE = System.TimeSpan.FromSeconds(EventManager.GetTimeRemaining(myEventObj.type));

			txtNextBattleTime.Text = string.Empty;
			if(myEventObj.dungNodes != null){
				// tempMin keeps the smallest remaining lock among nodes still locked: with 5000 s
				// left and timeL values 3000 and 4000, the locks are 2000 and 1000 s, so 1000
				// wins.
				float tempMin = float.MaxValue;
				float tempTime = 0f;

				if(myEventObj.dungNodes != null){
					foreach (EventManager.DungeonNode n in myEventObj.dungNodes){
						//grab the time of the node
						if(n.timeL > 0){
							tempTime = (float)timeLeftE.TotalSeconds - n.timeL;
							if(tempTime > 0){
								//this node is still locked
								//check against min
								if(tempTime < tempMin){
									aTimeSet = true;
									tempMin = tempTime;
								}
							}
						}
					}
				}
				if(tempMin > 0 && aTimeSet){
					timeTillNext = tempMin;
				}

			}

		}

	}

	void Update (){
		tickUpdate -= Time.deltaTime;
		// Each refresh shows timeTillNext and then lowers it by one with tickUpdate reset to 1 s,
		// so the count falls about one per real second; once timeTillNext goes negative the last
		// text stays.
		if(timeTillNext >= 0 && tickUpdate <= 0 && aTimeSet){
			txtNextBattleTime.Text = "New battles in "+statHold.GetTimerString((int)timeTillNext); 
			timeTillNext -=1;
			tickUpdate = 1f;
		}else if(!aTimeSet && txtNextBattleTime != null){
			txtNextBattleTime.Text = string.Empty;
		}
	}

	public void CancelPressed(){
		Destroy (gameObject);
	}

	public void BattlePressed(){
		foreach(QuestStruct g in statHold.activeQuests){
			// Focuses the hex of the first active quest that sits on an event node with an active
			// event and closes this menu; with no such quest the menu stays open.
			if(HexWorldMainManager.Instance.GetHexByID(g.hexID).IsEventNode() && HexWorldMainManager.Instance.GetHexByID(g.hexID).MyEventIsActive()){
				HexWorldMainManager.Instance.GetHexByID(g.hexID).AttemptSetFocusToThis();
				CancelPressed();
				break;
			}
		}
	}
}
