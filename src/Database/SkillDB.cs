/*
 * Lazily builds an id-keyed table of Skill objects from the "skillData" JSON held by
 * DownloadManager. It resolves each skill's main and additional action ids through SkillActionDB,
 * so that table's text must also be available. getData runs initData on first use, and initData
 * subscribes reset to the JSON reset event. reset clears the table and unsubscribes, so the next
 * lookup reloads it.
 */
using UnityEngine;
using taldavio.Skills;
using System.Collections.Generic;
using JsonFx.Json;

namespace Database{
	public class SkillDB{
		private static Dictionary<int, Skill> data;
		
		public static Skill getData(int id){
			if(data == null){
				initData();
			}
			
			Skill s;
			data.TryGetValue(id,out s);
			
			return s;
		}
		
		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}
		
		private static void initData(){
			DownloadManager.jsonResetEvent += reset;
			
			data = new Dictionary<int, Skill>();
			
			string json_text = DownloadManager.getTextFromFile("skillData");
			
			// When there is no text, the table stays empty but non-null, so every lookup returns
			// null until a reset clears it.
			if(json_text == null){
				return;
			}
			
			SkillImport[] skills = JsonReader.Deserialize<SkillImport[]>(json_text);

			for(int i = 0; i < skills.Length; i++){
				int id = skills[i].ID;
				int mR = skills[i].mnR;
				int mxR = skills[i].mxR;
				int cd = skills[i].cd;
				decimal maxHeightDiff = skills[i].maxHeightDiff;
				int uo = skills[i].uo;
				int anim = skills[i].an;				
				string n = skills[i].n;
				string ae = skills[i].ae;
				string ic = skills[i].icon;
				string d = skills[i].d;
				string personalityDesc = skills[i].nmyd;
				int maID = skills[i].ma;
				int cpuSkillType = skills[i].cpuSkillType;

				SkillAction ma = SkillActionDB.getData(maID);
				// A set, so repeated action ids in "a" collapse to one entry; unknown ids
				// contribute a null entry.
				HashSet<SkillAction> aas = new HashSet<SkillAction>();
				List<int> passives = new List<int>();
				
				if(skills[i].p != null){
					// Copies the passive id array; a missing "p" leaves an empty list.
					passives = new List<int>(skills[i].p);
				}
				
				if(skills[i].a != null){
					foreach(int saID in skills[i].a){
						SkillAction aa = SkillActionDB.getData(saID);
						aas.Add(aa);
					}
				}
				// Only the value 1 counts as auto-hit.
				bool autoHit = (skills[i].autoGetHit == 1)? true:false;
				Skill skill = new Skill(id, mR, mxR, n, ma, aas, cd, ae, uo, ic, anim, d, personalityDesc, autoHit, cpuSkillType, passives, maxHeightDiff);
				data.Add(id, skill);
			}
		}
		
		private class SkillImport{
			public int ID;
			public int mnR;
			public int mxR;
			public int cd;
			public string n = string.Empty;
			public string ae = string.Empty;
			public int uo;
			public string icon = string.Empty;
			public string d = string.Empty;
			public int ma;
			public int an;
			public int autoGetHit;
			public int[] a;
			public string nmyd = string.Empty;
			public int cpuSkillType;
			public int[] p;
			public decimal maxHeightDiff = 0;
		}
	}
}
