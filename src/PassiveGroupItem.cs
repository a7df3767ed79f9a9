/*
 * Describes one purchasable entry of a passive skill group: which skill and level it grants, the
 * rank it requires, and its silver cost and build time.
 */
using UnityEngine;

public struct PassiveGroupItem{

    public int ID;
    public int skillGroupID;                // group, 
    public int skillID;                     // what they will get
    public int level;                       // the level of it
    public int reqRank;                     // rank required for 
    public int silverCost;
    public int buildTime;
    public string displayText;
    

    public PassiveGroupItem(int ID, int skillGroupID, int skillID, int level, int reqRank, int silverCost, int buildTime, string displayText)
    {
        // Fields are assigned in a different order from the parameter list; each parameter still
        // goes to the field with the same name.
        this.ID = ID; this.reqRank = reqRank; this.skillGroupID = skillGroupID;
        this.skillID = skillID; this.level = level; this.silverCost = silverCost;
        this.buildTime = buildTime; this.displayText = displayText;
    }
}
