using UnityEngine;

/// <summary>
/// A group of passive skills.
/// </summary>
public struct PassiveGroup{

    public int ID;
    public string name;
    public string description;
    public int skillType;                   // is passive unit type? grant all items? grant item type? grant location type? 
    /// <summary>
    /// The group this one overrides.
    /// </summary>
    public int ignoreGroupID;               // the level below them -- director

    public PassiveGroup(int ID, string name, string description, int skillType, int ignoreGroupID)
    {
        this.ID = ID;
        this.name = name;
        this.description = description;
        this.skillType = skillType;
        this.ignoreGroupID = ignoreGroupID;
    }

}
