/*
 * Brings the stored tutorial flags into line with the player's completed quests, then starts at
 * most one tutorial from a chain of checks. Quests 1 to 3 are completed on the server when missing
 * from the list. The ShopTut, MapTut_001 and MapTut_002 flags are written to both PlayerData and
 * UserPrefKeys depending on whether quests 6, 4 and 5 are done. An if/else chain then picks the
 * first pending tutorial among quests 4, 5 and 6 and the promotion tutorial, and a separate check
 * can also start the first-dead-unit tutorial.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Class for managing tutorial status and progression
/// </summary>
public class TutorialGuardian : MonoBehaviour
{

    /// <summary>
    /// Check for completion of essential tutorial functions
    /// </summary>
    public void ValidateProgress()
    {
        // Every check below uses this one list.
        List<int> completedQuests = statHold.GetCompletedQuestIDList();

        if (!completedQuests.Contains(1))
        {
           ServerManager.Instance.CompleteQuest(1);
        }
        if (!completedQuests.Contains(2))
        {
            ServerManager.Instance.CompleteQuest(2);
        }
        if (!completedQuests.Contains(3))
        {
            ServerManager.Instance.CompleteQuest(3);
        }
        if (completedQuests.Contains(6))
        {
            PlayerData.SetInt("ShopTut", 1);
            UserPrefKeys.SetInt("ShopTut", 1);
        }
        else
        {
            PlayerData.SetInt("ShopTut", 0);
            UserPrefKeys.SetInt("ShopTut", 0);
        }
        if (completedQuests.Contains(4))
        {
            PlayerData.SetInt("MapTut_001", 1);
            UserPrefKeys.SetInt("MapTut_001", 1);
        }
        else
        {
            PlayerData.SetInt("MapTut_001", 0);
            UserPrefKeys.SetInt("MapTut_001", 0);
        }
        if (completedQuests.Contains(5))
        {
            PlayerData.SetInt("MapTut_002", 1);
            UserPrefKeys.SetInt("MapTut_002", 1);
        }
        else
        {
            PlayerData.SetInt("MapTut_002", 0);
            UserPrefKeys.SetInt("MapTut_002", 0);
        }

        // Owning six or more units marks the shop tutorial as done in UserPrefKeys only, which
        // overrides the 0 written above when quest 6 is not complete.
        if (UserPrefKeys.GetInt("ShopTut", 0) != 1 && statHold.userUnits.Count >= 6)
        {
            UserPrefKeys.SetInt("ShopTut", 1);
        }

        if (statHold.IsOnQuest(4) && !completedQuests.Contains(4))
        {
            TutorialDB.FindTutorialForQuest(4, 0);
        }
        else if (statHold.IsOnQuest(5) && !completedQuests.Contains(5))
        {
            // Phone quality settings use tutorial variant 7 instead of 6; in both cases MapTut_002
            // is cleared before the lookup and set to 1 after it.
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {   //play alternate tut flow for phones b/c hextile area is off screen
                UserPrefKeys.SetInt("MapTut_002", 0);
                TutorialDB.FindTutorialForQuest(5, 7);
            }
            else
            {
                UserPrefKeys.SetInt("MapTut_002", 0);
                TutorialDB.FindTutorialForQuest(5, 6);
            }
            UserPrefKeys.SetInt("MapTut_002", 1);
        }
        else if (statHold.IsOnQuest(6) && !completedQuests.Contains(6) && statHold.userUnits.Count < 6)
        {
            // Quest 6's tutorial starts only while the player has fewer than six units.
            TutorialDB.FindTutorialForQuest(6, 0);
        }
        else if (UserPrefKeys.GetInt("promoteTutorial", 0) == 0 || PlayerData.GetInt("promoteTutorial", 0) == 0)
        {
            // Reached only when no quest tutorial above applies and the promotion flag is unset in
            // either store; the inner checks run only when PlayerData's copy is zero.
            if (PlayerData.GetInt("promoteTutorial", 0) == 0)
            {
                //check for hilt userUnit use
                foreach (UnitStruct us in statHold.userUnits)
                {
                    // Owning any unit of class 52 through 56 marks the promotion tutorial done in
                    // both stores, but the item check below still runs in the same call.
                    if (us.classID >= 52 && us.classID <= 56)
                    {
                        UserPrefKeys.SetInt("promoteTutorial", 1);
                        PlayerData.SetInt("promoteTutorial", 1);
                        break;
                    }
                }
                // When the item check passes, the first class-51 unit found starts the promotion
                // tutorial only if it is alive and is not being revived, trained or promoted; the
                // loop stops at that first match either way.
                if (statHold.UserHasItemsSimple(1, 3))
                {
                    foreach (UnitStruct us in statHold.userUnits)
                    {
                        if (us.classID == 51)
                        {
                            if (us.isAlive == 1 && !us.rezInProgress && !us.isTraining && !us.isPromoting)
                            {
                                TutorialDB.FindQuestByPrefKey("promoteTutorial");
                            }
                            break;
                        }
                    }
                }
            }
        }
        // A unit with isAlive equal to 0 counts as dead.
        bool hasDead = false;
        for (int i = 0; i < statHold.userUnits.Count; i++)
        {
            if (statHold.userUnits[i].isAlive == 0)
            {
                hasDead = true;
                break;
            }
        }
        // The tutorial also needs the FirstUnitDeadTuT preference at zero and the HexWorld main
        // manager's setup to be over; tutf is set to true as the tutorial starts, which blocks
        // this branch on later calls while it stays true.
        if (!statHold.tutf && hasDead)
        {
            if (UserPrefKeys.GetInt("FirstUnitDeadTuT", 0) == 0 && HexWorldMainManager.Instance.setupOver)
            {
                statHold.tutf = true;
                TutorialDB.FindQuestByPrefKey("FirstUnitDeadTuT");
            }
        }
    }
}
