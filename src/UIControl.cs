/*
 * Drives the main hex-world HUD. Start sets up the UI camera's size and every EZScreenPlacement
 * child, then fills in currency, name, division and story progress, the next PvP reward and the
 * event list. Most button handlers play a sound and open a menu through HexworldMenuManager. The
 * currency methods write to statHold.userCurrency and then refresh the labels. Update runs the
 * camera shake that StartShake arms and refreshes the event list arrows.
 */
using System.Collections.Generic;
using Database;
using UnityEngine;

public class UIControl : MonoBehaviour
{
	/// <summary>
	/// The only use shown is SetBottState storing these values in currBottState.
	/// </summary>
	public enum bottBarState
	{
		Panel,
		bottBar_AllChar_main,
		bottBar_AllChar_back,
		bottBar_multi_main,
		bottBar_shop
	}

	public SpriteText txtCoin;

	public SpriteText txtGem;

	public SpriteText txtUserName;

	public SpriteText txtNextPVPItem;

	public SpriteText txtMultiBadgeNumber;

	public SpriteText txtProgressShield;

	public SpriteText txtStoryProg;

	public GameObject uiL;

	public GameObject buttMultiDefend;

	public GameObject buttMultiBadge;

	public GameObject kongButton;
	
	public GameObject prizewheelButton;
	public GameObject prizeWheelFree;
	/// <summary>
	/// Fetched again in Awake, Start and AlignGUI, so placements added under this object later are
	/// picked up.
	/// </summary>
	private EZScreenPlacement[] EZScreenPlacements;

	public int CurrentScreenHeight;

	private Vector3 OriginalEZScreenPosL;

	private Vector3 OriginalEZSCreenPosB;

	private Vector3 CurrentEZScreenPos;

	/// <summary>
	/// The UI camera position taken at the end of Start; Update restores it when a shake ends.
	/// </summary>
	private Vector3 myFixedPos;

	public Camera UICam;

	private float tCount;

	private float shakeLife;

	private int shakeIntensity;

	private int shakeYMove;

	public UIScrollList eventScrollList;

	public PackedSprite top_arrow;

	public PackedSprite bottom_arrow;

	public UIProgressBar progressShields;

	public UIProgressBar progressStory;

	public PackedSpriteSelector divisionAvatar;

	public PackedSpriteSelector prayer_placer;

	public UIScrollList m_ScrollList;

	public bottBarState currBottState;

	//UI46 radio btns
	public UIRadioBtn buttHero;
	public UIRadioBtn buttMap;
	public UIRadioBtn buttMulti;
	public UIRadioBtn buttShop;
	public UIRadioBtn buttGuild;
	public UIRadioBtn buttItems;


	private void Awake()
	{
		GetEZPlaceScripts();
	}

	public void KongPressed()
	{
		D.LogWarning("kong manager pressed");
		if (KongManager.Instance != null)
		{
			D.LogWarning("kong manager not null");
			KongManager.Instance.openWindow();
		}
	}

	private void GetEZPlaceScripts()
	{
		EZScreenPlacements = GetComponentsInChildren<EZScreenPlacement>();
	}

	/// <summary>
	/// The order matters here. UICam is resolved before the placements receive it, and
	/// orthographicSize is set before UpdateCamera is broadcast and AlignGUI positions the
	/// placements. myFixedPos is read only after all of that.
	/// </summary>
	public void Start()
	{
		UpdateGameProgressBar();
		SetAllButtonsToDefaultAnim();
		CurrentScreenHeight = Screen.height;
		OriginalEZScreenPosL = uiL.GetComponent<EZScreenPlacement>().screenPos;
		// The free-spin badge shows only when the next free spin time is 0 or less.
		if (EventManager.GetNextFreeSpinTime() > 0)
		{
			prizeWheelFree.SetActive(false);
		}
		else
		{
			prizeWheelFree.SetActive(true);
		}
		if (UICam == null)
		{
			// Fallback to a scene object named "UICamera"; if there is none, Find returns null and
			// GetComponent throws.
			UICam = GameObject.Find("UICamera").GetComponent<Camera>();
		}
		GetEZPlaceScripts();
		if (EZScreenPlacements != null && EZScreenPlacements.Length > 0)
		{
			for (int i = 0; i < EZScreenPlacements.Length; i++)
			{
				if (EZScreenPlacements[i] != null)
				{
					EZScreenPlacements[i].SetCamera(UICam);
				}
			}
		}
		if (!KongLogChecker.KongIsOn)
		{
			kongButton.SetActive(false);
		}
		float aspect = (float)Screen.width / (float)Screen.height;
		// Phone quality always gets 320. Other qualities get 768 only when the aspect is within
		// EPSILON of NORMAL_ASPECT; otherwise the camera keeps its size.
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			UICam.orthographicSize = 320f;
		}
		else if (Mathf.Abs(aspect - AspectSize.NORMAL_ASPECT) < AspectSize.EPSILON)
		{
			UICam.orthographicSize = 768f;
		}
		BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
		AlignGUI();
		UpdateCurrencyUI();
		myFixedPos = UICam.gameObject.transform.position;
		if (txtUserName != null && statHold.userInfo.displayName != null)
		{
			txtUserName.Text = statHold.userInfo.displayName;
		}
		SetupEventScrollList();
		List<multiplayerDB.LeagueRewardImport> divisionRewards = multiplayerDB.GetDivisionRewards();
		txtNextPVPItem.Text = string.Empty;
		if (divisionRewards != null && divisionRewards.Count > 0)
		{
			// The first reward in list order that needs more shields than the player has, and
			// whose key the player lacks, is shown. With 150 trophies and rewards needing 100, 200
			// and 300 and no keys, the 200 reward is shown. If none match, the text stays empty.
			foreach (multiplayerDB.LeagueRewardImport current in divisionRewards)
			{
				if (current.shieldneed > statHold.userInfo.trophies && !statHold.UserHasKey(current.keyID))
				{
					txtNextPVPItem.Text = "next reward: " + itemDB.GetItemInfoByID(current.itemID).name;
					break;
				}
			}
		}
		if (prayer_placer != null)
		{
			prayer_placer.SetSprite("healall");
		}

		// Event 26 must be active for the wheel button to show; PrizePressed checks the same id.
		if (EventManager.GetEventID(26) <= 0)
		{
			prizewheelButton.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing without a list or active events. The new-player promo is added only when its
	/// pref key exists and the pack is unbought, and it is given the list count from before its own
	/// insertion. Events with an empty icon are skipped.
	/// </summary>
	public void SetupEventScrollList()
	{
		if (eventScrollList == null || EventManager.GetActiveEvents() == null)
		{
			return;
		}
		if (PlayerData.HasKey("newaccount_promo") && !statHold.newPlayPackBought)
		{
			GameObject promo;
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				promo = (GameObject)Object.Instantiate(Resources.Load("prefabs/playerpacks/newplayerpack_notif_IPhone"));
			}
			else if (statHold.RetinaQuality == statHold.Quality.NON_RETINA)
			{
				promo = (GameObject)Object.Instantiate(Resources.Load("prefabs/playerpacks/newplayerpack_notif_nonret"));
			}
			else
			{
				promo = (GameObject)Object.Instantiate(Resources.Load("prefabs/playerpacks/newplayerpack_notif"));
			}
			promo.GetComponentInChildren<PlayerPromo>().Setup(eventScrollList, eventScrollList.Count);
			eventScrollList.AddItem(promo);
		}
		foreach (EventManager.EventObject current in EventManager.GetActiveEvents())
		{
			if (string.IsNullOrEmpty(current.icon))
			{
				continue;
			}
			GameObject notice;
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				notice = (GameObject)Object.Instantiate(Resources.Load("IPhone/event/EventNoticeListItem_IPhone"));
			}
			else
			{
				notice = (GameObject)Object.Instantiate(Resources.Load("menu/ListItems/EventNoticeListItem"));
			}
			notice.transform.position = new Vector3(9999f, -9999f, 9999f);
			notice.GetComponentInChildren<EventNoticeListItem>().Setup(current);
		}
	}

	/// <summary>
	/// For a division from 100 to 200 with 150 trophies, the bar is 0.5 and the text reads
	/// "150/200". A max of 99999 or more shows the trophy count alone. Story progress is completed
	/// quests over all quests: 25 of 200 gives 0.125 and "12%", because the cast truncates.
	/// </summary>
	public void UpdateGameProgressBar()
	{
		if (!(progressShields == null) && !(progressStory == null))
		{
			multiplayerDB.Divisions division = multiplayerDB.GetDivision(statHold.userInfo.trophies);
			float divisionSpan = (float)division.maxTrophies - (float)division.minTrophies;
			float trophiesIntoDivision = (float)(statHold.userInfo.trophies - division.minTrophies);
			float divisionProgress = trophiesIntoDivision / divisionSpan;
			progressShields.Value = divisionProgress;
			if (division.maxTrophies < 99999)
			{
				txtProgressShield.Text = statHold.userInfo.trophies + "/" + division.maxTrophies;
			}
			else
			{
				txtProgressShield.Text = statHold.userInfo.trophies.ToString();
			}
			if (!string.IsNullOrEmpty(division.resource))
			{
				divisionAvatar.SetSprite(division.resource);
			}
			else
			{
				divisionAvatar.SetSprite("none");
			}
			float storyProgress = (float)statHold.GetCompletedQuestIDList().Count / (float)questDB.quests.Length;
			int storyPercent = (int)(storyProgress * 100f);
			txtStoryProg.Text = storyPercent + "%";
			progressStory.Value = storyProgress;
		}
	}

	/// <summary>
	/// Only arms the shake, and calling it again restarts the lifetime; Update does the moving.
	/// </summary>
	public void StartShake(float lifetime, int intensity)
	{
		shakeLife = lifetime;
		shakeIntensity = intensity;
	}

	public void UpdateName(string aname)
	{
		if (txtUserName != null)
		{
			txtUserName.Text = aname;
		}
	}

	/// <summary>
	/// Re-broadcasts UpdateCamera, then repositions each placement, so call it again after the
	/// screen or camera changes.
	/// </summary>
	public void AlignGUI()
	{
		BroadcastMessage("UpdateCamera", SendMessageOptions.DontRequireReceiver);
		GetEZPlaceScripts();
		if (EZScreenPlacements != null && EZScreenPlacements.Length > 0)
		{
			for (int i = 0; i < EZScreenPlacements.Length; i++)
			{
				if (EZScreenPlacements[i] != null)
				{
					EZScreenPlacements[i].PositionOnScreen();
				}
			}
		}
	}

	public void HideForCutscene(bool b)
	{
	}

	public void UpdateQuestNums()
	{
	}

	/// <summary>
	/// A negative balance is logged and the label keeps its previous value.
	/// </summary>
	public void UpdateCurrencyUI()
	{
		if (txtCoin != null)
		{
			if (statHold.userCurrency.coin < 0)
			{
				D.LogWarning("Coins below 0!");
			}
			else
			{
				txtCoin.Text = statHold.userCurrency.coin.ToString();
			}
		}
		if (txtGem != null)
		{
			if (statHold.userCurrency.gem < 0)
			{
				D.LogWarning("Gems below 0!");
			}
			else
			{
				txtGem.Text = statHold.userCurrency.gem.ToString();
			}
		}
	}
	
	
	public void CraftTest()
	{
		HexworldMenuManager.Instance.UI46_OpenCraftingMenu();
	}
	
	public void GuildPressed()
	{
		// A guild id of 0 or less opens the browser, otherwise the player's guild menu.
		if (statHold.userInfo.guildInfo.guildID <= 0)
		{
			HexworldMenuManager.Instance.OpenGuildmenu_browse();
		}
		else
		{
			HexworldMenuManager.Instance.OpenGuildmenu_main();
		}
	}

	/// <summary>
	/// Removes only the first item whose event notice has the given ID.
	/// </summary>
	public void RemoveEventItem(int eID)
	{
		if (eventScrollList == null || eventScrollList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < eventScrollList.Count; i++)
		{
			if (eventScrollList.GetItem(i).gameObject != null && eventScrollList.GetItem(i).gameObject.GetComponentInChildren<EventNoticeListItem>() != null && eventScrollList.GetItem(i).gameObject.GetComponentInChildren<EventNoticeListItem>().myEO.ID == eID)
			{
				eventScrollList.RemoveItem(i, true);
				break;
			}
		}
	}

	public void FullInvPressed()
	{
		HexworldMenuManager.Instance.OpenFullInvMenu();
	}

	public void PrizePressed()
	{
		if(EventManager.GetEventID(26) > 0)
		{
			HexworldMenuManager.Instance.OpenPrizeSpinner();
		}
	}

	public void ConsumePressed()
	{
		HexworldMenuManager.Instance.OpenConsumeMenu();
	}

	public void getInitialCurrency()
	{
		statHold.userCurrency.coin = statHold.initialPlayerCurrency.coin;
		statHold.userCurrency.gem = statHold.initialPlayerCurrency.gem;
		UpdateCurrency(statHold.userCurrency.coin, statHold.userCurrency.gem);
	}

	/// <summary>
	/// Pass negative values to spend. The totals are then written back through UpdateCurrency,
	/// which refreshes the labels.
	/// </summary>
	public void AddToCurrency(int icoin, int igem)
	{
		statHold.userCurrency.coin += icoin;
		statHold.userCurrency.gem += igem;
		UpdateCurrency(statHold.userCurrency.coin, statHold.userCurrency.gem);
	}

	public void UpdateCurrency(int icoin, int igem)
	{
		statHold.userCurrency.coin = icoin;
		statHold.userCurrency.gem = igem;
		UpdateCurrencyUI();
	}

	private void Update()
	{
		// The vertical offset flips sign every frame, and since it starts at 0 the first step is
		// negative. With an intensity of 4, the camera moves -4, +4, -4 and so on. When the
		// lifetime runs out, the exact saved position is restored.
		if (shakeLife > 0f)
		{
			shakeLife -= Time.deltaTime;
			if (shakeYMove >= 0)
			{
				shakeYMove = -shakeIntensity;
			}
			else
			{
				shakeYMove = shakeIntensity;
			}
			UICam.gameObject.transform.Translate(new Vector3(0f, shakeYMove));
			if (shakeLife <= 0f)
			{
				UICam.gameObject.transform.position = myFixedPos;
			}
		}
		if (tCount < 2f)
		{
			tCount += Time.deltaTime;
			tCount = 0f;
		}
		Global.UpdateListArrows(eventScrollList, top_arrow, bottom_arrow);
	}

	/// <summary>
	/// Leaves the map button selected and the other tabs cleared; buttItems is not touched.
	/// </summary>
	public void SetAllButtonsToDefaultAnim()
	{
		if (buttGuild != null)
		{
			buttGuild.Value = false;
		}
		if (buttHero != null)
		{
			buttHero.Value = false;
		}
		if (buttMap != null)
		{
			buttMap.Value = true;
		}
		if (buttMulti != null)
		{
			buttMulti.Value = false;
		}
		if (buttShop != null)
		{
			buttShop.Value = false;
		}
	}

	public void SetBottState(bottBarState aState)
	{
		currBottState = aState;
	}
	
	
	public void AddCrownPressed()
	{
		BattleSFXManager.Instance.playClip(hexSoundsDB.hex_ui_main_click);
		HexworldMenuManager.Instance.OpenStoreMenu("vault", 20f, 54f, 1);
	}
	
	public void HeroesPressed()
	{
		BattleSFXManager.Instance.playClip(hexSoundsDB.hex_ui_main_click);
		HexworldMenuManager.Instance.OpenAllCharMenu(45f, 55f, 1, AllCharMenu.subCharMenuType.none);
	}

	public void MapPressed()
	{
		BattleSFXManager.Instance.playClip(hexSoundsDB.GetClip(hexSoundsDB.SoundNames.hex_ui_subwindow_open));
		HexworldMenuManager.Instance.CloseAllMenus();
	}

	public void MultiPressed()
	{
		// Returns without opening anything when the input hit UI, according to
		// statHold.UI46_InputHitUI.
		if (statHold.UI46_InputHitUI())
		{
			return;
		}
		BattleSFXManager.Instance.playClip(hexSoundsDB.hex_ui_main_click);
		HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 43f, 50f, 1, null);
		// The pref key makes the multiplayer help popup appear only on the first open.
		if (UserPrefKeys.GetInt("IPH_multi_Opened", 0) == 0)
		{
			UserPrefKeys.SetInt("IPH_multi_Opened", 1);
			HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.multi);
		}
	}

	public void ShopPressed()
	{
		HexworldMenuManager.Instance.OpenStoreMenu("hero", 20f, 54f, 1);
		buttShop.SetState(0);
	}

	

	public void KongButtPressed()
	{
		if (KongManager.Instance == null)
		{
			D.Log("kon check was NULL");
		}
		else
		{
			D.Log("kon check success");
		}
		HexworldMenuManager.Instance.OpenKongNameMenu(50f, 50f, 1);
	}

	public void BackButtPressed()
	{
		BattleSFXManager.Instance.playClip(hexSoundsDB.hex_ui_main_click_back);
		BackToMain();
	}

		

	
	private void BackToMain()
	{
		HexworldMenuManager.Instance.CloseAllMenus();
		// Resets the buttons through the main manager's UI reference instead of this instance.
		HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
	}

	
	private void AllCharBack()
	{
		HexworldMenuManager.Instance.allCharMenu.BackPressed();
		SetBottState(bottBarState.bottBar_AllChar_main);
	}

	public void ItemsPressed()
	{
		// Opens the character menu only if it already exists, while RecruitPressed always opens
		// the store.
		if (HexworldMenuManager.Instance.allCharMenu != null)
		{
			HexworldMenuManager.Instance.allCharMenu.statPanel.ClearDisplayBonus();
			HexworldMenuManager.Instance.OpenAllCharMenu(45f, 55f, 1, AllCharMenu.subCharMenuType.none);
		}
	}

	public void RecruitPressed()
	{
		if (HexworldMenuManager.Instance.allCharMenu != null)
		{
			HexworldMenuManager.Instance.allCharMenu.statPanel.ClearDisplayBonus();
		}
		HexworldMenuManager.Instance.OpenStoreMenu("hero", 50f, 50f, 1);
	}

	public void StoreHotSort()
	{
		D.Log("todo");
	}

	public void OptionsPressed()
	{
		D.LogWarning("retinastatus: " + statHold.RetinaQuality);
		// Acts as a toggle: an options menu found by that name is destroyed, otherwise a new one
		// is opened.
		if (GameObject.Find("options menu") != null)
		{
			Object.Destroy(GameObject.Find("options menu"));
		}
		else
		{
			HexworldMenuManager.Instance.OpenOptionsMenu();
		}
	}

	public void MultiplayerRewardsPressed()
	{
		HexworldMenuManager.Instance.OpenMultiPlayerMenuIntoRewards(-10, 50f, 50f, 1);
	}
}
