/*
 * Holds a passive skill's ID, tier, rank cap, currency cost, skip cost and display text; the
 * constructor copies each argument into the field of the same name.
 */
using UnityEngine;

public struct PassiveSkillStruct{
	public int id;
	public int tier;
	public int costSkip;
	public int maxRank;
	public string name;
	public string desc;
	public string icon;
	public CurrencyStruct cost;


	public PassiveSkillStruct(int id, int tier, int costSkip, int maxRank, CurrencyStruct cost, string name, string desc, string icon){
		this.id = id;
		this.tier = tier;
		this.costSkip = costSkip;
		this.maxRank = maxRank;
		this.cost = cost;
		this.name = name; 
		this.desc = desc;
		this.icon = icon;
	}
}
