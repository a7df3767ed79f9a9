/*
 * Each construction requests two skill data files and replaces the static classSkills table. It
 * maps class id 1 to a list holding skill 3 and the other listed ids to null.
 */
using UnityEngine;
using System.Collections.Generic;
using taldavio;

public class tempSkillHold
{
	public static Dictionary<int, List<taldavio.Skills.Skill>> classSkills;
		public tempSkillHold()
	{
		DownloadManager.loadResourceFile("Battle/Files/skillData.json", "skillData");
		DownloadManager.loadResourceFile("Battle/Files/skillActionData.json", "skillActionData");
		
		classSkills = new Dictionary<int, List<taldavio.Skills.Skill>>();
		List<taldavio.Skills.Skill> baseQ = new List<taldavio.Skills.Skill>();
		baseQ.Add(Database.SkillDB.getData(3));
		classSkills.Add(1, baseQ);
		
		// These ids exist as keys but hold null lists, so readers must check for null as well as
		// ContainsKey.
		classSkills.Add(3,null);
		classSkills.Add(4,null);
		classSkills.Add(5,null);
		classSkills.Add(6,null);
		classSkills.Add(7,null);
		classSkills.Add(14,null);
		classSkills.Add(15,null);
		classSkills.Add(16,null);
		classSkills.Add(17,null);
		classSkills.Add(18,null);
		classSkills.Add(19,null);
		classSkills.Add(20,null);
		classSkills.Add(21,null);
		classSkills.Add(22,null);
		classSkills.Add(23,null);
	}
}
