/*
 * Drives one row in the unit lists: avatar, name, level and class, rank, status background, and a
 * bar above the row for revive, promote, train, heal or guild-lock timers. Setup fills the row
 * from a UnitStruct and picks the status. Update then counts the timers down, asks ServerManager
 * to finish an action once its timer runs out, and heals hit points step by step through statHold.
 * The bar is shown or hidden by moving it along z: -6 shows it and 9000 hides it. Selection goes
 * to the parent AllCharMenu if one was given, otherwise to whichever select menu is found by name.
 */
using System;
using UnityEngine;
using taldavio.Local;								// TALDAVIO directive
using Database;
using System.Linq;

public class UnitListItem : MonoBehaviour
{
	/// <summary>
	/// Seconds between refreshes of the timer text.
	/// </summary>
	private const float tickTrip = 1.0f;
	/// <summary>
	/// Time left until the next heal step. It starts at 0.3 s and then waits 1 s between steps.
	/// Once the unit is full it is set to -30, and heal steps only run while it is above zero.
	/// </summary>
	private float hpTick = 0.3f;
	/// <summary>
	/// Time left before the next request to the server to finish a revive that is ready.
	/// </summary>
	private float waitForServ = 0.5f;
	public UnitStruct unitInfo;
	public PackedSpriteSelector avatar;
	public SpriteText txtName;
	public SpriteText txtLvl;
	public SpriteText txtAbove;
	public SpriteText txtLvlClass;
	/// <summary>
	/// Position of ovrSection while the bar is hidden. It is captured only while still the zero
	/// vector, and its z is then forced to -5.
	/// </summary>
	Vector3 ovrPartPos = new Vector3();
	public GameObject aboveBar;
	public GameObject ovrSection;
	/// <summary>
	/// Code set by EnableAboveBar: 3 revive, 5 training or locked, 6 promoting, 7 healing. It is
	/// reset to 0 when the bar is hidden without healing.
	/// </summary>
	public int buttonMode=0;
	public PackedSprite rank;
	public PackedSprite statusBG;
	/// <summary>
	/// Seconds left on the current timer. A value of -1 or less is read by Update as finished.
	/// </summary>
	public int displayRezTimeSec = 0;
	public float calcTime = 0;
	bool clickable;
	AllCharMenu holdPar;
	private float timerUpdateTick;

	public bool promoGuard;
	public bool isPreBattle;
	public UIButton button_fuseToggle;
	int maxHP;
	int missingHP;
	int currHP;
	/// <summary>
	/// Seconds needed to heal from currHP to maxHP. Together with healTimeStart it gives the share
	/// of healing done so far.
	/// </summary>
	float timeToHeal;
	public int healTimeStart;
	public int healTimeLeft;
	public UIListItem thisListItem;
	private Vector3 abovePos;
	private Color defaultColor = Color.white;
	
	public PackedSprite eventHealGO;
	
	public bool isGuildBorrowLocked;
	private bool isInDefMenu;
	
	/// <summary>
	/// Always call this before Update, which reads maxHP, currHP and the timer fields that this
	/// method fills.
	/// </summary>
	public void Setup(UnitStruct aUnit, bool clickable, AllCharMenu par = null, bool isinpre=false, bool isGDef=false, bool iinDefMenu=false)
	{
		isInDefMenu = iinDefMenu;
		isPreBattle = isinpre;
        if( isPreBattle )
        {
            SetFuseCheckmarkDisplay( false );
        }
		
		if(eventHealGO != null)
		{
			eventHealGO.PlayAnim("none");
		}
		
		if(isGDef == true)
			defaultColor = new Color(0.99f,0.60f,0.38f);
		
		timerUpdateTick = 0f;
		unitInfo = aUnit;
		if( ovrSection != null )
		{
			// The position is captured only once, so later Setup calls still use the original spot
			// after EnableAboveBar has moved ovrSection.
			if( ovrPartPos == new Vector3() )
			{
				ovrPartPos = ovrSection.transform.localPosition;
			}
		}
		ovrPartPos.z = -5;
		if( ovrSection != null )
			ovrSection.transform.localPosition = ovrPartPos;
		txtAbove.Text = "";
		abovePos = aboveBar.transform.localPosition;
		SetDark( false );
		// For a hurt unit, DisableAboveBar brings the bar straight back in healing mode, so the
		// bar is not always hidden after this call.
		DisableAboveBar();
		holdPar = par;
		// The avatars are keyed by class ID, so the key is looked up in unitAvatarsSmall, the table read.
		if( classDB.unitAvatarsSmall != null && classDB.unitAvatarsSmall.ContainsKey( aUnit.classID ) )
		{
			avatar.SetSprite( classDB.unitAvatarsSmall[aUnit.classID] );
		}

        statusBG.PlayAnim( 3 );
		txtName.Text = aUnit.name.ToUpper();

        // Uses the level capped for the class's rank rather than the raw experience.
        string lvlClassText =
            "lvl " +
            statHold.GetCappedLevel( unitInfo.exp, classDB.GetClassInfoByID( unitInfo.classID ).rank ) +
            " " +
            classDB.GetClassInfoByID( unitInfo.classID ).name;

        txtLvlClass.Text = lvlClassText.ToUpper();

            txtLvl.Text = aUnit.GetOvrValue().ToString();

		buttonMode = 0;
		
		rank.PlayAnim( classDB.GetRankLetter( classDB.GetClassInfoByID( aUnit.classID ).rank ) );
		
		if(!isInDefMenu) {
			
			// The status checks run in order: dead, then promoting, then training, then hurt. Only
			// the first match sets the bar and the background.
			if ( aUnit.isTraining || aUnit.rezInProgress || aUnit.isPromoting || (unitInfo.GetCurrHP() < unitInfo.GetStatsWithItems().maxHP) )
			{
				// When timeSecLeft is not positive, calcTime keeps whatever value it already had.
				if ( aUnit.timeSecLeft > 0 )
				{
					calcTime = aUnit.GetTimeLeft();
				}			
	
				displayRezTimeSec = (int)calcTime;
				
				if( unitInfo.isAlive == 0 )
				{
					statusBG.PlayAnim( 0 );
					EnableAboveBar("Reviving...",3);
					SetDark( true );
				}
				else if ( unitInfo.isPromoting )
				{
					statusBG.PlayAnim( 4 );
					EnableAboveBar("Promoting...",6);
					SetDark( true );
				}
				else if ( unitInfo.isTraining )
				{
					statusBG.PlayAnim( 2 );
					EnableAboveBar("Training...",5);
					SetDark( true );
				}
				else if ( unitInfo.GetCurrHP() < unitInfo.GetStatsWithItems().maxHP )
				{
					currHP = unitInfo.GetCurrHP();
					maxHP = unitInfo.GetStatsWithItems().maxHP;
					
					timeToHeal = formulaHold.GetTimeLeftForHP(unitInfo,currHP,maxHP);
		        	// Truncated to whole seconds. Update measures heal progress from this moment.
		        	healTimeStart = (int)Time.realtimeSinceStartup;
					
					missingHP = maxHP - currHP;
					hpTick = 0.3f;
					EnableAboveBar("Healing...",7);
					
					currHP = unitInfo.GetCurrHP();
					maxHP = unitInfo.GetStatsWithItems().maxHP;
					
					statusBG.PlayAnim( 1 );
		        }
			}
			
		}
		
		// Plays the heal animation only for living hurt units, and only when the event lookup
		// returns a positive ID.
		if(!isInDefMenu)
		{
			if( eventHealGO != null && EventManager.GetEventID(8) > 0)
			{
				if( unitInfo.GetCurrHP() < unitInfo.GetStatsWithItems().maxHP && unitInfo.isAlive == 1)
				{
					eventHealGO.PlayAnim("heal");
				}
			}
		}
		
		if ( unitInfo.isAlive != 1 )
		{
			txtLvl.Hide( true );
		}
		
		// UIListItem calls UnitSelected by name on this script when the row is clicked.
		if ( clickable )
		{
			thisListItem.scriptWithMethodToInvoke = this;
			thisListItem.methodToInvoke = "UnitSelected";
		}

        bool isFuseLocked = statHold.CheckFuseLockedUnits(unitInfo.id);

        // Hero units are always fuse-locked, and their toggle is pushed 200 units back along z.
        if (classDB.GetClassInfoByID(unitInfo.classID).name == "Hero")
        {
            button_fuseToggle.gameObject.transform.Translate(new Vector3(0, 0, 200));
            unitInfo.fuseLocked = true;
        }
        else if (unitInfo.fuseLocked)
        {
            button_fuseToggle.gameObject.GetComponentInChildren<PackedSprite>().PlayAnim(0);
        }
        else
        {
            button_fuseToggle.gameObject.GetComponentInChildren<PackedSprite>().PlayAnim(1);
        }
    }

    /// <summary>
    /// A z of -11 brings the toggle in front of the row and a z of 5 puts it behind.
    /// </summary>
    public void SetFuseCheckmarkDisplay( bool b )
    {
        button_fuseToggle.gameObject.SetActive(true);
        if (b)
        {// learn mode
			button_fuseToggle.transform.localPosition = new Vector3(button_fuseToggle.transform.localPosition.x, button_fuseToggle.transform.localPosition.y, -11f);
        }
        else
        {// avatar mode
			button_fuseToggle.transform.localPosition = new Vector3(button_fuseToggle.transform.localPosition.x, button_fuseToggle.transform.localPosition.y, 5f);
        }               
    }

    public void ToggleFuseLock()
    {
        if (unitInfo.fuseLocked)
        {
            SetFuseLock(false);
        }
        else
        {
            SetFuseLock(true);
        }
    }
    
	/// <summary>
	/// Updates the unit, the icon and the saved lock through statHold all at once. The icon uses
	/// frame 0 for locked and frame 1 for unlocked, the same as in Setup.
	/// </summary>
	private void SetFuseLock(bool b)
	{// set visual and save
        unitInfo.fuseLocked = b;
        button_fuseToggle.gameObject.SetActive(true);
        if (b)
        {
            button_fuseToggle.gameObject.GetComponentInChildren<PackedSprite>().PlayAnim(0);
        }
        else
        {
            button_fuseToggle.gameObject.GetComponentInChildren<PackedSprite>().PlayAnim(1);
        }

        statHold.SaveFuseLockedUnit(unitInfo.id, b );
	}
	
	/// <summary>
	/// Sets the locked flag before filling the timers, and Update keeps counting down while that
	/// flag is set.
	/// </summary>
	public void SetGuildBorrowTimeLocked(int timeLeft)
	{
		statusBG.PlayAnim( 5 );
		isGuildBorrowLocked = true;
		EnableAboveBar("Locked...",5);
		if(isGuildBorrowLocked == true)
		{
			unitInfo.timeSecLeft = timeLeft;
			calcTime = timeLeft;
			displayRezTimeSec = timeLeft;
			
			txtAbove.Text = statHold.GetTimerString( timeLeft );
		}
		SetDark( true );
	}
	
	public void SetDark( bool b )
	{
		if ( b )
		{
			thisListItem.SetColor( Color.grey );
		}
		else
		{
			thisListItem.SetColor( defaultColor );
		}
	}
	
	/// <summary>
	/// Picks one target in a fixed order: the parent menu, then the pre-battle menu, then the
	/// defender menu, each found by GameObject name.
	/// </summary>
	public void UnitSelected()
	{
		if ( holdPar != null )
		{
            holdPar.UnitSelected( unitInfo.id );
		}
		else if ( GameObject.Find( "prebattleselect menu" ) != null )
		{
			GameObject.Find( "prebattleselect menu" ).GetComponent<PreBattleSelectMenu>().UnitSelected( unitInfo, this );
		}
		else if ( GameObject.Find( "defender select menu" ) != null )
		{
			GameObject.Find( "defender select menu" ).GetComponent<DefenderSelectMenu>().UnitSelected( unitInfo, this );
		}
	}
	
	/// <summary>
	/// Gives the stats for the capped level, plus the weapon item's stats when itemW is not 0.
	/// </summary>
	public StatStruct GetFullStats()
	{
		StatStruct toRet = new StatStruct();
		
		ClassStruct targetClass = classDB.GetClassInfoByID( unitInfo.classID );
		
		toRet = targetClass.GetUnitStatsByLevel( statHold.GetCappedLevel( unitInfo.exp, classDB.GetClassInfoByID( unitInfo.classID ).rank ) );
		
		if( unitInfo.itemW != 0 )
		{
			toRet += itemDB.GetItemInfoByID( unitInfo.itemW );
		}
		
		return toRet;
	}
	
	public StatStruct GetLvlStats()
	{
		ClassStruct targetClass = classDB.GetClassInfoByID( unitInfo.classID );
		return targetClass.GetUnitStatsByLevel( statHold.GetCappedLevel( unitInfo.exp, classDB.GetClassInfoByID( unitInfo.classID ).rank ) );
	}
	
	/// <summary>
	/// For a hurt unit this works out timeToHeal again, but keeps the healTimeStart that Setup
	/// recorded.
	/// </summary>
	public void DisableAboveBar()
	{
		if ( ovrSection != null )
		{
			ovrSection.transform.localPosition = ovrPartPos;
		}
		
		if ( unitInfo.GetCurrHP() < unitInfo.GetStatsWithItems().maxHP )
		{	
			currHP = unitInfo.GetCurrHP();
			maxHP = unitInfo.GetStatsWithItems().maxHP;
			
			timeToHeal = formulaHold.GetTimeLeftForHP(unitInfo,currHP,maxHP);
			
			missingHP = maxHP - currHP;
			EnableAboveBar("Healing...",7);
			

			statusBG.PlayAnim( 1 );
			txtAbove.Text = string.Empty;
        }
		else
		{
			aboveBar.transform.localPosition = new Vector3(abovePos.x,abovePos.y,9000);
			txtAbove.Text = "";
			buttonMode = 0;
			if ( ovrSection != null )
			{
				ovrSection.transform.localPosition = ovrPartPos;
			}
		}
	}
	
	/// <summary>
	/// Moves ovrSection 50 further along z from where it is now. DisableAboveBar puts it back at
	/// ovrPartPos.
	/// </summary>
	public void EnableAboveBar(string txt, int buttMode)
	{
		if ( ovrSection != null )
		{
			ovrSection.transform.Translate( new Vector3( 0, 0, 50 ) );
		}
		aboveBar.transform.localPosition = new Vector3(abovePos.x,abovePos.y,-6);
		
		buttonMode = buttMode;
	}
	

   
    /// <summary>
    /// Rounds to the nearest second, so 4.6 s left shows as 5.
    /// </summary>
    private void CalculateDisplayTime()
    {
        calcTime = unitInfo.GetTimeLeft();
        displayRezTimeSec = (int)Mathf.Round( calcTime );
    }
	
	/// <summary>
	/// Checks the unit currently selected in the character menu, not the unit on this row.
	/// </summary>
	public bool CanTakeAction()
	{
		if ( HexworldMenuManager.Instance.allCharMenu.selectedUnit.unitInfo.isAlive == 0 || HexworldMenuManager.Instance.allCharMenu.selectedUnit.unitInfo.isPromoting || HexworldMenuManager.Instance.allCharMenu.selectedUnit.unitInfo.isTraining )
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	
	void Update()
	{
		
		if(isInDefMenu)
			return;
		
		if(eventHealGO != null && eventHealGO.CurAnimIndex != 1 && unitInfo.GetCurrHP() >= maxHP)
		{// updating across guard
			eventHealGO.PlayAnim("none");
		}
		
		// Does nothing when the unit is at full health and no timer is running.
		if (currHP >= maxHP && !unitInfo.isTraining && !unitInfo.rezInProgress && !unitInfo.isPromoting && !isGuildBorrowLocked) {
			return;
		}
		
		// After "Ready!" is shown, the timer part is skipped on every later frame.
		if ( txtAbove.Text != "Ready!" )
		{
			if( unitInfo.isTraining || unitInfo.rezInProgress || unitInfo.isPromoting ||  isGuildBorrowLocked)
			{
	            if ( displayRezTimeSec <= -1 )
	            {
					txtAbove.Text = "Ready!";
					unitInfo.rezReady = true;
					calcTime = 5;
					if ( !isPreBattle )
					{
						if ( holdPar != null )
						{
							holdPar.UnitValueChange( unitInfo.id );
						}
						
		             if ( unitInfo.isAlive == 0 )
		             {
		             	ServerManager.Instance.ChurchCompleteReviveUnit( unitInfo.id );
		             }
						
						if ( unitInfo.isTraining )
						{
							ServerManager.Instance.UnlockSkillComplete( unitInfo.skillUpgradeID );
						}
						
						if ( unitInfo.isPromoting )
						{
							ServerManager.Instance.CompleteProgression( unitInfo.id );
						}
					
					}
					else if ( isPreBattle && isGuildBorrowLocked )
					{// expire guild borrows
						if( GameObject.Find( "prebattleselect menu" ) != null )
						{
							GameObject.Find( "prebattleselect menu" ).GetComponent<PreBattleSelectMenu>().UnitAltered( unitInfo.id, false );
							return;
						}
					}
	            }
	            else if(timerUpdateTick >= tickTrip)
				{
	            	txtAbove.Text = statHold.GetTimerString( displayRezTimeSec );
					timerUpdateTick = 0f;
				}
				else
				{
					CalculateDisplayTime();
					timerUpdateTick += Time.deltaTime;
				}
			}
		}
		
		if(hpTick > 0 && !promoGuard)
		{
			if(unitInfo.GetCurrHP() < unitInfo.GetStatsWithItems().maxHP)
			{
				hpTick -= Time.deltaTime;
				
				if(hpTick <= 0)
				{
					
					if(currHP < maxHP)
					{
						// Healing grows in a straight line over time. With 40 HP missing,
						// timeToHeal 200 and 50 s gone, perc is 0.25, so newHP is currHP + 10.
						float runningTime = Time.realtimeSinceStartup -healTimeStart;
						float perc = runningTime / timeToHeal;

						int newHP = currHP + (int)(missingHP * perc);
						
						statHold.SetUnitHP(unitInfo.id, newHP,0);
						// Reloads the unit from statHold so the HP checks below see the value that
						// was just written.
						unitInfo = statHold.GetUnitInfoByID(unitInfo.id); //update the unit data
						

						hpTick = 1;

						healTimeLeft = (int)(timeToHeal-runningTime);
						if(!unitInfo.isTraining && !unitInfo.rezInProgress && !unitInfo.isPromoting)
						{
							txtAbove.Text = statHold.GetTimerString( healTimeLeft );
						}
					}
					
                    if (unitInfo.GetCurrHP() >= unitInfo.GetStatsWithItems().maxHP)
                    {
						if(!unitInfo.isTraining && !unitInfo.isPromoting)
						{
	                        DisableAboveBar();
	                        statusBG.PlayAnim(3);
						}
						if ( holdPar != null )
						{
							holdPar.UnitValueChange( unitInfo.id );
						}
						hpTick = -30;//after the unit is back to full, set the hp tick to increment much higher to prevent any oscillation
                    }
					
				}
			}
		}

		
		
		// While a revive is ready but not yet completed, asks the server again about once per
		// second.
		if(unitInfo.rezReady && unitInfo.rezInProgress)
		{
			if(waitForServ <= 0) //wait for 1s after timer is complete prior to checking server
			{
				waitForServ = 1;
				ServerManager.Instance.ChurchCompleteReviveUnit( unitInfo.id );//checks the server time and completes if possible
			}
			else
			{//regular update
				waitForServ -= Time.deltaTime;
			}
		}
	}
}
