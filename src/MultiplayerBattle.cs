/*
 * Shows a matchmade multiplayer opponent and the rewards for fighting them, then hands that match
 * to the pre-battle menu. Setup hides the fight button and asks the server for an opponent; the
 * result comes back through MatchFound, which fills the enemy unit lists, writes shield and coin
 * rewards into BattleLoadData, and shows the fight button if units arrived. RefreshPressed reruns
 * Setup after a coin check. FightPressed forwards the opponent id, units, map, unit cap and mode
 * flags that MatchFound stored. During a pvp event in invasion mode, MatchFound swaps in the event
 * map and adds an invasion unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerBattle : GameMenu
{
    public List<UIScrollList> nmyLists;
	/// <summary>
	/// Each scroll list takes at most this many unit items before later units go to the next list.
	/// </summary>
	public int nmyList_Max = 2;
    public int chosenMapID = 0;
    public int mapMaxUnits;

    /// <summary>
    /// -10 is also the forceID that RefreshPressed passes to Setup.
    /// </summary>
    public int oppID = -10;
	public List<UnitStruct> nmyUnits = new List<UnitStruct>();

    public UIButton buttFight;    
    public SpriteText txtCoinCost;
    public SpriteText m_EnemyName;
    public SpriteText m_SpoilCoins;
    public SpriteText m_EnemyPower;
    public SpriteText m_SpoilStones;
	public SpriteText m_SpoilCoinBonus;
    public SpriteText m_EnemyDivision;
    public SpriteText m_SpoilShields;
    public PackedSpriteSelector m_GaiaStoneSelector;
   
    private Database.multiplayerDB.Divisions tempDiv;
    public PackedSpriteSelector m_EnemyLeague;
    private bool isrev = false;
    private bool isInvasion = false;

    public GameObject buttRefresh;
    public PackedSprite left_arrow;
    public PackedSprite right_arrow;

    /// <summary>
    /// The fight button stays hidden until MatchFound receives a non-empty unit list, so a fight
    /// cannot start on a stale or empty match.
    /// </summary>
    public void Setup(int forceID, bool isrev, bool iisInvasion = false)
    {
        buttFight.gameObject.SetActive(false);
        this.isrev = isrev;
        this.isInvasion = iisInvasion;
        this.tempDiv = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies);
        ServerManager.Instance.GetMatchMakingOpponent(forceID);
        this.txtCoinCost.Text = Database.multiplayerDB.GetRefreshCost().ToString();
    }

	// Update is called once per frame
	void Update () {
		// Only the first list drives the scroll arrows.
		if (this.nmyLists.Count > 0)
		{
			Global.UpdateListArrows(this.nmyLists[0], this.left_arrow, this.right_arrow);
		}
    }
    
    public void FightPressed()
    {
		HexworldMenuManager.Instance.OpenPreBattleSelectMenuMulti(this.oppID,this.nmyUnits,this.chosenMapID, this.mapMaxUnits, this.isrev, this.isInvasion);
    }

    public void RefreshPressed()
    {
        int cost = Database.multiplayerDB.GetRefreshCost();

        // A refresh is refused when coins fall short, and the message shows the gap; for example,
        // a cost of 100 with 30 coins reports 70 more gold.
        if (statHold.userCurrency.coin < cost)
        {
            int moreGold = cost - statHold.userCurrency.coin;

            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Refresh!", "You need " + moreGold + " more gold! Face the last challenger, or visit the shop?", "vault", 50, 50);
            return;
        }
        
        // Refreshing passes false for both flags, so a refreshed match runs in neither rev nor
        // invasion mode.
        Setup(-10, false, false);
    }

    public void CancelPressed()
    {
        Destroy(this.gameObject);
    }

    public void MatchFound(int oppID, List<UnitStruct> nmys, UserInfo opponent)
    {
        this.oppID = oppID;        

        // Elo-style logistic curve on the trophy gap, scaled to 38 and offset by 1. Equal trophies
        // give 38/2+1 = 20. Being 400 trophies ahead gives 38/11+1 ≈ 4.45, which truncates to 4.
        float power = ((float)38 / ((float)1 + Mathf.Pow((float)10, (float)(statHold.userInfo.trophies - opponent.trophies) / (float)400)) + (float)1);
        int myShieldBase = (int)power;

        this.m_SpoilCoinBonus.Text = "0";


        if (this.m_GaiaStoneSelector != null)
        {
            this.m_GaiaStoneSelector.PickRandom(true);
        }

        // The stored reward is the base value, while the label shows base+1.
        BattleLoadData.multiShieldReward = myShieldBase;

        int myShield = myShieldBase + 1;

        this.m_SpoilShields.Text = myShield.ToString();

        this.nmyUnits = nmys;
		// A random map is drawn for each match, and its unit cap limits how many enemy units are
		// listed.
		this.chosenMapID = Database.multiplayerDB.GetRandomMapID();
		this.mapMaxUnits = Database.multiplayerDB.GetMaxUnits(this.chosenMapID);

        //intercept if EVENT PVP BATTLE
        if (EventManager.GetEventID(19 /* pvp */) > 0 && this.isInvasion == true)
        {
            // Only the first event match records the forced opponent, time block and a zeroed
            // victory count, then syncs the user data to the server.
            if (EventManager.valentineForcePVPID <= 0)//first time
            {                
                EventManager.valentineForcePVPID = this.oppID;
                EventManager.valBlock = EventManager.GetValentineTimeBlock();
                EventManager.valVic = 0;

                ServerManager.Instance.SendUserJson();
            }
            // The event map replaces the random one, and the unit cap is fixed at 6.
            this.chosenMapID = EventManager.GetEventInfo(EventManager.GetEventID(19/* pvp */)).invadeInfo.mID;

            this.mapMaxUnits = 6;
            this.nmyUnits = EventManager.AddInvasionUnit(this.nmyUnits);
        }

		// Old items are cleared so that a refresh does not stack units onto the previous
		// opponent's.
		if (this.nmyLists != null && this.nmyLists.Count > 0) {
			foreach(UIScrollList list in this.nmyLists)
			{
				if(list.Count > 0)
				{
					list.ClearList(true);
				}
			}
		}

		// The hidden-unit count depends on the player's own trophy division, not the opponent's.
		Database.multiplayerDB.Divisions enemyDiv = Database.multiplayerDB.GetDivision (statHold.userInfo.trophies);

		int ghostShow = 0;

		// Higher tiers hide more units: bronze hides none and dragonglass hides 5. Unlisted names
		// leave the count at 0.
		switch (enemyDiv.name.ToLower()) {
		case "bronze":
			ghostShow = 0;
			break;
		case "steel":
		case "steel ii":
		case "steel iii":
			ghostShow = 1;
			break;
		case "gold":
		case "gold ii":
		case "gold iii":
			ghostShow = 2;
			break;
		case "black iron":
		case "black iron ii":
		case "black iron iii":
			ghostShow = 3;
			break;
		case "caersteel":
		case "caersteel ii":
		case "caersteel iii":
			ghostShow = 4;
			break;
		case "dragonglass":
			ghostShow = 5;
			break;
		default:
			break;
		}

        int power1 = 0;
        int nmyItem = 0;
        foreach (UnitStruct eachNme in this.nmyUnits)
        {            
			GameObject listItem;
			if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				listItem = (GameObject)Instantiate (Resources.Load ("IPhone/MultiUnitListItemBig_IPhone")); 
			}
			else
			{
				listItem = (GameObject)Instantiate (Resources.Load ("prefabs/ListItems/multiUnitListItem")); 
			}
                     

            listItem.GetComponentInChildren<MultiUnitListItem>().Setup(eachNme, false);

            listItem.GetComponentInChildren<UIListItem>().isDraggable = false;

            listItem.GetComponentInChildren<UIListItem>().scriptWithMethodToInvoke = null;
            listItem.GetComponentInChildren<UIListItem>().methodToInvoke = string.Empty;

			// Every item from index 6-ghostShow onward is masked. For example, gold (2) masks
			// index 4, index 5 and any later item.
			if (ghostShow > 0 && nmyItem >= (6 - ghostShow)) {

				MultiUnitListItem multiItem = listItem.GetComponentsInChildren<MultiUnitListItem> (true) [0];
				if (multiItem != null) {
					if (multiItem.avatar != null) { //regular iphone or ipad
						multiItem.avatar.SetSprite ("hidden");
					} else if (multiItem.avatar_small != null) { //iphone 5
						multiItem.avatar_small.SetSprite ("hidden");
					}
					if (multiItem.txtName != null) {
						multiItem.txtName.Text = " nder";
					}
				}
			}

			// The item goes into the first list with room. If every list is full, it is added to
			// none but still counts toward power.
			if (this.nmyLists != null && this.nmyLists.Count > 0) {
				foreach (UIScrollList list in this.nmyLists) {
					if(list.Count < this.nmyList_Max)
					{
						list.AddItem(listItem);
						break;						
					}
				}
			}

            // Hidden units still add their value to the displayed enemy power.
            power1 += eachNme.GetOvrValue();
            nmyItem++;

            // Invasion ignores the map cap and stops after seven units. Other modes stop at
            // mapMaxUnits.
            if (nmyItem >= this.mapMaxUnits && this.isInvasion == false)
                break;
            else if(nmyItem >= 7 && this.isInvasion == true)
                break;
        }
        m_EnemyPower.Text = power1.ToString();

        // The division badge falls back to the "none" sprite when the opponent's division has no
        // resource.
        Database.multiplayerDB.Divisions enemyDivision = Database.multiplayerDB.GetDivision(opponent.trophies);
        if (enemyDivision != null)
        {
            this.m_EnemyDivision.Text = enemyDivision.name;

            if(this.m_EnemyLeague != null)
            {
                if(String.IsNullOrEmpty(enemyDivision.resource))
                {
                    this.m_EnemyLeague.SetSprite("none");
                }
                else
                {
                    this.m_EnemyLeague.SetSprite(enemyDivision.resource);
                }

            }
        }

		// The bonus is power^0.8, truncated; for example, power 1000 gives about 251.19, so 251.
		// The steal amount comes from the player's own division, and the stored reward is the sum
		// of the two.
		int coinBonus = (int)Mathf.Pow ((float)power1, (float)0.8);
        int coinSteal = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).coinStealAmount;
        string name = BadwordsFilter.CheckForBadWords(opponent.displayName);
        this.m_EnemyName.Text = name;
        this.m_SpoilCoins.Text = coinSteal.ToString();
        this.m_SpoilCoinBonus.Text = coinBonus.ToString();
        BattleLoadData.multiCoinReward = coinBonus + coinSteal;

        // This checks the received list, before any invasion unit was added.
        if (nmys.Count > 0)
        {
            buttFight.gameObject.SetActive(true);
        }
    }
}
