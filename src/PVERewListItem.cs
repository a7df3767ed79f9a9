/*
 * Fills a dungeon reward row from a dungeon node: the limited item's name and avatar, the battle's
 * quest title, victories counted over the node's quest chain, and an earned or locked state based
 * on whether the player holds the item's key. Update rewrites the battle texts with an unlock
 * countdown while timeTillUnlock is positive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVERewListItem : MonoBehaviour {
	public SpriteText txtName;
	public SpriteText txtBattname;
	public SpriteText txtBattles;
	public GameObject bottPart;
	public GameObject earnedGO;
	public GameObject shadeGO;
	
	public GameObject timeIcon;
	public PackedSpriteSelector avatar;
	public PackedSpriteSelector avatarItems;
	public avatarLoader avatarHero;
	
	private EventManager.DungeonNode myReward;
	
	private float timeTillUnlock;
	private float timetick = 0.1f;
	
	// Use this for initialization
	public void Setup (EventManager.DungeonNode pveR) {
		myReward = pveR;

		ItemStruct itemAnim = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(myReward.liID).iID);
			
		if(itemAnim != default(ItemStruct)) {
			bool found = false;

			// Hero rewards use the tavern unit's class avatar; other items try the large sprite
			// and fall back to the small item sprite when SetSprite returns false.
			if (itemAnim.category == (int)shopCategories.hero) { //hero icon
				found = true;
				avatarItems.gameObject.transform.Translate(new Vector3(0, 0, 90));
				avatar.gameObject.transform.Translate(new Vector3(0, 0, 90));

				TavernUnitStruct tus = statHold.GetFromTavID(itemAnim.val1);

				avatarHero.SetSprite(tus.classID);
			} else {
				avatarHero.gameObject.transform.Translate(new Vector3(0, 0, 90));
				found = avatar.SetSprite(Database.itemDB.GetItemAvatar(Database.itemDB.GetLimitedItem(myReward.liID).iID));
								
				if(!found) { //small icon
					avatar.gameObject.transform.Translate(new Vector3(0, 0, 90));
					avatarItems.SetSprite(Database.itemDB.GetItemAvatar(Database.itemDB.GetLimitedItem(myReward.liID).iID));
				}
			}
		}
		
		//calculate number of battles won
		Hex nHex = HexWorldMainManager.Instance.GetHexByNodeID(pveR.node);
		KeyValuePair<int, int> hexQuestProgress = Database.questDB.GetRemainingHexQuests(nHex.id);

		txtBattname.Text = Database.questDB.GetQuestByID(pveR.qID).title;
		txtName.Text = itemAnim.name;
		
		QuestStruct completedQuestHolder = Database.questDB.GetQuestByID(pveR.qID);
		
		//can be more efficient
		int victories = 0;
		System.Collections.Generic.List<int> completed = statHold.GetCompletedQuestIDList();
		
		// Walks pveR.i quests from the node's quest along GetNextQuestInfo and counts each one
		// that is in the completed list; a null next quest stops the counting. E.g. i = 3 with the
		// first and third completed gives 2.
		for (int i=1; i<=pveR.i; i++) {
			if (completedQuestHolder != null) {
				if (completed.Contains(completedQuestHolder.id))
					victories++;
													
				completedQuestHolder = Database.questDB.GetNextQuestInfo(completedQuestHolder);
				
			}
		}
		
		// Shown as victories over the node's battle count, e.g. 2/5.
		txtBattles.Text = victories + "/" + pveR.bats;
				
		bool unlocked = false;
		
		if (!statHold.UserHasKey(Database.itemDB.GetLimitedItem(myReward.liID).kID)) {
			bottPart.transform.Translate(new Vector3(0, 0, -60));
		} else {
			unlocked = true;
			earnedGO.transform.Translate(new Vector3(0,0,-60));
		}
	}

	void Update () {
		if(timeTillUnlock > 0) {
			timetick += Time.deltaTime;
			timeTillUnlock -= Time.deltaTime;

			if(timetick > 0) {
				// The remaining seconds are truncated to an int before formatting.
				txtBattles.Text = string.Empty + statHold.GetTimerString((int)timeTillUnlock);	
				txtBattname.Text = "Unlocks in";
				timetick = 0;
			}
		}
	}																								
}
