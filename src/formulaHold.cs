/*
 * Converts waiting time into a cost and works out unit healing. The heal rate per second is
 * item-adjusted max HP times a rank modifier and an event multiplier, and the time left is missing
 * HP divided by that rate.
 */
using UnityEngine;

public class formulaHold
{

	public static int GetTimeCost(int sec)
	{
		float newSec = sec;
		
		// For example, 600 s gives 10^0.8 ≈ 6.3, cut to 6. Anything under 60 s yields less than 1
		// and is raised to 1.
		float newValue = Mathf.Pow( (newSec / 60), 0.8f);
		int finalValue = (int)newValue;
		if(finalValue <= 0)
			finalValue = 1;
		
		return finalValue;
	}

	public static float GetHPHealPerSec(UnitStruct aUnit)
	{
		UnitStruct us = aUnit;

		int maxHP = us.GetStatsWithItems().maxHP;
		float hprScaleFactor = Database.classDB.GetRankMod(Database.classDB.GetClassInfoByID(us.classID).rank, 3) * EventManager.GetHealTimeMod();

		return maxHP * hprScaleFactor;
	}
	
	//based on how much the unit is healed, determine the time it will take to heal
	public static int GetTimeLeftForHP(UnitStruct us, int currHP, int maxHP)
	{
		int missingHP = maxHP - currHP;

		int chsTime = 0;

		// Full or overfull HP returns 0 without computing the heal rate.
		if(missingHP > 0)
		{
            chsTime = (int)(((float)missingHP) / (formulaHold.GetHPHealPerSec(us)));
		}

		return chsTime;
	}
}
