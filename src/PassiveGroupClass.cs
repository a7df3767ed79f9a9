using UnityEngine;

/// <summary>
/// Says which passive group a class has and the tier unlocked in it.
/// </summary>
public struct PassiveGroupClass{

    public int skillGroupID;                // which skill group this belongs to
    public int classID;                     // class type ID (IE 1 - mercenary)
    public int tier;                        // tier level (which tiers are unlocked)

    public PassiveGroupClass(int skillGroupID, int classID, int tier)
    {
        this.skillGroupID = skillGroupID;
        this.classID = classID;
        this.tier = tier;
    }
}
