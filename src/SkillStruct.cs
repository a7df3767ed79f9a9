using UnityEngine;

/// <summary>
/// Cost and display data for a skill.
/// </summary>
public struct SkillStruct{
	
	public int id;				//skill id
	
	//SKILL COST
	public int costGold;
	public int costTime;
	
	//SKILL VISUALS STUFF
	public string avatarString;
	public string name;
	public string desc;
	
	public SkillStruct(int id, int costGold, int costTime, string avatarString, string name, string desc){
		this.id = id;
		
		//give refrences to the cost
		this.costGold = costGold;
		this.costTime = costTime;
	
		//Give references to the stuff you need to show the info.
		this.avatarString = avatarString;
		this.name = name;
		this.desc = desc;
		
	}
}
