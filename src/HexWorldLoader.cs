/*
 * Loads the scene that sits between world play and battle. On entering, it runs a tutorial battle,
 * shows a post-victory cutscene, or goes back to HexWorld. Awake resets the singleton menu
 * managers. Start sets the tutorial flags, picks a branch and may open a cutscene. Update then
 * polls cutsceneOn and istut every frame: a pending tutorial starts StartFight, and otherwise the
 * game returns to HexWorld. StartFight builds the allied and enemy characters and hands them to
 * BattleLoadData and BattleOverData through static fields. It then logs a battle_start event,
 * resets the managers again and loads the battle scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters;
using taldavio.Skills;
using taldavio.Local;
using taldavio.Battle.Interfaces;

public class HexWorldLoader: MonoBehaviour {

	/// <summary>
	/// The tutorial quest ID, 1 to 3. StartFight uses it as both the quest and the unit cap, and
	/// logs it as mastery_number.
	/// </summary>
	int amast;
	public CutsceneMenu cutsceneObj;
	/// <summary>
	/// Comes from CutsceneMenu.SetupForce. Update treats false as "no cutscene running" and acts on
	/// it.
	/// </summary>
	public bool cutsceneOn;
	public bool istut;
	public GameObject UImanagerGO;
	public LoadScreenPicker background;
	public SFSManager sfs;
	public Camera UIcamera;

	/// <summary>
	/// Makes StartFight run at most once, even though Update may call it on later frames.
	/// </summary>
	private bool fightHasStarted;	
	
	/// <summary>
	/// Clears singleton state from the previous scene before anything in this scene uses it.
	/// </summary>
	void Awake () {
		if (HexworldMenuManager.CanReset()) {
			HexworldMenuManager.Instance.ResetInstance();
		}
		if (HexWorldMainManager.CanReset()) {
			HexWorldMainManager.Instance.ResetInstance();
		}
		if (CombatMenu.CanReset()) {
			UI46_CombatMenu.instance.ResetInstance();
		}
		if (MenuManager.CanReset()) {
			MenuManager.Instance.ResetInstance();
		}
	}

	void Start(){
		// The static flag makes the "initialized" stat go out once per run, not once per scene
		// load.
		if (statHold.kongStatInit == false) {
			KongManager.Instance.submitStat("initialized", 1L);
			statHold.kongStatInit = true;
		}
		D.LogWarning("[----HWL----] start 1");
		sfs.ClientKeepAlive();
		AnalyticHelper.SendTotalUnitCommon();
		
		Time.timeScale = 1.0f;
		Resources.UnloadUnusedAssets();
		// Hides and turns off the loading spinner inside the background object, if there is one.
		if(background.myObj != null && background.myObj.GetComponentInChildren<load_spin>() != null){
			background.myObj.GetComponentInChildren<load_spin>().showme = false;
			background.myObj.GetComponentInChildren<load_spin>().gameObject.SetActive(false);
		}
		bool playerTutFinished = false;
		// Battle tutorial 3 being done counts as the whole tutorial being completed for analytics.
		if(UserPrefKeys.GetInt ("tutorial_batt_003",0) >= 1){
			playerTutFinished = true;
		}
		A.addCommonData("tutorial_completed", playerTutFinished);

		achievementHelper.CheckKongBadges();
		
		
		List<int> completedQuestList = statHold.GetCompletedQuestIDList();
		// Completed quests 1, 2 and 3 set the matching tutorial flags, so a player with server
		// progress skips the tutorials already done.
		if(completedQuestList != null) {
			if(completedQuestList.Contains(1) && UserPrefKeys.GetInt("tutorial_batt_001",0) != 1) {
				UserPrefKeys.SetInt ("tutorial_batt_001",1);
			}
			if(completedQuestList.Contains(2) && UserPrefKeys.GetInt("tutorial_batt_002",0) != 1) {
				UserPrefKeys.SetInt ("tutorial_batt_002",1);
			}
			if(completedQuestList.Contains(3) && UserPrefKeys.GetInt("tutorial_batt_003",0) != 1) {
				UserPrefKeys.SetInt ("tutorial_batt_003",1);
			}
		}
		// Tutorial 1 opens no cutscene, so cutsceneOn stays false. With istut true, Update starts
		// quest 1 on the first frame. Tutorials 2 and 3 open their cutscene first and start the
		// fight once it ends.
		if(UserPrefKeys.GetInt ("tutorial_batt_001",0) <= 0){
			istut = true;
			amast = 1;
		}else if(UserPrefKeys.GetInt("tutorial_batt_002",0) <= 0){
			FTUE_tutSendHelper.SendCutsceneData("starting cutscene",1,false,2);
			istut = true;
			cutsceneObj = OpenBattleCutscene();
			cutsceneObj.gameObject.SetActive(true);
			cutsceneOn = cutsceneObj.SetupForce(2);
			amast = 2;
		}else if( UserPrefKeys.GetInt("tutorial_batt_003",0) <= 0){
			FTUE_tutSendHelper.SendCutsceneData("starting cutscene",1,false,3);
			istut = true;
			cutsceneObj = OpenBattleCutscene();
			cutsceneObj.gameObject.SetActive(true);
			cutsceneOn = cutsceneObj.SetupForce(3);
			amast = 3;
		}else if(Database.questDB.HasConvo(BattleOverData.completedQuestID,1) && BattleOverData.wasVictory == 1) {
			// The cutscene analytics event is sent only when tutorial 3 is flagged or the quest is
			// 4 or 5.
			if(UserPrefKeys.GetInt("tutorial_batt_003",0) == 1 || BattleOverData.completedQuestID == 4 || BattleOverData.completedQuestID == 5) {
				FTUE_tutSendHelper.SendCutsceneData("starting cutscene",1,false,BattleOverData.completedQuestID);				
			}
			cutsceneObj = OpenBattleCutscene();
			cutsceneObj.gameObject.SetActive(true);
			cutsceneOn = cutsceneObj.SetupForce(BattleOverData.completedQuestID, 1);
		}else{
			D.Log("[HEXWLOAD ERR] loading through star2");
			BattleLoadData.sendHPToServer = true;
			
			Destroy(UImanagerGO);
			Resources.UnloadUnusedAssets();
			Handheld.ClearShaderCache();
			Application.LoadLevel("HexWorld");
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		// The cutscene has ended, or there never was one, and a tutorial is pending: start its
		// quest, capping units at the same number.
		if(!cutsceneOn && istut){
			D.Log("CUTS starting fight");
			cutsceneOn = false;
			istut = false;
			StartFight(amast,amast);
		}else if(!cutsceneOn && !istut){
			BattleLoadData.sendHPToServer = true;
			istut = true;
			
			Destroy(UImanagerGO);
			Resources.UnloadUnusedAssets();
			Handheld.ClearShaderCache();
			Application.LoadLevel("HexWorld");
		}
	}
	
	/// <summary>
	/// Hides the loading background and instantiates the phone or standard cutscene prefab, chosen
	/// by RetinaQuality. SetHWL links the menu back to this loader.
	/// </summary>
	public CutsceneMenu OpenBattleCutscene(){
		background.myObj.SetActive(false);
		GameObject go;
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			go = (GameObject) Instantiate(Resources.Load ("IPhone/CutScene_IPhone"));
		}else{				
			go = (GameObject) Instantiate(Resources.Load ("prefabs/Menus/CutsceneMenu"));
		}
		go.name = "bcattleCutscene";
		go.GetComponent<CutsceneMenu>().SetHWL(true,this);
		return go.GetComponent<CutsceneMenu>();
	}
	
	private void StartFight(int questID, int maxUnits){
	D.LogWarning("{}{}{}{}starting fight: "+questID);
	// Guards against a second call from Update before the scene change takes effect.
	if(fightHasStarted) {
		return;
	}
	BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_button));
	fightHasStarted = true;
	BattleLoadData.sendHPToServer = false;
	
	
	int hexID = Database.questDB.GetQuestByID(questID).hexID;
	int mapID = Database.questDB.GetQuestByID(questID).battleMapID;
	
	PlayerData.SetInt("num_pve_played", PlayerData.GetInt("num_pve_played", 0) + 1);
	A.addCommonData("num_pve_played", PlayerData.GetInt("num_pve_played", 0));
	//set all units to full health
	for(int i = 0; i < statHold.userUnits.Count; i++){
		statHold.SetUnitHP(statHold.userUnits[i].id, 9999, 0);
	}
	List<ICharacter> chars = new List<ICharacter>();
	List<int> turnOrder = new List<int>();
	
	// A placeholder result. Start's cutscene branch needs wasVictory == 1, so this does not count
	// as a win.
	BattleOverData.wasVictory = -10;
	
	// The turn order holds only side 0.
	turnOrder.Add(0);
	
	DownloadManager.loadResourceFile("Battle/Files/skillData.json","skillData");
	DownloadManager.loadResourceFile("Battle/Files/skillActionData.json","skillActionData");
	
	
	// The quest's tutorial class IDs. Each matching unit uses up one entry, reward units first and
	// then the player's units, so a class listed once gives only one character.
	List<int> tempClassIds = Database.questDB.GetTutClassesForQuest(questID);
	List<UnitStruct> sortedUserUnits = statHold.userUnits;

	// The analytics counters for both teams start from zero here and are filled in by the loops
	// below.
	statHold.attacker_num_heroes = sortedUserUnits.Count;
	statHold.defender_start_total_health = 0;
	statHold.defender_team_overall = 0;
	statHold.attacker_begin_total_health = 0;
	
	// Quest reward units enter the fight as allies. They take stats by level, with no items, and
	// all get ID -10.
	if(questID > 0) {
	QuestRewardStructs questRewards = Database.questDB.GetQuestRewards(questID);				
		if(questRewards.rewardUnit != null && questRewards.rewardUnit.Count > 0) {				
			foreach(UnitStruct us in questRewards.rewardUnit) {
				// The check runs before adding, so the cap lets in one extra. With maxUnits 2,
				// counts 0, 1 and 2 add units, and only a count of 3 stops the loop. chars is
				// shared, so the user-unit loop below adds to the same count.
				if(chars.Count > maxUnits) {
					break;
				}
				if(tempClassIds.Contains(us.classID)) {
					tempClassIds.Remove(us.classID);
				}else{
					continue;
				}					

				StatStruct sTot = us.GetStatsForMyLevel(); 
				// Jump is halved as a decimal, so a jump of 5 gives 2.5.
				decimal subJumpLifeRes = ((decimal)sTot.jump / 2); 
				int their_level = statHold.GetCappedLevel(us.exp,Database.classDB.GetClassInfoByID(us.classID).rank);
				
				taldavio.Battle.Characters.CharAttributes charAtt = new taldavio.Battle.Characters.CharAttributes(sTot.speed ,  sTot.movement ,  sTot.range ,  sTot.maxHP ,  sTot.maxHP,  0f,  sTot.dodge ,  sTot.def,  sTot.att,  (int)sTot.mag,  sTot.att,  0,  0,  sTot.crit ,sTot.skill, us.exp, subJumpLifeRes, their_level, 0);
								
								
				List<int> autoTrainedSkills = Database.passiveSkillDB.GetAutoTrainedSkills(us.classID);
				
				// Auto-trained passives are unlocked before GetPassivesForBattle reads them.
				foreach(int aaid in autoTrainedSkills){
					us.UnlockPassive2(aaid);
				}
								
				ClassStruct classStructQ = Database.classDB.GetClassInfoByID(us.classID);

	
				List<Skill> usData = us.GetSkillsForBattle();
				int limit_break_id = us.GetLimitBreakID();
				HashSet<Skill> their_passives = us.GetPassivesForBattle();
				List<int> unitClassProps = Database.classDB.GetClassProperties(us.classID);
				Dictionary<int,int> unitClassPropMods = Database.classDB.GetClassPropertyMods(us.classID);
				
				
				TileID tileID = Database.questDB.GetQuestUnitPlace(us.classID, questID);
				int ul = us.GetOvrValue();
				
				ICharacter ch = CharFactory.createChar(-10, us.name, tileID, 0
					, classStructQ.extData
                    , charAtt, usData
					, classStructQ.avatar
					, classStructQ.name
					, ul, "dodge"
					, limit_break_id
					, their_passives
					, Database.SkillDB.getData (classStructQ.attackSkillID)
					, Database.SkillDB.getData (classStructQ.critSkillID)
					, unitClassProps, unitClassPropMods
                    , ul
					, classStructQ.rank, us.classID, true, classStructQ.race);
				chars.Add(ch);
			}
		}
	}
	// The overall rating counts only user units that actually join the fight.
	int real_ovr = 0;
	for (int i=0;i<sortedUserUnits.Count;i++) {
		if(chars.Count > maxUnits) {
			break;
		}
		
		if(tempClassIds.Contains(sortedUserUnits[i].classID)) {
			tempClassIds.Remove(sortedUserUnits[i].classID);
		}else{
			continue;
		}	
		
		
		UnitStruct us = sortedUserUnits[i];
						
			// User units use item-adjusted stats and their current HP, and keep their real IDs.
			real_ovr+=us.GetOvrValue();
			
			StatStruct questStats = us.GetStatsWithItems();
			decimal subJumpLifeHun = ((decimal)questStats.jump / 2);
			
			statHold.attacker_begin_total_health += us.GetCurrHP();
			int their_level = statHold.GetCappedLevel(us.exp,Database.classDB.GetClassInfoByID(us.classID).rank);
			taldavio.Battle.Characters.CharAttributes charAtt4 = new taldavio.Battle.Characters.CharAttributes(questStats.speed ,  questStats.movement ,  questStats.range ,  questStats.maxHP ,  questStats.maxHP,  questStats.wepHit,  questStats.dodge ,  questStats.def,  questStats.att,  (int)questStats.mag,  questStats.att,  0,  0,  questStats.crit ,questStats.skill, us.exp, subJumpLifeHun, their_level, 0);					

			
			
			ClassStruct classStructQ = Database.classDB.GetClassInfoByID(us.classID);
			
			List<Skill> usData = us.GetSkillsForBattle();
			int limit_break_id = us.GetLimitBreakID();
			HashSet<Skill> their_passives = us.GetPassivesForBattle();
			
			Skill their_attSkill = Database.SkillDB.getData(classStructQ.attackSkillID);
			Skill their_critSkill = Database.SkillDB.getData(classStructQ.critSkillID);
			
			// The first held item that has a replacement list wins. Its first entry replaces the
			// attack skill, its second entry (if any) replaces the crit skill, and then the search
			// stops.
			if(us.skillItemReplaceHolder.Count > 0) {
				foreach(int searchItemID in us.skillItemReplaceHolder) {
					List<int> replacementSkillIds = Database.passiveSkillDB.CheckForAttackReplace(searchItemID);
					if(replacementSkillIds != null && replacementSkillIds.Count > 0) {
						their_attSkill = Database.SkillDB.getData(replacementSkillIds[0]);
						if(replacementSkillIds.Count >= 2) {
							their_critSkill = Database.SkillDB.getData(replacementSkillIds[1]);
						}
						break;
					}
				}
			}
					
			
			List<int> unitClassProps = Database.classDB.GetClassProperties(us.classID);
			Dictionary<int,int> unitClassPropMods = Database.classDB.GetClassPropertyMods(us.classID);
			
			
			TileID tileID = Database.questDB.GetQuestUnitPlace(us.classID, questID);
			ICharacter ch = CharFactory.createChar(us.id, us.name, tileID, 0
				, classStructQ.extData
                , charAtt4, usData
				, classStructQ.avatar
				, classStructQ.name
				, us.GetOvrValue(), "Dodge!"
				, limit_break_id
				, their_passives
				, their_attSkill
				, their_critSkill
				, unitClassProps, unitClassPropMods
                , us.GetOvrValue(), classStructQ.rank, us.classID, true
				, classStructQ.race);
			chars.Add(ch);
			
		}
		
		
		statHold.teamOvr = real_ovr;
	//load in enemy units
	
	List<HexEnemyStruct> enemies;
	
	if(questID > 0) {
		statHold.lastBattleWasQuest = true;
		enemies = Database.enemyHexDB.GetEnemiesForQuest(questID);
	}else{
		enemies = null;
	}
	
	// Enemies come from the quest's list, at their stated level and MP.
	foreach(HexEnemyStruct enemy in enemies) {
		
		ClassStruct classStruct = Database.classDB.GetClassInfoByID(enemy.classID);
		
		StatStruct mStat = classStruct.GetUnitStatsByLevel(enemy.level);
		
		
		
		List<int> testList2 = new List<int>();
		
		Dictionary<int,int> dict3 = new Dictionary<int, int>();

		List<Skill> skillList = Database.passiveSkillDB.GetAllBattleSkills(enemy.classID,0);																												
		List<Skill> TECHS_HERE_ONE = Database.passiveSkillDB.GetAllBattleSkills(enemy.classID,1);
		HashSet<Skill> TECHS_ALL = new HashSet<Skill>();
		foreach (Skill skillOne in TECHS_HERE_ONE) {
			TECHS_ALL.Add(skillOne);
		}
		
		
		// Placement starts at the -999,-999 sentinel. An enemy with no placement row keeps the
		// sentinel, which becomes a null tile, and stays aggressive. With a row, it is aggressive
		// only when aggressive == 1.
		int assName = 0;
		bool assAgg = true;
		taldavio.Battle.Tile.TileID assField = new taldavio.Battle.Tile.TileID(-999, -999);
		if(enemy.questEnemyID > 0) {
			Database.enemyHexDB.QuestEnemyPlacement nap = Database.enemyHexDB.GetNmyPlacement(enemy.questEnemyID);
			if(nap != null) {
				assField.X = nap.x;
				assField.Z = nap.y;
				assName = nap.aggressive;
				if(assName != 1) {
					assAgg = false;
				}
			}
		}
		
		if(assField.X == -999 && assField.Z == -999) {
			assField = null;
		}
		
		string shortName = classStruct.name;
		
		// Each space-separated word found in nmyNameShort is swapped for its short form. Replace
		// changes every occurrence in the string, so the swap can also hit that text inside other
		// words.
		string[] shortNameParts = shortName.Split(' ');
		foreach(string shCheck in shortNameParts) {
			if(Database.classDB.nmyNameShort.ContainsKey(shCheck)) {
				shortName = shortName.Replace(shCheck, Database.classDB.nmyNameShort[shCheck]);
			}
		}
		// The shortened name is written back onto classStruct, and createChar then receives it in
		// both name positions.
		classStruct.name = shortName;
		
		taldavio.Battle.Characters.CharAttributes charAtt5 = new taldavio.Battle.Characters.CharAttributes(mStat.speed ,  mStat.movement ,  mStat.range ,  mStat.maxHP ,  mStat.maxHP,  mStat.wepHit,  mStat.dodge ,  mStat.def,  mStat.att,  (int)mStat.mag,  mStat.att,  0,  0,  mStat.crit, mStat.skill, 0, (decimal)mStat.jump/2, enemy.level, enemy.mp);
								
						
		// Enemy max HP and overall rating add up into the defender analytics totals.
		statHold.defender_start_total_health+=mStat.maxHP;
		statHold.defender_team_overall+=enemy.GetOvrValue();			
		ICharacter ch = CharFactory.createChar(enemy.questEnemyID, shortName, assField, 1
			, classStruct.extData
            , charAtt5, skillList
			, classStruct.avatar
			, classStruct.name
			, enemy.GetOvrValue(), "dodge"
			, 0, TECHS_ALL, Database.SkillDB.getData(classStruct.attackSkillID)
			, Database.SkillDB.getData(classStruct.critSkillID), testList2, dict3
            , enemy.GetOvrValue(), Database.classDB.GetClassInfoByID(enemy.classID).rank, enemy.classID, assAgg, Database.classDB.GetClassInfoByID(enemy.classID).race);
		chars.Add (ch);
			
	}
	// Clears the results of the previous battle, so the battle-over screen starts empty.
	if(BattleOverData.charResults != null) {
		BattleOverData.charResults.Clear();
	}
	BattleLoadData.importChars = chars;
	BattleLoadData.turnOrder = turnOrder;
	BattleOverData.hexID = hexID;
	BattleOverData.timeStarted = DateTime.Now;
	
	
	if(questID <= 0) {
		BattleLoadData.mapID = mapID;
	}else{
		BattleLoadData.mapID = mapID;
	}
	BattleOverData.completedQuestID = questID;
	Dictionary<string,object> data5 = new Dictionary<string, object>();
	// The battle GID must be set before battleGUID is read into the event data.
	statHold.SetBattleGID(questID);
	data5.Add("battle_id" , BattleLoadData.battleGUID);
	data5.Add("map_name", Database.hexBattleInfoDB.GetMapName(Database.questDB.GetQuestByID(questID).battleMapID));
	data5.Add("mission_number" , questID);
	data5.Add("mode" , "pve");
	data5.Add("is_pvp" , false);
	data5.Add("defender_id" , null);
	data5.Add("mastery_number", amast);
	A.addEvent("battle_start", data5);

	// Clears setupOver and resets the managers, so the next world load sets itself up again.
	HexWorldMainManager.Instance.setupOver = false;
	

	if(HexworldMenuManager.CanReset()) {
		HexworldMenuManager.Instance.ResetInstance();
	}
	if (HexWorldMainManager.CanReset()) {
		HexWorldMainManager.Instance.ResetInstance();
	}
	if(MenuManager.CanReset()) {
		MenuManager.Instance.ResetInstance();
	}
	if(CombatMenu.CanReset()) {
		UI46_CombatMenu.instance.ResetInstance();
	}
		D.Log("[HEXWLOAD ERR] loading through startfight. BEGIN");
		// Anti-aliasing is applied, and the UI and unused assets are dropped, before the battle
		// scene loads.
		QualitySettings.antiAliasing = statHold.qualityNumb;
		Destroy(UImanagerGO);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Handheld.ClearShaderCache();
		D.LogWarning("[----HWL----] load batt 1");
		Application.LoadLevel(LocalSettings.battleSceneName);
		
	
	}
	
}
