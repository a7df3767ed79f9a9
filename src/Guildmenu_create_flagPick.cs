/*
 * Shows a scrollable set of guild flag choices and hands the picked one back to the menu that
 * opened it. Setup fills a single row prefab with flag indices 1 to 19 and passes this picker to
 * it. FlagPicked forwards the index to the guild create or options component found under the
 * parent, then destroys the picker.
 */
using UnityEngine;
using System.Collections.Generic;

public class Guildmenu_create_flagPick : GameMenu {
	
	public UIScrollList flagList;
	public GameMenu parent;
	
	public PackedSprite top_arrow;
	public PackedSprite bottom_arrow;
	
	public void Setup(int currFlag, GameMenu par  ){
		parent = par;
		
		List<int> its = new List<int>();
		for(int i = 1; i < 20; i++){
			its.Add (i);	
		}
		GameObject tempC = (GameObject)Instantiate(Resources.Load ("prefabs/ListItems/GuildFlagRow"));
		tempC.GetComponent<FlagRowContainer>().Setup(its, this);
		flagList.AddItem(tempC);
	}
	
	
	void Update(){
		Global.UpdateListArrows(flagList, top_arrow ,bottom_arrow);
	}
	
	
	public Vector3 GetItemPosition(int i)
	{
		var pos = new Vector3( 0f, 0f, 0f );
		
		pos.z += 10f;
		
		return pos;
	}
	
	public void FlagPicked(int i, GameObject gRef){
		// The create menu is checked first, so if both components were under the parent, only the
		// create menu would get the flag.
		if(parent.GetComponentInChildren<Guildmenu_create>() != null){
			parent.GetComponentInChildren<Guildmenu_create>().FlagUpdated(i);
		}else if(parent.GetComponentInChildren<Guildmenu_main_options>() != null){
			parent.GetComponentInChildren<Guildmenu_main_options>().FlagUpdated(i);
			
		}
		CloseMenu();
	}
	
	public void CloseMenu(){
		Destroy(gameObject);	
	}
}
