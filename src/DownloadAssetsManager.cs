/*
 * Runs the battle-loading scene as a coroutine. It cancels and clears earlier downloads, loads the
 * local unit and map data files, and starts asset bundle and tile JSON downloads for characters
 * and the map. It waits until DownloadManager reports every file finished, optionally caches a
 * tutorial image, and then loads the battle scene asynchronously. On certain maps it also logs
 * numbered analytics steps. A static table lists resources shipped with the app so they are
 * skipped. DummyTeam is a fixed-name, fixed-ID ITeam stub.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using taldavio.Skills;
using Battle;
using taldavio.Battle.Characters;
using Database;

public class DownloadAssetsManager : MonoBehaviour {
	DownloadManager downloadManager;
	/// <summary>
	/// Holds the keys under which downloads were queued; map tiles use "map_&lt;id&gt;_tiles" and
	/// asset bundles use the data file name.
	/// </summary>
	HashSet<string> downloadItems = new HashSet<string>();
	private txtOutput topTxt;
	/// <summary>
	/// Number of seconds the tutorial image fetch may run before it is abandoned.
	/// </summary>
	float image_load_timeout = 6f;
	
	public static Dictionary<string, string> localResources;
	
	/// <summary>
	/// Returns the prefab folder for a bundled resource, or null when the name must be downloaded.
	/// The table is built on first use.
	/// </summary>
	public static string isResourceLocal(string rname){
		if (localResources == null) initLocalResourceList();
		if (localResources.ContainsKey(rname)){
			return localResources[rname];
		}
		return null;
	}
	
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so this must only run while the table is null.
	/// </summary>
	private static void initLocalResourceList(){
		localResources = new Dictionary<string, string>();
		localResources.Add("map58","Battle/Prefabs/Maps/");
		localResources.Add("map59","Battle/Prefabs/Maps/");
		localResources.Add("herorecruit","Battle/Prefabs/Maps/");
		localResources.Add("shardknight","Battle/Prefabs/Maps/");
		localResources.Add("rosearcherrecruit","Battle/Prefabs/Maps/");
	}
	public LoadScreenPicker lsp;
	bool trackAnalytics=false;
	int ftue_order=0;
	IEnumerator Start () {
		
		trackAnalytics = true;
		
		lsp.SetText(string.Empty);
		
		// Picks the analytics order from the map ID. For example, map 59 gives 30, so events are
		// tagged "download_30". Any map not listed turns tracking off.
		switch (BattleLoadData.mapID){
		case 58:
			ftue_order = 10;
			break;
		case 59:
			ftue_order = 30;
			break;
		case 85:
			ftue_order = 50;
			break;
		case 84:
			ftue_order = 80;
			break;
		case 75:
			ftue_order = 100;
			break;
		default:
			trackAnalytics = false;
			break;
		}
		
		
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","download scene loaded"},
				{"step_number",1},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		
		
		#region CLEARING DOWNLOADMANAGER
		downloadManager = DownloadManager.Instance;
		// In-progress downloads are cancelled before the loaded bundles are cleared.
		downloadManager.cancelAllInProgress();
		DownloadManager.clearAssetBundles();
		
		
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","cancelled any downloads in progress"},
				{"step_number",2},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		#endregion
		
		topTxt = statHold.OpenTextField();
		topTxt.SetText("Loading Battle...",50f,97f);
		
		// Both flags start true; downloadMap below sets the map flag false when the map is bundled
		// locally.
		BattleHelper.downloadChars = true;
		BattleHelper.downloadMap = true;
		#region DOWNLOAD JSON
		DownloadManager.loadResourceFile("Battle/Files/unitExternalData.json","unitExternalData");
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","loaded external data list"},
				{"step_number",3},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		
		DownloadManager.loadResourceFile("Battle/Files/mapData.json","mapData");
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","loaded mapData list"},
				{"step_number",4},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		// This runs after the unit and map data files above have been loaded, and it queues a
		// bundle for every character and spawn that is not bundled.
		downloadChars();
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","started char downloads"},
				{"step_number",5},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		downloadMap();
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","started map download"},
				{"step_number",6},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		
		
		downloadFX();
		#endregion
		
		// Polls once per frame with no timeout, so the scene stays here until DownloadManager
		// reports every file done.
		while (DownloadManager.areAllFilesDoneDownloading() == false){
			yield return null;
		}
		
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","all downloads done"},
				{"step_number",7},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		
		
		yield return null;//give an extra frame to layout
		if (trackAnalytics){
			A.addEvent("tutorial_phase_completed",new Dictionary<string, object>()
			{
				{"tutorial_type","download_"+ftue_order},
				{"description","loading battle"},
				{"step_number",8},
				{"is_final",false},
				{"ftue_order",ftue_order}
			});
		}
		
		// This step only runs when the completed quest has a tutorial image link. A copy saved in
		// persistentDataPath, named by the link's file name without extension, is read first;
		// otherwise the URL is fetched.
		if (TutorialWWWImageDB.tutWWWLinks.ContainsKey(BattleOverData.completedQuestID)){
			string filename = Path.GetFileNameWithoutExtension(TutorialWWWImageDB.tutWWWLinks[BattleOverData.completedQuestID]);
			string filepath = Application.persistentDataPath+"/"+filename;
			WWW www = null;
			
			if (File.Exists(filepath)){
				www = new WWW("file:///"+filepath);
				D.Log("1Loaded: "+filepath);
			}
			if (www == null){
				www = new WWW(TutorialWWWImageDB.tutWWWLinks[BattleOverData.completedQuestID]);
			}
				
			// Elapsed time adds up the frame deltas. With the 6-second limit, the loop gives up
			// after roughly six seconds even if the image is still loading.
			float elapsedTime = 0.0f;
			while (www.isDone == false){
				elapsedTime += Time.deltaTime;
				
				if (elapsedTime >= image_load_timeout)
				{
					break;
				}
				yield return null;
			}
			
			// A fetch that timed out or reported an error is not saved.
			if (www.isDone == false || string.IsNullOrEmpty(www.error) == false)
			{
				D.LogError("[ChoicePopup]: "+www.error);
				// Skips saving a slow or failed image; the battle scene still loads below.
			} else {
				D.Log("tut www loaded, saving to: "+filepath);
				statHold.SaveWWWImageToLocal(www,filepath);
			}
		}
		
		// Starts the battle scene load whether or not the tutorial image arrived.
		Application.LoadLevelAsync("battleScene");
	}
	
	/// <summary>
	/// Collects spawned class IDs from every imported character's skills. REGULAR adds val2, and
	/// MULTIPLE adds val2, val3 and val4. Duplicates are kept.
	/// </summary>
	public static List<int> findSpawnCharFromSkills(){
		List<int> retVal = new List<int>();
		
		foreach (Character c in BattleLoadData.importChars){
			foreach (Skill s in c.getSkills()){
				if (s.action.skillStatus == (int)SkillSpawnStatusEnum.REGULAR){
					retVal.Add(s.action.val2);
				}
				if (s.action.skillStatus == (int)SkillSpawnStatusEnum.MULTIPLE){
					retVal.Add(s.action.val2);
					retVal.Add(s.action.val3);
					retVal.Add(s.action.val4);
				}
			}
		}
		
		return retVal;
	}
	
	void downloadFX(){
	}
	
	/// <summary>
	/// Reads the tile JSON from local resources when the stored version equals the remote one, and
	/// downloads it otherwise. With no local copy the version stays -1. For example, local 3
	/// against remote 4 takes the download branch.
	/// </summary>
	void downloadMap(){
		int mapID = BattleLoadData.mapID;
		int externalDataID = Database.MapDB.getData(mapID).externalDataID;
		
		Database.Map m = Database.MapDB.getData(mapID);
		
		Database.Unit_ExternalData data = Database.Unit_ExternalDataDB.getData(m.externalDataID);
		string remoteMapFileLocation = common.Settings.getSettingsValue("jsonLocation");
		int localVersion = -1;
		Database.Unit_ExternalData localDataUnit = Unit_ExternalDataDB.getLocalData(m.externalDataID);
		if (localDataUnit != null){
			localVersion = localDataUnit.version;
		}
		
		if (localVersion == data.version)
		{
			A.addEvent("load_json",new Dictionary<string, object>(){
				{"script","DownloadAssets"},
				{"filename","map"+mapID+".json"},
				{"reason","versionMatch"},
				{"version",data.version},
				{"localVersion",localVersion},
				{"loadingLocally",true}
			});
			
			DownloadManager.loadResourceFile("Battle/Files/map"+mapID+".json","map_"+mapID+"_tiles");
		} else {
			A.addEvent("load_json",new Dictionary<string, object>(){
				{"script","DownloadAssets"},
				{"filename","map"+mapID+".json"},
				{"reason","noVersionMatch"},
				{"version",data.version},
				{"localVersion",localVersion},
				{"loadingLocally",false}
			});
			
			downloadManager.downloadFile(remoteMapFileLocation+"map"+mapID+".json","map_"+mapID+"_tiles",data.version,"map"+mapID+".json");
		}
		// The tile key is tracked in both branches.
		downloadItems.Add("map_"+mapID+"_tiles");
		
		
		// The map bundle is fetched only when the map is not in the local table. Quality 1 uses no
		// suffix, and any other quality adds "_v2".
		if ((isResourceLocal("map"+mapID) == null)){
			downloadExternalData(data,(CharQuality.quality == 1) ? string.Empty : "_v2");
			BattleHelper.downloadMap = true;
		} else {
			BattleHelper.downloadMap = false;
		}
		
	}
	
	/// <summary>
	/// Builds the bundle name as "u46_android_" plus the file name plus the suffix. For example,
	/// "x" with suffix "_v2" becomes "u46_android_x_v2.unity3d". The download is tracked under the
	/// plain file name.
	/// </summary>
	void downloadExternalData(Database.Unit_ExternalData data,string postfix){
		string rname = data.fileName;
		rname = "android_"+rname;
		rname = "u46_"+rname;
		A.addEvent("load_json",new Dictionary<string, object>(){
			{"script","DownloadAssets"},
			{"filename",string.Empty+rname},
			{"reason","noVersionMatch"},
			{"version",data.version},
			{"localVersion",0},
			{"loadingLocally",false}
		});
		
		string remoteAssetLocation = common.Settings.getSettingsValue("assetBundleLocation");
		D.Log("DOWNLOADING MAP FILE::: "+remoteAssetLocation+rname+postfix+".unity3d");
		downloadManager.downloadAssetBundle(remoteAssetLocation+rname+postfix+".unity3d",data.fileName,data.version,rname+postfix+".unity3d");
		downloadItems.Add(data.fileName);
	}
	
	
	void downloadChars(){
		foreach (ICharacter c in BattleLoadData.importChars){
			Character from = c as Character;
			Database.Unit_ExternalData data = Database.Unit_ExternalDataDB.getData(from.externalDataID);
			
			if (isResourceLocal(data.resourceName) != null)
			{
				continue;
			} else {
				downloadExternalData(data,(CharQuality.quality == 1) ? string.Empty : "_v2");
			}
			
		}
		
		// Spawn lists may be null, and in that case only the imported characters are fetched.
		if (BattleLoadData.importSpawns == null) return; 
		
		foreach (ICharacter c in BattleLoadData.importSpawns){
			
			
			
			Character from = c as Character;
			Database.Unit_ExternalData data = Database.Unit_ExternalDataDB.getData(from.externalDataID);
			
			if (isResourceLocal(data.resourceName) != null)
			{
				continue;
			} else {
				downloadExternalData(data,(CharQuality.quality == 1) ? string.Empty : "_v2");
			}
		}
	}
	
	/// <summary>
	/// Same extraction rule as findSpawnCharFromSkills, applied to the skill list it is given.
	/// </summary>
	public static List<int> getClassIDsFromSkills(List<Skill> skills){
		List<int> retVal = new List<int>();
		
		foreach(Skill s in skills){
			int skillStatus = s.action.skillStatus;
			switch (skillStatus){
				
				case (int)SkillSpawnStatusEnum.REGULAR:
					retVal.Add(s.action.val2);
					break;
				case (int)SkillSpawnStatusEnum.MULTIPLE:
					retVal.Add(s.action.val2);
					retVal.Add(s.action.val3);
					retVal.Add(s.action.val4);
					break;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Returns one external data ID per class ID, in the same order, including repeats.
	/// </summary>
	public static List<int> getExternalIDsFromClassIDs(List<int> classIDs){
		List<int> retVal = new List<int>();
		string output = string.Empty;
		foreach (int classID in classIDs){
			ClassStruct classStru = Database.classDB.GetClassInfoByID(classID);
			retVal.Add(classStru.extData);
		}
		return retVal;
	}

	
	void Update () {
		
		int totalItems = downloadItems.Count;
		int itemsReady = 0;
		foreach (string s in downloadItems){
			bool test = DownloadManager.isFileDownloaded(s);
			if (test == true){
				itemsReady += 1;
			}
			float progress = DownloadManager.getProgress(s);
		}
		
	}
}

/// <summary>
/// Returns its fixed ID and name. It has no characters or enemies (both return null), and it always
/// reports not done and not CPU.
/// </summary>
public class DummyTeam : ITeam {
	
	int teamID;
	string teamname;
	public DummyTeam(int teamID,string teamname){
		this.teamID = teamID;
		this.teamname = teamname;
	}
	
	public void removeCharFromTeam (ICharacter charToRemove){}
	public void turnOffAllProjectors(){}
	
	public System.Collections.Generic.LinkedList<ICharacter> getChars (){ return null; }
	public System.Collections.Generic.HashSet<ITeam> getEnemies (){ return null; }
	public bool isTeamDone(){ return false; }
	public void setTeamDone (){}
	public string getTeamName (){ return teamname; }
	public int getTeamID (){ return teamID; }
	public bool isCPU(){ return false; }
	
}
