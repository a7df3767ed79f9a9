/*
 * Shows the quest's reward items as a scrolling list after the first reward menu, then returns to
 * the world loader scene when the player collects. Setup loads the list-item prefab for the
 * current quality level and expands each reward entry into one list item per unit of quantity. It
 * also hides the collect button, which Update shows after 0.7 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexBattleRewardMenu2 : GameMenu
{
    
    public UIScrollList rewardItemList;
    private int questID = -10;
    bool isMulti = false;
    Object rewardItemPrefab;

    public GameObject collectButt;
   
    float timeToShow = .7f;

	public void Setup()
    {
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            rewardItemPrefab = Resources.Load("IPhone/rewardItemListItem_IPhone");
        }
        else
        {
            rewardItemPrefab = Resources.Load("prefabs/ListItems/rewardItemListItem");
        }
        
        questID = BattleOverData.completedQuestID;

        List<ItemStruct> rewards = new List<ItemStruct>();

        collectButt.SetActive(false);

        if (questID >= 0)
        {
            QuestStruct qStr = Database.questDB.GetQuestByID(questID);
            QuestRewardStructs qrStr = Database.questDB.GetQuestRewards(questID);

            // Each reward entry is repeated by its quantity, so 3 of one item produces three
            // separate list items. A negative quest ID leaves the list empty.
            foreach (InvItemStruct ist in qrStr.rewardItems)
            {
                for (int i = 0; i < ist.quantity; i++)
                {
                    rewards.Add(ist.item);
                }
            }
        }


        foreach (ItemStruct rItem in rewards)
        {
            GameObject gObj = (GameObject)GameObject.Instantiate(rewardItemPrefab);
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                // The item scale depends on the quality level: 1.46 with the phone prefab and 0.9
                // otherwise.
                gObj.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(1.46f, 1.46f, 1);
            }
            else
            {
                gObj.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(.9f, .9f, 1);
            }
            gObj.GetComponentInChildren<ItemListItem>().Setup(rItem);
            rewardItemList.AddItem(gObj);
        }
	}

    void Update()
    {
            if (timeToShow <= 0f && !collectButt.active)
                collectButt.SetActive(true);
            else
                timeToShow -= Time.deltaTime;
    }

    public void CollectLoot()
    {
        // Plays the collect sound, frees unreferenced assets and loads hexWorldLoader.
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.collect_spoils));
        Resources.UnloadUnusedAssets();
            Application.LoadLevel("hexWorldLoader");
    }
}
