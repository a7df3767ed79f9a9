/*
 * Holds a unit's combat stats: seven whole numbers and five floats. Operators combine them: adding
 * an item's bonuses, adding or subtracting another stat set field by field, and scaling by a
 * number. ClassStruct stores its base stats in one of these and builds per-level stats by adding
 * growth to each field.
 */
using UnityEngine;

public struct StatStruct{

	public int maxHP;
	public int att;	
	public int def;
	public int jump;
	public int skill;
	public int movement;
	public int range;
	//-----
	public float mag;
	public float crit;
	public float dodge;
	public float wepHit;
	public float speed;
	
	/// <summary>
	/// Parameters come as all ints and then all floats, which differs from the field order. Callers
	/// must therefore pass mag after range.
	/// </summary>
	public StatStruct(int maxHP, int att, int def, int jump, int skill, int movement, int range, float mag, float crit, float dodge, float wepHit, float speed){

        //store all the base stat values in a single structure
		this.maxHP = maxHP;
		this.att = att;
		this.def = def;
		this.mag = mag;
		this.jump = jump;
		this.skill = skill;
		this.crit = crit;
		this.dodge = dodge;
		this.range = range;
        this.wepHit = wepHit;
        this.movement = movement;
        this.speed = speed;
	}

    public string PrintOut()
    {
        // Prints only the same five stats that GetTotal sums.
        return "maxHP: " + maxHP + ", att: " + att + ", def: " + def + ", skl: " + skill + ", mag: " + mag;
    }

	public int GetTotal(){
		int tot = 0;
		// mag is truncated before adding. For example, maxHP 20, att 5, def 4, skill 3 and mag 2.7
		// give 34. Jump, movement, range and the other floats are left out.
		tot = maxHP + att + def + skill + (int)mag;
		return tot;
	}

    public static StatStruct operator + (StatStruct s1, ItemStruct item)
    {
        // Item bonuses change att, def, skill, range, mag (taken from magRes), crit, dodge and
        // wepHit. maxHP, jump, movement and speed pass through unchanged.
        return new StatStruct(s1.maxHP, s1.att + item.attack, s1.def + item.defense, s1.jump, s1.skill + item.skill, s1.movement, s1.range + item.range, s1.mag + item.magRes, s1.crit + item.plusCrit, s1.dodge + item.dodge, s1.wepHit + item.plusHit, s1.speed);
    }

    public static StatStruct operator + (StatStruct s1, StatStruct s2){
        return new StatStruct(s1.maxHP + s2.maxHP, s1.att + s2.att, s1.def + s2.def, s1.jump + s2.jump, s1.skill + s2.skill, s1.movement + s2.movement, s1.range + s2.range, s1.mag + s2.mag,
                              s1.crit + s2.crit, s1.dodge + s2.dodge, s1.wepHit + s2.wepHit, s1.speed + s2.speed);
    }
	
	public static StatStruct operator - (StatStruct s1, StatStruct s2){
        return new StatStruct(s1.maxHP - s2.maxHP, s1.att - s2.att, s1.def - s2.def, s1.jump - s2.jump, s1.skill - s2.skill, s1.movement - s2.movement, s1.range - s2.range, s1.mag - s2.mag,
                              s1.crit - s2.crit, s1.dodge - s2.dodge, s1.wepHit - s2.wepHit, s1.speed - s2.speed);
    }
    public static StatStruct operator *(StatStruct s1, int num)
    {
        return new StatStruct(s1.maxHP * num, s1.att * num, s1.def * num, s1.jump * num, s1.skill * num, s1.movement * num, s1.range * num, s1.mag * num,
            s1.crit * num, s1.dodge * num, s1.wepHit * num, s1.speed * num);
    }
    public static StatStruct operator *(StatStruct s1, float num)
    {
        // Whole-number stats use num cast to int, which truncates: att 10 times 1.5 stays 10, and
        // times 0.5 becomes 0. Float stats get the exact factor, so mag 2 times 1.5 gives 3.
        return new StatStruct(s1.maxHP * (int)num, s1.att * (int)num, s1.def * (int)num, s1.jump * (int)num, s1.skill * (int)num, s1.movement * (int)num, s1.range * (int)num, s1.mag * num,
            s1.crit * num, s1.dodge * num, s1.wepHit * num, s1.speed * num);
    }
}
