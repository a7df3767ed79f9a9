/*
 * Shows one unit in the pre-battle selection list (avatar, rank, name, power, level and class)
 * with an HP bar that Update fills upward while the unit heals over time. Setup must run first: it
 * stores the unit and the parent menu, reads current and max HP and the time left to heal, and
 * wires the heal and cancel buttons by method name. Each frame, Update advances a timer,
 * recomputes the shown HP and the whole seconds left in tl, and GetHealCost and HealPressed price
 * an instant heal from those. HealPressed sets the unit to full HP, fills the bar and sends the
 * speed-up to the server, while StopUnit hands deselection back to the parent menu.
 */
using UnityEngine;

public class PrebattleListItem : MonoBehaviour
{
	public UnitStruct unitInfo;
	public SpriteText txtName;
	public SpriteText txtPower;
	public SpriteText txtLvlClass;
	public SpriteText txtHealCost;
	public SpriteText txthp;
	
	public UIProgressBar hpBar;
	public PackedSprite rank;
	public PackedSpriteSelector avatar;
	
	public UIButton cancelButt;
	public UIButton healButt;
	
	/// <summary>
	/// Parent menu given to Setup; StopUnit reports the deselected unit's id to it.
	/// </summary>
	ICharacterSelectMenu holdPar;
 	/// <summary>
 	/// hp, maxHP and missingHP are captured in Setup and drive Update's animation; missingHP is the
 	/// gap between them.
 	/// </summary>
 	private int hp;
    private int missingHP;
    private int maxHP;
    private float timeToHeal;
    /// <summary>
    /// Seconds accumulated by Update since Setup; divided by timeToHeal to get the fraction of
    /// healing done.
    /// </summary>
    private float timePassed;
    private float timeperc;
    private int showHP;
    private float hpVal;
    /// <summary>
    /// Whole seconds left to heal, refreshed in Update as timeToHeal minus timePassed; it stays 0
    /// until Update has run with hp below maxHP, so GetHealCost returns 0 until then.
    /// </summary>
    private int tl;
	
	public void Setup(UnitStruct us , ICharacterSelectMenu holdPar, bool isGBorrowed = false)
	{
		// The buttons call their handlers by method name, so the strings must match HealPressed
		// and StopUnit exactly.
		healButt.scriptWithMethodToInvoke = this;
		healButt.methodToInvoke = "HealPressed";
		this.holdPar = holdPar;
		this.unitInfo = us;
		
		avatar.SetSprite(Database.classDB.unitAvatarsSmall[ (int)us.classID ]);
		 rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID((int)us.classID).rank));

        //<- this is quite a hack, but we ahve to show the unit, with the visual HP for the unit. 
        hp = us.GetCurrHP();
        maxHP = us.GetStatsWithItems().maxHP;
        missingHP = maxHP - hp;
        txthp.Text = "HP " + hp + "/" + maxHP;
        // Both sides are cast to float because integer division would give 0 for any hp below
        // maxHP; hp 30 of maxHP 120 gives 0.25.
        float val = ((float)hp / (float)maxHP);
        hpBar.Value = val;
        if (hp < maxHP)
        {
            // timeToHeal feeds Update's animation, while the cost label here uses the unit's own
            // GetTimeLeft, with anything not above 0 treated as 0.
            timeToHeal = formulaHold.GetTimeLeftForHP(us, hp, maxHP);
            int calTime = 0;
            if (us.GetTimeLeft() > 0)
            {
                calTime = (int) us.GetTimeLeft();
            }
            txtHealCost.Text = "+" + formulaHold.GetTimeCost(calTime).ToString();
        }
        else
        {
            // At full HP the heal button is shifted 9000 along z, away from its place, and Update
            // does nothing because hp is not below maxHP.
            this.healButt.transform.Translate(new Vector3(0, 0, -9000));
        }

if(isGBorrowed)
{
    // Borrowed units tint the first UIListItem found among the children, inactive ones included
    // because of the true argument.
    this.gameObject.GetComponentsInChildren<UIListItem>(true)[0].SetColor(new Color(0.99f,0.6f,0.38f));
}
		cancelButt.scriptWithMethodToInvoke = this;
		cancelButt.methodToInvoke = "StopUnit";
		
		txtName.Text = us.name;
		txtPower.Text = us.GetOvrValue().ToString();

        // Shown level comes from experience capped by the class rank, not from a stored level.
        int useLvl = statHold.GetCappedLevel(us.exp, (int)Database.classDB.GetClassInfoByID((int)us.classID).rank);

		txtLvlClass.Text = "lvl " + useLvl + " " + Database.classDB.GetClassInfoByID((int)us.classID).name;
    }

    /// <summary>
    /// Reads the bar, so the answer follows Update's animated progress rather than any server
    /// state.
    /// </summary>
    public bool IsHealing()
    {
        if (this.hpBar.Value >= 1)
        {
            return false; //<- no need to Heal, we've healed a full hp
        }
        return true; //<- we are healing
    }

    /// <summary>
    /// Uses tl from Update, so the price falls as the timer runs and is 0 once no time is left.
    /// </summary>
    public int GetHealCost()
    {
        if (tl > 0)
        {
            return formulaHold.GetTimeCost(tl);
        }
        return 0;
    }

    public void HealPressed()
    {
        // Time left is recomputed from the unit's current data, not from the animation timer;
        // nothing happens when no healing time remains.
        int timeLeftToHeal = formulaHold.GetTimeLeftForHP(unitInfo, unitInfo.GetCurrHP(), unitInfo.GetStatsWithItems().maxHP);
        if (timeLeftToHeal <= 0)
        {
            return;
        }

        int cost = formulaHold.GetTimeCost(timeLeftToHeal);

        // The cost is compared against the gem balance; if it is short, a store popup opens and
        // the unit is left unchanged.
        if (cost > statHold.userCurrency.gem)
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Heal!", "You need more crowns, want to visit the store?", "vault");
            return;
        }

        // SetHP(9999) is applied to a local copy and written back to unitInfo, then hp and maxHP
        // are reread from the unit so the label shows what it now holds.
        UnitStruct us = unitInfo;
        us.SetHP(9999);
        unitInfo = us;

        

        //<- this is quite a hack, but we ahve to show the unit, with the visual HP for the unit. 
        this.hp = unitInfo.GetCurrHP();
        this.maxHP = unitInfo.GetStatsWithItems().maxHP;

        //show the correct amount.
        this.healButt.transform.Translate(new Vector3(0, 0, -9000));

        // The bar is set full directly; Update stops animating once hp is no longer below maxHP.
        this.hpBar.Value = 1;
        this.txthp.Text = "HP " + hp + "/" + maxHP;

        // The amount sent uses tl, the seconds left on the Update timer, rather than the cost
        // computed above.
        ServerManager.Instance.HealUnitSpeedup(unitInfo.id, formulaHold.GetTimeCost(tl));
    }

	public void StopUnit()
	{
		holdPar.UnitDeselected(unitInfo.id);
	}

    void Update()
    {
        // Runs only while the unit started below max and the animated fraction hasn't reached 1.
        if ((hp < maxHP) && (hpVal < 1))
        {
            this.timePassed += Time.deltaTime;
            this.timeperc = timePassed / this.timeToHeal;
            
            // Example: hp 30, maxHP 120, missingHP 90, timeToHeal 60; after 30 s timeperc is 0.5,
            // showHP is 30 + 45 = 75, hpVal is 0.625 and tl is 30.
            this.showHP = hp + (int)(missingHP * this.timeperc);

            this.hpVal = (float)showHP / (float)maxHP;
            this.hpBar.Value = this.hpVal;
            if (hpVal >= 1)
            {
                // Once the animation reaches full, the heal button is moved away the same way
                // Setup does at full HP.
                this.healButt.transform.Translate(new Vector3(0, 0, -9000));
            }
            // The cast truncates, so 29.7 seconds left gives tl 29.
            this.tl = (int)(timeToHeal - timePassed);
            this.txthp.Text = "HP " + showHP + "/" + maxHP;
            this.txtHealCost.Text = formulaHold.GetTimeCost(this.tl).ToString();
        }
    }
}
