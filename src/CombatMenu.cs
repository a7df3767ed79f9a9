/*
 * Drives the battle HUD: a unit panel with portrait, HP bar, level text and rank badge, two skill
 * buttons with cooldown fills and a limit gauge, end-turn and camera-reset buttons, and an options
 * strip for speed, music, action camera, flee and auto battle. Battle code fills the panel with
 * SetupCombatWindow and SetupSkillSlots and clears it with CloseAvatarSide. Button handlers pass
 * player choices to MenuManager.Instance.gmc and show the result through selection highlights and
 * hint text. Settings persist through PlayerPrefs, PlayerData and statHold.combatGameSpeed, and
 * Start restores their icons. Update polls a queued auto-battle request, shows the rank badge once
 * per opened panel, and re-anchors the screen edges every 1.5 seconds of game time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using taldavio.Skills;
using taldavio.Battle.Helpers;

public class CombatMenu : GameMenu
{
	/// <summary>
	/// True after SetupCombatWindow fills the unit panel and false after CloseAvatarSide clears it.
	/// </summary>
	public bool CombatWindowIsOpen;
	
	public SpriteText txtOvr;
	public SpriteText txtName;
	public SpriteText txtHp;
	public SpriteText txtSkillInfo;
	public SpriteText txtClass;

	public bool isUsable;
	public PackedSpriteSelector avatar;
	public GameObject silenceLockImg;	//img that appears over a unit that can tell if they are silenced, using silence skill
	public GameObject skillButt0;
	public GameObject skillButtLimit;
	public GameObject endTurnButt;
	public GameObject optionSection;
	public GameObject limitBackground;
	public GameObject camResetbutt;
	public PackedSpriteSelector skillIcon0;
	public PackedSpriteSelector skillIconLimit;
	
	public SpriteText txtSpeed;
	public SpriteText txtSkill1Time;
	public SpriteText txtSkill3Time;
	public SpriteText txtFlee;
	public SpriteText txtSoundMode;
	public SpriteText txtActionCam;
	
	public UIProgressBar hpBar;
	public UIProgressBar limitBar;
	/// <summary>
	/// Limit gauge values pushed in from outside; LimitBreakPressed acts only while limitAmount
	/// &gt;= limitMax, so with both still at their default 0 it acts.
	/// </summary>
	int limitAmount = 0;
	int limitMax = 0;

	public GameObject buttSpeed;
	
	public GameObject skillWindow;
	public GameObject infoPos;	
	public GameObject heroSkillImage;
	
	/// <summary>
	/// Points to the most recently awakened menu; EnableEndTurn does nothing while it is null.
	/// </summary>
	public static CombatMenu instance;

	public GameObject sideL;
	public GameObject sideR;
	public GameObject sideB;
	public GameObject sideUR;

	public GameObject autoPlayButton;

	/// <summary>
	/// Game-time seconds since the last periodic AlignGUI call in Update.
	/// </summary>
	float tcount;
	

	private bool endTurnPulsing;
	private bool optionOpen;
		
	/// <summary>
	/// The shown unit's regular and limit skills; the description fields of these two skills supply
	/// the hint text.
	/// </summary>
	private taldavio.Skills.Skill skill1;
	private taldavio.Skills.Skill skillLimit;
	/// <summary>
	/// Open info popup, if any; CloseAvatarSide closes it and drops the reference.
	/// </summary>
	private GameObject moreInfoBox;
	/// <summary>
	/// Last end-all flag given to EnableEndTurn; CloseAvatarSide reads it to decide whether the end
	/// button stays up.
	/// </summary>
	private bool isEndAll;
	/// <summary>
	/// Team of the unit in the panel: 0 is the player side and 1 the enemy side, as the checks
	/// below treat them.
	/// </summary>
	private int currTeam;
	
	public GameObject FleeButtTut;
	public colorchanger limitPulse;
	public PackedSprite imgRank;
	/// <summary>
	/// Class whose rank badge Update still has to show; Update resets it to 0 once shown, so 0
	/// means nothing pending.
	/// </summary>
	private int currClassID;
	
	bool isInTutorial = false;
	/// <summary>
	/// Set by the auto-battle button and consumed by CheckAwaitingAutoBattle once the battle state
	/// allows it.
	/// </summary>
	bool autoBattleWaitingToFire;
	
	private bool actionCamStatus = true;
	
	public PackedSprite musicX;
	public PackedSprite skillcamX;
	
	public PackedSprite speed1;
	public PackedSprite speed2;
	public PackedSprite speed3;
	
	public PackedSprite autoPlaySprite;
	
	/// <summary>
	/// Runs before Start, so the static instance and the saved action-camera choice are in place
	/// before other objects query them.
	/// </summary>
	void Awake()
	{
		// Drops any previous instance before this one takes its place.
		if(CanReset())
			ResetInstance();
		
		instance = this;
		
		// Each screen-edge anchor is bound to the UI camera, so PositionOnScreen places it in that
		// camera's view.
		sideB.GetComponent<EZScreenPlacement>().renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		sideL.GetComponent<EZScreenPlacement>().renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		sideR.GetComponent<EZScreenPlacement>().renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		if(sideUR != null)
		{
			sideUR.GetComponent<EZScreenPlacement>().renderCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		}
		
		// The saved value is 1 for on and 0 for off. A missing key is written as 1, so the first
		// battle starts with the action camera on. A stored 0 is passed to gmc only if gmc already
		// exists at this point.
		if(PlayerPrefs.HasKey("ActionCamStatus"))
		{
			if(PlayerPrefs.GetInt("ActionCamStatus", 1) == 1)
			{
				actionCamStatus = true;
			}
			else
			{
				actionCamStatus = false;
				if(MenuManager.Instance.gmc != null)
				{
					MenuManager.Instance.gmc.ActionCamPressed(actionCamStatus);
				}
			}
		}
		else
		{
			PlayerPrefs.SetInt("ActionCamStatus", 1);
			actionCamStatus = true;
		}
	}

	public static void Init()
	{
		
	}

	public static bool CanReset()
	{
		return instance != null;
	}
	
	public void ResetInstance()
	{
		instance = null;
	}

	void Start()
	{
		AlignGUI ();
		
		// Tutorial mode applies while any of the three tutorial keys is not 1, or when
		// completedQuestID is 4 or 5. In that mode fleeing is refused and the auto-play button is
		// moved 2000 units down, out of view. FleePressed uses the same test.
		if(UserPrefKeys.GetInt("tutorial_batt_001", 0) != 1 || UserPrefKeys.GetInt("tutorial_batt_002", 0) != 1 || UserPrefKeys.GetInt("tutorial_batt_003", 0) != 1 || BattleOverData.completedQuestID == 4 || BattleOverData.completedQuestID == 5)
		{
			isInTutorial = true;
			txtFlee.Text = "Can't Flee";
			autoPlayButton.transform.Translate(new Vector3(0, -2000, 0));
		}
		else
		{
			txtFlee.Text = "Flee";
		}
		
		// The music cross icon is visible only while music is off.
		if(PlayerData.GetInt("musicOn", 1) == 1)
		{
			if(musicX != null)
			{
				musicX.renderer.enabled = false;
			}
		}
		else
		{
			if(musicX != null)
			{
				musicX.renderer.enabled = true;
			}
		}
		
		// A stored speed of 0 or below skips this block, so the icons and gmc keep their defaults
		// until ToggleSpeed sets a speed. Values 1 to 3 light the matching speed icon and are
		// passed to gmc.
		if(statHold.combatGameSpeed > 0)
		{
			if(MenuManager.Instance.gmc != null)
			{
				MenuManager.Instance.gmc.gameSpeedPressed(statHold.combatGameSpeed);
			}
			
			if(statHold.combatGameSpeed == 1)
			{
				if(speed1 != null)
				{
					speed1.renderer.enabled = true;
				}
				if(speed2 != null)
				{
					speed2.renderer.enabled = false;
				}
				if(speed3 != null)
				{
					speed3.renderer.enabled = false;
				}
			}
			else if(statHold.combatGameSpeed == 2)
			{
				if(speed1 != null)
				{
					speed1.renderer.enabled = false;
				}
				if(speed2 != null)
				{
					speed2.renderer.enabled = true;
				}
				if(speed3 != null)
				{
					speed3.renderer.enabled = false;
				}
			}
			else if(statHold.combatGameSpeed == 3)
			{
				if(speed1 != null)
				{
					speed1.renderer.enabled = false;
				}
				if(speed2 != null)
				{
					speed2.renderer.enabled = false;
				}
				if(speed3 != null)
				{
					speed3.renderer.enabled = true;
				}
			}
		}
		
		// Syncs the camera cross icon with the state read in Awake; the cross shows when the
		// action camera is off.
		if(actionCamStatus)
		{
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = false;
			}
		}
		else
		{
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = true;
			}
		}
		
		// Opens a tutorial popup for the quest just completed, but only for quests that have an
		// entry in tutWWWLinks.
		if(TutorialWWWImageDB.tutWWWLinks.ContainsKey(BattleOverData.completedQuestID))
		{
			MenuManager.Instance.OpenTutorialPopup(BattleOverData.completedQuestID);
		}
	}
	
	
	public void ShowSkipButton(bool show)
	{

	}

	/// <summary>
	/// Flips the action camera, saves it as 1 or 0 for the next Awake, and shows the cross icon
	/// while it is off.
	/// </summary>
	public void ActionCamPressed()
	{
		if(actionCamStatus)
		{
			actionCamStatus = false;
			
			PlayerPrefs.SetInt("ActionCamStatus", 0);
			
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = true;
			}
		}
		else
		{
			actionCamStatus = true;
			
			PlayerPrefs.SetInt("ActionCamStatus", 1);
			
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = false;
			}
		}
		
		MenuManager.Instance.gmc.ActionCamPressed(actionCamStatus);
	}

	public void ResetCamera()
	{	
		// The camera reset is ignored during tutorial battles.
		if(!isInTutorial)
		{
			MenuManager.Instance.gmc.resetCamera();
		}
	}
	
	
	/// <summary>
	/// Shows or hides the end-turn and camera-reset buttons together. The end button plays
	/// animation 1 in end-all mode and animation 0 otherwise. The flag is stored even when hiding,
	/// so a later CloseAvatarSide sees the latest value.
	/// </summary>
	public void EnableEndTurn(bool b, bool isEndAll)
	{
		if(instance == null)
			return;
		
		this.isEndAll = isEndAll;
		
		if(b)
		{				
			camResetbutt.SetActive(true);
			endTurnButt.SetActive(true);
			if(isEndAll)
			{
				endTurnButt.GetComponent<PackedSprite>().PlayAnim(1);
			}
			else
			{
				endTurnButt.GetComponent<PackedSprite>().PlayAnim(0);
			}
		}
		else
		{
			camResetbutt.SetActive(false);
			endTurnButt.SetActive(false);
		}
	}

	/// <summary>
	/// Calling SetupSkillSlots with team 1 and no skills hides both skill buttons and sets currTeam
	/// to 1, which makes Update hide the rank badge. The limit background that call hides is shown
	/// again just below. In end-all mode the end button stays visible after the panel closes.
	/// </summary>
	public void CloseAvatarSide()
	{
		silenceLockImg.SetActive(false);
		
		CombatWindowIsOpen = false;

		PicLock(sideL);
		
		SetupSkillSlots(1, null, null, 0, 0, 0f, 0f, false);
		
		txtSkill1Time.Text = string.Empty;
		txtSkill3Time.Text = string.Empty;
		
		txtSkillInfo.Text = string.Empty;
		
		
		if(limitBackground != null)
		{
			limitBackground.SetActive(true);
		}
		
		avatar.gameObject.SetActive(false);
		

		if (moreInfoBox != null) {
			moreInfoBox.GetComponent<CombatInfoPopup> ().ClosePopup ();
			moreInfoBox = null;
		}

		if(!isEndAll)
		{
			EnableEndTurn(false, false);
		}
		else
		{
			EnableEndTurn(true, true);
		}
		
		if(txtClass != null)
		{
			txtClass.Text = string.Empty;
		}
		
		
		// Empties the gauge and stops the limit pulse, and clears any skill highlight left from a
		// selection.
		limitBar.Value = 0;
		limitPulse.m_StayOnFirstColor = true;
		
		if(skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		}
		
		if(skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		}
		
		
	}
	
	/// <summary>
	/// Fills the skill area for one unit. Later steps override earlier ones: silence and then the
	/// enemy-side check overwrite the fills, counters and images set above them. A skill button is
	/// enabled only when its turns-left value is 0 or less. For example, skill0TurnsLeft 2 shows
	/// "2" and locks the button, while 0 shows no number and enables it.
	/// </summary>
	public void SetupSkillSlots(int teamID, taldavio.Skills.Skill skill, taldavio.Skills.Skill limit, int skill0TurnsLeft, int limitTurnsLeft, float skill0Perc, float skillLimitPerc, bool silenced)
	{
		txtSkill1Time.Text = string.Empty;
		txtSkill3Time.Text = string.Empty;
		
		currTeam = teamID;
		
		skill1 = skill;
		skillLimit = limit;
		
		if(limitBackground != null)
		{
			limitBackground.SetActive(true);
		}
		
		// Highlights from the previous unit are cleared before the new skills are shown.
		if(skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		}
		
		if(skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		}
		
		
		// With both skills null the skill window is left as it was; the buttons are then hidden
		// just below.
		if(skill == null && limit == null)
		{
		}
		else
		{
			skillWindow.SetActive(true);
			skillButtLimit.gameObject.SetActive(true);
			heroSkillImage.SetActive(true);
			skillButt0.gameObject.SetActive(true);
		}

		if(skill1 != null)
		{
			skillIcon0.SetSprite(skill1.iconName);
		}
		
		if(skillLimit != null)
		{
			skillIconLimit.SetSprite(skillLimit.iconName);
		}
		
		limitBar.Value = skillLimitPerc;
		
		// The limit icon pulses only when the gauge is full: 1.0 pulses and 0.99 stays on its
		// first color.
		if(skillLimitPerc >= 1)
		{
			limitPulse.m_StayOnFirstColor = false;
		}
		else
		{
			limitPulse.m_StayOnFirstColor = true;
		}

		
		// --- NEW CODE TO GRAY OUT SKILL IF LIMIT BREAK OR TURN-BASED SKILL IS NOT READY
		if(skill1 == null)
		{
			skillButt0.SetActive(false);
		}
		else
		{
			skillButt0.SetActive(true);
		}
		
		if(skillLimit == null)
		{
			skillButtLimit.SetActive(false);
		}
		else
		{
			skillButtLimit.SetActive(true);
		}

		if(skill0TurnsLeft > 0)
		{
			txtSkill1Time.Text = skill0TurnsLeft.ToString();
		}
		if(limitTurnsLeft > 0)
		{
			txtSkill3Time.Text = limitTurnsLeft.ToString();
		}
		
		if(skill0TurnsLeft <= 0)
		{
			ButtEnable(skillButt0.GetComponent<UIButton>());
		}
		else
		{
			ButtLock(skillButt0.GetComponent<UIButton>());
		}
		
		if(skillIcon0 != null && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = skill0Perc;
		}
		
		if(skillIconLimit != null && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
		{
			skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = skillLimitPerc;
		}
		
		if(limitTurnsLeft <= 0)
		{
			ButtEnable(skillButtLimit.GetComponent<UIButton>());
		}
		else
		{
			ButtLock(skillButtLimit.GetComponent<UIButton>());
		}
		
		// Silence runs after the fills are set, so it zeroes both fills and clears both counters.
		// The buttons keep the enabled or locked state set above.
		if(silenced)
		{
			if(skillIcon0 != null && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			{
				skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = 0.0f;
			}
			
			if(skillIconLimit != null && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			{
				skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = 0.0f;
			}
			
			txtSkill1Time.Text = string.Empty;
			txtSkill3Time.Text = string.Empty;
			silenceLockImg.SetActive(true);
		}
		else
		{
			silenceLockImg.SetActive(false);
		}
		
		
		// Enemy units never show the hero skill image, the limit counter or the limit background.
		if(teamID == 1) //ENEMY SIDE
		{
			heroSkillImage.SetActive(false);
			
			txtSkill3Time.Text = string.Empty;
			
			if(limitBackground != null)
			{
				limitBackground.SetActive(false);
			}
		}
		
		
		// Re-anchors the panels after their contents change.
		AlignGUI();
	}

	/// <summary>
	/// UpdateCamera is broadcast before repositioning so that each EZScreenPlacement works from its
	/// current camera. sideUR is repositioned only when it is assigned, as in Awake.
	/// </summary>
	public void AlignGUI()
	{
		BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
		
		sideL.GetComponent<EZScreenPlacement>().PositionOnScreen();
		sideB.GetComponent<EZScreenPlacement>().PositionOnScreen();
		sideR.GetComponent<EZScreenPlacement>().PositionOnScreen();
		if(sideUR != null)
		{
			sideUR.GetComponent<EZScreenPlacement>().PositionOnScreen();
		}
	}
	

	/// <summary>
	/// Fills the unit panel. HP is clamped into 0..hpMax before the bar and text use it: hpCurr 120
	/// with hpMax 100 gives a full bar and "HP 100/100". An overall value below 0 shows "-".
	/// Calling EnableEndTurn(true, false) here also clears end-all mode.
	/// </summary>
	public void SetupCombatWindow(string name, int classID, int lvl, string unitClass, int exp, int hpCurr, int hpMax, int att, int def, int skill, float mag, float hit, int overall, bool usable)
	{
		imgRank.gameObject.SetActive(false);
		currClassID = classID;
		silenceLockImg.SetActive(false);
		
		// The button sound plays only for units the player can control.
		if(usable)
		{
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_subbutton));
		}
		
		if(hpCurr > hpMax)
		{
			hpCurr = hpMax;
		}
		if(hpCurr < 0)
		{
			hpCurr = 0;
		}
		
		EnableEndTurn(true, false);
		
		sideL.SetActive(true);
		avatar.gameObject.SetActive(true);
		
		// Only classes listed in the avatar table change the portrait; other classes keep the
		// sprite already shown.
		if(Database.classDB.unitAvatars != null && Database.classDB.unitAvatars.ContainsKey(classID))
		{
			avatar.SetSprite(Database.classDB.unitAvatarsSmall[classID]);
		}
		
		float hpPerc = ((float)hpCurr/(float)hpMax);
		
		hpBar.Value = hpPerc;
		
		CombatWindowIsOpen = true;
		
		isUsable = usable;
		
		EnableCombatWindow(isUsable);
		
		txtOvr.Text = overall.ToString();
		
		if(overall < 0)
		{
			overall = 0;
			
			txtOvr.Text = "-";
		}
		
		// Controlled units show name and "Lv <lvl> <unitClass>". Other units show only "Lv <lvl>"
		// on non-phone quality settings and no level line on phone settings.
		if(isUsable)
		{
			txtName.Text = name;
			txtClass.Text = "Lv " + lvl + " " + unitClass;
		}
		else if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA &&  !isUsable)
		{
			txtName.Text = name;
			txtClass.Text = "Lv " + lvl;
		}
		else
		{
			txtClass.Text = string.Empty;
			
			txtName.Text = name;
		}
		
		txtHp.Text = "HP " + hpCurr.ToString() + "/" + hpMax.ToString();
		
		AlignGUI();
	}
	
	/// <summary>
	/// Locks or unlocks the regular skill and end-turn buttons and shows or hides camera reset. The
	/// limit button is not changed here.
	/// </summary>
	public void EnableCombatWindow(bool b)
	{
		if(!b)
		{
			ButtLock(skillButt0.GetComponent<UIButton>());
			ButtLock(endTurnButt.GetComponent<UIButton>());
			camResetbutt.SetActive(false);
		}
		else
		{
			ButtEnable(skillButt0.GetComponent<UIButton>());
			ButtEnable(endTurnButt.GetComponent<UIButton>());
			camResetbutt.SetActive(true);
		}
		
		AlignGUI();
	}

	/// <summary>
	/// The call to gmc.skillsSelected decides whether the skill was chosen. The player side gets
	/// the skill description, unless no target exists at all, in which case it gets a warning. The
	/// enemy side gets the enemy description. A second press on an already highlighted skill
	/// removes its highlight and clears the text, so the button works as a toggle.
	/// </summary>
	public void Attack0Selected()
	{
		if(MenuManager.Instance.gmc.skillsSelected(1))
		{
			if(currTeam == 0) //player team 
			{
				if(BattleHelper.movementManager.getAllPossibleTargets().Count > 0)
				{
					txtSkillInfo.Text = skill1.description;
				}
				else
				{
					if(BattleHelper.movementManager.anyTargetsAtAll())
					{
						txtSkillInfo.Text = skill1.description;
					}
					else
					{
						txtSkillInfo.Text = "[#FF0000]There are no valid targets in range!";
					}
				}
			}
			else
			{
				txtSkillInfo.Text = skill1.nmyDescription;
			}
			
			
			Shader_ProgressUpdater progUpdater = skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>();
			
			if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && progUpdater != null)
			{
				if(progUpdater.m_Selected)
				{
					txtSkillInfo.Text = string.Empty;
					
					progUpdater.m_Selected = false;
				}
				else
				{
					progUpdater.m_Selected = true;
				}
			}
			
			// Choosing the regular skill removes any limit-skill highlight and clears its text.
			progUpdater = skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>();
			
			if(skillIconLimit != null && skillIconLimit.gameObject.activeInHierarchy && progUpdater != null)
			{
				if(progUpdater.m_Selected)
				{
					txtSkillInfo.Text = string.Empty;
					
					progUpdater.m_Selected = false;
				}
			}
		}
		else
		{
			txtSkillInfo.Text = string.Empty;
			
			if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			{
				skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
			}
		}
	}


	/// <summary>
	/// Only queues the request; CheckAwaitingAutoBattle sends it once the battle state allows.
	/// </summary>
	public void AutoBattlePressed()
	{
		if(!autoBattleWaitingToFire)
		{
			autoBattleWaitingToFire = true;
		}
	}
	
	/// <summary>
	/// Sets the hint text first and then asks gmc. If gmc accepts, the limit icon is highlighted
	/// and the regular skill highlight is removed. If gmc refuses, the highlight and text are
	/// cleared.
	/// </summary>
	public void LimitBreakPressed()
	{
		if(limitAmount >= limitMax)
		{
			if(currTeam == 0 && skillLimit.description != null) //player team 
			{
				if(BattleHelper.movementManager.getAllPossibleTargets().Count > 0)
				{
					txtSkillInfo.Text = skillLimit.description;
				}
				else
				{
					if(BattleHelper.movementManager.anyTargetsAtAll())
					{
						txtSkillInfo.Text = skillLimit.description;
					}
					else
					{
						txtSkillInfo.Text = "[#FF0000]There are no valid targets in range!";
					}
				}
			}
			else
			{
				if(skillLimit.nmyDescription != null)
				{
					txtSkillInfo.Text = skillLimit.nmyDescription;
				}
			}

			
			if(MenuManager.Instance.gmc.limitBreakPressed())
			{	
				if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				{
					skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
				}
				
				if(skillIconLimit != null && skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				{
					skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = true;
				}
			}
			else
			{
				if(skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				{
					txtSkillInfo.Text = string.Empty;
					skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
				}
			}
		}
	}

	public void SetLimitMax(int max)
	{
		limitMax = max;
	}

	public void SetLimitAmount(int amount)
	{
		limitAmount = amount;
	}	
	

	public void ClearDataPressed()
	{
		DisconnectManager.loadFailConnectScene("Error 803");
	}
	
	/// <summary>
	/// Toggles the saved musicOn flag. Turning music on hides the cross, unmutes and restarts the
	/// current map's music in loop mode. Turning it off shows the cross and mutes.
	/// </summary>
	public void MusicPressed()
	{
		if(PlayerData.GetInt("musicOn", 0) == 0)
		{
			PlayerData.SetInt("musicOn", 1);
			
			if(musicX != null)
			{
				musicX.renderer.enabled = false;
			}
			
			MusicManager.Instance.unMuteAll();
			MusicManager.Instance.playClip(BattleHelper.mapManager.getGameMap().music, true);
		}
		else
		{
			PlayerData.SetInt("musicOn", 0);
			
			if(musicX != null)
			{
				musicX.renderer.enabled = true;
			}
			
			MusicManager.Instance.muteAll();
		}
	}
	
	/// <summary>
	/// Uses the same tutorial test as Start, so a flee press in tutorial battles does nothing.
	/// Otherwise a Yes/No popup calls FleeYes or FleeNo on this object.
	/// </summary>
	public void FleePressed()
	{
		if(UserPrefKeys.GetInt("tutorial_batt_001", 0) != 1 || UserPrefKeys.GetInt("tutorial_batt_002", 0) != 1 || UserPrefKeys.GetInt("tutorial_batt_003", 0) != 1 || BattleOverData.completedQuestID == 4 || BattleOverData.completedQuestID == 5)
		{
			return;
		}
		else
		{
			MenuManager.Instance.OpenChoicePopup("Flee Battle", "Are you sure you want to leave the battle?", 50, 50, "Yes", "No", this, "FleeYes", this, "FleeNo", 1);
		}
	}
	
	/// <summary>
	/// Records the battle as a loss. With gmc present, a "battle_end" event with end_type "flee" is
	/// sent before gmc handles the flee. Duration is seconds times 1000: a 90.5 s battle gives
	/// 90500. A mutliplayerBattleID above 0 marks the mode "pvp", and a negative pveMastery sends
	/// mission_number as null. Without gmc, wasFlee is set and the BattleOverError scene loads.
	/// </summary>
	public void FleeYes()
	{
		BattleOverData.wasVictory = 0;
		
		if(MenuManager.Instance.gmc != null)
		{
			DateTime timeNow = DateTime.Now;
			TimeSpan diffSpan = timeNow - BattleOverData.timeStarted;
			double battleDurationMS = diffSpan.TotalSeconds*1000;
			
			Dictionary<string,object> eventAttributes = new Dictionary<string,object>();
			eventAttributes.Add("battle_id", BattleLoadData.battleGUID);
			eventAttributes.Add("attacker_soft_currency_change", 0);
			eventAttributes.Add("length_ms", battleDurationMS);
			
			if (BattleOverData.mutliplayerBattleID > 0) {
				eventAttributes.Add("mode", "pvp");
				eventAttributes.Add("is_pvp", true);
			}
			else
			{
				eventAttributes.Add("mode", "pve");
				eventAttributes.Add("is_pvp", false);
			}
			
			eventAttributes.Add("end_type", "flee");
			eventAttributes.Add("defender_id", BattleLoadData.multiOppID);
			eventAttributes.Add("is_win", false);
			eventAttributes.Add("map_name", Database.hexBattleInfoDB.GetMapName(BattleLoadData.mapID));
			
			if (BattleLoadData.pveMastery >= 0) {
				eventAttributes.Add("mission_number", BattleLoadData.pveMastery);
			}
			else
			{
				eventAttributes.Add("mission_number", null);
			}
			
			eventAttributes.Add("mastery_number", null);
			eventAttributes.Add("is_revenge", statHold.lastBattWasRevenge);
			eventAttributes.Add("defender_soft_currency_change", null);
			eventAttributes.Add("attacker_other_resource_change_set_id", null);
			eventAttributes.Add("defender_leaderboard_rating_change", null);
			eventAttributes.Add("defender_other_resource_change_set_id", null);
			
			A.addEvent("battle_end", eventAttributes);
			
			MenuManager.Instance.gmc.fleeBattlePressed();
		}
		else
		{
			BattleOverData.wasFlee = true;
			
			D.LogWarning(" ------------------- FLEEING BATTLE", null);
			UnityEngine.Application.LoadLevel("BattleOverError");
		}
	}
	
	public void FleeNo()
	{
		
	}
	
	public void EndTurnAllPressed()
	{
		MenuManager.Instance.gmc.endAllTurns();
	}
	
	/// <summary>
	/// These helpers accept a null button and change its input state only; the object stays
	/// visible.
	/// </summary>
	void ButtLock (UIButton butt) {
		if (butt != null) {
			butt.controlIsEnabled = false;
		}
	}
	
	void ButtEnable (UIButton butt) {
		if (butt != null) {
			butt.controlIsEnabled = true;
		}
	}
	
	void FullDisable (UIButton butt, GameObject obj) {
		if (butt != null) {
			butt.controlIsEnabled = false;
		}
		obj.SetActive(false);
	}
	
	void FullEnable (UIButton butt, GameObject obj) {
		if (butt != null) {
			butt.controlIsEnabled = true;
		}
		obj.SetActive(true);
	}
	
	void PicEnable (GameObject obj) {
		
		if(obj != null )
		{
			obj.SetActive(true);
			
			foreach (Transform child in obj.transform)
			{
				child.gameObject.SetActive(true);
			}
			
		}
		
		obj.SetActive(true);
	}
	
	void PicLock (GameObject obj) {
		obj.SetActive(false);
	}

	public void OptionsPressed()
	{
		if(optionOpen)
		{
			optionAnimateOut();
		}
		else
		{
			optionAnimteIn();
		}
	}

	public void CancelPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_button));
		MenuManager.Instance.gmc.cancelMove();
	}

	public void EndTurnPressed()
	{	
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_button));
		MenuManager.Instance.gmc.endTurn();
	}
	
	/// <summary>
	/// Cycles the speed 1, 2, 3, then back to 1: 3 becomes 4, which wraps to 1, and an unset 0
	/// becomes 1. The matching icon is lit. The speed goes to gmc when it exists; otherwise it is
	/// written straight to Time.timeScale.
	/// </summary>
	public void ToggleSpeed()
	{

		statHold.combatGameSpeed++;
		
		if(statHold.combatGameSpeed > 3)
		{
			statHold.combatGameSpeed = 1;
		}
		

		if(statHold.combatGameSpeed == 1)
		{
			if(speed1 != null)
			{
				speed1.renderer.enabled = true;
			}
			if(speed2 != null)
			{
				speed2.renderer.enabled = false;
			}
			if(speed3 != null)
			{
				speed3.renderer.enabled = false;
			}
		}
		else if(statHold.combatGameSpeed == 2)
		{
			if(speed1 != null)
			{
				speed1.renderer.enabled = false;
			}
			if(speed2 != null)
			{
				speed2.renderer.enabled = true;
			}
			if(speed3 != null)
			{
				speed3.renderer.enabled = false;
			}
		}
		else if(statHold.combatGameSpeed == 3)
		{
			if(speed1 != null)
			{
				speed1.renderer.enabled = false;
			}
			if(speed2 != null)
			{
				speed2.renderer.enabled = false;
			}
			if(speed3 != null)
			{
				speed3.renderer.enabled = true;
			}
		}
		
		if(MenuManager.Instance.gmc != null)
		{
			MenuManager.Instance.gmc.gameSpeedPressed(statHold.combatGameSpeed);
		}
		else
		{
			Time.timeScale = statHold.combatGameSpeed;
		}
	}

	public void MoreInfoPressed()
	{

	}

	/// <summary>
	/// The state comes from gmc.AutoBattlePressed: true plays animation 0 and false plays animation
	/// 1.
	/// </summary>
	private void SetAutoBattleButtonState(bool b) 
	{
		D.Log("[AUTO BATTLE STATE] " + b, null);
		if (b) {
			autoPlaySprite.PlayAnim(0);
		} else {
			autoPlaySprite.PlayAnim(1);
		}
	}

	/// <summary>
	/// A queued request is sent on the player's turn only in game states 12, 18, 6 or 14, and on
	/// team 1's turn right away. Until then it stays queued, and Update checks it again every
	/// frame.
	/// </summary>
	public void CheckAwaitingAutoBattle()
	{
		if(autoBattleWaitingToFire)
		{

			if(BattleHelper.stateMachine.currentTeamTurn == 0)
			{
				if(BattleHelper.stateMachine.getGameState() == 12
				|| BattleHelper.stateMachine.getGameState() == 18
				|| BattleHelper.stateMachine.getGameState() == 6
				|| BattleHelper.stateMachine.getGameState() == 14)
				{
					SetAutoBattleButtonState(MenuManager.Instance.gmc.AutoBattlePressed());
					autoBattleWaitingToFire = false;
				}
			} 
			else if (BattleHelper.stateMachine.currentTeamTurn == 1) 
			{

				SetAutoBattleButtonState(MenuManager.Instance.gmc.AutoBattlePressed());
				autoBattleWaitingToFire = false;
			}
		}
	}

	void Update()
	{
		CheckAwaitingAutoBattle();
		
		// The badge is shown once per player unit loaded by SetupCombatWindow; clearing
		// currClassID stops it replaying every frame. Enemy units hide it.
		if(currTeam == 0 && currClassID != 0)
		{
			if(imgRank != null)
			{
				imgRank.gameObject.SetActive(true);
				imgRank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(currClassID).rank));
				
				currClassID = 0;
			}
		}
		else if(imgRank != null && currTeam == 1)
		{
			imgRank.gameObject.SetActive(false);
		}
		
		// Time.deltaTime is scaled by timeScale, so at speed 3 the 1.5 s realign runs about every
		// half real second.
		tcount += Time.deltaTime;
		
		if(tcount >= 1.5f)
		{
			AlignGUI();
			
			tcount = 0;
		}
	}
	
	void OnApplicationPause (bool paused) 
	{
		// Re-anchors the panels on resume, because the screen may have changed while the app was
		// paused.
		if (!paused) {
			AlignGUI();
		}
	}
	
	
	void animateInDone(EZAnimation anim)
	{
		if(endTurnPulsing)
		{
			AnimateOut();
		}
	}
	
	void animateOutDone(EZAnimation anim)
	{
		if(endTurnPulsing)
		{
			AnimateIn();
		}
	}
	
	void AnimateIn()
	{
		AnimateScale.Do(endTurnButt, EZAnimation.ANIM_MODE.To, new Vector3(1.5f, 1.5f, 1), EZAnimation.linear, 0.45f, 0, null, animateInDone);
	}
	
	void AnimateOut()
	{
		AnimateScale.Do(endTurnButt, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), EZAnimation.linear, 0.8f, 0, null, animateOutDone);
	}
	
	
	/// <summary>
	/// Slides the options strip by -190 on phone quality settings and -357 otherwise;
	/// optionAnimateOut applies the opposite offset, and optionOpen records which one ran last.
	/// </summary>
	public void optionAnimteIn()
	{
		optionOpen = true;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo, new Vector3(-190, 0,0), EZAnimation.linear, 0.2f, 0, null, null);
		}
		else
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo, new Vector3(-357, 0,0), EZAnimation.linear, 0.2f, 0, null, null);
		}
	}
	
	public void optionAnimateOut()
	{
		optionOpen = false;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo, new Vector3(190, 0,0), EZAnimation.linear, 0.2f, 0, null, null);
		}
		else
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo, new Vector3(357, 0,0), EZAnimation.linear, 0.2f, 0, null, null);
		}
	}
}
