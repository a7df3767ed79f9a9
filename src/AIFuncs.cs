/*
 * Static helpers for CPU-side logic. They read a skill's remaining cooldown, returning negative
 * codes when the data is missing. They choose between the basic attack and a numbered skill, and
 * they gather the characters of the other team.
 */
using System.Collections.Generic;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;

public class AIFuncs
{
	
	public AIFuncs ()
	{
	} 
	
	/// <summary>
	/// Returns -1 when the character has no skills at all and -2 when the requested slot holds
	/// null; otherwise it returns the stored cooldown count.
	/// </summary>
	public static int skillCooldownTurnsRemaining(Character c, int skillIndex)
	{
		if(c.skills == null || c.skills.Count==0)
		{
			return -1;
		}
		
		if(c.skills[skillIndex] == null)
		{
			return -2;
		}
		return c.skills[skillIndex].coolDownTurnsRemaining;
	}
	
	
	public static void useSkill(Character c, int skillIndex)
	{
		if(skillIndex<0)
		{
			c.attackModeSelected();
		}
		else
		{
			c.skillSelected(skillIndex);
		}
	}
	
	
	public static List<Character> getOpposingCharacters(Character c)
	{
		// This assumes two teams. Team ID 1 maps to index 0, and any other ID, including 0 or 2,
		// maps to index 1 of getTeamsInBattle().
		int teamIndexToCheck = c.team.teamID==1?0:1;
		List<Character> opposingChars = new List<Character>();
		foreach(taldavio.Battle.Interfaces.ICharacter tC in BattleHelper.charManager.getTeamsInBattle()[teamIndexToCheck].getChars())
		{
			opposingChars.Add(tC as Character);
		}
		return opposingChars;
	}
}
