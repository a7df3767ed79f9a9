/*
 * Lazily builds an id-keyed table of SkillAction objects from the "skillActionData" JSON held by
 * DownloadManager, converting the raw integer fields while loading. getData runs initData on first
 * use, and initData subscribes reset to the JSON reset event. reset clears the table and
 * unsubscribes, so the next lookup reloads it.
 */
using UnityEngine;
using taldavio.Skills;
using System.Collections.Generic;
using JsonFx.Json;

namespace Database{
	public class SkillActionDB{
		private static Dictionary<int, SkillAction> data;
		
		public static SkillAction getData(int id){
			if(data == null){
				initData();
			}
			
			SkillAction sa;
			// An unknown id yields null.
			data.TryGetValue(id,out sa);
			
			return sa;
		}
		
		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}
		
		private static void initData(){
			DownloadManager.jsonResetEvent += reset;
			
			data = new Dictionary<int, SkillAction>();
			
			SkillActionImport[] skillActions = JsonReader.Deserialize<SkillActionImport[]>(DownloadManager.getTextFromFile("skillActionData"));

			for(int i = 0; i < skillActions.Length; i++){
				int id = skillActions[i].ID;
				int st = skillActions[i].st;
				// Stored as a whole-number percentage, so 25 becomes 0.25.
				float pct = ((float)skillActions[i].pct)/100;
				// Only the value 1 gives true; 0, 2 or any other value gives false.
				bool aslf = skillActions[i].aslf == 1? true : false;
				bool at = skillActions[i].at == 1? true : false;
				int asz = skillActions[i].asz;
				int v1 = skillActions[i].v1;
				int v2 = skillActions[i].v2;
				int v3 = skillActions[i].v3;
				int v4 = skillActions[i].v4;
				int v5 = skillActions[i].v5;
				int ao = skillActions[i].ao;
				
				SkillAction action = new SkillAction(st, pct, aslf, at, v1, v2, v3, v4, v5, ao, asz);
				data.Add(id, action);
			}
		}
		
		private class SkillActionImport{
			public int ID;
			public int st;
			public int pct;
			public int aslf;
			public int at;
			public int asz;
			public int v1;
			public int v2;
			public int v3;
			public int v4;
			public int v5;
			public int ao;
		}
	}
}
