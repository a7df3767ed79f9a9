/*
 * End-of-battle win or loss screen. Setup places the bottom element against the UI camera and
 * records the result. After a one-second delay, Update calls Activate, which plays stings, slides
 * the shield, stretches the bar for the chosen outcome and restarts the clock. The banner's
 * letters are then revealed one at a time. About 1.65 seconds after activation the screen loads
 * the battle-over scene. EndFast reveals all remaining letters and pushes the clock forward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using taldavio;

public class winlossMenu : GameMenu
{
    private bool won;
    private bool isActive = false;

    public GameObject bar;
    public GameObject barLoss;

    public GameObject shield;
    public GameObject lossShield;

    public GameObject winSec;
    public GameObject lossSec;

    public EZScreenPlacement bott;

    private float elapsedTime;

    private float letterRevealTime = 0;
    /// <summary>
    /// This is the least time between letter reveals. Because the counter is reset to 0, at most
    /// one letter appears per frame.
    /// </summary>
    private float letterRevealTimeMax = .06f;

    public GameObject[] letterArray;
    public GameObject[] letterArrayLoss;
    /// <summary>
    /// Update and EndFast share this index, so no letter is animated twice.
    /// </summary>
    private int currLetter = 0;
    
    private float winDelay = 1f;

    private bool serverSetup = false;
    private bool serverSent = false;
    private float serverTimeCheck = 0f;
    
	public bool isPhone;
    private float shieldTime = .65f;

    /// <summary>
    /// Desktop end position for the shield; Start replaces it on phones.
    /// </summary>
    private Vector3 shieldEndPos = new Vector3(-604, 814, 0);

    void Start()
    {
        // Sets the speed back to normal after gameSpeedPressed, because every timer here counts
        // with Time.deltaTime.
        Time.timeScale = 1;

        if (isPhone == true)
            shieldEndPos = new Vector3(-620, 372, 0);
    }


    private void Activate()
    {
        // The clock restarts so that the shield, letter and exit thresholds in Update count from
        // activation.
        elapsedTime = 0;
        if (won)
        {
            lossSec.SetActive(false);
            BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sting_win));
            MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sting_win_interstitial), true);
            // The shield slide takes shieldTime, which is also when Update starts counting toward
            // letter reveals.
            AnimatePosition.Do(shield, EZAnimation.ANIM_MODE.To, shieldEndPos, EZAnimation.expIn, shieldTime);
            
			if(isPhone)
			{
				// On phones a win flattens the bar to height 0.8. Losses always use 1.
				AnimateScale.Do(bar, EZAnimation.ANIM_MODE.To, new Vector3(25, .8f, 1), EZAnimation.expOut, 0.3f);
			}
			else
			{
				AnimateScale.Do(bar, EZAnimation.ANIM_MODE.To, new Vector3(25, 1, 1), EZAnimation.expOut, 0.3f);
			}
        }
        else
        {
            winSec.SetActive(false);
            BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sting_lose));
            MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sting_lose_interstitial), true);
            AnimatePosition.Do(lossShield, EZAnimation.ANIM_MODE.To, shieldEndPos, EZAnimation.expIn, shieldTime);
            AnimateScale.Do(barLoss, EZAnimation.ANIM_MODE.To, new Vector3(25, 1, 1), EZAnimation.expOut, 0.3f);
        }
    }

    public void Setup(bool won)
    {
        // Needs a scene object named UICamera with a Camera component.
        bott.SetCamera(GameObject.Find("UICamera").GetComponent<Camera>());
        bott.UpdateCamera();
        bott.PositionOnScreen();
        this.won = won;
        
		statHold.battleResponseGiven = false;
        string battleID = String.Empty;

        // The battle is labelled "multi: id" when a multiplayer battle id is set, and "quest: id"
        // otherwise.
        if (BattleLoadData.mutliplayerBattleID > 0)
        {
            battleID = "multi: " + BattleLoadData.mutliplayerBattleID.ToString();
        }
        else
        {
            battleID = "quest: " + BattleOverData.completedQuestID;
        }

        if (BattleOverData.charResults != null && BattleOverData.charResults.Count > 0)
        {
            // Each character result becomes a dictionary through kongUnitResource, with its unit
            // id and a death value.
            Dictionary<string, object>[] charDicti = new Dictionary<string, object>[BattleOverData.charResults.Count];

            int isDead = 0;

            for (int i = 0; i < BattleOverData.charResults.Count; i++)
            {
                if (BattleOverData.charResults[i].isAlive == 0)
                {
                    isDead = 1;
                }
                kongUnitResource hold = new kongUnitResource();
                hold.unitID = BattleOverData.charResults[i].id;
                hold.isDead = isDead;
                charDicti[i] = hold.toDict();
            }
        }

        if (BattleOverData.enemyResults != null && BattleOverData.enemyResults.Count > 0)
        {

            Dictionary<string, object>[] enemDicti = new Dictionary<string, object>[BattleOverData.enemyResults.Count];

            int isDead = 0;

            for (int i = 0; i < BattleOverData.enemyResults.Count; i++)
            {
                if (BattleOverData.enemyResults[i].isAlive == 0)
                {
                    isDead = 1;
                }
                kongUnitResource hold = new kongUnitResource();
                hold.unitID = BattleOverData.enemyResults[i].id;
                hold.isDead = isDead;
                enemDicti[i] = hold.toDict();
            }
        }
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;

        // Until activation, only the delay is checked and the rest of Update is skipped.
        if(isActive == false)
        {
            if (elapsedTime >= winDelay)
            {
                isActive = true;
                this.Activate();
            }

            return;
        }

       

        // Letter timing accumulates only after the shield has arrived, at 0.65 seconds.
        if (elapsedTime > shieldTime && isActive == true)
        { 
            letterRevealTime += Time.deltaTime;
        }

        if (elapsedTime > (shieldTime + 1) && isActive == true)
        { 
            // Moving the clock to -100 keeps this exit from firing again and stops further letter
            // timing. Between 0.65 and 1.65 seconds, roughly 16 letters can appear.
            this.elapsedTime = -100;
            this.ReturnToSplashScreen();
        }
       if (letterRevealTime >= letterRevealTimeMax)
        {
           letterRevealTime = 0;
            if (won)
            {
                if (this.currLetter < letterArray.Length)
                {
                    this.AnimateLetter(this.letterArray[this.currLetter]);
                    this.currLetter++;
                }
            }
            else
            {
                if (this.currLetter < this.letterArrayLoss.Length)
                {
                    this.AnimateLetter(this.letterArrayLoss[this.currLetter]);
                    this.currLetter++;
                }
            }
        }
    }


	public void ReturnToSplashScreen()
	{

        // Analytics are sent before the scene changes. A multiplayer battle also clears the shader
        // cache before the same scene is loaded.
        AnalyticHelper.SendTotalUnitCommon();

		if (BattleOverData.mutliplayerBattleID <= 0)
		{
            Application.LoadLevel("BattleOverError");
            return;
		}
		else if (BattleOverData.mutliplayerBattleID > 0)
		{
            Handheld.ClearShaderCache();
			Application.LoadLevel("BattleOverError");
		}
	}

    public void EndFast()
    {
        // Once active, the extra 10 seconds trigger the exit on the next Update. If it is called
        // before activation, the delay is skipped and Activate resets the clock, but the letters
        // are already revealed here.
        elapsedTime += 10;

        if (won == true)
        {
            while (this.currLetter < this.letterArray.Length)
            {
                this.AnimateLetter(this.letterArray[this.currLetter]);
                this.currLetter++;
            }
        }
        else
        {
            while (this.currLetter < this.letterArrayLoss.Length)
            {
                this.AnimateLetter(this.letterArrayLoss[this.currLetter]);
                this.currLetter++;
            }
        }
    }


    private void AnimateLetter(GameObject goo)
    {
        // Each letter object needs a PackedSprite child, which is unhidden here.
        goo.GetComponentInChildren<PackedSprite>().Hide(false);
        

		if (isPhone == false)
		{
			// The letter starts at 3 times its size and shrinks to 1 over 0.06 seconds, the same
			// as the reveal gap. Phones go from 4 to 1.3.
			goo.transform.localScale = new Vector3(3, 3, 3);
			AnimateScale.Do(goo, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), EZAnimation.expIn, 0.06f);
		}
		else
		{
			goo.transform.localScale = new Vector3(4, 4, 4);
            AnimateScale.Do(goo, EZAnimation.ANIM_MODE.To, new Vector3(1.3f, 1.3f, 1), EZAnimation.expIn, 0.06f);
		}
    }

    public class kongUnitResource
    {
        public int unitID;
        public int isDead;

        public Dictionary<string, object> toDict()
        {
            // Keys are "unitID" and "isDead", both holding ints.
            Dictionary<string, object> theReturn = new Dictionary<string, object>();

            theReturn.Add("unitID", unitID);
            theReturn.Add("isDead", isDead);

            return theReturn;
        }
    }

    /// <summary>
    /// Pairs a unit id with a death count.
    /// </summary>
    private class AnUnits
    {
        public int unit_id;
        public int num_deaths;

        public AnUnits(int unit_id, int num_deaths)
        {
            this.unit_id = unit_id;
            this.num_deaths = num_deaths;
        }
    }

}
