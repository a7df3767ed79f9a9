/*
 * Prepares and launches a test battle. A Start coroutine fetches the JSON data files, either by
 * download or from bundled resources, and waits for DownloadManager after each batch. It then
 * reads the test map id, collects and downloads the asset bundles it needs, builds the test
 * characters and spawns into BattleLoadData, and loads the battle scene. getReqFilesFromChars and
 * addTestChars both read the "unitTestChars" text, and they depend on the skill, avatar, class and
 * external-data tables being loadable by then. Update polls DownloadManager every frame to drive
 * the progress menu for each key in downloadItems, which Start and the bundle loop fill.
 */
using UnityEngine;
using System.Collections;
using taldavio.Battle.Characters;
using System.Collections.Generic;
using JsonFx.Json;
using taldavio.Battle.Interfaces;
using taldavio.Battle.menus;
using Database;

//this is a test scene that emulates what the battle scene needs to do before it can initialize a battle
public class TestBattleSceneManager : MonoBehaviour {
	public DownloadManager downloadManager;
	/// <summary>
	/// When true, each JSON file is downloaded; when false, it is loaded from the Battle/Files
	/// resources under the same key.
	/// </summary>
	public bool downloadJSONFiles;
	public bool downloadMapAssetBundle;
	public bool downloadChars;
		
	/// <summary>
	/// Set once Start has issued the first request; until then Update does nothing.
	/// </summary>
	private bool showUpdate;
	/// <summary>
	/// Keys shown in the progress menu. Only downloaded files and asset bundles are added, so
	/// resource-loaded files never appear.
	/// </summary>
	private HashSet<string> downloadItems = new HashSet<string>();	
	/// <summary>
	/// Maps an asset bundle file name to its external data record; the name is the key, so each
	/// bundle is requested once.
	/// </summary>
	private Dictionary<string, Unit_ExternalData> reqFiles = new Dictionary<string, Unit_ExternalData>();
	
	private DownloadProgressMenu dpm;
	
	private IEnumerator Start(){
		//init download manager
		downloadManager = DownloadManager.Instance;
		// These flags are copied into BattleHelper before anything loads, so the battle scene sees
		// the same download choices.
		taldavio.Local.LocalSettings.requireConnectionInBattle = false;
		taldavio.Battle.Helpers.BattleHelper.downloadChars = downloadChars;
		taldavio.Battle.Helpers.BattleHelper.downloadMap = downloadMapAssetBundle;
		
		// Opened first because Update writes to it every frame once showUpdate is set.
		dpm = MenuManager.Instance.OpenDownloadProgressMenu((float)50, (float)50, MenuInfo.MASTER_LAYER_MAIN);

		//download settings
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/settings.json", "settings", -1, "settings.json");
			downloadItems.Add("settings");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/Settings.json", "settings");		
		}

		showUpdate = true;
		
		// The settings file is loaded and waited for on its own. This happens before Settings.init
		// runs and before the external data request below uses the jsonLocation setting.
		while(!DownloadManager.areAllFilesDoneDownloading()){
			yield return null;
		}
		
		common.Settings.init();
		
		// Each file is stored under the key that the databases later read through getTextFromFile,
		// for example "skillData" for SkillDB and "blockedTiles" for BlockedTileDB.
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/externalData.json?v=" + common.Settings.getSettingsValue("jsonLocation"), "unitExternalData", -1, "externalData.json");
			downloadItems.Add("unitExternalData");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/unitExternalData.json", "unitExternalData");		
		}
		
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/unitClass.json", "unitClass", -1, "unitClass.json");
			downloadItems.Add("unitClass");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/unitClass.json", "unitClass");		
		}
			
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/unitAvatar.json", "unitAvatar", -1, "unitAvatar.json");
			downloadItems.Add("unitAvatar");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/unitAvatar.json", "unitAvatar");
		}
		
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/testChar.json", "unitTestChars", -1, "testChar.json");
			downloadItems.Add("unitTestChars");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/unitTestChars.json", "unitTestChars");
		}
			
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/mapData.json", "mapData", -1, "mapData.json");
			downloadItems.Add("mapData");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/mapData.json", "mapData");
		}
		
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/skill.json", "skillData", -1, "skill.json");
			downloadItems.Add("skillData");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/skillData.json", "skillData");
		}

		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/skillAction.json", "skillActionData", -1, "skillAction.json");
			downloadItems.Add("skillActionData");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/skillActionData.json", "skillActionData");
		}
				
		
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/blockedTiles.json", "blockedTiles", -1, "blockedTiles.json");
			downloadItems.Add("blockedTiles");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/blockedTiles.json", "blockedTiles");
		}

		// Waits for the whole batch, so later steps can read any of these keys.
		while(!DownloadManager.areAllFilesDoneDownloading()){
			yield return null;
		}
		
		if(downloadJSONFiles){
			downloadManager.downloadFile("http://dev.example/json/mapTestData.json", "mapTestData", -1, "mapTestData.json");
			downloadItems.Add("mapTestData");
		} else {
			DownloadManager.loadResourceFile("Battle/Files/mapTestData.json", "mapTestData");
		}
		
		while(!DownloadManager.areAllFilesDoneDownloading()){
			yield return null;
		}
		
		// Only the first record counts; an empty array makes the indexing throw.
		mapIDObject[] mido = JsonReader.Deserialize<mapIDObject[]>(DownloadManager.getTextFromFile("mapTestData"));	
		int mapID = mido[0].mapID;
		
		if(downloadJSONFiles){
			// The tile file key contains the map id: for map 7, the resource
			// Battle/Files/map7.json is stored as "map_7_tiles".
			downloadManager.downloadFile("http://dev.example/json/map" + mapID + ".json", "map_" + mapID + "_tiles", -1, "map" + mapID + ".json");
			downloadItems.Add("map_" + mapID + "_tiles");
		} else {
			Debug.Log("loading Battle/Files/map" + mapID + ".json");
			Debug.Log("into map_" + mapID + "_tiles");
			DownloadManager.loadResourceFile("Battle/Files/map" + mapID + ".json", "map_" + mapID + "_tiles");
		}
		
		while(!DownloadManager.areAllFilesDoneDownloading()){
			yield return null;
		}
		
		// Both BattleHelper and BattleLoadData get the map id before the scene switch.
		taldavio.Battle.Helpers.BattleHelper.mapIDToLoad = mapID;
		
		BattleLoadData.mapID = mapID;
		
		// MapDB loads mapData on this first call if it has not already done so; the record's
		// externalDataID names the map's asset bundle.
		Map m = MapDB.getData(mapID);
		
		// The class and passive skill tables are initialized here only when dev settings are on.
		if(taldavio.Local.LocalSettings.devSettings){
			Database.classDB.initData();
			Database.passiveSkillDB.initData();
		}
		
		//get test char external data
		getReqFilesFromChars();
		
		
		// The map bundle is keyed by its external data file name, like the character bundles
		// collected just before it.
		if(downloadMapAssetBundle){
			reqFiles.Add(Database.Unit_ExternalDataDB.getData(m.externalDataID).fileName, Database.Unit_ExternalDataDB.getData(m.externalDataID));
		}
		
		foreach(string fileName in reqFiles.Keys){
			string realFileName = fileName;
			
			UnityEngine.Random r = new UnityEngine.Random();
			
			Unit_ExternalData data;
			reqFiles.TryGetValue(fileName, out data);
			// Entries with a null record are skipped and get no download.
			if(data == null){
				continue;
			}

			string assetBundleLocation = common.Settings.getSettingsValue("assetBundleLocation");
			string postfix = "";
			
			// The bundle URL is assetBundleLocation + file name + ".unity3d". For the file name
			// hero, it requests assetBundleLocation followed by hero.unity3d, with the record's
			// version, and stores it under the key hero.
			downloadManager.downloadAssetBundle(assetBundleLocation + realFileName + postfix + ".unity3d", fileName, data.version, realFileName + postfix + ".unity3d");
			downloadItems.Add(fileName);
			
		}
	
		//wait for download to finish
		while(!DownloadManager.areAllFilesDoneDownloading()){
			yield return null;
		}
		
		string json_text = DownloadManager.getTextFromFile("unitExternalData");
				
		//add all test chars into the BattleLoadData
		addTestChars();
		// These are set before BattleReady and the level load, so the battle scene finds the turn
		// order, characters and spawns already in place.
		BattleLoadData.turnOrder = new List<int>();
		BattleLoadData.turnOrder.Add(0);
		taldavio.Battle.Helpers.BattleHelper.BattleReady = true;
		Application.LoadLevel("battleScene");
		
		yield return null;
	}	
	
	/// <summary>
	/// Adds to reqFiles the asset bundle of each test character, plus the bundles of any classes
	/// its skills and limit break refer to, all looked up through Unit_ExternalDataDB by external
	/// data id. Nothing is added unless BattleHelper.downloadChars is set.
	/// </summary>
	private void getReqFilesFromChars(){
		// Reads the same unitTestChars text as addTestChars, but through the smaller TestUnitData
		// shape.
		TestUnitData[] unitData = JsonReader.Deserialize<TestUnitData[]>(DownloadManager.getTextFromFile("unitTestChars"));
		for(int i = 0; i < unitData.Length; i++){
			int exID = unitData[i].externalDataID;
			
			D.bLog(unitData[i].name + " ... " + exID);
			
			string postfix = "";
			
			// A character whose bundle is already listed does not add it again, but its skill
			// classes are still checked.
			if(taldavio.Battle.Helpers.BattleHelper.downloadChars){
				if(!reqFiles.ContainsKey(Unit_ExternalDataDB.getData(exID).fileName+postfix)){
					reqFiles.Add(Unit_ExternalDataDB.getData(exID).fileName+postfix, Unit_ExternalDataDB.getData(exID));
				}
				
				//check skills for classes that have to be loaded
				List<taldavio.Skills.Skill> skills = new List<taldavio.Skills.Skill>();
				if(unitData[i].skills != null){
					foreach(int skillID in unitData[i].skills){
						// Unknown skill ids add null entries to the list that is passed on.
						skills.Add(SkillDB.getData(skillID));
					}
				}
				
				//add limit break skill too
				taldavio.Skills.Skill lbSkill = SkillDB.getData(unitData[i].limitBreak);
				if(lbSkill != null){
					skills.Add(lbSkill);
				}
				
				//get classes whos externalData has to be downloaded
				List<int> rClasses = DownloadAssetsManager.getClassIDsFromSkills(skills);
				List<int> rExternalIDs = DownloadAssetsManager.getExternalIDsFromClassIDs(rClasses);
				foreach(int exID2 in rExternalIDs){
					string exName = Unit_ExternalDataDB.getData(exID2).fileName+postfix;
					if(!reqFiles.ContainsKey(exName)){
						reqFiles.Add(exName, Unit_ExternalDataDB.getData(exID2));
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// Rebuilds BattleLoadData.importChars and importSpawns from the unitTestChars records. Each
	/// record becomes a Character with its stats, skills, avatar, class name and class properties,
	/// and any classes that its skills or limit break refer to become summon spawns.
	/// </summary>
	private void addTestChars(){
		// Fresh sets are created on every call, so characters from an earlier call are dropped.
		BattleLoadData.importChars = new HashSet<ICharacter>();
		BattleLoadData.importSpawns = new HashSet<ICharacter>();
		
		TestBattleSceneManager.TestCharImport[] tu = JsonReader.Deserialize<TestBattleSceneManager.TestCharImport[]>(DownloadManager.getTextFromFile("unitTestChars"));
		for(int i = 0; i < tu.Length; i++){
			int id = tu[i].id;
			string name = tu[i].name;
			string missText = tu[i].missText;
			int teamID = tu[i].teamID;
			int avatarID = tu[i].avatarID;
			int attackAni = tu[i].attackAni;
			int classID = tu[i].classID;
			int overall = tu[i].overall;
			int externalDataID = tu[i].externalDataID;
			float speed = tu[i].speed;
			int movementRange = tu[i].movementRange;
			int maxAttackRange = tu[i].maxAttackRange;
			int hp = tu[i].hp;
			int maxHP = tu[i].maxHP;
			float aim = tu[i].aim;
			float dodge = tu[i].dodge;
			int def = tu[i].def;
			int magAtt = tu[i].magAtt;
			int magDef = tu[i].magDef;
			int att = tu[i].att;
			int learning = tu[i].learning;
			float luck = tu[i].luck;
			float crit = tu[i].crit;
			int[] skillIDs = tu[i].skills;
			int critSkillId = tu[i].critSkillNum;
			int initialSP = 1;
			List<taldavio.Skills.Skill> skills = new List<taldavio.Skills.Skill>();
			// A character without a "skills" array gets no skills here. Unknown ids add null
			// entries.
			for(int j = 0; skillIDs != null && j < skillIDs.Length; j++){
				int skillID = skillIDs[j];
				taldavio.Skills.Skill skill = SkillDB.getData(skillID);	
				 skills.Add(skill);
			}
			
			int limitBreakID = tu[i].limitBreak;
			
			string atkActionEff = tu[i].attackActionEffect;
			// critAni defaults to 1 when attackActionEffect is empty; otherwise the text is parsed
			// as an integer, so "3" gives 3. A missing field (null) passes the check and
			// Convert.ToInt32 turns it into 0, while non-numeric text throws.
			int critAni = 1;
			if(atkActionEff != string.Empty){
				critAni = System.Convert.ToInt32(atkActionEff);
			}
			
			
			HashSet<taldavio.Skills.Skill> skillSet = new HashSet<taldavio.Skills.Skill>();
			// Only a character named exactly "Dark Knight" gets skill 1140 in its extra skill set;
			// every other character gets an empty set.
			switch(name){
			case "Dark Knight":
				D.LogError("--------------- TEST SKILL ADDED DK ------------------------------");
				skillSet.Add(SkillDB.getData(1140));
				break;
			default:
				break;
			}
			
			List<int> CPs = classDB.GetClassProperties(classID);
			Dictionary<int, int> CPMs = classDB.GetClassPropertyMods(classID);
			
			// The avatar, class name and race lookups need avatarID and classID to exist in their
			// tables; critAni and critSkillNum are looked up as skill ids.
			ICharacter charData1 = new Character(id,
                                  				 name,
                                                 null,
                                                 taldavio.Battle.Characters.BattleTeams.StartingTeams.Instance.getTeam(teamID),
                                                 externalDataID,
                                                 new CharAttributes(speed,
                                                                    movementRange,
                                                                    maxAttackRange,
                                                                    hp,
                                                                    maxHP,
                                                                    aim,
                                                                    dodge,
                                                                    def,
                                                                    magAtt,
                                                                    magDef,
                                                                    att,
                                                                    learning,
                                                                    luck,
                                                                    crit,
                                                                    5,
                                                                    0,
                                                                    1.5m,
                                                                    1,
                                                                    0),
                                                 skills,
                                                 Unit_AvatarDB.getData(avatarID).avatar,
                                                 Unit_ClassDB.getData(classID).name,
                                                 overall,
                                                 missText,
                                                 limitBreakID,
                                                 skillSet,
                                                 SkillDB.getData(critAni),
                                                 SkillDB.getData(critSkillId),
                                                 CPs,
                                                 CPMs,
                                                 0,
                                                 1,
                                                 classID,
                                                 false,
                                                 classDB.GetClassInfoByID(classID).race
                                                );
			
			BattleLoadData.importChars.Add(charData1);
			
			//add spawns if skill calls them
			taldavio.Skills.Skill lbSkill = SkillDB.getData(limitBreakID);
			if(lbSkill != null){
				skills.Add(lbSkill);
			}
			
			List<int> spawnClasses = DownloadAssetsManager.getClassIDsFromSkills(skills);
			// Each returned class id is turned into a summon unit and added to importSpawns.
			foreach(int spawnClassID in spawnClasses){
				UnitStruct spawnData2 = statHold.makeUnitStructFromClassId(spawnClassID,"Summon");
				ICharacter charData2 = statHold.genSpawnCharData(spawnData2);
				BattleLoadData.importSpawns.Add(charData2);
			}
		}
	}
	
	/// <summary>
	/// Runs every frame; once showUpdate is set, it pushes each tracked key's progress and done
	/// flag to the download menu.
	/// </summary>
	private void Update(){
		if(showUpdate){
			foreach(string a in downloadItems){
				bool isDone = DownloadManager.isDone(a);
				float prog = DownloadManager.getProgress(a);
				dpm.UpdateMenu(a, prog, isDone);				
			}
		}
	}
	
	/// <summary>
	/// Record shape of unitTestChars used by addTestChars. Fields absent from the JSON keep their
	/// defaults, so a missing string stays null.
	/// </summary>
	private class TestCharImport{
		public int id;
		public string name;
		public string missText;
		public int teamID;
		public int avatarID;
		public int attackAni;
		public int classID;
		public int overall;
		public int externalDataID;
		public float speed;
		public int movementRange;
		public int maxAttackRange;
		public int hp;
		public int maxHP;
		public float aim;
		public float dodge;
		public int def;
		public int magAtt;
		public int magDef;
		public int att;
		public int race;
		public int learning;
		public float luck;
		public float crit;
		public int[] skills;
		public int limitBreak;
		public string attackActionEffect;
		public int critAni;
		public int critSkillNum;
	}
}
