/*
-1- UNIT DATA
*/


public class JsonTavernUnits
{
    public JsonTavernUnits() {}
    
    public int ID;
    public int classID;
    /// <summary>
    /// Starts as an empty string so a unit built without a name holds no null.
    /// </summary>
    public string name = string.Empty;
    public int level;
    public int exp;
    public int weapon;
    public int armour;
    public int accessory1;
    public int accessory2;
}
