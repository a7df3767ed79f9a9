using UnityEngine;

/// <summary>
/// Battle result data sent when a battle ends.
/// </summary>
public class BattleFailDataHold  {

    public int userID;                                  //UserID
    public int mutliplayerBattleID;                     //BattleID (0 for Single-player)
    /// <summary>
    /// Any value other than 1 counts as a loss.
    /// </summary>
    public int wasVictory;                              // 1 for victory
    public int hexID;                                   //Hex being attacked (for singleplayer, 0 if question)
    public int completedQuestID;                        //If attacking a museum, the ID of the quest for searching
    public int numCoinsEarned;                          //Number of coins earned in battle (optional)
    public BattleFailUnit[] unitInfos;       			//Unit Data (only for yourself)
}
