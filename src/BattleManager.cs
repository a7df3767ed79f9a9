/*
 * Sets up a battle scene and handles taps on it, working mostly through shared static state. Start
 * resets BattleHelper and builds the map, state machine and managers. It attaches tutorial event
 * handlers for three map IDs, places imported characters, then either plays a map fly-by or
 * finishes setup at once. battleSetupCompleted is the last setup step: it records per-character
 * results, starts the music and opens the combat menu. Taps on the map container are routed by the
 * state machine's current state to character selection, skill targeting, movement or swap
 * placement, and custom map events can veto any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using taldavio.Battle.Characters;
using taldavio.Battle.Actions;
using taldavio.Battle.StateMachine;
using taldavio.Battle.Characters.Swap;
using taldavio.Battle.Input;
using taldavio.Battle.Map;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters.LimitBreak;
using taldavio.Battle.Helpers;
using taldavio.Battle.Tutorial;
using taldavio.Battle.Keys;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Characters.BattleTeams;
using Skills = taldavio.Skills;

/// <summary>
/// Start registers this instance as BattleHelper.gameManager, so other battle code reaches asset
/// bundles, audio clips, object creation and server messages through it.
/// </summary>
public class BattleManager : MonoBehaviour,IGameManager {
    public string loadingSceneName="testBattleStartScene";

    public CameraController cameraContainer;
    public StateMachine stateMachine;
    public CharacterImport importChars;
    public GameObject preloadedMap;
    public Dictionary<string,AssetBundle> assetBundles;

    InputHandler inputHandler;

    public MapFlyByController flyByController;

    public DownloadManager downloadManager;

    /// <summary>
    /// Results keyed first by team ID, then by character ID. battleSetupCompleted rebuilds it with
    /// entries for teams 0 and 1 only.
    /// </summary>
    public Dictionary<int, Dictionary<int, BattleOverCharResult>> bcrData;

    public AudioClip[] audioClips;
    public SFSManager sfsman;
    public BattleChecker battleDataChecker;
    #region unity
    /// <summary>
    /// Runs before Start, so the connection flags on sfsman are changed before the scene's setup
    /// begins.
    /// </summary>
    void Awake() {
        BattleLoadData.autoPlaceChars = true;

        if (sfsman != null && !taldavio.Local.LocalSettings.requireConnectionInBattle) {
			sfsman.checkIfConnectedOnAwake = false;
			sfsman.manageDisconnection = false;
		}
        // The flag is set back to true right after it is read, so skipping the connection check
        // lasts for this one battle load unless something clears the flag again.
        taldavio.Local.LocalSettings.requireConnectionInBattle = true;
    }
    /// <summary>
    /// True only for the first tutorial map. In that case characters are placed and setup is
    /// completed through placeCharsAndFinishSetup rather than in Start and finishBattleSetup.
    /// </summary>
    bool delayedStart = false;
    int lastClickedCharacterID = 0;
    /// <summary>
    /// Double-tap timer in seconds. Any negative value, with -10 as the reset value, means no tap
    /// is pending. Update counts it up from 0 after a character tap.
    /// </summary>
    float charClickDelta = -10f;

    void Start() {
        BattleAssetPreloader preloader = new BattleAssetPreloader();
        preloader.preloadAssets(BattleOverData.completedQuestID);

        taldavio.Battle.Keys.KeyManager.Instance.clearAllKeys();
        bool isMultiplayer = BattleLoadData.mutliplayerBattleID>0;
        BattleHelper.reset();	//clear everything in the BattleHelper for setup

		// Assigned after BattleHelper.reset, so the reset cannot wipe it.
		BattleHelper.gameManager = this;

        StartingTeams.Instance.reset();

        MusicManager.Instance.setVolume(0, 2f);
        BattleHelper.BattleReady = BattleLoadData.battleReady;
        BattleHelper.mapIDToLoad = BattleLoadData.mapID;
        D.bLog("======================================== mapID: "+BattleLoadData.mapID);
        taldavio.Battle.Map.TileData.Instance.initMap(BattleHelper.mapIDToLoad);
        new MovementManager();

        Application.targetFrameRate = -1;
        MenuManager.Instance.ResetInstance();

        MapManager mapman = new MapManager(BattleHelper.mapIDToLoad);
        stateMachine = new StateMachine ();
        BattleHelper.stateMachine = stateMachine;
        BattleHelper.limitBreakManager = new LimitBreakManager();
        this.battleDataChecker = new BattleChecker();

        new CharacterManager();
        Battle.CustomMapEvents.CustomMapEventManager.setEventManager(null);
        //instantiate tutorial stuff if this is a tutorial
        switch(BattleLoadData.mapID) {
            // First tutorial map. Besides delaying setup, it hides the bed and broken door by
            // scaling them to 0.001 instead of disabling the objects.
            case 58:
                delayedStart = true;
                GameObject spawner = Instantiate(Resources.Load("Tutorial/Tutorials/Battles/001/Tutorial B001 Spawner")) as GameObject;
                D.bLog("---------------- tutorial spawner: "+spawner);
                GameObject bed = GameObject.Find("object_bed");
                if( bed != null ) {
                    bed.transform.localScale = new Vector3(0.001f,0.001f,0.001f);
                }
                GameObject door = GameObject.Find("door_broken");
                if( door != null ) {
                    door.transform.localScale = new Vector3(0.001f,0.001f,0.001f);
                }

                Battle.CustomMapEvents.CustomMapEventManager.setEventManager(new Tutorial1());
                break;
            case 59:
                Instantiate(Resources.Load("Tutorial/Tutorials/Battles/002/Tutorial B002 Spawner"));
                Battle.CustomMapEvents.CustomMapEventManager.setEventManager(new Tutorial2());
                break;
            case 85:
                Instantiate(Resources.Load("Tutorial/Tutorials/Battles/003/Tutorial B003 Spawner"));
                Battle.CustomMapEvents.CustomMapEventManager.setEventManager(new Tutorial3());
                break;
        }
        D.bLog("delayed start: "+delayedStart);
        // With a delayed start no characters exist yet at this point; they appear only when
        // placeCharsAndFinishSetup runs.
        if( delayedStart == false ) {
            setupImportChars();
        }
        MenuManager.Instance.gmc = new taldavio.Battle.menus.GameMenuBridge();
        inputHandler = new InputHandler(Camera.main, cameraContainer);

        // A map with a fly-by path defers finishBattleSetup until the fly-by ends and mapFlyByOver
        // runs. Any other map finishes setup right away.
        if(mapman.gameMap.movePath != null && mapman.gameMap.movePath.Length > 0 ) {
            flyByController.startFlyBy(mapman.gameMap);
        }
        else {
            finishBattleSetup();
        }
        if(statHold.SollenexPanelEnabled) {
            statHold.SollenexPanelEnabled = true;
            Debug.Log("instaniate");
            GameObject obj = Instantiate(Resources.Load("prefabs/KongButtonSimple")) as GameObject;
            if(obj != null) {
                // The button is scaled to half size on both phone quality levels and to three
                // quarters everywhere else.
                if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
                    obj.transform.localScale = new Vector3(0.5f,0.5f,obj.transform.localScale.z);
                }
                else {
                    obj.transform.localScale = new Vector3(0.75f,0.75f,obj.transform.localScale.z);
                }
            }
        }
    }

    /// <summary>
    /// Entry point for the delayed-start path. It places the characters now and calls
    /// battleSetupCompleted about 1.3 seconds later, because finishBattleSetup skips that call when
    /// delayedStart is set.
    /// </summary>
    public void placeCharsAndFinishSetup() {
        setupImportChars();
        StartCoroutine(placeCharsAndFinishSetup2());
    }

    IEnumerator placeCharsAndFinishSetup2() {
        // Waits one frame and then 1.3 seconds, so the newly placed character objects exist before
        // setup is completed.
        yield return null;
        yield return new WaitForSeconds(1.3f);
        battleSetupCompleted();
    }

    /// <summary>
    /// Returns null for a missing array or an out-of-range index. With 3 clips, ids 0 to 2 return a
    /// clip and id 3 returns null.
    /// </summary>
    public AudioClip getAudioClip(int id) {
        if(audioClips == null) {
            return null;
        }
        if(audioClips.Length <= id) {
            return null;
        }
        return audioClips[id];
    }

    public IEnumerator mapFlyByOver() {
        yield return StartCoroutine(playBossAnim());
        finishBattleSetup();
    }

    /// <summary>
    /// Walks every team's characters and plays each boss intro one after another, waiting for each
    /// animation to finish before starting the next.
    /// </summary>
    IEnumerator playBossAnim() {
        Dictionary<int, ITeam> teams = BattleHelper.charManager.getTeamsInBattle();
        foreach(KeyValuePair<int, ITeam> kvp in teams) {
            ITeam it = kvp.Value;
            LinkedList<ICharacter> chars = it.getChars();
            foreach( ICharacter c in chars ) {
                Character chara = c as Character;

                if( chara.isABoss() ) {
                    yield return StartCoroutine(chara.getCharController().playIntroAnim());
                }
            }
        }
    }
    
    /// <summary>
    /// Runs after the fly-by or straight from Start. It hands over key 0 and completes setup unless
    /// the start is delayed.
    /// </summary>
    public void finishBattleSetup() {
        D.bLog("finish battle setup");
        CameraController.Instance.addCamToController(Camera.main);
        inputHandler.setupEasing();
        Battle.CustomMapEvents.CustomMapEventManager.finishBattleSetup();
        KeyManager.Instance.giveKey(0);

        if(delayedStart == false) {
            battleSetupCompleted();
        }
    }

    //this should be called after placeCharsAndFinishSetup2 is called
    public void battleSetupCompleted() {
        
        foreach( BattleTile bt in BattleHelper.mapManager.getAllTiles().Values ){
            // Random.Range with integers returns 0 to 99, so a tile with dodge 30 passes for rolls
            // 0 to 30, a 31% chance. Any dodge of 99 or more always triggers, and values below 1
            // never do.
            if( bt.dodge >= 1.0f && UnityEngine.Random.Range(0,100) <= bt.dodge ) {
                SkillManager.Instance.AutoUseSkillOnTile(bt.id.X,bt.id.Z);
            }
        }

        //save battle data for potential victory screen
        ITeam playerTeam = null;
        BattleHelper.charManager.getTeamsInBattle().TryGetValue(0,out playerTeam);
        BattleOverData.importChars = BattleLoadData.importChars;
        BattleOverData.charResults = new List<BattleOverCharResult>();
        // Only team IDs 0 and 1 get a dictionary, so every character in battle must belong to one
        // of them for the indexer below. Each character id must also be unique within its team, or
        // Add throws.
        bcrData = new Dictionary<int,Dictionary<int, BattleOverCharResult>>();
        bcrData.Add(0,new Dictionary<int, BattleOverCharResult>());
        bcrData.Add(1,new Dictionary<int, BattleOverCharResult>());
        BattleHelper.charManager.getTeamsInBattle().TryGetValue(0,out playerTeam);
        MusicManager.Instance.playClip(BattleHelper.mapManager.getGameMap().music,true);
        foreach( KeyValuePair<int,ITeam> teams in BattleHelper.charManager.getTeamsInBattle() ) {
            ITeam team = teams.Value;

            foreach( ICharacter ichar in team.getChars() ) {
                Character c = ichar as Character;
                // Every entry starts alive (1) with 0 experience and the character's current HP
                // and core HP.
                BattleOverCharResult bcr = new BattleOverCharResult(c.id,1,0,c.attributes.HP,ichar.getTeam().getTeamID(),ichar.getClassID(),ichar.getLevel(),c.coreHP);
                bcrData[ichar.getTeam().getTeamID()].Add(c.id,bcr);
                PassiveManager.TryApplyPassivePersistantEffects(c);
            }
        }

        // Tells the state machine and battle checker that setup is done before the combat menu
        // opens and the end-turn button is enabled.
        stateMachine.gameSetupDone();
        this.battleDataChecker.BattleSetupDone();
        Battle.CustomMapEvents.CustomMapEventManager.battleManagerStartDone();
        // Panel bottom full open at start
        MenuManager.Instance.OpenCombatMenu(50, 100, 6);
		UI46_CombatMenu.instance.EnableEndTurn(true, true);
        UI46_CombatMenu.instance.SetLimitMax(BattleHelper.limitBreakManager.getLimit(0));
        UI46_CombatMenu.instance.CloseAvatarSide();
    }

    /// <summary>
    /// Places each imported character on a starting tile and creates its game object. It also adds
    /// the MaxHP of every team 0 character to the limit-break total. It does nothing when no
    /// characters were imported.
    /// </summary>
    public void setupImportChars() {
        D.bLog("setup chars............");
        CharSetup cs = new CharSetup((BattleHelper.charManager as CharacterManager));
        if(BattleLoadData.importChars == null) {
            return;
        }
        
        foreach(ICharacter c in BattleLoadData.importChars) {
            Character ch = c as Character;
            // Characters whose team has controlType 0 are left out when auto-placement is off.
            if( ch != null && ch.team.controller.controlType == 0 && !BattleLoadData.autoPlaceChars ) {
                continue;
            }

            // Skips a character when its team has no starting tiles left and it is not already on
            // a tile, since there is nowhere to put it.
            if( (BattleHelper.mapManager.getRemainingStartingTiles(ch.getTeam().getTeamID())==null||
                BattleHelper.mapManager.getRemainingStartingTiles(ch.getTeam().getTeamID()).Count <= 0) &&
                ch.currentTile == null ){
                continue;
            }
            cs.setupTeam(ch);
            cs.placeCharOnStartingTile(ch);
 	        if( ch != null ) {
            	ch.instantiateGameObject();
            }
            
            if( ch.getTeam().getTeamID() == 0 ) {
                BattleHelper.limitBreakManager.totalpts += ch.attributes.MaxHP;
            }
            
        }
        
    }
    /// <summary>
    /// Returns null for an unknown name. assetBundles must already be assigned before this is
    /// called.
    /// </summary>
    public AssetBundle getAssetBundle(string bundleName) {
        AssetBundle bundleToReturn = null;
        if(assetBundles.TryGetValue(bundleName,out bundleToReturn)){
            return bundleToReturn;
        }
        return null;
    }

    /// <summary>
    /// After one second, starts the turn of the first character of team 0 only; the loop breaks
    /// after that character.
    /// </summary>
    IEnumerator startGameWithNoSwap() {
        yield return new WaitForSeconds(1.0f);
        ITeam t = null;
        BattleHelper.charManager.getTeamsInBattle().TryGetValue(0,out t);
        if( t != null ) {
            foreach( Character c in t.getChars() ) {
                c.startTurn();
                break;
            }
        }
    }

    void Update() {
        if(inputHandler != null) {
            inputHandler.Update();
        }
        // Clears the remembered character one second after a tap, so two taps count as a double
        // tap only within that window.
        if(charClickDelta >= 0) {
            charClickDelta+=Time.deltaTime;
            if(charClickDelta > 1.0f) {
                lastClickedCharacterID = 0;
                charClickDelta = -10f;
            }
        }

    }
    #endregion

    #region actions
    public GameObject getMainCameraContainer() {
        return cameraContainer.gameObject;
    }

    /// <summary>
    /// clickLocation is local to the map container and is turned into world space first. A click in
    /// the outer 10% of the viewport on either axis, for example x = 0.95, moves the camera 2 units
    /// toward that point.
    /// </summary>
    static public void moveCamIfEdgeOfScreenClicked(Vector3 clickLocation) {
        Transform mapContainer = BattleHelper.mapManager.getMapContainerGameObject().transform;
        Vector3 transformedClickLocation = mapContainer.TransformPoint(clickLocation);
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(transformedClickLocation);
        if(viewportPoint.x < 0.1f || viewportPoint.x > 0.9f) {
            float zeroHUD = CameraController.Instance.panEase.transform.position.y;
            Vector3 clickToArrow = transformedClickLocation - CameraController.Instance.transform.position;
            clickToArrow.Normalize();
            CameraController.Instance.moveCamInDirection(clickToArrow, 2.0f);
        }
        else if(viewportPoint.y < 0.1f || viewportPoint.y > 0.9f) {
            Vector3 clickToArrow = transformedClickLocation - CameraController.Instance.transform.position;
            clickToArrow.Normalize();
            CameraController.Instance.moveCamInDirection(clickToArrow, 2.0f);
        }
    }

    /// <summary>
    /// Ignores presses that hit UI. A press on a character ends the handling without any further
    /// action.
    /// </summary>
    public void mapContainerLongPress(GameObject gameObjectClicked, Vector3 clickLocation) {
        if (MenuManager.Instance.uim.DidAnyPointerHitUI()) {
            return;
        }

        if( gameObjectClicked.transform.IsChildOf(BattleHelper.charManager.getCharContainer().transform) ) {
            Character clicked = gameObjectClicked.GetComponent<CharController>().character as Character;
            return;
        }
        
    }
    void shaderLog() {
        GameObject test = GameObject.Find("/Map Container/map/map75/map75/mapCollider_boarshead");
        if(test==null){
            return;
        }
        MeshRenderer mr = test.GetComponent<MeshRenderer>();
    }
    public void mapContainerChildClicked(GameObject gameObjectClicked, Vector3 clickLocation) {
        
        // The tap effect is spawned before the UI check, so it also appears when the tap lands on
        // UI.
        GameObject tap = Instantiate(Resources.Load("Battle/Prefabs/Misc/TapEffect")) as GameObject;
        if(tap != null) {
            tap.transform.position = clickLocation;
        }
        D.bLog("clicked "+clickLocation);
        if (MenuManager.Instance.uim.DidAnyPointerHitUI()) {
            return;
        }
        // A tap on a living character's model pans the camera if needed and is handled as a
        // character tap. Dead characters fall through to tile handling.
        if(gameObjectClicked != null && gameObjectClicked.transform.IsChildOf(BattleHelper.charManager.getCharContainer().transform) ) {
            Character clicked = gameObjectClicked.GetComponent<CharController>().character as Character;
            if( clicked != null && !clicked.dead ) {
                moveCamIfEdgeOfScreenClicked(clickLocation);
                charClicked(clicked);
                return;
            }
        }
        TileID tid = TileTools.getTileIDFromCoords(clickLocation);
        // If a tile metadata was clicked sends back here. Block normal actions
        if(!Battle.CustomMapEvents.CustomMapEventManager.tileClicked(tid)) {
            return;
        }
        BattleTile bt;
        BattleHelper.mapManager.getAllTiles().TryGetValue(tid,out bt);

        // An occupied tile counts as a tap on its character, unless multitileSelfClicked reports
        // the current multitile character's own tile.
        if( bt != null && bt.isCharOnTile() && !multitileSelfClicked(bt)){
            charClicked(bt.charOnTile as Character);
            return;
        }
        switch(stateMachine.getGameState()) {
            case StateMachine.SELECT_ACTION_TILE:
            case StateMachine.SELECT_ACTION:
                // In action selection, a tile-targeting skill sends the tile to the selected
                // character. Any other case is treated as a move request for the current
                // character.
                if( bt != null && pickTileForSkill() ) {
                    tileClicked(tid);

                }
                else {
                    stateMachine.getCurrentChar().tryMove(tid);
                }
                break;
            case StateMachine.SHOW_MOVEMENT:
            case StateMachine.IDLE:
				UI46_CombatMenu.instance.CloseAvatarSide();
			    deselectCurrentEnemy();
                BattleHelper.charManager.turnOffAllProjectors();
                break;
            case StateMachine.SWAP:
                CharPlacementManager.instance.tileClicked(tid);
                break;
        }
    }

    void deselectCurrentEnemy() {
        Character c = stateMachine.getCurrentChar();
        if(c != null ) {
            c.getCharController().playTransToIdle();
        }
    }

    /// <summary>
    /// Returns false unless dev settings are on. Otherwise it returns true when, during action
    /// selection, the tapped tile belongs to the current character and that character is multitile.
    /// </summary>
    bool multitileSelfClicked(taldavio.Battle.Tile.BattleTile clickedTile) {
        if( taldavio.Local.LocalSettings.devSettings == false ) {
            return false;
        }
        switch(stateMachine.getGameState()) {
            case StateMachine.SELECT_ACTION:
            case StateMachine.SELECT_ACTION_TILE:
                ICharacter c = stateMachine.getCurrentChar();
                if( c != null && clickedTile.charOnTile == c && c.isMultitile()) {
                    return true;
                }
                break;
         }
         return false;
    }

    /// <summary>
    /// True when the current character's selected skill targets tiles, either through one of the
    /// four tile-type statuses or by being marked as used on tiles. It returns false when there is
    /// no current character or no selected skill.
    /// </summary>
    public static bool pickTileForSkill() {
        Character c = BattleHelper.stateMachine.getCurrentChar();
        if( c == null) {
            return false;
        }
        CharSkill fsc = c.selectedSkill;
        if( fsc == null) {
            return false;
        }
        switch(fsc.skill.action.skillStatus) {
            case Skills.Skill.ECH_SKILL_TYPE_TILE:
            case Skills.Skill.ECH_SKILL_TYPE_ADJACENT_TILE:
            case Skills.Skill.ECH_SKILL_TYPE_TILE_DIRECTION_TARGETED:
            case Skills.Skill.ECH_SKILL_TYPE_ADJACENT_TILE_DIRECTION_TARGETED:
                return true;
        }
        if( fsc.skill.isUsedOn(Skills.Skill.USED_ON_TILES) ) {
            return true;
        }
        return false;

    }
    void charClicked(Character c) {
        if(!Battle.CustomMapEvents.CustomMapEventManager.charClicked(c)) {
            return;
        }
        // A second tap on the same character within the one-second window opens combat stats, but
        // only when completedQuestID is above 3 or in multiplayer. Otherwise it is treated as a
        // new first tap.
        if(charClickDelta >= 0 && lastClickedCharacterID == c.id) {
            if(BattleOverData.completedQuestID > 3 || BattleOverData.mutliplayerBattleID>0) {
                MenuManager.Instance.OpenCombatStats(c);
                lastClickedCharacterID = 0;
                charClickDelta = -10f;
                return;
            }
        }
        lastClickedCharacterID = c.id;
        charClickDelta = 0f;

        switch(stateMachine.getGameState()) {
			case StateMachine.PLAY_ENEMY_AI:
				CharController cEnemy = c.cc;
				taldavio.Battle.Characters.Swap.SwapManager.charClicked(cEnemy);
				break;

			case StateMachine.SHOW_MOVEMENT:
			case StateMachine.IDLE:
				c.showMovementAndInfo();
				break;
			// While a tile-targeting skill is selected, tapping a character does nothing here; the
			// tile path in mapContainerChildClicked handles it instead.
			case StateMachine.SELECT_ACTION_TILE:
				if( pickTileForSkill() ) {
					break;
				}
				stateMachine.getCurrentChar().actionCharTargetSelected(c);
				break;
			case StateMachine.SELECT_ACTION:
				stateMachine.getCurrentChar().actionCharTargetSelected(c);
				break;
			case StateMachine.SWAP:
                CharPlacementManager.instance.removeChar(c);
				break;
		}
    }
    /// <summary>
    /// Acts only during the two action-selection states; tile taps in any other state are ignored.
    /// </summary>
    void tileClicked(TileID tid) {
        switch(stateMachine.getGameState()) {
            case StateMachine.SELECT_ACTION_TILE:
            case StateMachine.SELECT_ACTION:
                stateMachine.getCurrentChar().actionTileTargetSelected(tid);
                break;
        }
    }

    #endregion 

    public GameObject getPreloadedMap() {
        return this.preloadedMap;
    }

    /// <summary>
    /// Writes to the Unity log only while battleLogging is enabled.
    /// </summary>
    public void Log(object message) {
        if( taldavio.Local.LocalSettings.battleLogging ) {
            Debug.Log (message);
        }
    }

    public void swappingDone() {
    }

    public GameObject createGameObj(UnityEngine.Object o) {
        GameObject tos = GameObject.Instantiate (o) as GameObject;
        return tos;
    }

    /// <summary>
    /// Drops the message without notice when HP sending is off or SmartFox is not connected.
    /// </summary>
    public void sendMessageToServer(string command, ISFSObject paramsObj) {
        if( !BattleLoadData.sendHPToServer ) {
            return;
        }
        Sfs2X.SmartFox smartfox = sfsman.getSmartfox ();
        
        if(!smartfox.IsConnected) {
            return;
        }
        smartfox.Send (new Sfs2X.Requests.ExtensionRequest(command,paramsObj));
    }
}

/// <summary>
/// Snapshot of one character's battle outcome. isAlive is an integer flag, set to 1 when the result
/// is created.
/// </summary>
public class BattleOverCharResult {
    public int id;
    public int isAlive;
    public int expGained;
    public int hp;
    public int teamID;
    public int classID;
    public int level;
    public int corehp;
    public BattleOverCharResult(int id, int isAlive,int expGained, int hp, int teamID, int classID, int level, int corehp) {
        this.id = id;
        this.isAlive = isAlive;
        this.expGained = expGained;
        this.hp = hp;
        this.teamID = teamID;
        this.classID = classID;
        this.level = level;
        this.corehp = corehp;
    }
}

/// <summary>
/// Static results kept across scenes for the victory screen, with -10 marking unset IDs and
/// outcome.
/// </summary>
public class BattleOverData {
    public static int wasVictory = -10;
    public static List<BattleOverCharResult> charResults = new List<BattleOverCharResult>();
    public static List<BattleOverCharResult> enemyResults = new List<BattleOverCharResult>();
    public static ICollection<ICharacter> importChars;
    public static int hexID = -10;
    public static int completedQuestID = -10;
    public static int mutliplayerBattleID = 0;
    public static int numCoinsEarned = 0;
    public static int battleCoins = 0;
    public static int battleGold = 0;
    public static int battleTurns = 0;
    public static bool wasFlee = false;
    public static bool wasEventBattle = false;
    public static DateTime timeStarted;
    /// <summary>
    /// Restores the defaults, but leaves battleGold... wasEventBattle and timeStarted unchanged.
    /// importChars becomes an empty list instead of null.
    /// </summary>
    public static void Clear() {
        
        importChars = new List<ICharacter>();
        wasVictory = -10;
        charResults = new List<BattleOverCharResult>();
        enemyResults = new List<BattleOverCharResult>();
        hexID = -10;
        completedQuestID = -10;
        mutliplayerBattleID = 0;
        numCoinsEarned = 0;
        battleGold = 0;
        battleCoins = 0;
        battleTurns = 0;
        wasFlee = false;
        
    }

}
