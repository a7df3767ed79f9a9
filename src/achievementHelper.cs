/*
 * Reports achievements to the platform services and remembers which ones went out, so each is sent
 * once per run. Callers pass a confirmation code and an optional percentage to CheckAchs. Some
 * achievements fire only when the code matches, while others are judged on every call from saved
 * preferences, open zones or the player's units. On Android each one is reported through Unity's
 * Social API at full progress, then the same checks repeat against GameCenter, where several take
 * partial percentages. CheckKongBadges separately pushes stats for two finished quests and for any
 * unit at capped level 20.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class achievementHelper
{
	/// <summary>
	/// Ids already reported, shared by both reporting blocks in CheckAchs; a check whose id is here
	/// is skipped. Ids are the enum values below or bare numbers from 1 to 21 for achievements with
	/// no enum member.
	/// </summary>
	public static List<int> completedIDs;

	/// <summary>
	/// Codes a caller passes as confirmCode; each value is also the id stored in completedIDs for
	/// that achievement. Codes 12 and 17 have no member and are compared as bare numbers in
	/// CheckAchs.
	/// </summary>
	public enum confirmCodes{
		e_contender = 3,

		e_halfWayThere = 6,

		e_theElitist = 7,
		e_theChamp = 8,
		e_theMaster = 9,

		e_theLegend = 10,

		e_pvp5 = 18,
		e_pvp50 = 19,
		e_pvp250 = 20,

		e_forTheThrone = 21,
		
	}

	/// <summary>
	/// Keeps no record of earlier sends, so calling it again sends the same stats again. The quest
	/// checks look for ids 5 and 74 in the completed-quest list.
	/// </summary>
	public static void CheckKongBadges(){

        List<int> questIds = statHold.GetCompletedQuestIDList();
        if (questIds.Contains(5))
        {
            KongManager.Instance.submitStat("Quest_5_Completed", 100);
        }
        if (questIds.Contains(74))
        {
            KongManager.Instance.submitStat("Quest_74_Completed", 100);
        }
        foreach (UnitStruct us in statHold.userUnits)
        {
            // Level comes from the unit's experience capped by its class rank. The loop breaks at
            // the first unit reaching 20, so the level stat is sent at most once per call.
            if (statHold.GetCappedLevel(us.exp, Database.classDB.GetClassInfoByID(us.classID).rank) >= 20)
            {
                KongManager.Instance.submitStat("level20_Completed", 100);
                break;
            }
        }
	}

	/// <summary>
	/// confirmCode names the event that just happened and forcePerc its progress. A code that
	/// matches no check still runs the state-based checks. Each achievement is reported only while
	/// its id is missing from completedIDs, and it is recorded once it counts as done.
	/// </summary>
	static public void CheckAchs(int confirmCode, int forcePerc)
	{
        // Only the upper bound is clamped: 250 becomes 100 and counts as complete, while negative
        // values pass through unchanged.
        if (forcePerc > 100) forcePerc = 100;

		// Created here on the first call; every Contains call below needs a non-null list.
		if(completedIDs == null)
			completedIDs = new List<int>();

        //Android version
        if (Application.platform == RuntimePlatform.Android)
        {
            //Journey to the Empire Throne
            if (confirmCode == (int)confirmCodes.e_forTheThrone && !completedIDs.Contains((int)confirmCodes.e_forTheThrone))
            {
                D.Log("[ACHIEVMENT]  For the throne: ");
                // The callback ignores the success flag and the id is recorded right after the
                // call, so a report that fails is not tried again while the id stays in
                // completedIDs.
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_01", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_forTheThrone);
            }

            //like a boss
            if (UserPrefKeys.GetInt("promoteTutorial", 0) == 1
                && !completedIDs.Contains(1))
            {
                D.Log("[ACHIEVMENT] like a boss DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_02", 100.0, delegate(bool success) { return; });
                completedIDs.Add(1);
            }

            //boost it
            if (UserPrefKeys.GetInt("ShopTut", 0) == 1
                && !completedIDs.Contains(2))
            {
                D.Log("[ACHIEVMENT] boost it DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_03", 100.0, delegate(bool success) { return; });
                completedIDs.Add(2);
            }

            //contender
            if (confirmCode == (int)confirmCodes.e_contender
                && !completedIDs.Contains((int)confirmCodes.e_contender))
            {
                D.Log("[ACHIEVMENT] contender DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_04", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_contender);
            }

            //trained for battle
            if (UserPrefKeys.GetInt("MapTut_002", 0) == 1
                && !completedIDs.Contains(4))
            {
                D.Log("[ACHIEVMENT] trained for battle DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_05", 100.0, delegate(bool success) { return; });
                completedIDs.Add(4);
            }

            //summer lands
            if (statHold.ZoneIsOpen(2)
                && !completedIDs.Contains(5))
            {
                D.Log("[ACHIEVMENT] sumemrlands DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_06", 100.0, delegate(bool success) { return; });
                completedIDs.Add(5);
            }

            //halfway there
            if (confirmCode == (int)confirmCodes.e_halfWayThere && !completedIDs.Contains((int)confirmCodes.e_halfWayThere) && (forcePerc == 100))
            {
                D.Log("[ACHIEVMENT] half way there perc: " + forcePerc);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_07", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_halfWayThere);
            }

            //the elitist
            if (confirmCode == (int)confirmCodes.e_theElitist
                && !completedIDs.Contains((int)confirmCodes.e_theElitist))
            {
                D.Log("[ACHIEVMENT] THE ELITIST DONE.");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_08", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_theElitist);
            }

            //The champ
            if (confirmCode == (int)confirmCodes.e_theChamp
                && !completedIDs.Contains((int)confirmCodes.e_theChamp))
            {
                D.Log("[ACHIEVMENT] THE CHAMPION DONE.");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_09", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_theChamp);
            }

            //The master
            if (confirmCode == (int)confirmCodes.e_theMaster
                && !completedIDs.Contains((int)confirmCodes.e_theMaster))
            {
                D.Log("[ACHIEVMENT] THE MASTER DONE.");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_theMaster);
            }

            //the legend
            if (confirmCode == (int)confirmCodes.e_theLegend && !completedIDs.Contains((int)confirmCodes.e_theLegend))
            {
                D.Log("[ACHIEVMENT] THE LEGEND DONE.");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_11", 100.0, delegate(bool success) { return; });
                completedIDs.Add((int)confirmCodes.e_theLegend);
            }

            //POWERED UP
            if (!completedIDs.Contains(11)) {
                foreach(UnitStruct u in statHold.userUnits){
                    if(u.GetOvrValue() >= 999){
                        D.Log("[ACHIEVMENT] POWERED up done.");
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_12", 100.0, delegate(bool success) { return; });
                        completedIDs.Add(11);
                        break;
                    }
                }

            }

            //DREAM TEAM
            if (confirmCode == 12 && !completedIDs.Contains(12))
            {
                D.Log("[ACHIEVMENT] DREAM TEAM  done.");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_13", 100.0, delegate(bool success) { return; });
                completedIDs.Add(12);
            }

            //LEGION OF HEROES
            if (!completedIDs.Contains(13))
            {
                // No partial progress here: with 29 units nothing is sent, unlike the GameCenter
                // block below.
                if (statHold.userUnits.Count >= 30)
                {
                    D.Log("[ACHIEVMENT] LEGION OF HEROES.");
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_14", 100.0, delegate(bool success) { return; });
                    completedIDs.Add(13);
                }
            }

            //the midlands
            if (statHold.ZoneIsOpen(3) && !completedIDs.Contains(14))
            {
                D.Log("[ACHIEVMENT] midlands DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_15", 100.0, delegate(bool success) { return; });
                completedIDs.Add(14);
            }

            //the wolflands
            if (statHold.ZoneIsOpen(4) && !completedIDs.Contains(15))
            {
                D.Log("[ACHIEVMENT] wolflands DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_16", 100.0, delegate(bool success) { return; });
                completedIDs.Add(15);
            }

            //the splinter peaks
            if (statHold.ZoneIsOpen(5) && !completedIDs.Contains(16))
            {
                D.Log("[ACHIEVMENT] splinterpeaks DONE");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_17", 100.0, delegate(bool success) { return; });
                completedIDs.Add(16);
            }

            //grand explorer
            if (confirmCode == 17 && !completedIDs.Contains(17))
            {
                D.Log("[ACHIEVMENT] grand explorer");
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_18", 100.0, delegate(bool success) { return; });
                completedIDs.Add(17);
            }

            //rocko ska
            if (confirmCode == (int)confirmCodes.e_pvp5 && !completedIDs.Contains((int)confirmCodes.e_pvp5) && (forcePerc == 100))
            {
                D.Log("[ACHIEVMENT] pvp 5: " + forcePerc);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_19", 100.0, delegate(bool success) { return; });
                // The bare 18 equals e_pvp5, so the Contains check above finds it on the next
                // call; the same holds for 19 and 20 below.
                completedIDs.Add(18);
            }

            //operation pvp
            if (confirmCode == (int)confirmCodes.e_pvp50 && !completedIDs.Contains((int)confirmCodes.e_pvp50) && (forcePerc == 100))
            {
                D.Log("[ACHIEVMENT]  pvp 50: " + forcePerc);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_20", 100.0, delegate(bool success) { return; });
                completedIDs.Add(19);
            }

            //the pvp master
            if (confirmCode == (int)confirmCodes.e_pvp250 && !completedIDs.Contains((int)confirmCodes.e_pvp250) && (forcePerc == 100))
            {
                D.Log("[ACHIEVMENT]  pvp 250: " + forcePerc);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_21", 100.0, delegate(bool success) { return; });
                completedIDs.Add(20);
            }
        }

        // Both blocks can run on one call. Ids recorded in the Android block stay in the shared
        // list, so their checks below are skipped, and only ids not yet recorded there reach
        // GameCenter.
        if (GameCenter.Instance == null)
            return;

        //like a boss
        if (UserPrefKeys.GetInt("promoteTutorial", 0) == 1
            && !completedIDs.Contains(1))
        {
            D.Log("[ACHIEVMENT] like a boss DONE");
            // GameCenter ids are the decimal text of the recorded id, and the second argument is
            // the progress percentage.
            GameCenter.Instance.reportAchievement("1", (float)100);
            completedIDs.Add(1);
        }

        //boost it
        if (UserPrefKeys.GetInt("ShopTut", 0) == 1
            && !completedIDs.Contains(2))
        {
            D.Log("[ACHIEVMENT] boost it DONE");
            GameCenter.Instance.reportAchievement("2", (float)100);
            completedIDs.Add(2);
        }


        //contender
        if (confirmCode == (int)confirmCodes.e_contender
			&& !completedIDs.Contains((int)confirmCodes.e_contender))
		{
			D.Log("[ACHIEVMENT] contender DONE");
            GameCenter.Instance.reportAchievement("3", (float)100);
			completedIDs.Add((int)confirmCodes.e_contender);
		}

		//trained for battle
		if(	UserPrefKeys.GetInt("MapTut_002",0) == 1
		   && !completedIDs.Contains(4))
		{
			D.Log("[ACHIEVMENT] trained for battle DONE");
            GameCenter.Instance.reportAchievement("4", (float)100);
			completedIDs.Add(4);
		}
		
		//summer lands
		if( statHold.ZoneIsOpen(2) 
		   && !completedIDs.Contains(5))
		{
			D.Log("[ACHIEVMENT] sumemrlands DONE");
			GameCenter.Instance.reportAchievement("5", (float)100);
			completedIDs.Add(5);
		}

		//halfway there
		if(confirmCode == (int)confirmCodes.e_halfWayThere && !completedIDs.Contains((int)confirmCodes.e_halfWayThere))
		{
			// Game Center accepts partial progress, so forcePerc is sent as is; the id is
			// recorded only once it reaches 100, so later calls with higher percentages are
			// still reported.
			D.Log("[ACHIEVMENT] half way there perc: " + forcePerc);
			GameCenter.Instance.reportAchievement("6", (float)forcePerc);
			if (forcePerc == 100)
				completedIDs.Add((int)confirmCodes.e_halfWayThere);
		}

		//the elitist
		if(confirmCode == (int)confirmCodes.e_theElitist
				 	&& !completedIDs.Contains((int)confirmCodes.e_theElitist))
        {
            D.Log("[ACHIEVMENT] THE ELITIST DONE.");
			GameCenter.Instance.reportAchievement("7", (float)100);
			completedIDs.Add((int)confirmCodes.e_theElitist);
        }

		//The champ
		if(confirmCode == (int)confirmCodes.e_theChamp
			&& !completedIDs.Contains((int)confirmCodes.e_theChamp))
		{
			D.Log("[ACHIEVMENT] THE CHAMPION DONE.");
			GameCenter.Instance.reportAchievement("8", (float)100);
			completedIDs.Add((int)confirmCodes.e_theChamp);
		}

		//The master
		if(confirmCode == (int)confirmCodes.e_theMaster
			&& !completedIDs.Contains((int)confirmCodes.e_theMaster))
		{
            D.Log("[ACHIEVMENT] THE MASTER DONE.");
            GameCenter.Instance.reportAchievement("9", (float)100);
			completedIDs.Add((int)confirmCodes.e_theMaster);
		}
		
		
		//the legend
		if(confirmCode == (int)confirmCodes.e_theLegend && !completedIDs.Contains((int)confirmCodes.e_theLegend))
		{
			D.Log("[ACHIEVMENT] THE LEGEND DONE.");
			GameCenter.Instance.reportAchievement("10", (float)100);
			completedIDs.Add((int)confirmCodes.e_theLegend);
		}


        //POWERED UP
        if (!completedIDs.Contains(11)) {
            foreach(UnitStruct u in statHold.userUnits){
                if(u.GetOvrValue() >= 999){
                    D.Log("[ACHIEVMENT] POWERED up done.");
                    GameCenter.Instance.reportAchievement("11", (float)100);
                    completedIDs.Add(11);
                    break;
                }
            }
        }

		//DREAM TEAM
		if(confirmCode == 12 && !completedIDs.Contains(12))
		{
			D.Log("[ACHIEVMENT] DREAM TEAM  done.");
			GameCenter.Instance.reportAchievement("12", (float)100);
			completedIDs.Add(12);
		}

        //LEGION OF HEROES
        if (!completedIDs.Contains(13)) {
            if (statHold.userUnits.Count >= 30) { 
                D.Log("[ACHIEVMENT] LEGION OF HEROES.");
                GameCenter.Instance.reportAchievement("13", (float)100);
                completedIDs.Add(13);
            }else{
                // Float division keeps the fraction: 12 units give 12 / 30 * 100 = 40. The id is
                // not recorded, so the current share is sent again on every call until the count
                // reaches 30.
                float perc = statHold.userUnits.Count / 30f * 100f;
                GameCenter.Instance.reportAchievement("13",  perc);
            }
        }
		
		//the midlands
		if(statHold.ZoneIsOpen(3) && !completedIDs.Contains(14))
		{
			D.Log("[ACHIEVMENT] midlands DONE");
			GameCenter.Instance.reportAchievement("14", (float)100);
			completedIDs.Add(14);
		}
		
		//the wolflands
		if(statHold.ZoneIsOpen(4) && !completedIDs.Contains(15))
		{
			D.Log("[ACHIEVMENT] wolflands DONE");
			GameCenter.Instance.reportAchievement("15", (float)100);
			completedIDs.Add(15);
		}
		
		//the splinter peaks
		if(statHold.ZoneIsOpen(5) && !completedIDs.Contains(16))
		{
			D.Log("[ACHIEVMENT] splinterpeaks DONE");
			GameCenter.Instance.reportAchievement("16", (float)100);
			completedIDs.Add(16);
		}

        //grand explorer
        if (confirmCode == 17 && !completedIDs.Contains(17))
        {
            D.Log("[ACHIEVMENT] half way there DONE");
            // Progress uses forcePerc like the pvp ones; the id is recorded only once it reaches
            // 100.
            GameCenter.Instance.reportAchievement("17", (float)forcePerc);
            if (forcePerc == 100)
                completedIDs.Add(17);
        }

        //rocko ska
        if (confirmCode == (int)confirmCodes.e_pvp5 && !completedIDs.Contains((int)confirmCodes.e_pvp5))
        {
            D.Log("[ACHIEVMENT] pvp 5: " + forcePerc);
            GameCenter.Instance.reportAchievement("18", (float)forcePerc);
            if (forcePerc == 100)
                completedIDs.Add(18);
        }

        //operation pvp
        if (confirmCode == (int)confirmCodes.e_pvp50 && !completedIDs.Contains((int)confirmCodes.e_pvp50))
        {
            D.Log("[ACHIEVMENT]  pvp 50: " + forcePerc);
            GameCenter.Instance.reportAchievement("19", (float)forcePerc);
            if (forcePerc == 100)
                completedIDs.Add(19);
        }

        //the pvp master
        if (confirmCode == (int)confirmCodes.e_pvp250 && !completedIDs.Contains((int)confirmCodes.e_pvp250))
        {
            D.Log("[ACHIEVMENT]  pvp 250: " + forcePerc);
            GameCenter.Instance.reportAchievement("20", (float)forcePerc);
            if (forcePerc == 100)
                completedIDs.Add(20);
        }

        //for the throne
        if (confirmCode == (int)confirmCodes.e_forTheThrone && !completedIDs.Contains((int)confirmCodes.e_forTheThrone))
        {
            // Reported at full progress on code 21 alone; no percentage applies.
            D.Log("[ACHIEVMENT]  For the throne: ");
            GameCenter.Instance.reportAchievement("21", (float)100);
            completedIDs.Add(21);
        }
    }
}
