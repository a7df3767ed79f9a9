/*
 * On Start, clears the static data of each database class and of UnitNames through their tryReset
 * methods. Shown databases such as passiveSkillDB then hold empty collections until their initData
 * runs.
 */
using UnityEngine;

public class jsonLoader : MonoBehaviour {

	void Start () 
	{ 
		D.Log("resetting!");

		Database.itemDB.tryReset();
		Database.classDB.tryReset();
		Database.infoPopupDB.tryReset();
        Database.questDB.tryReset();
		Database.multiplayerDB.tryReset();
        Database.hexDefaultDB.tryReset();
        Database.hexBattleInfoDB.tryReset();
        Database.gemrecipeDB.tryReset();
        Database.fuseBonusDB.tryReset();
		Database.passiveSkillDB.tryReset();
		Database.storeDB.tryReset();
		
		UnitNames.tryReset();
		D.Log("reset complete!");
	}
	
	
}
