/*
 * Runs the hex world map scene. Start sets up notifications, graphics settings, the store, music
 * and the managers, in that order. Update does nothing until HexWorldMainManager reports
 * setupOver. After that, each frame it shows one queued league reward, counts down a purchase
 * recheck, checks achievements every 60 seconds and checks the account every 3 seconds. It also
 * handles Escape, sends short taps to the Hex under the finger, and closes locked menus when a tap
 * lands outside the UI.
 */
using UnityEngine;

public class HexWorld : MonoBehaviour
{
	/// <summary>
	/// A countdown in seconds. It is idle while 0 or below; when positive, Update counts it down
	/// and asks the googlelistener object to check inventory once, when it reaches zero.
	/// </summary>
	public float androidPurchaseReChecker;

	/// <summary>
	/// Seconds that touches have spent stationary or moving. A first-finger release under 0.2
	/// seconds counts as a tap on the map.
	/// </summary>
	private float touchTimer;

	public Camera UIcam;

	public UITextField txtPvp;

	/// <summary>
	/// Set when a touch hits UI or any collider seen by UIcam. This suppresses the
	/// close-menus-on-tap path for the current frame.
	/// </summary>
	private bool ignoreEndCheck;

	private int updI;

	private float achChecker;

	/// <summary>
	/// Seconds since the last account check. It is reset only when a check passes without reloading
	/// the scene.
	/// </summary>
	private float kChecker;

	public float devdungreset;

	private bool touchEffectOneMade;

	public HexWorld()
	{
		this.androidPurchaseReChecker = -10f;
		this.devdungreset = 10f;
	}

	private void ReleaseManagers()
	{
		// The menu manager is reset here, before HexWorldMainManager.Setup and
		// HexworldMenuManager.Init run, so Init works on a fresh instance.
		if (HexworldMenuManager.CanReset())
		{
			HexworldMenuManager.Instance.ResetInstance();
		}
	}

	private void Start()
	{
		// Push notifications are set up only after a multiplayer battle or once quest 7 or later
		// has been completed.
		if (BattleOverData.mutliplayerBattleID > 0 || BattleOverData.completedQuestID >= 7)
		{
			Notifications.initPush();
		}
		Notifications.cancelAllLocalNotifications();
		// The previous anti-aliasing level is kept in statHold.qualityNumb before it is set to 0.
		statHold.qualityNumb = QualitySettings.antiAliasing;
		QualitySettings.antiAliasing = 0;
		Application.targetFrameRate = 100;
		IAP.callbackObj = statHold.storeHelper;
		if (IAP.Instance != null)
		{
			IAP.Instance.getProductData();
		}
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
		MusicManager.Instance.stopMusic();
		// Music plays by default, because a missing musicOn preference reads as 1.
		if (PlayerData.GetInt("musicOn", 1) == 1)
		{
			MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_music), true);
		}
		else
		{
			MusicManager.Instance.muteAll();
		}
		this.ReleaseManagers();
		HexWorldMainManager.Instance.Setup();
		HexworldMenuManager.Instance.Init();
		ServerManager.Instance.SetManagedDisconnect(true);
		GameObject.Find("UI").GetComponent<UIControl>().AlignGUI();
		achievementHelper.CheckAchs(-10, -10);
		Handheld.ClearShaderCache();
	}

	private void Update()
	{
		if (!HexWorldMainManager.Instance.setupOver)
		{
			return;
		}
		// At most one reward menu opens per frame, and only while menuLocker is false. The queue
		// is drained from the front.
		if (HexWorldMainManager.Instance.queLeagueRewards != null && HexWorldMainManager.Instance.queLeagueRewards.Count > 0 && !HexworldMenuManager.Instance.menuLocker)
		{
			HexworldMenuManager.Instance.OpenLeagueCollectRewardMenu(HexWorldMainManager.Instance.queLeagueRewards[0], HexWorldMainManager.Instance.queLeagueRewards[0].Item_LimitedID.ID);
			HexWorldMainManager.Instance.queLeagueRewards.RemoveAt(0);
		}
		if (this.androidPurchaseReChecker > 0f)
		{
			this.androidPurchaseReChecker -= Time.deltaTime;
			// This fires once per countdown, since the value stays at 0 or below until something
			// sets it positive again.
			if (this.androidPurchaseReChecker <= 0f)
			{
				D.LogWarning("Checking aibs!", null);
				if (GameObject.Find("googlelistener") != null)
				{
					GameObject.Find("googlelistener").GetComponent<GoogleIABEventListener>().QueryInventoryCheck();
				}
			}
		}
		this.achChecker += Time.deltaTime;
		if (this.achChecker > 60f)
		{
			this.achChecker = 0f;
			achievementHelper.CheckAchs(-10, -10);
		}
		this.updI = 0;
		this.ignoreEndCheck = false;
		this.kChecker += Time.deltaTime;
		// Every 3 seconds while KongIsOn, three cases reset all game info and load
		// loginScreenTest. The first is a logged-in ID that differs from kongAccountUsedAtStart.
		// The second is a new login with no login at start, which with ignoreSpecial counts only
		// if the ID also differs. The third is a login at start where the ID is now 0 and
		// kongLHUser no longer matches the stored userID.
		if (this.kChecker > 3f && KongLogChecker.KongIsOn)
		{
			if (KongManager.Instance.isLoggedIn() && KongLogChecker.kongAccountUsedAtStart != KongManager.Instance.getKongID())
			{
				KongLogChecker.Reset();
				statHold.ResetAllGameInfo();
				Application.LoadLevel("loginScreenTest");
				return;
			}
			if (!KongLogChecker.kongLoggedIn)
			{
				if (KongManager.Instance.isLoggedIn() && !KongLogChecker.ignoreSpecial)
				{
					KongLogChecker.Reset();
					statHold.ResetAllGameInfo();
					Application.LoadLevel("loginScreenTest");
					return;
				}
				if (KongLogChecker.ignoreSpecial && KongManager.Instance.isLoggedIn() && KongLogChecker.kongAccountUsedAtStart != KongManager.Instance.getKongID())
				{
					KongLogChecker.Reset();
					statHold.ResetAllGameInfo();
					Application.LoadLevel("loginScreenTest");
					return;
				}
			}
			else if (KongManager.Instance.getKongID() == 0L && !KongLogChecker.ignoreSpecial && KongLogChecker.kongLHUser != PlayerData.GetInt("userID", 0).ToString())
			{
				KongLogChecker.Reset();
				statHold.ResetAllGameInfo();
				Application.LoadLevel("loginScreenTest");
				return;
			}
			this.kChecker = 0f;
		}
		// Escape first tries to close menus. The quit popup opens only when CloseAllMenus returns
		// false and menus are not locked.
		if (Input.GetKeyDown(KeyCode.Escape) && HexworldMenuManager.Instance != null && !statHold.TutorialOpen && !HexworldMenuManager.Instance.CloseAllMenus() && !HexworldMenuManager.Instance.menuLocker)
		{
			HexworldMenuManager.Instance.OpenQuitPopup();
		}
		this.touchEffectOneMade = false;
		while (this.updI < Input.touchCount)
		{
			if (this.UIcam == null)
			{
				// Returning here skips the rest of Update, including the otherHit reset at the
				// end.
				return;
			}
			if (statHold.UI46_InputHitUI())
			{
				D.LogWarning("UI46 UI finger HIT!", null);
				this.ignoreEndCheck = true;
			}
			Ray ray = this.UIcam.ScreenPointToRay(Input.GetTouch(this.updI).position);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit))
			{
				this.ignoreEndCheck = true;
			}
			// Every held finger adds time, so two fingers held for one frame add twice deltaTime.
			if (Input.GetTouch(this.updI).phase == TouchPhase.Stationary || Input.GetTouch(this.updI).phase == TouchPhase.Moved)
			{
				this.touchTimer += Time.deltaTime;
			}
			// Only the first finger's release is treated as a tap. It must be short and come in a
			// frame where no other hit was registered.
			if (this.updI < 1 && Input.GetTouch(this.updI).phase == TouchPhase.Ended)
			{
				if (this.touchTimer < 0.2f && HexworldMenuManager.Instance.otherHit == 0)
				{
					// Finds a Hex on the object hit through the main camera, then among its
					// parent's children, then among its grandparent's children. The first Hex
					// found is touched, and Update returns without resetting otherHit.
					Ray mapRay = Camera.main.ScreenPointToRay(Input.GetTouch(this.updI).position);
					RaycastHit mapHit;
					if (Physics.Raycast(mapRay, out mapHit))
					{
						this.touchTimer = 0f;
						Hex hex = mapHit.transform.GetComponent<Hex>();
						if (hex != null)
						{
							hex.TouchScreenTouched();
							return;
						}
						GameObject parentObject = null;
						if (mapHit.transform != null && mapHit.transform.parent != null)
						{
							parentObject = mapHit.transform.parent.gameObject;
						}
						if (parentObject != null)
						{
							hex = parentObject.GetComponentInChildren<Hex>();
							if (hex != null)
							{
								hex.TouchScreenTouched();
								return;
							}
							if (parentObject.transform.parent != null)
							{
								hex = parentObject.transform.parent.gameObject.GetComponentInChildren<Hex>();
								if (hex != null)
								{
									hex.TouchScreenTouched();
									return;
								}
							}
						}
					}
				}
				// A long press, or a tap that reaches no Hex, starts the timer over.
				this.touchTimer = 0f;
			}
			this.updI++;
		}
		// A click or touch that hits no UI while menus are locked resets button animations, closes
		// all menus and sets CameraScroll.skipUpdate to 3, then returns.
		if (!this.ignoreEndCheck && (Input.GetMouseButtonDown(0) || Input.touchCount > 0) && !statHold.TutorialOpen)
		{
			if (statHold.UI46_InputHitUI())
			{
				D.LogWarning("UI46 UI HIT! hw", null);
			}
			else if (HexworldMenuManager.Instance.otherHit == 0 && HexworldMenuManager.Instance.menuLocker && !HexworldMenuManager.Instance.uim.DidAnyPointerHitUI())
			{
				HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
				HexworldMenuManager.Instance.CloseAllMenus();
				Camera.main.GetComponent<CameraScroll>().skipUpdate = 3;
				return;
			}
		}
		// otherHit is cleared at the end of each frame that gets this far, so the next frame's tap
		// test sees only hits registered after this point.
		HexworldMenuManager.Instance.otherHit = 0;
	}
}
