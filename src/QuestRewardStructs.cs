/*
 * Bundles a quest's reward items and reward units; the constructor stores the given list
 * references without copying them.
 */
using System.Collections.Generic;

public struct QuestRewardStructs
{
    //Outputted structure in StartQuestUnitRewards
    public List<InvItemStruct> rewardItems;
    public List<UnitStruct> rewardUnit;

    public QuestRewardStructs(List<InvItemStruct> items, List<UnitStruct> aUnit)
    {
     
        rewardItems = items;
        rewardUnit = aUnit;
    }
}
