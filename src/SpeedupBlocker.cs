/*
 * Panel that shows the remaining time and speed-up cost for one unit that is reviving, promoting,
 * training or healing, and sends the matching server request when the player pays to finish early.
 * Awake hides the panel, and Setup stores the unit, decides whether the panel is shown and records
 * its state. Update refreshes the timer and cost text from the stored unit and hides the panel
 * once the stored time goes negative. SpeedupPressed dispatches on the state Setup recorded.
 * Update does nothing until Setup has stored a unit, and SpeedupPressed reads that unit.
 */
using UnityEngine;

public class SpeedupBlocker : MonoBehaviour
{

    /// <summary>
    /// Of these values, only rezzing, promoting, training and healing are assigned in this class;
    /// SpeedupPressed sends nothing for any other.
    /// </summary>
    public enum charState
    {
        normal,
        dead,
        healing,
        training,
        promoting,
        rezzing,
        fusing
    }

    public SpriteText txtSpeedUnder;
    public SpriteText txtSpeedCost;
    public SpriteText txtSpeedHpCurr;
    public SpriteText txtSpeedHpMax;
    public SpriteText txtTimeCost;
    public GameObject HPBarGO;
    public GameObject backLocker;
    public GameObject eventHealIcon;
    int currhp;
    int maxhp;
    /// <summary>
    /// Seconds shown on the panel; a negative value makes Update hide the panel.
    /// </summary>
    float timeLeft;
    public bool isBusy;



    public charState currState;
    UnitListItem selectedUnit;
    public PackedSprite iconAction;
    /// <summary>
    /// Seconds accumulated by Update; the refresh block runs only while this is above one second.
    /// </summary>
    float updTick;

    void Update()
    {
		if (selectedUnit == null)
			return;
		
			updTick += Time.deltaTime;
        if (updTick > 1)
        {
			// Prefers the unit's calcTime plus one second and falls back to healTimeLeft; if both
			// are zero or less the previous value stays. For example, a calcTime of 59 shows 60
			// seconds.
			if (timeLeft >= 0)
			{
				if (selectedUnit.calcTime > 0)
					timeLeft = selectedUnit.calcTime + 1;
				else if (selectedUnit.healTimeLeft > 0)
					timeLeft = selectedUnit.healTimeLeft;


				// Drops the back locker when no revive or promotion is running and the unit is
				// either hurt or training.
				if (!selectedUnit.unitInfo.rezInProgress && !selectedUnit.unitInfo.isPromoting && backLocker.activeInHierarchy)
				{
					if (selectedUnit.unitInfo.GetCurrHP() < selectedUnit.unitInfo.GetStatsWithItems().maxHP || selectedUnit.unitInfo.isTraining)
					{
						backLocker.SetActive(false);
					}
				}


				if (!selectedUnit.unitInfo.isTraining && !selectedUnit.unitInfo.isPromoting && !selectedUnit.unitInfo.rezInProgress)
				{
					if (selectedUnit.unitInfo.GetCurrHP() < selectedUnit.unitInfo.GetStatsWithItems().maxHP)
					{
						currhp = selectedUnit.unitInfo.GetCurrHP();
						maxhp = selectedUnit.unitInfo.GetStatsWithItems().maxHP;
						txtSpeedUnder.Text = "HEALING..";
					}
				}
				// Cost and timer both use the truncated seconds, so 90.7 seconds is priced and
				// shown as 90.
				txtSpeedCost.Text = "" + formulaHold.GetTimeCost((int)timeLeft);
						txtTimeCost.Text = statHold.GetTimerString((int)timeLeft);
			}
			else if (gameObject.activeInHierarchy)
				gameObject.SetActive(false);
		}
	}

	void Awake ()
	{
		if(eventHealIcon != null)
			eventHealIcon.SetActive(false);
		// The panel starts hidden; Setup re-activates it only for a unit with something in
		// progress.
		this.gameObject.SetActive(false);
	}

	public void Setup(UnitListItem fu, AllCharMenu par)
	{
		// A null unit leaves the previous selection and the panel's visibility unchanged.
		if(fu == null)
				return;
		fu.gameObject.SetActive(true);
		if(eventHealIcon != null)
		{
			eventHealIcon.SetActive(false);
		}
		selectedUnit = fu;
		// Starts from calcTime; the healing branch below replaces it with a value computed from
		// current and maximum HP.
		timeLeft = fu.calcTime;
		// A revive or promotion shows the panel and leaves the back locker to the branches below.
		// A hurt or training unit shows it with the locker off. An idle unit at full HP hides the
		// panel and stops here.
		if (fu.unitInfo.isPromoting || fu.unitInfo.rezInProgress)
		{
			gameObject.SetActive(true);
		}
		else if(fu.unitInfo.GetCurrHP() < fu.unitInfo.GetStatsWithItems().maxHP || fu.unitInfo.isTraining)
		{
			gameObject.SetActive(true);
			backLocker.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
			return;
		}

		txtSpeedHpCurr.Text = "";
		txtSpeedHpMax.Text = "";
		txtTimeCost.Text = statHold.GetTimerString((int)timeLeft);

		// States are checked in the order revive, promotion, training, healing, so a hurt unit
		// that is also training is shown as training.
		if(fu.unitInfo.rezInProgress)
		{
			if (iconAction != null)
			{
				iconAction.PlayAnim("revive");
			}
			txtSpeedUnder.Text = "reviving...";
			backLocker.SetActive(true);
			currState = charState.rezzing;
			txtSpeedCost.Text = "" + formulaHold.GetTimeCost((int)timeLeft);

		}
		else if(fu.unitInfo.isPromoting)
		{
			if (iconAction != null)
			{
				iconAction.PlayAnim("promote");
			}
			txtSpeedUnder.Text = "promoting...";
			backLocker.SetActive(true);
			currState = charState.promoting;
			txtSpeedCost.Text = "" + formulaHold.GetTimeCost((int)timeLeft);
		}
		else if(fu.unitInfo.isTraining)
		{
			if(iconAction != null)
			{
				iconAction.PlayAnim("train");
			}


			txtSpeedUnder.Text = "training...";
			currState = charState.training;
			txtSpeedCost.Text = "" + formulaHold.GetTimeCost((int)timeLeft);
		}
		else if (fu.unitInfo.GetCurrHP() < fu.unitInfo.GetStatsWithItems().maxHP)
		{
			if (iconAction != null)
			{
				iconAction.PlayAnim("heal");
			}
			// The event heal icon appears only while event 8 reports a positive ID.
			if(eventHealIcon != null && EventManager.GetEventID(8) > 0)
			{
				eventHealIcon.SetActive(true);
			}
			
				timeLeft = formulaHold.GetTimeLeftForHP(fu.unitInfo, fu.unitInfo.GetCurrHP(), fu.unitInfo.GetStatsWithItems().maxHP);


				currhp = fu.unitInfo.GetCurrHP();
				maxhp = fu.unitInfo.GetStatsWithItems().maxHP;
				txtSpeedUnder.Text = "healing..";
				currState = charState.healing;
				txtSpeedCost.Text = "" + formulaHold.GetTimeCost((int)timeLeft);
		}

	}

	public void SpeedupPressed()
	{

		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_main_click);
		// Each state sends its own request; the gem balance is checked locally only for promotion.
		if(currState ==  charState.rezzing)
		{
			if (selectedUnit.unitInfo.rezInProgress)
			{
				ServerManager.Instance.ChurchCompleteReviveUnit(selectedUnit.unitInfo.id, true);
			}
		}
		else if(currState ==  charState.training)
		{

			// With time left, the training is finished for the computed cost; otherwise it
			// completes at no charge with the flag false.
			if(selectedUnit.calcTime > 0)
			{
				int speedCost = formulaHold.GetTimeCost((int)selectedUnit.calcTime);

				ServerManager.Instance.UnlockSkillComplete(selectedUnit.unitInfo.skillUpgradeID, speedCost, true);
			}
			else
			{
				ServerManager.Instance.UnlockSkillComplete(selectedUnit.unitInfo.skillUpgradeID, 0, false);
			}
		}
		else if(currState ==  charState.promoting)
		{

			int speedCost = formulaHold.GetTimeCost((int)selectedUnit.calcTime);
			if(speedCost <= statHold.userCurrency.gem)
			{
				ServerManager.Instance.CompleteProgression(selectedUnit.unitInfo.id, true);

			}
			else
			{
				// Shortfall example: a cost of 30 with 12 gems shows "You need 18 more crowns".
				int speedDif = speedCost - statHold.userCurrency.gem;
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Complete!", "You need " + speedDif + " more crowns. Would you like to visit the vault?", "vault", 50, 50, 1);
			}



			
		}
		else if(currState ==  charState.healing)
		{
			// Recomputes the heal time from the unit's current HP rather than using the panel's
			// stored timeLeft, which this local hides.
			int timeLeft = formulaHold.GetTimeLeftForHP(selectedUnit.unitInfo, selectedUnit.unitInfo.GetCurrHP(),selectedUnit.unitInfo.GetStatsWithItems().maxHP);

			ServerManager.Instance.HealUnitSpeedup(selectedUnit.unitInfo.id, formulaHold.GetTimeCost(timeLeft));
		}

	}
	
	
}
