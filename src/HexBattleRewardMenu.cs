/*
 * Shows the end-of-battle rewards: coin and shield totals plus a scrolling list of units with the
 * experience they gained. Setup handles a finished quest or a plain battle, reading shared results
 * from BattleOverData and quest rewards from the database. MultiSetup instead takes the coin and
 * shield values as arguments. Update reveals the collect button after a delay, nudges it on quest
 * 1, scrolls long unit lists and updates the arrows. CollectLoot either hands off to the item
 * reward menu when the quest grants items, or unloads assets and loads the hexWorldLoader scene.
 */
using UnityEngine;

public class HexBattleRewardMenu : GameMenu
{
    /// <summary>
    /// Coin and gem totals built in Setup. It starts at zero, so a battle without a quest shows
    /// only the coins earned in battle.
    /// </summary>
    private CurrencyStruct rewards = new CurrencyStruct(0, 0);
    
    public SpriteText txtCoin;
    public SpriteText txtShield;
    public UIScrollList rewardItemList;
    public UIScrollList rewardLevelUpList;
    /// <summary>
    /// Starts negative; Setup replaces it with the completed quest's ID, where a negative value
    /// means no quest.
    /// </summary>
    private int questID = -10;
    bool isMulti = false;
    public GameObject shieldSection;
    public GameObject coinSection;
    public GameObject collectButt;
    public GameObject crownSection;
    float bloopTimer = 0f;
    Object rewardUnitPrefab;
    /// <summary>
    /// Seconds before the collect button is shown; Update counts it down.
    /// </summary>
    float timeToShow = 1.25f;

	public PackedSprite left_arrow1;
    public PackedSprite left_arrow2;
    public PackedSprite right_arrow1;
    public PackedSprite right_arrow2;
    
    float waitTime = 0;
    /// <summary>
    /// Set when the quest grants reward items, so that CollectLoot opens the second reward menu
    /// instead of leaving the battle.
    /// </summary>
    bool showRewardsNext = false;

    void Awake()
    {

        // Phone quality levels use a separate unit list-item prefab, and both Setup and MultiSetup
        // instantiate whichever one is loaded here.
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            rewardUnitPrefab = Resources.Load("IPhone/RewardUnitLI_IPhone");
        }
        else
        {
            rewardUnitPrefab = Resources.Load("prefabs/ListItems/rewardUnitListItem");
        }
    }

	public void Setup()
    {
        FTUE_tutSendHelper.SendCollectData("load collect menu", 5);
        
        questID = BattleOverData.completedQuestID;
        // Kept hidden until Update's timeToShow delay has elapsed.
        collectButt.SetActive(false);

        if (questID >= 0)
        {
            QuestStruct qStr = Database.questDB.GetQuestByID(questID);
            rewards = new CurrencyStruct(qStr.rewardCoin, qStr.rewardGem);

            QuestRewardStructs qrStr = Database.questDB.GetQuestRewards(questID);

            shieldSection.SetActive(false);
            // Hides the coin section only when battle coins were earned but the quest coin reward
            // brings the total to zero or less, for example 50 earned with a quest reward of -50.
            if (BattleOverData.numCoinsEarned > 0 && rewards.coin + BattleOverData.numCoinsEarned <= 0)
            {
                coinSection.SetActive(false);
            }
            txtShield.Text = rewards.gem.ToString();


            if (qrStr.rewardItems.Count > 0)
            {
                showRewardsNext = true;
            }

        }
        else
        {
        }

        // Battle coins are capped at statHold.thiefStealMax before being added, and the capped
        // value is written back into BattleOverData. For example, 500 earned with a cap of 300
        // becomes 300, and a quest reward of 100 then shows 400.
        if (BattleOverData.numCoinsEarned > statHold.thiefStealMax)
        {
            BattleOverData.numCoinsEarned = statHold.thiefStealMax;
        }
        rewards.coin += BattleOverData.numCoinsEarned;
        if (rewards.coin > 0)
        {
            txtCoin.Text = rewards.coin.ToString();
        }
        else
        {
            // A zero or negative total shows no number rather than 0.
            txtCoin.Text = string.Empty;
        }

        foreach (BattleOverCharResult getter in BattleOverData.charResults)
        {
            if (getter.id > 0)
            {
                UnitStruct unitData = statHold.GetUnitInfoByID(getter.id);

                if (unitData != default(UnitStruct))
                {
                    if (unitData.id <= 0) continue;
                    // Works back to the unit's experience before the battle: 1200 now minus 200
                    // gained gives 1000. The list item gets that pre-battle level and exp, with
                    // the gain passed separately.
                    int exp = unitData.exp - getter.expGained;
                    GameObject gObj = (GameObject)GameObject.Instantiate(rewardUnitPrefab);
                    gObj.SetActive(true);
                    gObj.GetComponentInChildren<RewardUnitLevel>().Setup(unitData.classID, unitData.name, statHold.GetCappedLevel(exp, Database.classDB.GetClassInfoByID(unitData.classID).rank),
                    exp, getter.expGained, false, unitData.isAlive, true, false);
                    EzListSaver.AddToList(rewardLevelUpList, gObj);
                }
            }
        }
        // Reward units are added only for a quest ID above zero, while the quest block above also
        // accepts zero. They are shown with no experience gained.
        if (questID > 0)
        {
            QuestStruct qStr = Database.questDB.GetQuestByID(questID);
            QuestRewardStructs qrStr = Database.questDB.GetQuestRewards(qStr.id);
            if (qrStr.rewardUnit != null)
            {
                foreach (UnitStruct _unit in qrStr.rewardUnit)
                {
                    GameObject gObj = (GameObject)GameObject.Instantiate(rewardUnitPrefab);
                    gObj.SetActive(true);
                    gObj.GetComponentInChildren<RewardUnitLevel>().Setup(_unit.classID, _unit.name, statHold.GetCappedLevel(_unit.exp, Database.classDB.GetClassInfoByID(_unit.classID).rank),
                    _unit.exp, 0, true, _unit.isAlive, true, false);
                    EzListSaver.AddToList(rewardLevelUpList, gObj);
                }
            }
        }
        else if (questID < 0)
        {
        }
        // The guild unit used in combat, if any, is appended last with the final Setup flag set,
        // which no other entry in this list sets.
        if (GuildStathold.lastGuildUnitCombatUsed != default(UnitStruct))
        {
            GameObject gObj = (GameObject)GameObject.Instantiate(rewardUnitPrefab);
            gObj.SetActive(true);
            gObj.GetComponentInChildren<RewardUnitLevel>().Setup(GuildStathold.lastGuildUnitCombatUsed.classID, GuildStathold.lastGuildUnitCombatUsed.name, statHold.GetCappedLevel(GuildStathold.lastGuildUnitCombatUsed.exp, Database.classDB.GetClassInfoByID(GuildStathold.lastGuildUnitCombatUsed.classID).rank),
                GuildStathold.lastGuildUnitCombatUsed.exp, 0, true, GuildStathold.lastGuildUnitCombatUsed.isAlive, true, true);
            EzListSaver.AddToList(rewardLevelUpList, gObj);
        }

        if (rewardLevelUpList.Count > 1)
        {
        }
	}

    public void MultiSetup(int coinR, int shieldR, int itemR)
    {
        // The shield count is displayed one higher than the value passed in; coins get the same
        // thiefStealMax cap as in Setup.
        shieldR += 1;
        crownSection.SetActive(false);
        isMulti = true;
        if (BattleOverData.numCoinsEarned > statHold.thiefStealMax)
        {
            BattleOverData.numCoinsEarned = statHold.thiefStealMax;
        }
        coinR += BattleOverData.numCoinsEarned;
        txtCoin.Text = coinR.ToString();
        txtShield.Text = shieldR.ToString();

        foreach (BattleOverCharResult getter in BattleOverData.charResults)
        {
            if (getter.id > 0)
            {
                UnitStruct unitData = statHold.GetUnitInfoByID(getter.id);
                // No default-struct check is made here; a unit whose ID is 0 or below is simply
                // skipped.
                if (unitData.id <= 0) continue;
                GameObject gObj = (GameObject)GameObject.Instantiate(rewardUnitPrefab);
                // The item is added to the list before its Setup runs, whereas Setup adds items
                // through EzListSaver after configuring them.
                rewardLevelUpList.AddItem(gObj);
                int exp = unitData.exp - getter.expGained;
                gObj.SetActive(true);
                gObj.GetComponentInChildren<RewardUnitLevel>().Setup(unitData.classID, unitData.name, statHold.GetCappedLevel(exp, Database.classDB.GetClassInfoByID(unitData.classID).rank),
                    exp, getter.expGained, false, unitData.isAlive, true, false);
            }
        }
        if (rewardLevelUpList.Count > 1)
        {
        }
    }

    public void CollectLoot()
    {
        // When quest items are pending, this menu hands over to the second reward menu, found on
        // the BattleRewardManager object, and destroys itself, leaving the scene change to that
        // menu.
        if (showRewardsNext)
        {
            FTUE_tutSendHelper.SendCollectData("press collect", 6);
            BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.collect_spoils));
            GameObject.Find("BattleRewardManager").GetComponent<BattleRewardManager>().OpenBattleRewardMenu2();
            GameObject.Destroy(gameObject);
            return;
        }
        // Frees unreferenced assets before loading the world loader scene.
        Resources.UnloadUnusedAssets();

            Application.LoadLevel("hexWorldLoader");
    }

    public void CloseMenu()
    {

    }

    void Update()
    {
        // On quest 1, the visible collect button is bloop-touched every 0.7 seconds.
        if(collectButt.active && BattleOverData.completedQuestID == 1)
        {
            bloopTimer -= Time.deltaTime;
            if(bloopTimer < 0)
            {
                bloopTimer = .7f;
                collectButt.GetComponentInChildren<MouseBloop>().m_Touched = true;
            }
        }

            // Once the delay is used up, the button is switched on a single time. The else branch
            // keeps decrementing timeToShow after the button is visible.
            if (timeToShow <= 0f && !collectButt.active)
                collectButt.SetActive(true);
            else
                timeToShow -= Time.deltaTime;

            // After about 0.1 seconds, a list of more than three units is scrolled to its third
            // entry over 0.3 seconds. This runs once, because waitTime stops growing after that.
            if(waitTime < .1f)
            {
                waitTime += Time.deltaTime;
                if(waitTime >= .1f && rewardLevelUpList.Count > 3)
                {
                    rewardLevelUpList.ScrollToItem(2, .3f);
                }
            }

            Global.UpdateListArrows(rewardLevelUpList, left_arrow1, right_arrow1);
            Global.UpdateListArrows(rewardItemList, left_arrow2, right_arrow2);
    }
}
