/*
 * Runs the battle screen's on-screen controls. Awake and Start restore saved settings: action
 * camera, music, game speed and the tutorial limits. During the fight, battle code pushes the
 * selected unit and its skills in through SetupCombatWindow, SetupSkillSlots, EnableEndTurn and
 * CloseAvatarSide, which store currTeam, skill1, skillLimit and selectedCharID for the button
 * handlers to read later. Button handlers mostly forward to MenuManager.Instance.gmc, so
 * SetupSkillSlots should run before Attack0Selected or LimitBreakPressed, both of which
 * dereference the stored skills. Auto battle is two-step: AutoBattlePressed only queues a request,
 * and CheckAwaitingAutoBattle, called each Update and from SetupCombatWindow, passes it on once
 * the battle state allows.
 */
using UnityEngine;
using taldavio.Battle;
using taldavio.Battle.Characters;
using System;
using System.Collections.Generic;
using taldavio.Skills;
using taldavio.Battle.Helpers;

public class UI46_CombatMenu : UI46_GameMenu
{
	/// <summary>
	/// Awake clears any earlier value and then assigns this one, so the static always holds the
	/// most recently woken menu. EnableEndTurn does nothing while it is null.
	/// </summary>
	public static UI46_CombatMenu instance;
	
	/// <summary>
	/// Gains frame time in Update and drops back to zero each time it reaches 1.5 seconds.
	/// </summary>
	private float tcount = 0.0f; //tutorial
	
	public GameObject FleeButtTut;
	
	public SpriteText txtOvr;
	public SpriteText txtName;
	public SpriteText txtClass;
	public SpriteText txtHp;
	
	public SpriteText txtSkillInfo;
	public SpriteText txtSkill1Time;
	public SpriteText txtSkill2Time;
	public SpriteText txtFlee;
	public SpriteText txtActionCam;
	
	/// <summary>
	/// Set to true by SetupCombatWindow and to false by CloseAvatarSide.
	/// </summary>
	public	bool CombatWindowIsOpen;
	/// <summary>
	/// The last usable flag given to SetupCombatWindow. It decides whether the skill and end turn
	/// buttons are enabled and whether the class line shows the unit class.
	/// </summary>
	public	bool isUsable;
	
	/// <summary>
	/// Written only by SetupSkillSlots. Attack0Selected and LimitBreakPressed read these without
	/// null checks, relying on SetupSkillSlots having deactivated the button of any missing skill.
	/// </summary>
	private	Skill skill1;
	private	Skill skillLimit;
	
	/// <summary>
	/// Decided once in Start; while true, ResetCamera does nothing.
	/// </summary>
	private bool isInTutorial = false;
	
	public	RectTransform	sideBL;
	public	RectTransform	sideUR;
	public	RectTransform	sideT;
	public	RectTransform	sideBR;
	public	RectTransform	sideB;
	
	/// <summary>
	/// Set by AutoBattlePressed and cleared by CheckAwaitingAutoBattle when the request is handed
	/// to gmc.
	/// </summary>
	bool	autoBattleWaitingToFire = false;
	
	/// <summary>
	/// Seconds left in the option panel lockout. OptionsPressed sets it to 0.35, which is longer
	/// than the 0.2 second slide, and Update counts it down.
	/// </summary>
	float	optionAnimating;				//for animating
	
	public	PackedSpriteSelector avatar;
	public	GameObject silenceLockImg;
	public	GameObject chatButton;
	
	public GameObject skillButt0;
	public GameObject skillButtLimit;
	public GameObject endTurnButt;
	
	public GameObject optionSection;
	public GameObject limitBackground;
	public GameObject camResetbutt;
	
	public PackedSpriteSelector skillIcon0;
	public PackedSpriteSelector skillIconLimit;
	
	public UIProgressBar hpBar;
	public UIProgressBar limitBar;
	
	public GameObject skillWindow;
	public GameObject heroSkillImage;
	public GameObject sideL;
	
	public GameObject autoPlayButton;
	
	public colorchanger limitPulse;
	
	bool	endTurnPulsing;
	
	/// <summary>
	/// Defaults to on; Awake replaces it with the value saved under ActionCamStatus.
	/// </summary>
	bool actionCamStatus = true;
	
	/// <summary>
	/// Tracks which way the option panel last slid, so OptionsPressed knows whether to slide it in
	/// or out.
	/// </summary>
	bool optionOpen;
	
	/// <summary>
	/// The mode last passed to EnableEndTurn. CloseAvatarSide reads it to keep the end-all button
	/// on screen after the unit panel closes.
	/// </summary>
	bool isEndAll;
	
	/// <summary>
	/// When set, CloseAvatarSide closes its CombatInfoPopup and drops the reference.
	/// </summary>
	private GameObject moreInfoBox;
	
	public PackedSprite imgRank;
	public PackedSprite musicX;
	public PackedSprite skillcamX;
	public PackedSprite speed1;
	public PackedSprite speed2;
	public PackedSprite speed3;
	
	public UI46_MultiImage autoPlaySprite;

	/// <summary>
	/// Set to 1 second when an auto battle toggle is sent, and counted down in Update.
	/// AutoBattlePressed is ignored until it reaches zero.
	/// </summary>
	float autoBattleCooldown;

	/// <summary>
	/// Fed by SetLimitAmount and SetLimitMax. LimitBreakPressed acts only when limitAmount &gt;=
	/// limitMax, and both start at 0, so the gate passes until they are set.
	/// </summary>
	int limitAmount;
	int limitMax;
	
	/// <summary>
	/// The team given to SetupSkillSlots. With 0, the player-side descriptions and the rank letter
	/// are shown; with 1, the hero skill image, limit counter and rank are hidden.
	/// </summary>
	int currTeam;
	
	/// <summary>
	/// Starts at -10 so that OpenStatsMenu, which ignores IDs of 0 or less, does nothing until
	/// SetupCombatWindow stores a real unit.
	/// </summary>
	int selectedCharID = -10;
	
	/// <summary>
	/// Set by SetupCombatWindow. Update uses it once to play the rank letter animation and then
	/// sets it to 0, so the animation does not restart every frame.
	/// </summary>
	int currClassID;

	void Awake() 
	{
		if(CanReset())
		{
			ResetInstance();
		}
		
		instance = this;
		
		// If no value is saved yet, 1 is written as the default. If 0 is saved, the off state is
		// sent to gmc when gmc exists. A saved 1 is applied locally only, with nothing sent.
		if(PlayerPrefs.HasKey("ActionCamStatus"))
		{
			if(PlayerPrefs.GetInt("ActionCamStatus",1) == 1)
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
			PlayerPrefs.SetInt("ActionCamStatus",1);
			actionCamStatus = true;
		}
	}
	
	public	static	void	Init()
	{
	}
	
	/// <summary>
	/// True whenever some menu has already registered itself in instance.
	/// </summary>
	public	static	bool	CanReset()
	{
		return (instance != null);
	}
	
	/*
		Unloads and resets everything so we can start a new game
	*/
	public	void	ResetInstance()
	{
		instance = null;
	}
	
	//------------------------------------------------
	void Start ()
	{
		// Five side panels are scaled in x and y: 1.9 on either phone quality setting and 1.5
		// otherwise. Depth stays at 1.
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			D.LogWarning("[[[ phone version detected for combat menu ]]]", null);
			sideBL.localScale = new Vector3(1.9f,1.9f,1.0f);
			sideUR.localScale = new Vector3(1.9f,1.9f,1.0f);
			sideT.localScale = new Vector3(1.9f,1.9f,1.0f);
			sideBR.localScale = new Vector3(1.9f,1.9f,1.0f);
			sideB.localScale = new Vector3(1.9f,1.9f,1.0f);
		}
		else
		{
			sideBL.localScale = new Vector3(1.5f,1.5f,1.0f);
			sideUR.localScale = new Vector3(1.5f,1.5f,1.0f);
			sideT.localScale = new Vector3(1.5f,1.5f,1.0f);
			sideBR.localScale = new Vector3(1.5f,1.5f,1.0f);
			sideB.localScale = new Vector3(1.5f,1.5f,1.0f);
		}
		
		// The tutorial applies if any of the three battle tutorial keys is not yet 1, if the
		// completed quest is 4, or if it is 5 and autoPlayButton exists. FleePressed repeats the
		// key and quest checks, but there quest 5 blocks fleeing whether or not the button exists.
		if( UserPrefKeys.GetInt("tutorial_batt_001",0) != 1 ||
			UserPrefKeys.GetInt("tutorial_batt_002",0) != 1 ||
			UserPrefKeys.GetInt("tutorial_batt_003",0) != 1 || 
			BattleOverData.completedQuestID == 4 ||
			(BattleOverData.completedQuestID == 5 && autoPlayButton != null)
		)
		{
			isInTutorial = true;
			txtFlee.Text = "Can't Flee";
			
			chatButton.SetActive(false);
			// The button stays active and is moved 2000 units down, out of view. Its active state
			// is left for AutoBattlePressed and CheckAwaitingAutoBattle to switch.
			autoPlayButton.transform.Translate(new Vector3(0.0f,-2000.0f,0.0f));
		}
		else
		{
			txtFlee.Text = "Flee";
		}
		
		if(ChatData.ChatIsDisabled())
		{
			chatButton.SetActive(false);
		}
		
		// The auto play button is moved off screen in the same way when event 21 returns an ID
		// above zero.
		if(EventManager.GetEventID(21) > 0)
		{
			autoPlayButton.transform.Translate(new Vector3(0.0f,-2000.0f,0.0f));
		}
		
		// The musicX overlay is shown only when the saved musicOn value is not 1.
		if(PlayerData.GetInt("musicOn",1) == 1)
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
		
		// A saved speed is reapplied only if it is positive. It is sent to gmc when gmc exists,
		// and exactly one of speed1 to speed3 is shown to match. A value outside 1 to 3 leaves the
		// icons as they are.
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
		
		// The skillcamX overlay is shown only while the action camera is off.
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
		
		//tutorial for battles
		if(TutorialWWWImageDB.tutWWWLinks.ContainsKey(BattleOverData.completedQuestID))
		{
			MenuManager.Instance.OpenTutorialPopup(BattleOverData.completedQuestID);
		}
	}
	
	public void OpenStatsMenu()
	{
		// Returns early until SetupCombatWindow has stored a positive unit ID.
		if(selectedCharID <= 0)
			return;
		
		// The unit found by charManager is cast with "as", so anything that is not a Character
		// reaches OpenCombatStats as null.
		MenuManager.Instance.OpenCombatStats(BattleHelper.charManager.getCharByID(selectedCharID) as Character);
	}
	
	public void ShowSkipButton(bool show)
	{
	}


	public void OpenChatPressed()
	{
		if(ChatData.ChatIsDisabled())
			return;
		
		// Acts as a toggle: it opens a chat menu when none exists and destroys the game object of
		// the open one otherwise.
		if(ChatData.currentChatMenu == null)
		{
			MenuManager.Instance.OpenChatMenu();
		}
		else
		{
			Destroy(ChatData.currentChatMenu.gameObject);
		}
	}
	
	public void ActionCamPressed()
	{
		// Flips the flag and saves 0 or 1 under the key Awake reads. It then updates the skillcamX
		// overlay and sends the new state to gmc.
		if(actionCamStatus)
		{
			actionCamStatus = false;
			PlayerPrefs.SetInt("ActionCamStatus",0);
			
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = true;
			}
		}
		else
		{
			actionCamStatus = true;
			PlayerPrefs.SetInt("ActionCamStatus",1);
			
			if(skillcamX != null)
			{
				skillcamX.renderer.enabled = false;
			}
		}
		
		MenuManager.Instance.gmc.ActionCamPressed(actionCamStatus);
	}

	public void ResetCamera()
	{
		// Camera reset is blocked for the whole tutorial battle.
		if(isInTutorial)
			return;
		
		MenuManager.Instance.gmc.resetCamera();
	}

	public void EnableEndTurn(bool b, bool isEndAll)
	{
		if(instance == null)
			return;
		
		// Stored so that CloseAvatarSide can restore the same end turn mode later.
		this.isEndAll = isEndAll;
		
		// The camera reset and end turn buttons are always shown or hidden together. Image 1 on
		// the end turn button marks end-all mode; image 0 marks a single-unit end turn.
		if(b)
		{
			camResetbutt.SetActive(true);
			endTurnButt.SetActive(true);
			
			if(isEndAll)
			{
				endTurnButt.GetComponentInChildren<UI46_MultiImage>().SetImage(1);
			}
			else
			{
				endTurnButt.GetComponentInChildren<UI46_MultiImage>().SetImage(0);
			}
		}
		else
		{
			camResetbutt.SetActive(false);
			endTurnButt.SetActive(false);
		}
	}

	public void CloseAvatarSide()
	{
		silenceLockImg.SetActive(false);
		CombatWindowIsOpen = false;
		PicLock(sideL);
		// This call sets team 1 and null skills, so SetupSkillSlots deactivates both skill
		// buttons, clears the silence lock and hides the hero image and limit background. It also
		// sets currTeam to 1, which makes Update hide the rank image.
		SetupSkillSlots(1,null,null, 0, 0, 0.0f,0.0f,false);
		
		txtSkill1Time.Text = string.Empty;
		txtSkill2Time.Text = string.Empty;
		
		txtSkillInfo.Text = string.Empty;
		
		// Turns the limit background back on after the SetupSkillSlots call above hid it for team
		// 1.
		if(limitBackground != null)
			limitBackground.SetActive(true);
		
		avatar.gameObject.SetActive(false);
		
		if(moreInfoBox != null)
		{
			moreInfoBox.GetComponent<CombatInfoPopup>().ClosePopup();
			moreInfoBox = null;
		}
		
		// If end-all mode was the last one set, the end-all button stays visible with the camera
		// reset. Otherwise both are hidden.
		if(!isEndAll)
			EnableEndTurn(false,false);
		else
			EnableEndTurn(true,true);
		
		if(txtClass != null)
			txtClass.Text = string.Empty;
		
		limitBar.Value = 0.0f;
		
		limitPulse.m_StayOnFirstColor = true;
		
		// The selection highlight is cleared only on icons that are active in the hierarchy and
		// carry a progress shader.
		if(skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		
		if(skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		
		return;
	}

	public void SetupSkillSlots(int teamID, Skill skill, Skill limit, int skill0TurnsLeft, int limitTurnsLeft, float skill0Perc, float skillLimitPerc, bool silenced)
	{
		txtSkill1Time.Text = string.Empty;
		txtSkill2Time.Text = string.Empty;
		
		// Stores the team and skills that the skill button handlers will read later.
		currTeam = teamID;
		
		skill1 = skill;
		skillLimit = limit;
		
		if(limitBackground != null)
			limitBackground.SetActive(true);
		
		if(skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		
		if(skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
			skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		
		// The skill window and hero image are switched on here when at least one skill is given,
		// but nothing in this method switches the window off again.
		if(skill != null || limit != null)
		{
			skillWindow.SetActive(true);
			skillButtLimit.gameObject.SetActive(true);
			heroSkillImage.SetActive(true);
			skillButt0.gameObject.SetActive(true);
		}

		if(skill1 != null)
			skillIcon0.SetSprite(skill1.iconName);
		
		if(skillLimit != null)
			skillIconLimit.SetSprite(skillLimit.iconName);
		
		// The limit bar and pulse follow skillLimitPerc. The pulse animates only from 1.0 up and
		// stays on its first colour below that.
		limitBar.Value = skillLimitPerc;
		if(skillLimitPerc >= 1.0f)
		{
			limitPulse.m_StayOnFirstColor = false;
		}
		else
		{
			limitPulse.m_StayOnFirstColor = true;
		}
		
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
		
		// Cooldown rule: a count above zero shows the number and locks the button; zero or less
		// enables it. Example: skill0TurnsLeft 2 shows "2" and locks the first button, while
		// limitTurnsLeft 0 leaves the limit counter blank and enables its button.
		if(skill0TurnsLeft > 0)
		{
			txtSkill1Time.Text = skill0TurnsLeft.ToString();
		}
		
		if(limitTurnsLeft > 0)
		{
			txtSkill2Time.Text = limitTurnsLeft.ToString();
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
		
		// Silence zeroes both progress shaders, blanks both counters and shows the lock image. The
		// enabled state of the buttons set above is left unchanged.
		if(silenced)
		{
			if(skillIcon0 != null && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = 0.0f;
		
			if(skillIconLimit != null && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Percentage = 0.0f;
			
			txtSkill1Time.Text = string.Empty;
			txtSkill2Time.Text = string.Empty;
			
			silenceLockImg.SetActive(true);
		}
		else
		{
			silenceLockImg.SetActive(false);
		}
		
		// For team 1 the hero image, the limit counter and the limit background are hidden,
		// whatever the earlier steps showed.
		if(teamID == 1)
		{
			heroSkillImage.SetActive(false);
			txtSkill2Time.Text = string.Empty;
			if(limitBackground != null)
				limitBackground.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns false, and hides the side panel and avatar, only when a chat menu is open and the
	/// event system has a selected object. In every other case it returns true.
	/// </summary>
	public bool CheckForOpenChat()
	{
		bool show = true;
		if(ChatData.currentChatMenu != null)
		{
			if(ChatData.currentChatMenu != null)
			{
				if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
				{
					sideL.SetActive(false);
					avatar.gameObject.SetActive(false);
					show = false;
				}
			}
		}
		return show;
	}
	
	public void SetupCombatWindow(int cID, string name, int classID, int lvl, string unitClass, int exp, int hpCurr, int hpMax, int att, int def, int skill, float mag, float hit, int overall, bool usable)
	{
		// The stored ID lets OpenStatsMenu look up this unit later.
		selectedCharID = cID;
		
		imgRank.gameObject.SetActive(false);
		
		currClassID = classID;
		
		silenceLockImg.SetActive(false);
		
		// The click sound plays only for units the player can use.
		if(usable)
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_subbutton));
		
		//confirm values so no errors
		if(hpCurr > hpMax)
		{
			hpCurr = hpMax;
		}
		
		if(hpCurr < 0)
		{
			hpCurr = 0;
		}
		
		// Selecting a unit always resets the end turn button to single-unit mode.
		EnableEndTurn(true,false);
		
		// The side panel and avatar are re-shown only when CheckForOpenChat allows it.
		if(CheckForOpenChat())
		{
			sideL.SetActive(true);
			avatar.gameObject.SetActive(true);
		}
		
		if(Database.classDB.unitAvatars != null && Database.classDB.unitAvatars.ContainsKey(classID) == true)
		{
			avatar.SetSprite(Database.classDB.unitAvatarsSmall[classID]);
		}
		
		// The bar shows the HP fraction; for example, 30 of 120 gives 0.25.
		float f = (float)hpCurr/(float)hpMax;
		hpBar.Value = f;
		
		CombatWindowIsOpen = true;
		
		isUsable = usable;
		EnableCombatWindow(isUsable);
		
		txtOvr.Text = overall.ToString();
		
		// A negative overall rating is shown as a dash instead of a number.
		if(overall < 0)
		{
			overall = 0;
			txtOvr.Text = "-";
		}
		
		// A usable unit shows "Lv n Class". An unusable unit shows "Lv n" on non-phone quality
		// settings, and on phones the class line is blank.
		if(isUsable)
		{
			txtName.Text = name;
			txtClass.Text = "Lv " + lvl + " " + unitClass;
		}
		else
		{
			if(statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA && isUsable == false)
			{
				txtName.Text = name;
				txtClass.Text = "Lv " + lvl;
			}
			else
			{
				txtClass.Text = string.Empty;
				txtName.Text = name;
			}
		}
		
		txtHp.Text = "HP " + hpCurr.ToString() + "/" + hpMax.ToString();
		
		// A queued auto battle gets another chance to fire now that a unit is selected.
		CheckAwaitingAutoBattle();
	}
	
	/// <summary>
	/// Only the first skill button and the end turn button are locked or enabled here; the limit
	/// button is left as it is. The camera reset button follows the same flag.
	/// </summary>
	public	void	EnableCombatWindow(bool b)
	{
		if(b == false)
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
	}

	
	public void Attack0Selected()
	{
		// Text and highlight change only when gmc accepts the selection. Otherwise the info text
		// is cleared and the first icon is deselected.
		if(MenuManager.Instance.gmc.skillsSelected(1))
		{
			// For team 0, the description is shown when any target is in range or anyTargetsAtAll
			// reports one. If there is none, a red warning is shown instead, unless the skill's
			// status is one of the listed codes. For other teams the enemy description is used.
			if(currTeam == 0)
			{
				if(BattleHelper.movementManager.getAllPossibleTargets().Count > 0)
				{
					this.txtSkillInfo.Text = skill1.description;
				}
				else if(BattleHelper.movementManager.anyTargetsAtAll() == true)
				{
					this.txtSkillInfo.Text = skill1.description;
				}
				else
				{
					// The bracketed hex prefix colours the warning red in the text.
					this.txtSkillInfo.Text = "[#FF0000]There are no valid targets in range!";
					
					if(skill1.action != null)
					{
						switch(skill1.action.skillStatus)
						{
							// Skills with these status codes keep their normal description even
							// when no target is available.
							case 68:
							case 70:
							case 57:
							case 61:
							this.txtSkillInfo.Text = skill1.description;
							break;
						}
					}
				}
			}
			else
			{
				this.txtSkillInfo.Text = skill1.nmyDescription;
			}
			
			Shader_ProgressUpdater s = skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>();
			
			// A second press on an already selected icon clears the info text and removes the
			// highlight, so the button works as a toggle.
			if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && s != null)
			{
				if(s.m_Selected)
				{
					txtSkillInfo.Text = string.Empty;
					s.m_Selected = false;
				}
				else
				{
					s.m_Selected = true;
				}
			}
			
			// Selecting the first skill always drops any highlight on the limit icon.
			s = skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>();
			
			if(skillIconLimit != null && skillIconLimit.gameObject.activeInHierarchy && s != null && s.m_Selected == true)
			{
				txtSkillInfo.Text = string.Empty;
				s.m_Selected = false;
			}
		}
		else
		{
			this.txtSkillInfo.Text = string.Empty;
			
			if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
		}
	}
	
	public void AutoBattlePressed()
	{
		// A press is ignored while a request is already queued or during the 1 second cooldown.
		// The button is hidden until CheckAwaitingAutoBattle sends the request.
		if(autoBattleWaitingToFire == false && autoBattleCooldown <= 0.0f)
		{
			autoPlayButton.gameObject.SetActive(false);
			autoBattleWaitingToFire = true;
		}
	}

	public void LimitBreakPressed()
	{
		// Example: with limitMax 5, a limitAmount of 4 ignores the press and a limitAmount of 5
		// goes on. The description choice matches Attack0Selected, but also checks that the
		// description strings are not null.
		if(limitAmount >= limitMax)
		{
			if(currTeam == 0 && skillLimit.description != null)
			{
				if(BattleHelper.movementManager.getAllPossibleTargets().Count > 0)
				{
					this.txtSkillInfo.Text = skillLimit.description;
				}
				else if(BattleHelper.movementManager.anyTargetsAtAll() == true)
				{
					this.txtSkillInfo.Text = skillLimit.description;
				}
				else
				{
					this.txtSkillInfo.Text = "[#FF0000]There are no valid targets in range!";
					
					if(skillLimit.action != null)
					{
						switch(skillLimit.action.skillStatus)
						{
							case 68:
							case 70:
							case 57:
							case 61:
							this.txtSkillInfo.Text = skillLimit.description;
							break;
						}
					}
				}
			}
			else if(skillLimit.nmyDescription != null)
			{
				this.txtSkillInfo.Text = skillLimit.nmyDescription;
			}
			
			// If gmc accepts the limit break, the limit icon is highlighted and the first icon is
			// cleared. If it refuses, the info text is cleared and the limit icon is deselected.
			if(MenuManager.Instance.gmc.limitBreakPressed())
			{
				if(skillIcon0 != null && skillIcon0.gameObject.activeInHierarchy && skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>() != null)
					skillIcon0.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
				if(skillIconLimit != null && skillIconLimit.gameObject.activeInHierarchy && skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
					skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = true;
			}
			else
			{
				if(skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>() != null)
				{
					this.txtSkillInfo.Text = string.Empty;
					skillIconLimit.GetComponentInChildren<Shader_ProgressUpdater>().m_Selected = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Battle code has to keep this value and limitAmount up to date for the LimitBreakPressed gate
	/// to be correct.
	/// </summary>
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
		// Passes the fixed "Error 803" string to DisconnectManager.loadFailConnectScene.
		DisconnectManager.loadFailConnectScene("Error 803");
	}
	
	public	void	MusicPressed()
	{
		// Toggles the saved musicOn value. Turning music on unmutes all sound and starts the
		// current map's music; turning it off mutes everything. The musicX overlay follows the new
		// state.
		if(PlayerData.GetInt("musicOn",0) == 0)
		{
			PlayerData.SetInt("musicOn",1);

			if(musicX != null)
			{
				musicX.renderer.enabled = false;
			}
			MusicManager.Instance.unMuteAll();
			MusicManager.Instance.playClip(BattleHelper.mapManager.getGameMap().music, true);
		}
		else
		{
			PlayerData.SetInt("musicOn",0);
			
			if(musicX != null)
			{
				musicX.renderer.enabled = true;
			}
			
			MusicManager.Instance.muteAll();
		}
	}
	
	public	void	FleePressed()
	{
		// Does nothing during tutorial battles; the same conditions as in Start apply, with quest
		// 5 always blocking.
		if( UserPrefKeys.GetInt("tutorial_batt_001",0) != 1 ||
			UserPrefKeys.GetInt("tutorial_batt_002",0) != 1 ||
			UserPrefKeys.GetInt("tutorial_batt_003",0) != 1 || 
			BattleOverData.completedQuestID == 4 ||
			BattleOverData.completedQuestID == 5
		)
			return;
		
		// The Yes and No handlers are passed as method names in strings, so renaming FleeYes or
		// FleeNo breaks the popup callbacks.
		MenuManager.Instance.OpenChoicePopup("Flee Battle", "Are you sure you want to leave the battle?", 50.0f, 50.0f, "Yes", "No", this, "FleeYes", this, "FleeNo",1);
	}
	
	public void FleeYes()
	{
		// A flee is always recorded as a loss.
		BattleOverData.wasVictory = 0;
		
		if(MenuManager.Instance.gmc != null)
		{
			DateTime currTime = DateTime.Now;
			TimeSpan time = currTime - BattleOverData.timeStarted;
			
			// Elapsed time is converted from seconds to milliseconds; 90.5 seconds since
			// timeStarted gives 90500.
			double timeInMs = time.TotalSeconds*1000.0;

			//set up data to send to server for event logging
			Dictionary<string, object> battleEventData = new Dictionary<string, object>();
			battleEventData.Add("battle_id", BattleLoadData.battleGUID);
			battleEventData.Add("attacker_soft_currency_change", 0);
			battleEventData.Add("length_ms", timeInMs);
			
			// A positive multiplayer battle ID marks the battle as pvp; anything else is pve.
			if(BattleOverData.mutliplayerBattleID > 0)
			{
				battleEventData.Add("mode", "pvp");
				battleEventData.Add("is_pvp", true);
			}
			else
			{
				battleEventData.Add("mode", "pve");
				battleEventData.Add("is_pvp", false);
			}
			
			battleEventData.Add("end_type", "flee");
			battleEventData.Add("defender_id", BattleLoadData.multiOppID);
			battleEventData.Add("is_win", false);
			battleEventData.Add("map_name", Database.hexBattleInfoDB.GetMapName(BattleLoadData.mapID));
			
			// The mission number is sent only when pveMastery is 0 or more, and null otherwise.
			// Fields with no value are still added as null, so the event always carries the same
			// keys.
			if(BattleLoadData.pveMastery >= 0)
			{
				battleEventData.Add("mission_number", BattleLoadData.pveMastery);
			}
			else
			{
				battleEventData.Add("mission_number", null);
			}
			
			battleEventData.Add("mastery_number", null);
			
			battleEventData.Add("is_revenge", statHold.lastBattWasRevenge);
			
			battleEventData.Add("defender_soft_currency_change", null);
			battleEventData.Add("attacker_other_resource_change_set_id", null);
			battleEventData.Add("defender_leaderboard_rating_change", null);
			battleEventData.Add("defender_other_resource_change_set_id", null);
			
			// The event is added before gmc starts the flee.
			A.addEvent("battle_end", battleEventData);
			
			//switch to menumanager to flee battle
			MenuManager.Instance.gmc.fleeBattlePressed();
		}
		else
		{
			// Without gmc there is no event. The flee flag is set and the BattleOverError scene is
			// loaded directly.
			BattleOverData.wasFlee = true;
			D.LogWarning(" ------------------- FLEEING BATTLE",null);
			Application.LoadLevel("BattleOverError");
		}
		
	}
	
	public void FleeNo()
	{
	}
	
	public	void	EndTurnAllPressed()
	{
		MenuManager.Instance.gmc.endAllTurns();
	}
	
	/// <summary>
	/// Does nothing when GetComponent found no UIButton, so callers need not check.
	/// </summary>
	void	ButtLock(UIButton butt)
	{
		if(butt != null)
		{
			butt.controlIsEnabled = false;
		}
	}
	
	void	ButtEnable(UIButton butt)
	{
		if(butt != null)
		{
			butt.controlIsEnabled = true;
		}
	}
	
	/// <summary>
	/// The button is optional, but obj must not be null.
	/// </summary>
	void	FullDisable(UIButton butt, GameObject obj)
	{
		if(butt != null)
		{
			butt.controlIsEnabled = false;
		}
		
		obj.SetActive(false);
	}
	
	void	FullEnable(UIButton butt, GameObject obj)
	{
		if(butt != null)
		{
			butt.controlIsEnabled = true;
		}
		
		obj.SetActive(true);
	}

	/// <summary>
	/// Activates obj and its direct children only; grandchildren keep their own state.
	/// </summary>
	void	PicEnable(GameObject obj)
	{
		if(obj != null)
		{
			obj.SetActive(true);
			
			foreach(Transform child in obj.transform)
			{
				child.gameObject.SetActive(true);
			}
		}
		
		obj.SetActive(true);
	}
	
	/// <summary>
	/// Deactivates only obj. Its children keep their own flags but stop being active in the
	/// hierarchy.
	/// </summary>
	void	PicLock(GameObject obj)
	{
		obj.SetActive(false);
	}
	
	public	void	OptionsPressed()
	{
		// Presses are ignored for 0.35 seconds after the last one. This is longer than the 0.2
		// second slide, so a slide cannot start before the previous one ends.
		if(optionAnimating > 0.0f)//prevent mashing animations wrong
		{
			return;
		}
		
		optionAnimating = 0.35f;
		
		if(optionOpen == true) //animate the option section out
		{
			optionAnimateOut();
		}
		else  //animate the option section in
		{
			optionAnimteIn();
		}
	}

	public	void	CancelPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_button));
		MenuManager.Instance.gmc.cancelMove();
	}
	
	public	void	EndTurnPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.bat_ui_button));
		MenuManager.Instance.gmc.endTurn();
	}

	/// <summary>
	/// Cycles the speed 1, 2, 3 and back to 1; a stored 0 moves to 1. Exactly one speed icon is
	/// shown to match.
	/// </summary>
	public	void	ToggleSpeed()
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
		
		// When gmc is missing, the speed is written straight to Time.timeScale; speed 3 gives a
		// timeScale of 3.0.
		if(MenuManager.Instance.gmc != null)
		{
			MenuManager.Instance.gmc.gameSpeedPressed(statHold.combatGameSpeed);
		}
		else
		{
			Time.timeScale = (float)statHold.combatGameSpeed;
		}
	}
	
	public void	MoreInfoPressed()
	{
	}
	
	/// <summary>
	/// Image 0 is shown for true and image 1 for false, using the state gmc returns.
	/// </summary>
	private void SetAutoBattleButtonState(bool b)
	{
		if(autoPlaySprite != null)
		{
			if(b)
			{
				autoPlaySprite.SetImage(0);
			}
			else
			{
				autoPlaySprite.SetImage(1);
			}
		}
	}
	
	public bool CheckAwaitingAutoBattle()
	{
		// A queued request fires only when the game state is not 15, it is team 0's turn and the
		// state is one of the five listed. In any other case the request stays queued, and Update
		// checks again next frame.
		if(autoBattleWaitingToFire == true)
		{
			if(BattleHelper.stateMachine.getGameState() == 15)
			{
				//do nothing
			}
			else if(BattleHelper.stateMachine.currentTeamTurn == 0)
			{
				if(BattleHelper.stateMachine.getGameState() == 18 ||
					BattleHelper.stateMachine.getGameState() == 12 ||
					BattleHelper.stateMachine.getGameState() == 6 ||
					BattleHelper.stateMachine.getGameState() == 4 ||
					BattleHelper.stateMachine.getGameState() == 14
					)
				{
					// After firing, the queue is cleared, a 1 second cooldown starts, the button
					// is shown again and it takes the state gmc reports.
					autoBattleWaitingToFire = false;
					autoBattleCooldown = 1.0f;
					autoPlayButton.gameObject.SetActive(true);
					SetAutoBattleButtonState(MenuManager.Instance.gmc.AutoBattlePressed());
					
					// True only on the call that actually sends the request.
					return true;
				}
			}
		}
		
		return false;
	}
	
	//------------------------------------------------
	void Update()
	{
		CheckAwaitingAutoBattle();
		
		// Both timers count down by frame time and may end slightly below zero; their checks use
		// greater than zero and less than or equal to zero.
		if(autoBattleCooldown > 0.0f)
		{
			autoBattleCooldown -= Time.deltaTime;
		}
		
		if(optionAnimating > 0.0f)
		{
			optionAnimating -= Time.deltaTime;
		}
		
		// The rank letter plays once for each team 0 unit selection, and currClassID is then
		// cleared. For team 1 the rank image is hidden every frame.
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
		
		tcount += Time.deltaTime;
		
		if(tcount >= 1.5f)
		{
			tcount = 0.0f;
		}
	}
	
	public	void	optionAnimteIn()
	{
		// Both quality branches slide optionSection with (-130, 0, 0), linear easing and a 0.2
		// second duration.
		optionOpen = true;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo,
			                   new Vector3(-130, 0, 0),
			                   EZAnimation.linear, 0.2f, 0);
		}
		else
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo,
			                   new Vector3(-130, 0, 0),
			                   EZAnimation.linear, 0.2f, 0);
		}
	}
	
	public	void	optionAnimateOut()
	{
		// The reverse slide uses (130, 0, 0) with the same easing and duration in both branches.
		optionOpen = false;
		
		if(statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo,
			                   new Vector3(130, 0, 0),
			                   EZAnimation.linear, 0.2f, 0);
		}
		else
		{
			AnimatePosition.Do(optionSection, EZAnimation.ANIM_MODE.FromTo,
			                   new Vector3(130, 0, 0),
			                   EZAnimation.linear, 0.2f, 0);
		}
	}
}
