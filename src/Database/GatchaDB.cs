/*
 * Holds gacha events parsed from an SFS object. initData replaces the event list with entries from
 * its "items" array, and each entry carries costs, a time value and an item array sorted by ID.
 * Lookups by event id scan the list in order and take the first match. Events hands out a new list
 * that contains the same event objects, so callers can reorder it without touching the stored
 * list.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using taldavio;

namespace Database{
	public static class GatchaDB{
		private static List<GatchaEvent> _events = null;
		/// <summary>
		/// Null until initData has run.
		/// </summary>
		public static List<GatchaEvent> Events { get{
				if(_events != null){
					List<GatchaEvent> gachaEvents = new List<GatchaEvent>();
					foreach(GatchaEvent ge in _events)
					{
						gachaEvents.Add(ge);
					}
					return gachaEvents;
				}
				return null;
			}
		}
		public static void initData(ISFSObject sfsObject)
		{
			// The list is replaced even when sfsObject is null, which leaves it empty rather than
			// null.
			_events = new List<GatchaEvent>();
			if(sfsObject != null){
				ISFSArray arr1 = sfsObject.GetSFSArray("items");
				if(arr1 != null){
					for(int i = 0; i < arr1.Count; i++){
						ISFSObject obj1 = arr1.GetSFSObject(i);
						if(obj1 != null){
							GatchaEvent gc = new GatchaEvent();
							gc.id = obj1.GetInt("ID");
							gc.name = obj1.GetUtfString("name");
							gc.json = obj1.GetUtfString("json");
							gc.silverCost = obj1.GetInt("silverCost");
							gc.goldCost = obj1.GetInt("goldCost");
							gc.time_left = obj1.GetLong("tl");
							
							ISFSArray arr2 = obj1.GetSFSArray("arr");
							if(arr2 != null){
								List<GatchaItem> arr = new List<GatchaItem>();
								for(int k = 0; k < arr2.Count; k++){
									ISFSObject obj2 = arr2.GetSFSObject(k);
									if(obj2 != null){
										GatchaItem item = new GatchaItem();
										item.ID = obj2.GetInt("ID");
										item.keyID = obj2.GetInt("keyID");
										item.itemID = obj2.GetInt("itemID");
										arr.Add(item);
									}
								}
								gc.items = arr.ToArray();
								// Exchange sort into ascending ID order: after pass j, slot j
								// holds the smallest ID among slots j to the end. For IDs 5,2,9,
								// pass 0 swaps 2 to the front and the order becomes 2,5,9.
								for(int j = 0; j < gc.items.Length; j++){
									int hW = gc.items[j].ID;
									
									for(int m = j; m < gc.items.Length; m++){
										if(gc.items[m].ID < gc.items[j].ID){
											GatchaItem tempX = gc.items[m];
											gc.items[m] = gc.items[j];
											gc.items[j] = tempX;
										}
									}
								}
							}
							
							_events.Add(gc);
						}
					}					
				}
			}
		}
		
		public static int GetGoldCost(int gID){
			// -1 means no event matched or no events are loaded; GetSilverCost uses the same rule.
			int cost = -1;
			if(_events != null){
				for(int i = 0; i < _events.Count; i++){
					if(_events[i].id == gID){
						return _events[i].goldCost;
					}
				}
			}
			return cost;
		}
		
		public static int GetSilverCost(int gID){
			int cost = -1;
			if(_events != null){
				for(int i = 0; i < _events.Count; i++){
					if(_events[i].id == gID){
						return _events[i].silverCost;
					}
				}
			}
			return cost;
			
		}
		
		public static GatchaEvent GetEvent(int gID){
			for(int i = 0; i < _events.Count; i++){
				if(_events[i].id == gID){
					return _events[i];
				}
			}
			return null;
		}
	}
	
	public class GatchaEvent{
		public int id;
		public string name;
		public string json;
		public int silverCost;
		public int goldCost;
		public long time_left;
		public GatchaItem[] items;
	}
	
	public class GatchaItem{
		public int ID;
		public int keyID;
		public int itemID;
		public int limit;
	}
}
