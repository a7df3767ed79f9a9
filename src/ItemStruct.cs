using UnityEngine;

/// <summary>
/// An item from the item list: what it is (type, category, level, rarity), the stat bonuses it
/// gives the unit that carries it, and val1, whose meaning depends on the category (for example
/// the coins of a coin pack or the tavern unit of a hero item). The default value stands for "no
/// such item".
/// </summary>
public struct ItemStruct{
	public int id;
	public string name;
	public string desc;
	public int type;
	public int category;
	public int level;
	public int rarity;
	public int val1;

	public int attack;
	public int defense;
	public int skill;
	public int range;
	public float magRes;
	public float plusCrit;
	public float dodge;
	public float plusHit;

	/// <summary>
	/// The stat bonuses come in the item list's attribute order: strength (attack), agility
	/// (dodge), length (range), power (magRes), speed (plusHit), defense, heal (skill) and luck
	/// (plusCrit).
	/// </summary>
	public ItemStruct(int id, string name, string desc, int type, int category, int strength, int agility, int length, int power, int speed, int defense, int heal, int level, int rarity, int luck, int val1){
		this.id = id;
		this.name = name;
		this.desc = desc;
		this.type = type;
		this.category = category;
		this.level = level;
		this.rarity = rarity;
		this.val1 = val1;

		this.attack = strength;
		this.dodge = agility;
		this.range = length;
		this.magRes = power;
		this.plusHit = speed;
		this.defense = defense;
		this.skill = heal;
		this.plusCrit = luck;
	}

	/// <summary>
	/// The bonuses as stats; an item gives no max HP, jump, movement or speed.
	/// </summary>
	public StatStruct GetStats(){
		return new StatStruct(0, attack, defense, 0, skill, 0, range, magRes, plusCrit, dodge, plusHit, 0f);
	}

	/// <summary>
	/// The bonuses above zero, e.g. "+5 atk, +2 def".
	/// </summary>
	public string GetStatString(){
		string temp = string.Empty;
		if(attack > 0)
			temp += "+" + attack + " atk, ";
		if(defense > 0)
			temp += "+" + defense + " def, ";
		if(skill > 0)
			temp += "+" + skill + " skl, ";
		if(magRes > 0f)
			temp += "+" + magRes + " mag, ";
		if(range > 0)
			temp += "+" + range + " rng, ";
		if(plusCrit > 0f)
			temp += "+" + plusCrit + " crit, ";
		if(dodge > 0f)
			temp += "+" + dodge + " dodge, ";
		if(plusHit > 0f)
			temp += "+" + plusHit + " hit, ";
		if(temp.Length > 1)
			temp = temp.Remove(temp.Length - 2);
		return temp;
	}

	/// <summary>
	/// Equal when every field matches.
	/// </summary>
	public static bool operator == (ItemStruct s1, ItemStruct s2){
		return s1.id == s2.id && s1.name == s2.name && s1.desc == s2.desc && s1.type == s2.type && s1.category == s2.category
			&& s1.level == s2.level && s1.rarity == s2.rarity && s1.val1 == s2.val1
			&& s1.attack == s2.attack && s1.defense == s2.defense && s1.skill == s2.skill && s1.range == s2.range
			&& s1.magRes == s2.magRes && s1.plusCrit == s2.plusCrit && s1.dodge == s2.dodge && s1.plusHit == s2.plusHit;
	}

	public static bool operator != (ItemStruct s1, ItemStruct s2){
		return !(s1 == s2);
	}
}
