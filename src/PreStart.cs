/*
 * Boot-scene component that prepares global state before loading "startScene". Awake copies the
 * dev flag into LocalSettings and, when the old PlayerPrefs store holds a userID that PlayerData
 * lacks, copies a fixed set of keys into PlayerData. Start is a coroutine: it picks
 * statHold.RetinaQuality from screen size and density, applies logging and version settings, sets
 * up A's common data, starts the music and authentication, then waits two seconds and loads the
 * start scene. The version strings and flags come from inspector fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using taldavio.Local;


public class PreStart : MonoBehaviour {

    /// <summary>
    /// Copied into GameSettings.gameVersion in Start.
    /// </summary>
    public string currentVersion;
	/// <summary>
	/// Copied into statHold.versionNumb in Awake.
	/// </summary>
	public string externalVersion;
	public PreStartSettingsScriptable settings;
	public bool menuLogging = true;
	public bool battleLogging = true;
	/// <summary>
	/// Written to LocalSettings.devSettings in Awake, which runs before any Start, so code read in
	/// Start sees it.
	/// </summary>
	public bool loadDevSettings;
    public int[] t1;
    public ArrayList t2;
    public List<int> t3;
    public HashSet<int> t4;
    public List<GameObject> t5;

	int logCounter = 0;
	

    void Awake(){
		
        D.Log("prestart 0");
		LocalSettings.devSettings = loadDevSettings;
        D.Log("prestart 1");
        // The copy runs only when the old store has userID and PlayerData does not; copying sets
        // userID in PlayerData, so later launches skip it.
        if (UnityEngine.PlayerPrefs.HasKey("userID") && !PlayerData.HasKey("userID"))
        {
            setupPlayerPrefs(); 
        }
		statHold.versionNumb = externalVersion;
    }

    /*copy over current user preferences to new storage*/
    void setupPlayerPrefs(){
        // Each key is copied only if present and keeps its type: most are ints, userName and
        // userPass are strings, and hard_currency_bought is a float.
        if(UnityEngine.PlayerPrefs.HasKey("userID")){
            PlayerData.SetInt("userID", UnityEngine.PlayerPrefs.GetInt("userID"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("userName")){
            PlayerData.SetString("userName", UnityEngine.PlayerPrefs.GetString("userName"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("userPass")){
            PlayerData.SetString("userPass", UnityEngine.PlayerPrefs.GetString("userPass"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("tutorial_batt_001")){
            PlayerData.SetInt("tutorial_batt_001", UnityEngine.PlayerPrefs.GetInt("tutorial_batt_001"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("tutorial_batt_002")){
            PlayerData.SetInt("tutorial_batt_002", UnityEngine.PlayerPrefs.GetInt("tutorial_batt_002"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("tutorial_batt_003")){
            PlayerData.SetInt("tutorial_batt_003", UnityEngine.PlayerPrefs.GetInt("tutorial_batt_003"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("musicOn")){
            PlayerData.SetInt("musicOn", UnityEngine.PlayerPrefs.GetInt("musicOn"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("num_pve_played")){
            PlayerData.SetInt("num_pve_played", UnityEngine.PlayerPrefs.GetInt("num_pve_played"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("num_pve_won")){
            PlayerData.SetInt("num_pve_won", UnityEngine.PlayerPrefs.GetInt("num_pve_won"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("num_pvp_played")){
            PlayerData.SetInt("num_pvp_played", UnityEngine.PlayerPrefs.GetInt("num_pvp_played"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("num_pvp_won")){
            PlayerData.SetInt("num_pvp_won", UnityEngine.PlayerPrefs.GetInt("num_pvp_won"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("hasSeenIntro")){
            PlayerData.SetInt("hasSeenIntro", UnityEngine.PlayerPrefs.GetInt("hasSeenIntro"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("MapTut_001")){
            PlayerData.SetInt("MapTut_001", UnityEngine.PlayerPrefs.GetInt("MapTut_001"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("MapTut_002")){
            PlayerData.SetInt("MapTut_002", UnityEngine.PlayerPrefs.GetInt("MapTut_002"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("FirstUnitDeadTuT")){
            PlayerData.SetInt("FirstUnitDeadTuT", UnityEngine.PlayerPrefs.GetInt("FirstUnitDeadTuT"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("ShopTut")){
            PlayerData.SetInt("ShopTut", UnityEngine.PlayerPrefs.GetInt("ShopTut"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("promoteTutorial")){
            PlayerData.SetInt("promoteTutorial", UnityEngine.PlayerPrefs.GetInt("promoteTutorial"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("settingsVersion")){
            PlayerData.SetInt("settingsVersion", UnityEngine.PlayerPrefs.GetInt("settingsVersion"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("first_play_time")){
            PlayerData.SetInt("first_play_time", UnityEngine.PlayerPrefs.GetInt("first_play_time"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("hard_currency_bought")){
            PlayerData.SetFloat("hard_currency_bought", UnityEngine.PlayerPrefs.GetFloat("hard_currency_bought"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("hard_currency_spent")){
            PlayerData.SetInt("hard_currency_spent", UnityEngine.PlayerPrefs.GetInt("hard_currency_spent"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("soft_currency_bought")){
            PlayerData.SetInt("soft_currency_bought", UnityEngine.PlayerPrefs.GetInt("soft_currency_bought"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("soft_currency_spent")){
            PlayerData.SetInt("soft_currency_spent", UnityEngine.PlayerPrefs.GetInt("soft_currency_spent"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("leaderboard_rating")){
            PlayerData.SetInt("leaderboard_rating", UnityEngine.PlayerPrefs.GetInt("leaderboard_rating"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("IPH_inv_Opened")){
        PlayerData.SetInt("IPH_inv_Opened",UnityEngine.PlayerPrefs.GetInt("IPH_inv_Opened"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("IPH_train_Opened")){
        PlayerData.SetInt("IPH_train_Opened",UnityEngine.PlayerPrefs.GetInt("IPH_train_Opened"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("IPH_promo_Opened")){
        PlayerData.SetInt("IPH_promo_Opened",UnityEngine.PlayerPrefs.GetInt("IPH_promo_Opened"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("IPH_multi_Opened")){
        PlayerData.SetInt("IPH_multi_Opened",UnityEngine.PlayerPrefs.GetInt("IPH_multi_Opened"));
        }
        if(UnityEngine.PlayerPrefs.HasKey("IPH_store_Opened")){
        PlayerData.SetInt("IPH_store_Opened",UnityEngine.PlayerPrefs.GetInt("IPH_store_Opened"));
        }
    }
	
	
	/// <summary>
	/// As a coroutine, Start can spread its setup over several frames with the yields below.
	/// </summary>
	IEnumerator Start(){
        KredPurchaseWrapper.create();
		// The default of 1 means only a stored 0 mutes the music.
		int musicOn = PlayerData.GetInt("musicOn", (int)1);
		if (musicOn == 0) {
			MusicManager.Instance.muteAll ();
		}
        
        statHold.RetinaQuality = statHold.Quality.RETINA;
		FontHandler.CurrentResolution = FontHandler.FontResolution.IPAD3;
		CharQuality.quality = 1;
        if(Screen.currentResolution.width < 2000){
            
            statHold.RetinaQuality = statHold.Quality.NON_RETINA;
        }
		CharQuality.quality = 1;
		QualitySettings.antiAliasing = 0;


        bool isPhone = false;
        
		// Pixels divided by DPI give inches, and the square root of the summed squares is the
		// diagonal. Example: 720 by 1280 at 320 DPI gives 2.25 by 4 inches, a diagonal of about
		// 4.59, so isPhone becomes true.
		float widthInches = Screen.width / DisplayMetricsAndroid.XDPI;
		float heightInches = Screen.height / DisplayMetricsAndroid.YDPI;
		float size = (widthInches * widthInches + heightInches * heightInches);
		size = Mathf.Sqrt(size);
		if(size <= 5f){
			isPhone = true;
		}
		// Phone or not by the 5-inch rule, then a DensityDPI of at most 300 picks the non-retina
		// variant. Example: the 4.59-inch phone with DensityDPI 320 gets PHONE.
		if (!isPhone && DisplayMetricsAndroid.DensityDPI <= 300) {
			statHold.RetinaQuality = statHold.Quality.NON_RETINA;
		} else if (!isPhone) {
			statHold.RetinaQuality = statHold.Quality.RETINA;
		} else if (isPhone && DisplayMetricsAndroid.DensityDPI <= 300) {
			statHold.RetinaQuality = statHold.Quality.PHONE_NON_RETINA;
		} else if (isPhone) {
			statHold.RetinaQuality = statHold.Quality.PHONE;
		}
		yield return null;
		#region PROD
		LocalSettings.menuLogging = menuLogging;
		LocalSettings.battleLogging = battleLogging;
		GameSettings.gameVersion = currentVersion;
		KongManager km = KongManager.Instance;
		yield return null;
		yield return null;
		// Runs after the settings above are set, so the common data is registered before the start
		// scene loads.
		initAnalytics();
		
		MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.sting_win)); /*init the music*/
        
        GameCenter.Instance.authenticate();
		yield return null;
        yield return new WaitForSeconds(2);
        Application.LoadLevel("startScene");
        D.Log("prestart 12");
  	 	#endregion	
		
	}

	/// <summary>
	/// Calls A.init, then registers PlayerPrefs values under fixed keys through A.addCommonData,
	/// defaulting missing ints to 0; tutorial_completed becomes true for any nonzero stored value.
	/// </summary>
	private void initAnalytics(){
		A.init();
		A.addCommonData("hard_currency_bought",PlayerPrefs.GetInt("hard_currency_bought",0));
		A.addCommonData("hard_currency_spent",PlayerPrefs.GetInt("hard_currency_spent",0));
        A.addCommonData("soft_currency_bought",PlayerPrefs.GetInt("soft_currency_bought",0));
		A.addCommonData("soft_currency_spent",PlayerPrefs.GetInt("soft_currency_spent",0));
		A.addCommonData("num_pve_played",PlayerPrefs.GetInt("num_pve_played",0));
		A.addCommonData("num_pvp_played",PlayerPrefs.GetInt("num_pvp_played",0));
		A.addCommonData("num_pve_won",PlayerPrefs.GetInt("num_pve_won",0));
		A.addCommonData("num_pvp_won",PlayerPrefs.GetInt("num_pvp_won",0));
		A.addCommonData("leaderboard_rating",PlayerPrefs.GetInt("leaderboard_rating",0));
		A.addCommonData("tutorial_completed",!(PlayerPrefs.GetInt("tutorial_completed",0) == 0));
		A.addCommonData("leaderboard_rating",PlayerPrefs.GetString("leaderboard_rating", null));
		A.addCommonData("guild_id",null);  
		// Clears pending local notifications each time this boot step runs.
		Notifications.cancelAllLocalNotifications();
	}
    
}

/// <summary>
/// Serializable so Unity can save it inside PreStartSettingsScriptable.
/// </summary>
[Serializable]
public class PreStartSettings
{
    public Vector3 v3;
    

}


#region Wrapper Class (for editor)
/// <summary>
/// Asset wrapper that lets the editor hold a PreStartSettings value, which PreStart references
/// through its settings field.
/// </summary>
[Serializable]
public class PreStartSettingsScriptable : ScriptableObject
{
    public PreStartSettings settings;
    public PreStartSettingsScriptable s2;
        
    void Start()
    {
    }

    void Update()
    {
        
    }
    
}
#endregion
