/*
 * Models one battle unit and drives it through a turn. The constructor builds its attributes,
 * passives, skill wrappers and, for CPU-controlled teams, a CPU controller from the database and
 * team data. instantiateGameObject later loads the model, marks the map tiles and starts the idle
 * animation. A player turn usually runs showMovementAndInfo or startTurn, then doTurn, tryMove and
 * the pathfinder, movementDone, the target-selection methods with ActionManager, and finally
 * actionDone, which ends the turn and greys the unit out. selectedAction and selectedSkill are
 * shared state read by range checks, effect loading and tile highlighting. HP changes are mirrored
 * into the battle manager's per-team result records.
 */
using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Characters.CharTileProjector;
using taldavio.Battle.Characters.CharEquipment;
using System.Collections.Generic;
using UnityEngine;
using System;
using taldavio.Battle.Characters.CPUChars;
using taldavio.Skills;
using taldavio.Battle.Interfaces;
using taldavio.Battle.Tile;
using taldavio.Battle.Helpers;
using taldavio.Battle.Actions;
using taldavio.Battle.Map;
using Battle.CustomMapEvents;

namespace taldavio.Battle.Characters
{

	public class Character : ICharacter
	{
		/// <summary>
		/// The value 1 marks plain attack mode in selectedAction; ACTION_ATTACK shares it.
		/// ACTION_SKILL (2) is the value switchToSkill stores once a skill is chosen.
		/// </summary>
		private const int POSTMOVE_IDLE = 1;
		public const int ACTION_ATTACK = POSTMOVE_IDLE;
		public const int ACTION_SKILL = 2;
		public CharController cc;
		/// <summary>
		/// Defaults to 1 and is replaced by the class record's placement when classID is found in
		/// Unit_ClassDB.
		/// </summary>
		public int startingPositionPreference = (int)POSTMOVE_IDLE;
		public CharAttributes attributes;
		public Team team;
		/// <summary>
		/// currentTile is kept in step with map occupancy by updateCurrentTile, so assign it
		/// through that method rather than directly.
		/// </summary>
		public TileID currentTile;
		public TileID previousTile;
		/// <summary>
		/// Recorded by startTurn the first time in a turn and cleared by doEndOfTurnStuff;
		/// actionDone compares it with currentTile to fire tile enter and leave events.
		/// </summary>
		public TileID startTurnTile;
		public string name;
		public ProjectorManager pm;
		public GameObject charWrapper;
		public bool turnDone;
		public CharPathfinding pathfinder;
		public bool moving;
		/// <summary>
		/// Snapshot taken by doTurn for player units and restored by undoMove, so the two must be
		/// used in that order.
		/// </summary>
		private TileID undoTile;
		private Quaternion undoRotation;
		public Dictionary<int, Equipment> equipmentSlots;
		private Color tintColor;
		/// <summary>
		/// 1 means attack mode and 2 means selectedSkill is active; isTargetInRange and
		/// getCurrentEffect read selectedSkill only when this is 2.
		/// </summary>
		public int selectedAction = (int)POSTMOVE_IDLE;
		public Character actionCharTarget;
		/// <summary>
		/// Set while actionTileTargetSelected runs; it stays set only when that method queued a
		/// walk and returned early.
		/// </summary>
		private TileID actionTileTarget;
		public bool dead;
		public bool removed;
		public ICPUController cpuController;
		public List<CharSkill> skills;
		public CharSkill selectedSkill;
		private bool iveMoved;
		public string avatarName;
		public string className;
		public int overall;
		public int id;
		public TileID destTile;
		public TileID tempTile;
		/// <summary>
		/// Key into Unit_ExternalDataDB, which supplies the model's resource name and bundle file
		/// name.
		/// </summary>
		public readonly int externalDataID;
		/// <summary>
		/// The last idle number passed to playIdle, or 2 when the low-HP idle2 variant was
		/// substituted; checkIdleBreak plays a break only while this is 0.
		/// </summary>
		public int currentIdleState;
		/// <summary>
		/// Time.time at or after which checkIdleBreak may play an idle break; resetIdleBreakTime
		/// sets it 5 to 10 seconds ahead.
		/// </summary>
		public float idleBreakTime;
		public Skill limitBreak;
		/// <summary>
		/// Targets stored when the unit must first walk into range; movementDone consumes and
		/// clears them once the walk ends.
		/// </summary>
		private Character queuedActionTarget;
		private TileID queuedTileAction;
		/// <summary>
		/// Statuses from passive skills grouped by status number; filled by addPassive and read by
		/// getPassive. It is created lazily and may be null.
		/// </summary>
		private Dictionary<int, HashSet<CharStatus>> passiveSkills;
		private Skill attackSkill;
		private Skill critSkill;
		public string effectStr = string.Empty;
		public Character protectChar;
		public List<int> properties;
		public Dictionary<int, int> modifiers;
		public bool skipMovement;
		private List<Skill> importSkills;
		public string missText = "MISS!";
		public HealthBarCombat healthBar;
		public int rank = 0;
		public float lowerVertRange = -2.0f;
		public float higherVertRange = 2.0f;
		public int numTimesStolenFrom;
		public bool hpChanged;
		public int coreHP;
		/// <summary>
		/// Effect GameObjects keyed by effect name; removeCharEvent drops entries whose name
		/// matches a removed status effect.
		/// </summary>
		private Dictionary<string, GameObject> attachedObjs = new Dictionary<string, GameObject>();

		public int classID;

		public int race;

		public bool skipMyCPUTurn;

		private bool agressiveCPU;

		/// <summary>
		/// Kept only so clone can pass the same passive set back to the constructor.
		/// </summary>
		private HashSet<Skill> _passiveSkills;

		/// <summary>
		/// The limit break's database ID, kept so clone can look the skill up again.
		/// </summary>
		private int _limitBreak;

		/// <summary>
		/// Created lazily by newCharEvent, so every reader checks it for null first.
		/// </summary>
		private List<CharEvent> charEvents;

		/// <summary>
		/// Sets nothing up: attributes, pathfinder, skills and the other references keep their
		/// defaults until assigned.
		/// </summary>
		public Character ()
		{
		}

		/// <summary>
		/// Order matters here. attributes.c is linked before setupPassives because a passive can
		/// raise max HP through the attributes. coreHP captures HP before any passive is applied.
		/// The statuses dictionary is replaced with an empty one, so statuses already in attribs
		/// are dropped. team must be non-null because team.controller is read.
		/// </summary>
		public Character (int id, string name, TileID tileID, Team team, int externalDataID, CharAttributes attribs, List<Skill> skills, string avatarName, string className, int overall, string missText, int limitBreak, HashSet<Skill> passiveSkills, Skill attackSkill, Skill critSkill, List<int> properties, Dictionary<int, int> modifiers, int power, int rank, int classID, bool agressiveCPU, int race)
		{
			this.classID = classID;

			// The class record is read twice, once here for placement and again below for
			// missText; both reads are skipped when classID has no record.
			Database.Unit_Class data = Database.Unit_ClassDB.getData (classID);
			if (data != null) {
				this.startingPositionPreference = data.placement;
			}

			this.id = id;
			this.name = name;
			this.avatarName = avatarName;
			this.className = className;
			this.overall = overall;
			this.missText = missText;

			Database.Unit_Class u_Class = Database.Unit_ClassDB.getData (classID);
			if (u_Class != null) {
				// A class record overrides the missText argument; without a record the argument
				// stays.
				this.missText = u_Class.missText;
			}

			this.currentTile = tileID;
			this.team = team;
			this.externalDataID = externalDataID;
			this.attributes = attribs;
			attributes.c = this;
			this.coreHP = attributes.HP;
			attributes.statuses = new Dictionary<int, CharStatusList> ();
			this.setupPassives (passiveSkills);
			this._passiveSkills = passiveSkills;
			pathfinder = new CharPathfinding (this);

			if (name.Equals ("Sage")) {
				pathfinder.debugging = true;
			}

			this.initEquipmentSlots ();

			tintColor = Color.white;

			// A controlType of 1 is the same test startTurn uses for isCPU. Such units get a
			// CPUSummonController; bosses always search for characters, others follow
			// agressiveCPU.
			if (team.controller.controlType == 1) {
				this.cpuController = new CPUSummonController ();
				this.cpuController.setChar (this);
				if (isABoss ()) {
					this.cpuController.setSearchForChars (true);
				} else {
					this.cpuController.setSearchForChars (agressiveCPU);
				}
			}

			this.agressiveCPU = agressiveCPU;

			// this.skills always ends up non-null, holding one CharSkill wrapper per Skill.
			// importSkills keeps the original list and stays null when no skills were passed,
			// which is what getSkills returns.
			this.skills = new List<CharSkill> ();
			if (skills != null) {
				this.importSkills = skills;
				foreach (Skill s in skills) {
					this.skills.Add (new CharSkill (s));
				}
			}

			// The skill is looked up by ID, while the raw ID is kept in _limitBreak for clone.
			this.limitBreak = Database.SkillDB.getData(limitBreak);
			this._limitBreak = limitBreak;

			this.attackSkill = attackSkill;
			this.critSkill = critSkill;

			this.properties = properties;
			this.modifiers = modifiers;
			this.attributes.power = power;

			this.rank = rank;
			// Bosses take 3 tiles, which changes the footprint that setTilesChar marks and makes
			// isMultitile true.
			if (isABoss()) {
				this.attributes.setSizeInTiles (3);
			}

			this.race = race;
		}

		/// <summary>
		/// A case-insensitive substring test on both name and class name; for example, class name
		/// "Rebellum Guard" counts as a boss.
		/// </summary>
		public bool isABoss()
		{
			if (this.name.ToLower ().Contains ("rebellum") || this.className.ToLower().Contains("rebellum")) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Method takes the HashSet of Skills the character has as passives (assumes all skills are Passive class), then goes through these 
		/// skills and tacks on any existing primary (action) and secondary (additionalActions) effects, and add these new CharStatus's directly
		/// to the character's CharAttributes.statuses variable.
		/// 
		/// NOTES: This method should only be called once at the Character class constructor (ie. on startup of battle). Note once done, CharStatus's
		/// on the Skill passives will persist unless explicitly removed. This is for one time buff or stat stuff, and lasting effects such as auto heal
		/// or ten step etc.
		/// </summary>
		/// <param name="pskills">Pskills.</param>
		private void setupPassives(HashSet<Skill> pskills)
		{
			// A null set means the unit has no passives, and passiveSkills stays null.
			if (pskills == null) {
				return;
			}

			// Each skill contributes one status for its main action plus one for each additional
			// action. For example, an action with two additional actions leads to three addPassive
			// calls.
			foreach (Skill s in pskills) {
				if (s.action != null) {
					this.addPassive (this.getCharStatusFromSkillAction (s.action));
				}

				if (s.additionalActions != null) {
					foreach (SkillAction action in s.additionalActions) {
						this.addPassive (this.getCharStatusFromSkillAction (action));
					}
				}
			}
		}

		/// <summary>
		/// Copies only the status number and val1 to val5; every other CharStatus field keeps the
		/// default set by its constructor.
		/// </summary>
		private CharStatus getCharStatusFromSkillAction(SkillAction a) {
			CharStatus status = new CharStatus ();
			status.status = a.skillStatus;
			status.val1 = a.val1;
			status.val2 = a.val2;
			status.val3 = a.val3;
			status.val4 = a.val4;
			status.val5 = a.val5;
			return status;
		}

		/// <summary>
		/// The dictionary is created on first use, so getPassive must handle a null map.
		/// </summary>
		public void addPassive(CharStatus passive) {
			if (this.passiveSkills == null) {
				this.passiveSkills = new Dictionary<int, HashSet<CharStatus>> ();
			}

			// Status number 40 is not stored. Its val3 is added to max HP at once, and the method
			// returns.
			if (passive.status == 40) {
				this.attributes.addAdditionalMaxHP (passive.val3);
				return;
			}

			// Statuses are grouped per status number, so several passives with the same number
			// share one set.
			if (!this.passiveSkills.ContainsKey (passive.status)) {
				this.passiveSkills.Add (passive.status, new HashSet<CharStatus> ());
			}

			this.passiveSkills [passive.status].Add (passive);
		}

		public void addCharStatus(CharStatus cs) {
			GameObject curEffect;
			string fxName = string.Empty;
			switch(cs.status)
			{
			case 0:
				fxName = "test";
				break;
			}
		}

		/// <summary>
		/// Returns the original Skill list handed to the constructor, not the CharSkill wrappers,
		/// and null if none was given.
		/// </summary>
		public List<Skill> getSkills() {
			return this.importSkills;
		}

		public int getPower() {
			return attributes.power;
		}

		public string getName() {
			return name;
		}
		public string getClassName() {
			return className;
		}
		public int getLevel() {
			return attributes.Level;
		}

		public int getExternalDataID() {
			return externalDataID;
		}

		/// <summary>
		/// The bonus is applied before the team check, then rounded. For example, 100 exp with a
		/// multiplier of 1.1 gives 110. Only team 0 records exp, and only when a result entry
		/// exists for this id.
		/// </summary>
		public void giveExp(int amount) {
			amount = Mathf.RoundToInt (amount * PassiveManager.getPassiveStatAdjustPct (this, (int)Statuses.ExpBonus));
			if (this.team.teamID != 0) {
				return;
			}
			BattleOverCharResult bcr = null;
			
			BattleManager bm = BattleHelper.gameManager as BattleManager;
			
			// Results are indexed by team ID and then unit id; TryGetValue leaves bcr null when
			// there is no entry.
			bm.bcrData[team.getTeamID()].TryGetValue(id, out bcr);
			
			if (bcr != null)
				bcr.expGained += amount;
		}

		/// <summary>
		/// Returns null both when no passives exist at all and when none match statusNum, so
		/// callers must null-check.
		/// </summary>
		public HashSet<CharStatus> getPassive(int statusNum) {
			if (passiveSkills == null)
				return null;

			if (!passiveSkills.ContainsKey(statusNum))
				return null;

			return passiveSkills[statusNum];
		}
		
		public bool isTurnDone()
		{
			return turnDone;
		}

		public void setMoved(bool _moved)
		{
			iveMoved = _moved;
		}

		public bool hasMoved()
		{
			return iveMoved;
		}
			
		public void playIdle(int newIdle)
		{
			playIdle(newIdle, false);
		}
		
		/// <summary>
		/// Petrified or silenced units are left as they are, and currentIdleState does not change.
		/// A negative number only records the state and plays nothing. A missing "idleN" clip falls
		/// back to idle0.
		/// </summary>
		public void playIdle(int newIdle, bool queued)
		{
			if(attributes.statuses.ContainsKey((int)Statuses.Petrified) || PassiveManager.isSilenced(this)) {
				return;
			}
			
			if(newIdle < 0)
			{
				currentIdleState = newIdle;
				return;
			}
			string idleAnimation = "idle" + newIdle;
			if(cc == null) {
				return;
			}
			if(cc.gameObject.animation[idleAnimation] == null) {
				idleAnimation = "idle0";
			}

			// HP as a fraction of max; for example, 40 of 100 gives 0.4, under 0.5, so a requested
			// idle0 becomes idle2 when that clip exists.
			float hpPercent = attributes.HP*1.0f/attributes.MaxHP*1.0f;
			
			if(newIdle == 0 && hpPercent < .5 && cc.gameObject.animation["idle2"])
			{
				idleAnimation = "idle2";
			}
			
			// Going from calm (0) to combat (1) plays the transition clip first. The idle is
			// queued with CompleteOthers so it starts only after the transition finishes.
			if(currentIdleState == 0 && newIdle == 1)
			{
				if(cc.gameObject.animation["transCalmToCombat0"])
				{
					if(queued)
						cc.gameObject.animation.CrossFadeQueued("transCalmToCombat0", 0.07f);
					else
						cc.gameObject.animation.CrossFade("transCalmToCombat0", 0.07f);
					cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.07f, QueueMode.CompleteOthers);
				}
				else if(queued)
					cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.07f);
				else
					cc.gameObject.animation.CrossFade(idleAnimation, 0.07f);
			}
			else if(currentIdleState == 1 && newIdle == 0)
			{
				if(cc.gameObject.animation["transCombatToCalm0"])
				{
					if(queued)
						cc.gameObject.animation.CrossFadeQueued("transCombatToCalm0", 0.07f);
					else
						cc.gameObject.animation.CrossFade("transCombatToCalm0", 0.07f);
					cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.07f, QueueMode.CompleteOthers);
				}
				else if(queued)
					cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.07f);
				else
					cc.gameObject.animation.CrossFade(idleAnimation, 0.07f);
			}
			// in the case that the new animation is not a transition idle
			else
			{
				// Starting at a random point in the clip keeps units playing the same idle from
				// moving in lockstep.
				cc.gameObject.animation[idleAnimation].time = UnityEngine.Random.Range(0.0f, cc.gameObject.animation[idleAnimation].length);
				if(queued)
					cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.07f, QueueMode.CompleteOthers);
				else
					cc.gameObject.animation.CrossFade(idleAnimation, 0.07f);
			}
			// Records the substituted low-HP idle as state 2, so checkIdleBreak, which needs state
			// 0, plays no breaks for it.
			currentIdleState = newIdle;

			if(newIdle == 0 && hpPercent < .5 && cc.gameObject.animation["idle2"])
				currentIdleState = 2;
			
			resetIdleBreakTime();
		}
		
		/// <summary>
		/// Sets the next break 5 to 10 seconds ahead; for example, NextDouble 0.4 gives 0.4 × 5 + 5
		/// = 7 seconds.
		/// </summary>
		private void resetIdleBreakTime()
		{
			System.Random rand = new System.Random();
			float randTime = Convert.ToSingle(rand.NextDouble() * 5.0 + 5.0);
			idleBreakTime = Time.time + randTime;
		}
		
		/// <summary>
		/// While the state machine reports game state 15, the deadline moves forward by each
		/// frame's delta, so the wait does not run down during that state.
		/// </summary>
		public void checkIdleBreak()
		{
			if(dead) return;
			if(BattleHelper.stateMachine.getGameState() == 15)
			{
				idleBreakTime += Time.deltaTime;
				return;
			}
			if(Time.time < idleBreakTime) return;
			
			if(attributes.statuses.ContainsKey((int)Statuses.Petrified) || PassiveManager.isSilenced(this)) {
				return;
			}
			
			// The timer restarts before the state test, so a unit in combat idle also waits a full
			// new 5 to 10 second window.
			resetIdleBreakTime();
			if(currentIdleState != 0) return;
			
			
			string idleAnimation = "idle0";
			if(currentIdleState == 1 && cc.gameObject.animation["idle1"] != null) {
					idleAnimation = "idle1";
			}else if(currentIdleState == 2 && cc.gameObject.animation["idle2"] != null) {
					idleAnimation = "idle2";
			}
			// Units without an idleBreak0 clip never play breaks. Otherwise the break is
			// crossfaded in and the idle is queued to resume after it.
			if(cc.gameObject.animation["idleBreak0"] == null) return;
			cc.gameObject.animation.CrossFade("idleBreak0", 0.5f);
			cc.gameObject.animation.CrossFadeQueued(idleAnimation, 0.5f, QueueMode.CompleteOthers);
		}

		/// <summary>
		/// skillNum 3 is the limit break, rebuilt as a fresh CharSkill with zero cooldown on every
		/// call. Other numbers index skills from 1, so 2 selects skills[1].
		/// </summary>
		public void skillSelected(int skillNum)
		{
			CharSkill thisSkill;
			
			if(skillNum == 3) {
				thisSkill = new CharSkill(limitBreak);
				thisSkill.coolDownTurnsRemaining = 0;
				thisSkill.limitBreak = true;
				
				if(thisSkill.skill.isSelfTargetable())
					cc.enableCollider();
				
				switchToSkill(thisSkill);
				return;
			}

			// Numbers out of range, and skills still cooling down, return without changing the
			// current selection.
			if(skills == null || skillNum < 1 || skills.Count < skillNum)
			{
				return;
			}
			thisSkill = skills[skillNum-1];
			if(thisSkill.coolDownTurnsRemaining > 0)
			{
				return;
			}
			
			if(thisSkill.skill.isSelfTargetable())
				cc.enableCollider();
			
			switchToSkill(thisSkill);
		}

		/// <summary>
		/// Choosing the skill that is already active toggles back to attack mode. Since the limit
		/// break wrapper is new on each call, only entries from skills can match here.
		/// </summary>
		private void switchToSkill(CharSkill s) {
			if(selectedAction == 2 && s == selectedSkill)
			{
				attackModeSelected();
				if(cpuController == null)  {
					showMovementAndAttackNotStartOfTurn();
				}
				return;
			}

			this.selectedSkill = s;
			MenuManager.Instance.CloseGroup(4);
			selectedAction = 2;
			// Highlights and tile redraws are for player units only; CPU units keep the selection
			// without visual updates.
			if(cpuController == null)  {
				BattleHelper.movementManager.highlightTargets (currentTile, null);
			}

			if(cpuController == null)  {
				showMovementAndAttackNotStartOfTurn();
			}
		}
		
		/// <summary>
		/// Returns to attack mode and redraws target highlights from the current tile.
		/// </summary>
		public void attackModeSelected()
		{
			selectedSkill = null;
			selectedAction = (int)POSTMOVE_IDLE;
			BattleHelper.movementManager.highlightTargets(currentTile, null);
		}

		public ITeam getTeam()
		{
			return team;
		}
		
		/// <summary>
		/// In full-quality mode the controller's default effect, or EmptyEffect, is used whatever
		/// is selected. Otherwise the choice is the selected skill's actionEffect in skill mode,
		/// then effectStr when it is non-empty, then EmptyEffect.
		/// </summary>
		public IEffect getCurrentEffect()
		{
			GameObject effectObj = null;

			Database.Unit_ExternalData md = Database.Unit_ExternalDataDB.getData(this.externalDataID);
			string charResourcesName = string.Empty;
			
			if(md != null) {
				charResourcesName = md.resourceName;
			}
			
			if(CharQuality.quality == CharQuality.FULL_QUALITY) {
				if(!string.IsNullOrEmpty(cc.defaultEffect)) {
					effectObj = ResourcesPool.Load("Battle/Prefabs/Effects/" + cc.defaultEffect);
				}
				else {
					effectObj = ResourcesPool.Load("Battle/Prefabs/Effects/" + "EmptyEffect");
				}
			}
			else if(selectedAction == 2)
			{
				
				effectObj = ResourcesPool.Load("Battle/Prefabs/Effects/" + selectedSkill.skill.actionEffect);
				if(effectObj == null) {
					Debug.Log("could not load: " + "Battle/Prefabs/Effects/" + selectedSkill.skill.actionEffect);
				}
			}else if(!this.effectStr.Equals(string.Empty))
			{
				effectObj = ResourcesPool.Load("Battle/Prefabs/Effects/" + this.effectStr);
				if(effectObj == null) {
					Debug.Log("could not load: " + "Battle/Prefabs/Effects/" + effectStr);
				}
			}else{
				effectObj = ResourcesPool.Load("Battle/Prefabs/Effects/" + "EmptyEffect");
			}
			// A new copy of the prefab's ActionEffect component is instantiated, so each call
			// returns a separate effect instance.
			ActionEffect actEffect = effectObj.GetComponent(typeof(ActionEffect)) as ActionEffect;
			actEffect = UnityEngine.Object.Instantiate(actEffect) as ActionEffect;
			return actEffect;
		}
		
		public void moveCamToChar()
		{
						
			if(CameraController.Instance != null)
			{
				// Does nothing when no CameraController instance exists.
				CameraController.Instance.moveCamToCoords(cc.gameObject.transform.position.x, cc.gameObject.transform.position.y, cc.gameObject.transform.position.z, iTween.EaseType.easeInOutQuad); 
			}

		}
		
		/// <summary>
		/// A coroutine that yields at least one frame, then keeps waiting while the camera
		/// auto-moves, unless skipMovement is set.
		/// </summary>
		public System.Collections.IEnumerator isCameraAutoMoveDone()
		{
			do
			{
				yield return null;
			}
			while(CameraController.Instance.isAutoMoving && !this.skipMovement);
		}
		
		public CharController getCharController()
		{
			return cc;
		}
		
		/// <summary>
		/// hpChanged is raised so that other code can see the change.
		/// </summary>
		public void takeDamage(int dmg)
		{
			hpChanged = true;
			// Damage is clamped to between 0 and the current HP; for example, HP 30 with dmg 50
			// takes 30, and a negative dmg takes 0.
			this.attributes.takeDamage(Mathf.Clamp(dmg, 0, attributes.HP));

//			Calculate limit breaks
			BattleHelper.limitBreakManager.addLimitBreakPoints(this.team.getTeamID(), dmg);
			UI46_CombatMenu.instance.SetLimitAmount(BattleHelper.limitBreakManager.getPoints(TeamManager.PLAYER_TEAM));

			BattleManager bm = BattleHelper.gameManager as BattleManager;

			BattleOverCharResult bcr = null;
			
			bm.bcrData[team.getTeamID()].TryGetValue(id, out bcr);
			
			if(bcr != null)
				bcr.hp = attributes.HP;
			
			// At zero HP the unit is only flagged dead; it is not removed from the map here.
			// Player-team results also record isAlive as 0.
			if(attributes.HP <= 0) {
				if(this.team.teamID == 0 && bcr != null)
					bcr.isAlive = 0;
				this.dead = true;
			}
		}

		/// <summary>
		/// Slot 1 starts empty and slot 2 holds a default Weapon built from fixed values.
		/// </summary>
		private void initEquipmentSlots()
		{
			equipmentSlots = new Dictionary<int, Equipment>();
			equipmentSlots.Add(1, null);
			equipmentSlots.Add(2, new Weapon(1, 1, 1, 1, 1, .95f, .2f, false, true, null ));
		}
		
		public void scaleDown()
		{
			if(cc != null)
				cc.scaleDown();
		}
		
		public void scaleUp()
		{
			if(cc != null)
				cc.scaleUp();
		}
		/// <summary>
		/// The map tiles are marked with this unit first, over its full footprint from
		/// getSizeInTiles.
		/// </summary>
		public virtual void instantiateGameObject()
		{
			BattleHelper.mapManager.getTile(currentTile).charOnTile = this;
			(BattleHelper.mapManager as MapManager).setTilesChar(currentTile, attributes.getSizeInTiles(), this);
			GameObject go;
			GameObject wrapper = new GameObject("CharWrapper");
			charWrapper = wrapper;

			Database.Unit_ExternalData md = Database.Unit_ExternalDataDB.getData(this.externalDataID);
			string charResourcesName = md.resourceName;
			D.bLog("loading character resource name: " + charResourcesName, null);
			D.bLog("external dataID: " + externalDataID, null);
			// Downloads from an asset bundle when downloads are on and the resource is not local;
			// otherwise it loads from Resources, using the V2 folder in full-quality mode.
			if(BattleHelper.downloadChars && DownloadAssetsManager.isResourceLocal(charResourcesName) == null)
			{
				D.bLog("loading character file: " + Database.Unit_ExternalDataDB.getData(this.externalDataID).fileName, null);
				go = DownloadManager.getAssetBundle(Database.Unit_ExternalDataDB.getData(this.externalDataID).fileName, charResourcesName);
			}
			else
			{
				D.bLog(name + " LOADING FROM RESOURCES " + "Battle/Prefabs/Characters/" + charResourcesName, null);
				var characterPrefab = "Battle/Prefabs/Characters/" + charResourcesName;

				if(CharQuality.quality == CharQuality.FULL_QUALITY) {
					characterPrefab = "Battle/Prefabs/Characters/V2/" + charResourcesName;
				}
				go = UnityEngine.Object.Instantiate(Resources.Load(characterPrefab, typeof(GameObject))) as GameObject;
			}
			Resources.UnloadUnusedAssets();


			Vector3 pos = TileTools.getTileCoords(currentTile, true);
			
			// A missing prefab stops setup here, after the tiles were marked and the wrapper was
			// created.
			if(go == null)
			{
				Debug.LogError("Character Prefab not found!");
				return;
			}
			
			this.cc = go.GetComponent(typeof(CharController)) as CharController;
			
			if(cc == null)
			{
				Debug.LogError("Character Controller not found!");
			}
			this.cc.character = this;
			// The model is zeroed and parented under the wrapper, so the wrapper's position alone
			// places the unit on its tile.
			this.cc.transform.position = new Vector3(0, 0, 0);
			this.cc.transform.parent = wrapper.transform;
			GameMap gm = BattleHelper.mapManager.getGameMap();

			scaleDown();
			BattleTile bTile = BattleHelper.mapManager.getTile(this.currentTile);
			if(bTile == null) {
				throw new Exception("Tile does not exist: " + this.currentTile);
			}
			previousTile = new TileID(this.currentTile.X, this.currentTile.Z);
			
			GameObject gridProj = UnityEngine.Object.Instantiate(Resources.Load("Battle/Prefabs/TileGridProjector", typeof(GameObject))) as GameObject;
			gridProj.transform.parent = wrapper.transform;
			Projector proj = gridProj.GetComponent<Projector>();
			// The material is copied so this unit's grid projector can be recoloured without
			// changing the shared asset.
			proj.material = new Material(proj.material);
			
			pm = new ProjectorManager(this, proj);
			pm.disableProjector();
			
			wrapper.transform.parent = BattleHelper.charManager.getCharContainer().transform;
			// Only the tile's x and z are used; updateY then sets the height.
			wrapper.transform.position = new Vector3(pos.x, 0, pos.z);
			cc.updateY(false);

			cc.gameObject.layer = 9;
			
			// Fixed-rotation units face +X. Others turn toward their team's look location, held at
			// their own height so they do not tilt; a temporary object is created as the target
			// and destroyed straight away.
			if(this.isFixedRotation()) {
				Vector3 lookLoc = new Vector3(cc.transform.position.x, cc.transform.position.y, cc.transform.position.z);
				lookLoc += new Vector3(1, 0, 0);
				cc.transform.LookAt(lookLoc);
			}else if(gm.teamLookLocation != null && gm.teamLookLocation.Length > this.team.getTeamID() && gm.teamLookLocation[this.team.getTeamID()] != null)
			{
				GameObject go1 = new GameObject();
				go1.name = "look object for " + this.name;
				go1.transform.position = new Vector3(gm.teamLookLocation[this.team.getTeamID()].position.x, cc.transform.position.y, gm.teamLookLocation[this.team.getTeamID()].position.z);
				cc.transform.LookAt(go1.transform);
				UnityEngine.Object.Destroy(go1);
			}
			if(cc.animation)
			{
				cc.animation.Stop();
			}
			// Starts in calm idle at full colour.
			playIdle(0);
			removeGrayOut();
		}

		/// <summary>
		/// Shows the info and movement tiles when weve clicked on the
		/// character to view his/her stats and moves
		/// </summary>
		public void showMovementAndInfo()
		{
			// Same as passing false; the flag has no effect either way.
			showMovementAndInfo(false);
		}

		/// <summary>
		/// Shows the movement and info.
		/// Description: Method used for 3 groups of units: Players, Enemies, And Player's who have already been moved (their teamTurn is over). The method relates info and colors depending
		/// on the diplomatic relations between units.
		/// </summary>
		/// <param name="moveCam">Currently has no effect.</param>
		public void showMovementAndInfo(bool moveCam)
		{
			//--------IM GOING TO ATTACK WITH MY UNITS------------------
			//Are we on the Player Team and the characters turn is not done yet
			if(this.team.teamID == BattleHelper.stateMachine.currentTeamTurn && (!turnDone))
			{
				// The current team's unfinished unit starts its turn instead of just showing info.
				this.setMoveIconState(CharacterManager.MoveIconStates.SELECTED);
				this.startTurn();
			}
			//--------IM GOING TO LOOK AT OTHER UNITS INW HICH I AM NOT GOING TO ATTACK---------------
			//Else if we are either a: (Player && turnDone), or b: (enemy && (attackedFirst || enemyRTAI) )!
			else
			{
				// Any other unit fills the combat window with its stats. Units of the current team
				// that have already finished stop after that.
				initializeAttackMenu();
				
				//----------IF WE ARE A PLAYER AND WE ARE ALREADY DONE WITH OUR TURN RETURN D/T WERE JUST VIEWING OTHER CHARS:------------------
				if(this.team.teamID == BattleHelper.stateMachine.currentTeamTurn && turnDone) return;
				BattleHelper.charManager.turnOffAllProjectors();
				BattleHelper.stateMachine.waitForCamera();
				this.cc.showMovementAndInfo();
			}
		}


		/// <summary>
		/// CPU units also switch the state machine into viewing-other-character mode.
		/// </summary>
		public void showMovementAndAttackNotStartOfTurn()
		{
			showMovementAndAttackTiles(true);

			if(this.cpuController != null)
			{
				BattleHelper.stateMachine.viewingOtherCharInfo();
			}
		}
		
		private void addAllHPBars()
		{
			BattleHelper.charManager.addHPBars(TeamManager.ENEMY_TEAM);
			BattleHelper.charManager.addHPBars(TeamManager.PLAYER_TEAM);
			BattleHelper.charManager.addUnitHovers ();
		}

		/// <summary>
		/// Status 6 or silence ends the turn at once through actionDone, with no movement or
		/// action.
		/// </summary>
		public void startTurn()
		{
			if(attributes.statuses.ContainsKey(6) || PassiveManager.isSilenced(this))
			{
				actionDone(false);
				return;
			}

			this.scaleUp();
			
			if(team.getTeamID() == TeamManager.PLAYER_TEAM)
				addAllHPBars();

			// Only the first startTurn of a turn records the start tile, so calling it again keeps
			// the original.
			if(startTurnTile == null)
				this.startTurnTile = currentTile;
			// Units whose team is not taking its turn are scaled up and may get HP bars, but go no
			// further.
			if(team.teamID != BattleHelper.stateMachine.currentTeamTurn)
				return;
			// When the CPU controller refuses to set up, the state machine is told directly,
			// skipping actionDone's end-of-turn steps such as greying out.
			if(cpuController != null && !cpuController.setupTurn()) {
				this.skipMyCPUTurn = true;
				BattleHelper.stateMachine.actionDone(this, false, false);
				return;
			}
			playIdle(1);
			initializeAttackMenu();
			bool isCPU = team.controller.controlType == 1;
			cc.startTurn(BattleHelper.charManager, BattleHelper.stateMachine, isCPU);
		}
		
		public void initializeAttackMenu()
		{
			string skill1 = (skills != null && skills.Count > 0 && skills[0].skill != null) ? skills[0].skill.skillName : null, skill2 = (skills != null && skills.Count > 1 && skills[1].skill != null) ? skills[1].skill.skillName : null;
			
			string limitName = null;
			
			if(BattleHelper.limitBreakManager.isLimitBreakReady(team.getTeamID()) && limitBreak != null)
				limitName = limitBreak.iconName;
			
			// Fraction of the first skill's cooldown already served; for example, cooldown 4 with
			// 1 turn left gives 1 − 1/4 = 0.75. A cooldown of 0 leaves it at 1.
			float coolDownPct = 1.0f;
			int turnsLeft = 0;
			if(skills != null && skills.Count > 0)
			{
				turnsLeft = skills[0].coolDownTurnsRemaining;
				if(skills[0].skill.cooldownTurns > 0)
					coolDownPct = Mathf.Clamp(1 - skills[0].coolDownTurnsRemaining * 1.0f / (skills[0].skill.cooldownTurns * 1.0f), 0, 1);
			}
			UI46_CombatMenu.instance.SetupCombatWindow(this.id, this.name, this.classID, this.getLevel(), className, 0, attributes.HP, attributes.MaxHP, attributes.Att, attributes.Def, attributes.Skill, attributes.MagicDef, attributes.Aim, overall, true);
			
			if(team.getTeamID() != TeamManager.PLAYER_TEAM) 
			{ 
				UI46_CombatMenu.instance.EnableEndTurn(false, true); 
			}
			Skill skillToSend = (skills != null && skills.Count > 0 && skills[0].skill != null) ? skills[0].skill : null;
			
			UI46_CombatMenu.instance.SetupSkillSlots(getTeam().getTeamID(), skillToSend, limitBreak, turnsLeft, 0, 
			                                         coolDownPct, BattleHelper.limitBreakManager.getLimitPct(getTeam().getTeamID()), PassiveManager.isSilenced(this));
		}
		
		
		/// <summary>
		/// CPU units hand the turn to their controller. Player units reset to attack mode and
		/// snapshot the position and rotation for undoMove before showing tiles.
		/// </summary>
		public virtual void doTurn()
		{
			if(cpuController != null)
			{
				cpuController.doTurn();
			}else
			{
				selectedAction = (int)POSTMOVE_IDLE;
				selectedSkill = null;
				undoRotation = cc.transform.rotation;
				undoTile = currentTile;
				showMovementAndAttackTiles(true);
				MenuManager.Instance.CloseGroup(4);
				BattleHelper.stateMachine.charSelectedForMove(this);
				BattleHelper.movementManager.highlightTargets(currentTile, null);
			}
		}

		/// <summary>
		/// Shows the movement and attack tiles.
		/// Note that all movement and skill tiles will be marked in redish colors if we are showing the cpu's whose turn it is. Leave default bool as TRUE in this scenario as well.
		/// </summary>
		/// <param name="changeAllCPUTilesToRed">If set to <c>true</c> change all CP utiles to red.</param>
		public void showMovementAndAttackTiles(bool changeAllCPUTilesToRed = true, bool showGrid = true)
		{
			Dictionary<TileID, TileColorPair> moveTileDict, finalTilesDict, moveTargetDict;

			pathfinder.getMovementTiles(out moveTileDict, out finalTilesDict, false, true, this.attributes.MovementRange, false);
		
			Dictionary<TileID, TileColorPair> movementAttackTilesDict = new Dictionary<TileID, TileColorPair>();
			foreach(KeyValuePair<TileID, TileColorPair> ele in moveTileDict)
			{
				if(!movementAttackTilesDict.ContainsKey(ele.Key))
				{
					movementAttackTilesDict.Add(ele.Key, ele.Value);
				}
			}
			
			// Skill range is computed from the reachable tiles, so the highlight covers every tile
			// the unit could hit after moving.
			moveTargetDict = BattleHelper.movementManager.getSkillRangeTiles(this, movementAttackTilesDict);
			foreach(KeyValuePair<TileID, TileColorPair> ele in moveTargetDict)
			{
				if(!movementAttackTilesDict.ContainsKey(ele.Key))
				{
					movementAttackTilesDict.Add(ele.Key, ele.Value);
				}
			}

			// For CPU units with the flag set, each pair's colour is set to red8.
			if(this.cpuController != null && changeAllCPUTilesToRed) {
				foreach(KeyValuePair<TileID, TileColorPair> pair in movementAttackTilesDict)
				{
					TileColorPair tileColorP = pair.Value;
					tileColorP.color = "red8";
				}
			}
			BattleHelper.movementManager.setMovementTiles(movementAttackTilesDict);
			// The movement manager always receives the tiles; showGrid only controls the projector
			// drawing.
			if(showGrid) {
				pm.highlightTiles(movementAttackTilesDict);
			}
		}
		
		/// <summary>
		/// Clears highlights, puts the unit back where doTurn found it, and deselects.
		/// </summary>
		public void cancelWalk()
		{
			
			BattleHelper.movementManager.removeHighlightsFromAllTargets ();
			undoMove();

			deselect();
		}
		
		/// <summary>
		/// Uses the tile and rotation saved by the last doTurn call. It moves tile occupancy back
		/// as well as the model.
		/// </summary>
		public void undoMove()
		{
			iveMoved = false;
			Vector3 tileCoords = TileTools.getTileCoords(undoTile, true);
			charWrapper.transform.position = tileCoords;
			cc.updateY(false);
			cc.transform.rotation = undoRotation;
			this.updateCurrentTile (undoTile);
			BattleHelper.stateMachine.undoMove();
			this.setMoveIconState(CharacterManager.MoveIconStates.UNMOVED);
		}
		
		public void deselect()
		{
			deselect(true);
		}
		
		/// <summary>
		/// A freshly spawned unit counts as having finished this turn: greyed out, calm idle, and
		/// with no start tile.
		/// </summary>
		public void initSpawnStates()
		{
			this.setMoveIconState(CharacterManager.MoveIconStates.MOVED);
			this.skipMovement = false;
			turnDone = true;
			pm.disableProjector();
			selectedAction = (int)POSTMOVE_IDLE;
			grayOut();
			this.playIdle(0, false);
			this.startTurnTile = null;

		}

		private void setMoveIconState(CharacterManager.MoveIconStates _state)
		{
			(BattleHelper.charManager as CharacterManager).updateCharIconStateGO(this, _state);
		}


		
		/// <summary>
		/// The parameter hides the playIdle method inside this body, but the call below still names
		/// the method.
		/// </summary>
		public void deselect(bool playIdle)
		{
			

			if(turnDone) {
				setMoveIconState(CharacterManager.MoveIconStates.MOVED);
			}else
			{
				this.setMoveIconState(CharacterManager.MoveIconStates.UNMOVED);
			}
			
			cc.enableCollider();
			CameraController.Instance.setMode(CameraController.CameraMode.Standard);
			
			// Deselecting after moving ends the turn. actionDone sets turnDone before calling
			// deselect again, so the second pass skips this branch and runs the full cleanup.
			if(iveMoved && !turnDone) {
				actionDone(false);
				return;
			}
			
			//Undo the scaling up that happened in start turn.
			scaleDown();
			
			BattleHelper.movementManager.removeHighlightsFromAllTargets ();
			
			if(actionCharTarget != null)
				actionCharTarget.scaleDown();
			actionCharTarget = null;
			BattleHelper.charManager.turnOffAllProjectors();
			MenuManager.Instance.CloseAllGroupExcept(new int[]{6, 5});
			UI46_CombatMenu.instance.CloseAvatarSide();
			BattleHelper.stateMachine.deselectChar();

			if(!this.dead && playIdle)
				this.playIdle(0);
		}
		
		/// <summary>
		/// the character is attempting a move to the received tile.
		/// </summary>
		/// <param name="tileID">Desired tile.</param>
		public void tryMove(TileID tileID)
		{
			Dictionary<TileID, TileColorPair> moveTileDict = null, finalTilesDict = null;

			BattleHelper.movementManager.movementDone ();
			// Reachable tiles are recomputed with different flags from the display call, so the
			// check uses this result rather than the highlighted tiles.
			pathfinder.getMovementTiles(out moveTileDict, out finalTilesDict, false, false, this.attributes.MovementRange, false);
			if(!moveTileDict.ContainsKey(tileID))
			{
				if(CustomMapEventManager.tryMoveDeselect (this.id) )
				{
					if(iveMoved)
					{
						this.cancelWalk();
					}else 
					{
						this.deselect();
					}
				}
				return;
			}
			//SET COMBAT STATE TO CHAR MOVING!
			BattleHelper.stateMachine.charIsMoving();
			UI46_CombatMenu.instance.ShowSkipButton(true);
			// A trans0 clip plays as a run-up before jogging; units without it jog at once.
			if( cc.animation )
			{
				if(cc.animation["trans0"] != null)
				{
					cc.animation.CrossFade("trans0", 0.1f, PlayMode.StopAll);
					cc.startPlayingJogIntro();
				}else
				{
					playJog();
				}
			}
			
			MenuManager.Instance.CloseAllGroupExcept(new int[]{6, 5, 7});
			pathfinder.startPath(tileID);
			
			// With skipMovement set, the skip manager is asked to cut the walk short right after
			// it starts.
			if(skipMovement)
			{
				SkipManager.skipMovementPhase();
			}
		}

		public void playJog()
		{
			cc.animation.CrossFade("jog0", 0.5f);
		}

		/// <summary>
		/// The old footprint is cleared and the new one marked. A null id only clears occupancy and
		/// leaves currentTile as it was.
		/// </summary>
		public void updateCurrentTile(TileID id)
		{
			BattleTile currTile = BattleHelper.mapManager.getTile(currentTile);
			(BattleHelper.mapManager as MapManager).setTilesChar(currentTile, attributes.getSizeInTiles(), null);
			if(id != null) {
				(BattleHelper.mapManager as MapManager).setTilesChar(id, attributes.getSizeInTiles(), this);
				currentTile = id;
			}
		}
		
		/// <summary>
		/// The target is scaled up before ActionManager takes over; c is expected to be a
		/// Character.
		/// </summary>
		public void startAction(ICharacter c)
		{
			BattleHelper.movementManager.removeHighlightsFromAllTargets();
			MenuManager.Instance.CloseGroup(4);
			MenuManager.Instance.CloseGroup(1);
			Character ch = (c as Character);
			ch.scaleUp();
			ActionManager actionManager = ActionManager.Instance;
			actionManager.startAction(this, ch);
		}

		public void startActionOnTile(TileID tid)
		{
			BattleHelper.movementManager.removeHighlightsFromAllTargets();
			MenuManager.Instance.CloseGroup(4);
			MenuManager.Instance.CloseGroup(1);
			ActionManager actionManager = ActionManager.Instance;
			actionManager.startActionOnTile(this, tid);
		}

		private void cameraFocus(Vector3 pos)
		{
			Transform dynTransform = CameraController.Instance.resetCamRotationEase();
			
			Transform camPivot = CameraController.Instance.resetCamPivotRotationEase();
			
			iTween.Stop(Camera.main.gameObject);
		}
		
		/// <summary>
		/// Manhattan distance between the two current tiles, ignoring unit size; for example, (2,3)
		/// to (5,1) gives 3 + 2 = 5.
		/// </summary>
		public int getDistanceToChar(Character c)
		{
			int xDiff = Math.Abs(c.currentTile.X - this.currentTile.X), zDiff = Math.Abs(c.currentTile.Z - this.currentTile.Z);

			return (xDiff + zDiff);
		}
		
		
		public void actionDone(bool endAllTurns)
		{
			// If the unit ended on a different tile, it fires enter on the new tile before leave
			// on the old one.
			if(startTurnTile != null && !startTurnTile.Equals(currentTile)) {
				BattleHelper.getTSM().onCharacterEnterTile(this, currentTile);
				BattleHelper.getTSM().onCharacterLeaveTile(this, startTurnTile);
			}
			CustomMapEventManager.charTurnDone(this);
			
			doEndOfTurnStuff();
			deselect();

			BattleHelper.movementManager.removeHighlightsFromAllTargets();
			// State machine bookkeeping runs last, after this unit has finished cleaning up.
			BattleHelper.stateMachine.actionDone(this, endAllTurns, true);
		}

		public void doEndOfTurnStuff()
		{
			this.skipMovement = false;
			turnDone = true;
			pm.disableProjector();
			selectedAction = (int)POSTMOVE_IDLE;
			// Dead units skip greying and idle but still lose their start tile.
			if(!this.dead) {
				grayOut ();
				playIdle(0, false);
			}
			this.startTurnTile = null;
		}
		
		/// <summary>
		/// Each cooldown drops by one and stops at zero.
		/// </summary>
		public void reduceCooldowns ()
		{
			if(skills != null)
				for(int i = 0; i < skills.Count; i++)
				{
					if(skills[i].coolDownTurnsRemaining > 0)
					{
						skills[i].coolDownTurnsRemaining--;
					}
				}
		}
		
		/// <summary>
		/// Each status instance loses one turn. For example, turnsLeft 1 expires now, while 2 stays
		/// with 1 left. Expired instances get onRemove and are deleted after the loop, and emptied
		/// status numbers are collected, because a Dictionary cannot be changed while it is being
		/// enumerated.
		/// </summary>
		public void reduceStatuses()
		{
			List<int> keysToRemove = new List<int>();

			foreach(KeyValuePair<int, CharStatusList> pair in attributes.statuses)
			{
				CharStatusList csl = pair.Value;
				
				List<CharStatus> listToDelete = new List<CharStatus>();
				for(int i = 0; i < csl.csl.Count; i ++)
				{
					
					(csl.csl[i]).turnsLeft--;
					if((csl.csl[i]).turnsLeft <= 0)
					{
						csl.csl[i].onRemove();
						
						listToDelete.Add(csl.csl[i]);
					}
				}
				
				foreach(CharStatus elem in listToDelete)
				{
					csl.csl.Remove(elem);
				}
				if(csl.csl.Count == 0)
				{
					keysToRemove.Add(pair.Key);
				}
			}

			// PassiveManager is told which status numbers are gone before their visual effects are
			// removed.
			PassiveManager.removeStatuses (this, keysToRemove);

			foreach(int key in keysToRemove)
			{
				// Maps each cleared status to the effect names attached for it; several attack
				// statuses share "persistantEffect".
				switch(key)
				{
				case (int)Statuses.Petrified:
				case (int)Statuses.Freeze:
					removeCharEvent("freeze_effect");
					break;
				case (int)Statuses.Poison:
					removeCharEvent("poison_cloud");
					break;
				case (int)Statuses.Burn:
					removeCharEvent("on_fire");
					removeCharEvent("on_fire_periodical");
					break;
				case (int)Statuses.Trap:
					removeCharEvent("trap_effect");
					break;
				case (int)Statuses.TrapEffectRoot:
					removeCharEvent("trap_effect_root");
					break;
				case (int)Statuses.ShieldY:
					removeCharEvent("shield_effect");
					break;
				case (int)Statuses.DissipationSummon:
					removeCharEvent("passive_summon_expire");
					break;
				case (int)Statuses.Smoke:
					removeCharEvent("smoke_effect");
					break;
				case (int)Statuses.PrincessBuff:
					removeCharEvent("PrincessBuff");
					break;
				case (int)Statuses.GunslingerBuff:
					removeCharEvent("GunslingerBuff");
					break;
				case (int)Statuses.Taunt:
					removeCharEvent("tauntEffect");
					break;
				case (int)Statuses.RhinosAttack:
				case (int)Statuses.ThousandBlades:
				case (int)Statuses.FinalArrows:
				case (int)Statuses.TwinSpinSword:
				case (int)Statuses.MagicMissiles:
				case (int) Statuses.SamuraiAttack:
					removeCharEvent("persistantEffect");
					break;
				case (int)Statuses.Banish:
					removeCharEvent("banishEffect");
					break;
				case (int)Statuses.ProjectileReflect:
					removeCharEvent("projReflectEffect");
					break;
				case (int)Statuses.Silence:
					removeCharEvent("silencedFx");
					break;
				case (int)Statuses.NoHeal:
					removeCharEvent("noHealFx");
					break;

				}
			}
		}

		/// <summary>
		/// Drops the attached object entry and every CharEvent with the same fxName, calling
		/// onRemove on each. Matches are gathered first because the list cannot change during
		/// foreach.
		/// </summary>
		private void removeCharEvent(string fxName)
		{
			removeCharEffect(fxName);
			List<CharEvent> listToDelete = new List<CharEvent>();
			if(charEvents != null) {
				foreach(CharEvent cse in charEvents) {
					if(cse.fxName == fxName) {
						cse.onRemove();
						listToDelete.Add(cse);
					}
				}
				foreach(CharEvent c in listToDelete) {
					charEvents.Remove(c);
				}
			}
		}
		
		/// <summary>
		/// Unlike takeDamage, this applies the amount without clamping here, and does not touch
		/// limit points or the dead flag; only the result HP is synced.
		/// </summary>
		public void adjustHP(int amount)
		{
			hpChanged = true;
			attributes.adjustHPattribute(amount);
			BattleManager bm = BattleHelper.gameManager as BattleManager;
			BattleOverCharResult bcr = null;
			
			bm.bcrData[team.getTeamID()].TryGetValue(id, out bcr);
			
			if(bcr != null)
				bcr.hp = attributes.HP;
		}
		
		/// <summary>
		/// Poison runs first, then healing, then turn-start events, so a unit can take poison
		/// damage before it heals.
		/// </summary>
		public void doStartOfTurnSkills()
		{
			DoPoison ();
			doStartOfTurnHeal();
			processTurnStartEvents();
		}

		private void doStartOfTurnHeal()
		{
			int healAmt = PassiveManager.getAuraStatBoost(this, (int)Statuses.AutoHeal);
			
			if(healAmt == 0)
			{
				return;
			}
			
			int oldHp = attributes.HP;
			adjustHP(healAmt);
			// The gain is measured as the actual HP change, so if adjustHPattribute limits HP, the
			// text shows only what was really gained.
			healAmt = attributes.HP - oldHp;
			
			if(healAmt == 0)
			{
				return;
			}
			
			MenuManager.Instance.CreateScrollingTextMenu(cc.transform.position, Color.green, "+" + healAmt, .2f, string.Empty, 2.0f, 2.0f, 25, 5);
			if(healthBar != null)
			{
				// The second value is HP up to coreHP, the HP the unit had before passives.
				healthBar.SetHP(attributes.HP, Math.Min(coreHP, attributes.HP), attributes.MaxHP);
			}
		}

		/// <summary>
		/// Valid only in skill mode, because selectedSkill is null in attack mode.
		/// </summary>
		public Skill getSelectedSkill()
		{
			return this.selectedSkill.skill;
		}

		private void DoPoison ()
		{
			//this is needed due to the fact that quite possibly the first time they step on a poison tile, they will move onto it. therefore
			//we must check and onEnter if thats the case.
			if (this.currentTile != null)
			{	
				var pCondition = PassiveManager.getCombinedStatuses (this, (int)Statuses.Poison);
				if (pCondition == null || pCondition.Count <= 0) {
					BattleHelper.getTSM ().onCharacterEnterTile (this, this.currentTile);
				}
			}

			// The poison amount is a percentage of max HP, truncated; for example, 7 on 250 max HP
			// gives 17.5, so 17 damage.
			int amount = PassiveManager.getPoisonAmount (this);
			if (amount == 0) {
				return;
			}
			
			int foo = (int)(attributes.MaxHP * (amount / 100.0f));
			adjustHP (-foo);
			

			// A unit that drops to zero is queued on the manager's die list rather than flagged
			// dead here.
			if(attributes.HP <= 0) {
				(BattleHelper.charManager as CharacterManager).addCharToDieList (this);
			}
			
			MenuManager.Instance.CreateScrollingTextMenu(cc.transform.position, Color.green, "-" + foo, .2f, string.Empty, 2.0f, 2.0f, 25, 5);
		}
		
		/// <summary>
		/// Queues the unit to die through the same list that DoPoison uses.
		/// </summary>
		public void onExpire()
		{
			(BattleHelper.charManager as CharacterManager).addCharToDieList (this);
		}

		/// <summary>
		/// Tints every model material fully opaque and sets its outline colour.
		/// </summary>
		public void setAsTarget(Color outlineColor)
		{
			foreach(Material material in cc.model.renderer.materials)
			{
				material.color = new Color(outlineColor.r, outlineColor.g, outlineColor.b, 1.0f);
				material.SetColor("_OutlineColor", outlineColor);
			}
		}

		/// <summary>
		/// Restores the grey level stored in cc.curColor and sets the outline to black.
		/// </summary>
		public void unSetAsTarget()
		{
			foreach(Material material in cc.model.renderer.materials)
			{
				material.color = new Color(cc.curColor, cc.curColor, cc.curColor, 1.0f);
				material.SetColor("_OutlineColor", new Color(0, 0, 0));
			}

		}
		
		public void hide()
		{
		}
		
		public void unHide()
		{
		}
		
		private void adjustMainColor(float newColorVal)
		{
		}
		
		/// <summary>
		/// Sets the grey level to 0.25 at once. The tween is named from name and id, and
		/// removeGrayOut uses the same name.
		/// </summary>
		public void grayOut()
		{
			cc.curColor = .25f;
			foreach(Material material in cc.model.renderer.materials)
				material.color = new Color(.25f, .25f, .25f, 1.0f);
			
			iTween.ValueTo(cc.gameObject, iTween.Hash("name", "grayOutModel" + name + id, "onupdate", "adjustMainColor", 
			                                          "from", cc.curColor, "to", .25f, "time", .5f));
		}
		
		/// <summary>
		/// Restores full colour, using tintColor (white from the constructor) for the materials.
		/// </summary>
		public virtual void removeGrayOut()
		{
			cc.curColor = 1f;
			foreach(Material material in cc.model.renderer.materials)
				material.color = tintColor;
			
			iTween.ValueTo(cc.gameObject, iTween.Hash("name", "grayOutModel" + name + id, "onupdate", "adjustMainColor", 
			                                          "from", cc.curColor, "to", 1f, "time", .5f));
		}

		public virtual void movementDone(bool endOnJump)
		{
			this.addAllHPBars();
			UI46_CombatMenu.instance.ShowSkipButton(false);
			// Without a destination the unit stays where it is, but still counts as moved.
			if(destTile == null)
				destTile = currentTile;
			this.updateCurrentTile(destTile);
			CustomMapEventManager.movementDone (this.id);
			iveMoved = true;
			BattleHelper.stateMachine.charMoveDone();
			// CPU units hand control back to their controller and skip the player animation, tiles
			// and queued actions.
			if(cpuController != null)
			{
				cpuController.movementDone();
				return;
			}

			MenuManager.Instance.CloseGroup(4);
			
			// trans1 is used unless the move ended on a jump, or the unit slides and a trans2 clip
			// exists; a sliding unit with trans2 only queues the combat idle.
			if( cc.animation["trans1"] != null && !endOnJump && (!this.pathfinder.shouldSlide() || cc.animation["trans2"] == null))
			{
				cc.animation.CrossFade("trans1", 0.1f, PlayMode.StopAll);
				playIdle(1, true);
			}
			else if(!endOnJump && this.pathfinder.shouldSlide() && cc.animation["trans2"] != null) {
				playIdle(1, true);
			}else {
				playIdle(1);
			}
			CustomMapEventManager.movementDone (this.id);
			
			//TURN BACK ON ACTION TILES
			showMovementAndAttackTiles(true);
			BattleHelper.movementManager.highlightTargets (currentTile, null);
			
			// Each queued target is cleared before it runs, so if that action queues a new walk,
			// the new target is not erased.
			if(queuedActionTarget != null)
			{
				Character theQueue = queuedActionTarget;
				queuedActionTarget = null;
				actionCharTargetSelected(theQueue);
			}
			if(queuedTileAction != null)
			{
				TileID theQueue = queuedTileAction;
				queuedTileAction = null;
				actionTileTargetSelected(theQueue);
			}
			
			BattleHelper.charManager.checkIfAllMovementDone(team);
		}

		/// <summary>
		/// Uses attack ranges in attack mode and skill ranges in skill mode. For example, range 1
		/// to 3 with a distance of 4 is out of range.
		/// </summary>
		public bool isTargetInRange(Character t)
		{
			int dist = this.getDistanceToChar (t);
			int min, max;

			min = this.attributes.MinAttackRange;
			max = this.attributes.MaxAttackRange;

			if (this.selectedAction == 2) {
				min = this.selectedSkill.skill.minRange;
				max = PassiveManager.getSkillMaxRange (this, this.selectedSkill.skill);
			}

			if (dist > max || dist < min) {
				return false;
			}

			return true;
		}
		
		public void actionTileTargetSelected(TileID tid)
		{
			actionTileTarget = tid;
			// Tile targets only act when the battle is in pick-tile-for-skill mode; otherwise the
			// target is simply cleared.
			if(BattleManager.pickTileForSkill())
			{
				if(!isTargetTileInSkillRange(tid))
				{
					TileID tryMoveTile = null;
					// Looks for a free blue tile with acceptable height that puts the target tile
					// within skill range. It keeps the farthest one; for example, with range 1 to
					// 3, a tile at 3 beats one at 2.
					foreach(TileColorPair tileColorPair in BattleHelper.movementManager.getTileAndAttackColorsDictionary().Values)
					{
						if(!tileColorPair.color.Equals("blue8") && !tileColorPair.color.Equals("bluesquare8"))
						{
							continue;
						}
				    
						BattleTile testTile = BattleHelper.mapManager.getTile(tileColorPair.tileID);
						if(testTile.isCharOnTile())
						{
							continue;
						}
						if(!MovementManager.isHeightOK(BattleHelper.mapManager.getTile(tileColorPair.tileID), BattleHelper.mapManager.getTile(actionTileTarget), selectedSkill.skill))
						{
							continue;
						}
						int dist = tileColorPair.tileID.getDistanceToTile(actionTileTarget);
						
						int skillMaxRange = PassiveManager.getSkillMaxRange(this, selectedSkill.skill);
						if(dist >= selectedSkill.skill.minRange && dist <= skillMaxRange)
						{
							if(tryMoveTile == null)
							{
								D.LogWarning("summon test tile   SAVED 1!", null);
								tryMoveTile = tileColorPair.tileID;
							}else
							{
								if(dist > tryMoveTile.getDistanceToTile(actionTileTarget))
								{
									D.LogWarning("summon test tile   SAVED 2!", null);
									tryMoveTile = tileColorPair.tileID;
								}
							}
						}
					}
					// When no such tile exists, nothing happens and actionTileTarget stays set.
					if(tryMoveTile != null)
					{
						//when this move is completed it will call showMovementAndAttackTiles() which in turn calls setMovementTiles.
						//the tiles we need are all stored in action_colors, therefore the following newly called attack will leverage this data
						//to call highlightactiontiles. see actionCharTargetSelected() for the implementation of the skill Summon when to target of the skill is an enemy character.
						
						this.queuedTileAction = actionTileTarget;
						tryMove(tryMoveTile);
					}
					return;
				}
				startActionOnTile(tid);
			}
			actionTileTarget = null;
		}
		
		/// <summary>
		/// Distance is measured from the current tile, with the skill's minimum range and the
		/// passive-adjusted maximum.
		/// </summary>
		private bool isTargetTileInSkillRange(TileID tid)
		{
			int dist = tid.getDistanceToTile(currentTile);
			
			Skill thisSkill = selectedSkill.skill;
			int minRange = thisSkill.minRange;
			int maxRange = PassiveManager.getSkillMaxRange(this, thisSkill);
			
			if(dist < minRange || dist > maxRange)
			{
				return false;
			}
			
			
			return true;
		}
		
		public void actionCharTargetSelected(Character t)
		{
			actionCharTarget = t;
			
			// A valid target, or pick-tile mode, acts at once unless the skill check below blocks
			// it.
			if(BattleHelper.movementManager.isCharPossibleTarget(actionCharTarget) || BattleManager.pickTileForSkill())
			{
				bool canUseSkill = true;
				if(this.selectedSkill == null)
				{
					
				}else if ((this.selectedSkill.skill.action.skillStatus == (int)Statuses.Recharge) 
				         || selectedSkill.skill.action.skillStatus == (int)Statuses.PumpUpOffense 
				         || selectedSkill.skill.action.skillStatus == 68
				         || selectedSkill.skill.action.skillStatus == (int)Statuses.PumpUpDefense)
				{
					if(t != null)
					{
						
						if(t.getTeam().getTeamID() == this.getTeam().getTeamID())
						{
							if(!this.selectedSkill.skill.isUsedOn(2)) {
								canUseSkill = false;
							}
						}else
						{
							if(!this.selectedSkill.skill.isUsedOn(1)) {
								canUseSkill = false;
							}
						}
						if(t.id != this.id && selectedSkill.skill.isUsedOn(4)) {
							canUseSkill = false;
						}
					}
				}
				if(canUseSkill) {
					startAction(t);
					return;
				}
			}
			actionCharTarget = null;


			// A target that can be auto-attacked is queued and the unit walks to the tile the
			// movement manager picks; movementDone then retries the action.
			if(BattleHelper.movementManager.isCharAutoAttackTarget(t))
			{
				queuedActionTarget = t;
				this.tryMove(BattleHelper.movementManager.getAutoAttackMovementTile(t));
				return;
			}
			//If we are on the same team, but are not looking at a enemy, i.e. as we we may be trying to check on stats of other characters...
			if(this.team == t.team)
			{
				//if we clicked ourself, deselect..
				if(this != t)
				{
					if(t.turnDone)
						return;
					deselect();
					t.showMovementAndInfo();
					return;
				}
				if(this.iveMoved)
					return;
				deselect();
				return;
			}
		}
		
		
		
		/// <summary>
		/// Readies the unit for a new turn by clearing moved and done and restoring full colour.
		/// </summary>
		public void doRefresh()
		{
			iveMoved = false;
			this.turnDone = false;
			removeGrayOut();
			
		}
		
		public bool isMoving()
		{
			return moving;
		}

		public float getStartMoveTime()
		{
			return pathfinder.startMoveTime;
		}
		
		public float getSpeed()
		{
			return attributes.Speed;
		}
		
		public GameObject getCharWrapperObj()
		{
			return charWrapper;
		}
		
		public Vector3 getStartCoords()
		{
			return pathfinder.startCoords;
		}
		
		public Vector3 getDestCoords()
		{
			return pathfinder.destCoords;
		}
		
		public void doneMove()
		{
			pathfinder.doneMove();
		}
		
		public void effectDone()
		{
			ActionEffect.effectDone = true;
		}
		
		public void disableProjector()
		{
			pm.disableProjector();
		}
		
		public TileID getCurrentTile()
		{
			return currentTile;
		}
		
		public void resetStartMoveTime()
		{
			pathfinder.startMoveTime = Time.time;
		}
		
		public int getID()
		{
			return id;
		}
		
		public void setJumpDone(bool done)
		{
			pathfinder.setJumpDone(done);
		}
		
		public Skill getAttackSkill()
		{
			return attackSkill;
		}
		
		public Skill getCritSkill()
		{
			return critSkill;
		}
		
		public CharAttributes getAttributes()
		{
			return attributes;
		}
		
		public int getClassID()
		{
			return this.classID;
		}
		
		/// <summary>
		/// Determines whether this character is potentially targetable in the field, regardless of if he is on screen or not.
		/// This determination is based on if the cc characterController has the property that the char is using its sniper collider.
		/// </summary>
		/// <returns><c>true</c> if this instance is targetable; otherwise, <c>false</c>.</returns>
		public bool isTargetable()
		{
			// Delegates wholly to the controller's collider state.
			return this.cc.colliderEnabled (); 
		}

		/// <summary>
		/// Depricated: Clone a character.  This was initially used to save a simulated character. However, this is not used as we are able
		/// to simply save an object at a position. i.e. if a character is at a position, and a infinite loop character is created with
		/// the exact same stats, we dont need to make this clone.  Its only used the first time to make a saved version.  We can then destroy 
		/// the simulated character when he is no longer being simulated.  If the actual character takes damage (i.e. from hit and run), we 
		/// still have the original version to use when we resume simulation upon reentry of the area of effect.
		/// </summary>
		/// <returns>The clone.</returns>
		public Character clone(Team teamOverwrite = null)
		{
			// The attributes are copied, but the skill list, passive set, properties and modifiers
			// are passed as the same instances. The constructor reruns, so passives, skill
			// wrappers and any CPU controller are rebuilt. The clone has no tile until one is
			// assigned.
			CharAttributes attribs = new CharAttributes(this.attributes);
			return (teamOverwrite == null) ? 
				new Character(id, name, null, this.team, this.externalDataID, attribs, this.getSkills(), 
				              this.avatarName, this.className, this.overall, this.missText, this._limitBreak, this._passiveSkills, 
				              this.attackSkill, this.critSkill, this.properties, this.modifiers, this.getPower(), 
				              this.rank, this.classID, this.agressiveCPU, this.race) 
				: 
				new Character(id, name, null, teamOverwrite, this.externalDataID, attribs, this.getSkills(), 
				              this.avatarName, this.className, this.overall, this.missText, this._limitBreak, this._passiveSkills, 
				              this.attackSkill, this.critSkill, this.properties, this.modifiers, this.getPower(), 
				              this.rank, this.classID, this.agressiveCPU, this.race);
		}
		
		/// <summary>
		/// Is my character considered multitile e.g. a sprite tile that is larger than 1 tile wide.
		/// </summary>
		/// <returns><c>true</c>, if char is multitile, <c>false</c> otherwise.</returns>
		public bool isMultitile()
		{
			// Any size other than 1 counts; a boss at 3 tiles returns true.
			return (attributes.getSizeInTiles() == 1) ? false : true;
		}
		
		public void addEffectGameObject(string fxName, GameObject go)
		{
			// Dictionary.Add throws when fxName is already present, so check hasEffectGameObject
			// first.
			attachedObjs.Add(fxName, go);
		}
		
		public bool hasEffectGameObject(string fxName)
		{
			return attachedObjs.ContainsKey(fxName);
		}
		
		/// <summary>
		/// Only removes the dictionary entry; the GameObject itself is not destroyed here.
		/// </summary>
		public void removeCharEffect(string fxName)
		{
			if(attachedObjs != null && attachedObjs.ContainsKey(fxName))
				attachedObjs.Remove(fxName);
		}
		
		public void newCharEvent(CharEvent cs)
		{
			if(this.charEvents == null)
				this.charEvents = new List<CharEvent>();
			
			this.charEvents.Add(cs);
		}
		
		/// <summary>
		/// Events whose onGetHit returns true are removed after the loop.
		/// </summary>
		public void processGetHitEvents()
		{
			if(charEvents == null)
				return;
			
			List<CharEvent> listToDelete = new List<CharEvent>();
			foreach(CharEvent cse in charEvents)
			{
				if(cse.onGetHit())
				{
					listToDelete.Add(cse);
				}					
			}
			foreach(CharEvent c in listToDelete)
			{
				charEvents.Remove(c);
			}				
		}

		/// <summary>
		/// Every event is notified, and none are removed.
		/// </summary>
		public void processPostSkillSequenceEvents()
		{
			if(charEvents == null)
				return;

			foreach(CharEvent cse in charEvents)
			{
				cse.onSkillSequenceComplete();		
			}				
		}

		/// <summary>
		/// Events are notified first, then each status instance's pce and csf hooks, where present.
		/// </summary>
		public void processTurnStartEvents()
		{
			if(charEvents == null)
				return;

			List<CharEvent> listToDelete = new List<CharEvent>();
			foreach(CharEvent cse in charEvents)
			{
				cse.onTurnStart();		
			}
			foreach(CharEvent c in listToDelete)
			{
				charEvents.Remove(c);
			}
			if(attributes != null && attributes.statuses != null) {

				Dictionary<int, CharStatusList> statuses = attributes.statuses;
				
				foreach(KeyValuePair<int, CharStatusList> pair in statuses)
				{
					CharStatusList csl = pair.Value;
					
					foreach(CharStatus cs in csl.csl)
					{
						if(cs.pce != null)
							cs.pce.onTurnStart();

						if(cs.csf != null)
							cs.csf.onTurnStart();
					}
				}

			}
		}

		public void faceTowardsTo(Vector3 to)
		{
			// Turns only around the y axis, over half a second.
			iTween.LookTo(cc.gameObject, iTween.Hash("looktarget", to, "time", .5f, "axis", "y"));
		}

		public bool isFixedRotation()
		
		{
			// Any FixedRotation status from the combined statuses is enough.
			var ret = PassiveManager.getCombinedStatuses (this, (int)Statuses.FixedRotation);
			if (ret == null) {
				return false;
			}
			
			return ret.Count > 0;
		}

		public bool isImmuneToDisables() {
			var ret = PassiveManager.getCombinedStatuses (this, (int)Statuses.DisableImmunity);
			if (ret == null) {
				return false;
			}
			
			if (ret.Count <= 0) {
				return false;
				
			}


			// Each status with a positive val1 gets its own roll, and the first success returns
			// true, so two statuses give two chances.
			foreach(CharStatus c in ret) {
				if(c.val1 > 0) {
					D.LogWarning("DISABLE IMMUNE TEST: VAL1 " + c.val1, null);
					// Range(1,100) with integers rolls 1 to 99. The immunity applies when the roll
					// is at most val1. For example, val1 30 succeeds on rolls 1 to 30.
					if(UnityEngine.Random.Range(1,100) <= c.val1) {
						D.LogWarning("DISABLE IMMUNE TEST: WORKED ", null);
						return true;
					}
				}
			}
			return false;
		}

		public bool isCardinalFacing()
		{
			// Any CardinalFacing status from the combined statuses is enough.
			var ret = PassiveManager.getCombinedStatuses (this, (int)Statuses.CardinalFacing);
			if (ret == null) {
				return false;
			}

			return ret.Count > 0;
		}
		
	}
}
