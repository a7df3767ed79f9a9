/*
 * Lazily builds an id-keyed table of avatar names from the "unitAvatar" JSON held by
 * DownloadManager. The first getData call loads it and subscribes reset to the JSON reset event;
 * reset clears the table and unsubscribes, so the next call reloads it.
 */
using UnityEngine;
using taldavio.Skills;
using System.Collections.Generic;
using JsonFx.Json;

namespace Database{
	public class Unit_Avatar{
		public int id;
		public string avatar;
	}
	
	public class Unit_AvatarDB{
		private static Dictionary<int, Unit_Avatar> data;
		
		public static Unit_Avatar getData(int id){
			if(data == null){
				initData();
			}
			
			Unit_Avatar ua;
			// An unknown id yields null, so callers that read .avatar on the result need the id to
			// exist.
			data.TryGetValue(id,out ua);
			
			return ua;
		}
		
		private static void reset(){
			data = null;
			DownloadManager.jsonResetEvent -= reset;
		}
		
		private static void initData(){
			DownloadManager.jsonResetEvent += reset;
			
			data = new Dictionary<int, Unit_Avatar>();
			
			AvatarImport[] avatars = JsonReader.Deserialize<AvatarImport[]>(DownloadManager.getTextFromFile("unitAvatar"));

			for(int i = 0; i < avatars.Length; i++){
				Unit_Avatar temp = new Unit_Avatar();
				int id = avatars[i].id;
				string avi = avatars[i].avatar;
				temp.avatar = avi;
				temp.id = id;
				data.Add(temp.id, temp);
			}
		}
		
		private class AvatarImport{
			public int id;
			public string avatar;
		}
	}
}
