/*
 * Builds a reward list for the given quest IDs. For each ID, every ResetDungeonRewards pair with
 * that key yields one row, labelled "reward: N", and the list is positioned once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class resetDungeonRewardMenu : GameMenu {
	
	public UIScrollList rewardList;
	
	private string rewardItemPrefab;
	
	public void Setup(List<int> qIDList) {
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			rewardItemPrefab = "prefabs/ListItems/ResetDungeonRewListItem";
		} else {
			rewardItemPrefab = "prefabs/ListItems/ResetDungeonRewListItem";
		}
		
		// Numbering starts at 1 and runs across all quests in order. Quest A with two rewards and
		// quest B with one give labels 1, 2 and 3.
		int entryCount = 1;
		foreach(int qid in qIDList){
			foreach (KeyValuePair<int,int> rewID in Database.questDB.ResetDungeonRewards){
				if (rewID.Key == qid) {
					GameObject go = (GameObject)Instantiate(Resources.Load(rewardItemPrefab));
					
					string txt = "reward: " + entryCount;
					go.GetComponentInChildren<ResetDungeonRewListItem>().Setup(rewID.Value, txt);
					entryCount++;
					rewardList.AddItem(go);
				}
			}
		}
		
		// Runs once, after all rows are added, rather than after each AddItem.
		rewardList.PositionItems();
	}
	
	public void CancelPressed() {
		Destroy(gameObject);
	}
	
}
