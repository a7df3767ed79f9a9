/// <summary>
/// A unit offered in the tavern (tavernUnit file) or as a reward: its class, level, exp, items and
/// name. The default value stands for "no such unit".
/// </summary>
public struct TavernUnitStruct{
	public int tavID;
	public int classID;
	public int unitLevel;
	public int exp;
	public int weapon;
	public int armour;
	public int accessory1;
	public int accessory2;
	public string name;

	public TavernUnitStruct(int tavID, int classID, int unitLevel, int exp, int weapon, int armour, int accessory1, int accessory2, string name){
		this.tavID = tavID;
		this.classID = classID;
		this.unitLevel = unitLevel;
		this.exp = exp;
		this.weapon = weapon;
		this.armour = armour;
		this.accessory1 = accessory1;
		this.accessory2 = accessory2;
		this.name = name;
	}

	public static bool operator == (TavernUnitStruct s1, TavernUnitStruct s2){
		return s1.tavID == s2.tavID && s1.classID == s2.classID && s1.unitLevel == s2.unitLevel && s1.exp == s2.exp
			&& s1.weapon == s2.weapon && s1.armour == s2.armour && s1.accessory1 == s2.accessory1 && s1.accessory2 == s2.accessory2
			&& s1.name == s2.name;
	}

	public static bool operator != (TavernUnitStruct s1, TavernUnitStruct s2){
		return !(s1 == s2);
	}
}
