/*
 * Lets the player pick a second hero to sacrifice into the selected hero (a "boost"), then asks
 * the server to carry it out. Setup collects every eligible unit, sorts it into usable and
 * unusable groups and queues it, and LoadItemUpdate turns the queue into list rows, one every 0.1
 * seconds. SetU2 records the chosen sacrifice, its coin cost and the projected overall and stats.
 * Fuse or SafeFuse then calls StartFusion, and ServerFuseResult plays the effect and removes the
 * sacrificed row. EffectOver reloads the boosted unit, so these calls are meant to run in that
 * order.
 */
using System;
using System.Collections.Generic;
using Helper;
using UnityEngine;

public class FuseMenu : SubMenu
{
	/// <summary>
	/// The unit being boosted; it is set by Setup and reloaded by id after a boost.
	/// </summary>
	public UnitStruct u1;

	/// <summary>
	/// The unit chosen for sacrifice. SetU2 sets it and ServerFuseResult resets it to default once
	/// the boost is shown.
	/// </summary>
	public UnitStruct u2;

	public AllCharMenu holdPar;

	public UIButton buttFuse;

	public PackedSprite fuseIcon;

	public GameObject deco;

	public GameObject topPart;

	public GameObject flashSpot;

	public Transform blastspot;

	/// <summary>
	/// Coin price of sacrificing u2's class, looked up in SetU2 and checked in Fuse and InnerYes.
	/// </summary>
	private int fuseCost;

	public UIScrollList fuseList;

	public fuseEffect myEffect;

	/// <summary>
	/// On-screen spot for the boost effect; (-999, -999, 9999) is used elsewhere to park it out of
	/// view.
	/// </summary>
	private Vector3 effectPos = new Vector3(242f, 166f, 444f);

	/// <summary>
	/// Projected and previous overall values plus projected stats, captured in SetU2 so
	/// ServerFuseResult can animate from old to new after the server replies.
	/// </summary>
	private int sendEffectOvr;

	private int sendEffectOldOvr;

	public StatStruct sendEffectStats;

	public SpriteText txtWarn;

	public SpriteText txtWarnHead;

	public float buttCooldown;

	/// <summary>
	/// Seconds the fuse button stays greyed and ignored after a fusion request is sent.
	/// </summary>
	private float buttCooldownMax = 0.5f;

	/// <summary>
	/// Units waiting to become list rows: usable ones first, then unusable ones.
	/// </summary>
	private List<fusePushItem> loadItemQue = new List<fusePushItem>();

	/// <summary>
	/// While an event is active, ShowError shows eventDesc in place of any message it is given.
	/// </summary>
	private bool isEvent;

	private string eventDesc = string.Empty;

	public static bool hasSeenInfo = false;

	/// <summary>
	/// Static, so it is shared by all instances and stays set for the rest of the running session
	/// once the first warning has been shown.
	/// </summary>
	private static bool HasPreventedFuse = false;

	public static List<GameObject> fuObjList = new List<GameObject>();

	public GameObject fuseInfoGO;

	public PackedSprite top_arrow;

	public PackedSprite bottom_arrow;

	/// <summary>
	/// Returns true, empties the list and hides the fuse button when the player owns 6 or fewer
	/// units. For example, with exactly 6 units boosting is blocked; with 7 it is allowed.
	/// </summary>
	public bool BoostCapCheck()
	{
		if (statHold.userUnits.Count <= 6)
		{
			if (fuseList.Count > 0)
			{
				fuseList.ClearList(destroy: true);
			}
			ShowError("You cannot boost until you have more than 6 heroes!");
			if (buttFuse != null)
			{
				buttFuse.gameObject.SetActive(value: false);
			}
			return true;
		}
		return false;
	}

	public void CloseFuseInfo()
	{
		fuseInfoGO.SetActive(value: false);
	}

	public void OpenFuseInfo()
	{
		fuseInfoGO.SetActive(value: true);
	}

	/// <summary>
	/// Decides whether Fuse must ask for confirmation. There is no prompt before the "ShopTut"
	/// tutorial flag is set. The first fuse after that always prompts, and later ones prompt only
	/// when the sacrifice has rank 3 or more or a capped level of 10 or more.
	/// </summary>
	public bool PreventAccidentalCheck()
	{
		if (UserPrefKeys.GetInt("ShopTut", 0) == 0)
		{
			D.Log("[PCHECK] Not done shop tut");
			return false;
		}
		if (!HasPreventedFuse)
		{
			D.Log("[PCHECK] Prevented fuse for first time, shouldn't prevent anymore until prefs are cleared.");
			HasPreventedFuse = true;
			return true;
		}
		if (Database.classDB.GetClassInfoByID(u2.classID).rank >= 3)
		{
			D.Log("[PCHECK] Unit rank is: " + Database.classDB.GetClassInfoByID(u2.classID).rank + " so we prevent fuse to protec it");
			return true;
		}
		int cappedLevel = statHold.GetCappedLevel(u2.exp, Database.classDB.GetClassInfoByID(u2.classID).rank);
		if (cappedLevel >= 10)
		{
			D.Log("[PCHECK] Unit level is: " + cappedLevel + " so we prevent fuse to protec it");
			return true;
		}
		return false;
	}

	private void Update()
	{
		// Counts the cooldown down each frame and restores the button colour on the frame it
		// reaches zero, which is what Fuse checks to allow another press.
		if (buttCooldown > 0f)
		{
			buttCooldown -= Time.deltaTime;
			if (buttCooldown <= 0f && buttFuse != null)
			{
				buttFuse.SetColor(Color.white);
			}
		}
		Global.UpdateListArrows(fuseList, top_arrow, bottom_arrow);
	}

	/// <summary>
	/// With b true, it removes the row whose first unit has fuID, so a newly locked unit can't be
	/// picked. With b false, it checks that unit against the same filters as Setup and queues it
	/// again as usable or unusable.
	/// </summary>
	public void FuseLockToggled(int fuID, bool b)
	{
		D.Log("finding fuse locked: " + fuID + " b: " + b);
		if (b)
		{
			for (int i = 0; i < fuseList.Count; i++)
			{
				fuseList.GetItem(i).gameObject.SetActive(value: true);
				if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
				{
					if (fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].fb1.myUnit.id == fuID)
					{
						D.Log("FOUND... REMOVING");
						fuseList.RemoveItem(i);
					}
				}
				else if (fuseList.GetItem(i).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].block1.myUnit.id == fuID)
				{
					D.Log("FOUND... REMOVING");
					fuseList.RemoveItem(i);
				}
			}
			return;
		}
		Dictionary<fusePushItem, KeyValuePair<int, int>> usableUnits = new Dictionary<fusePushItem, KeyValuePair<int, int>>();
		Dictionary<fusePushItem, KeyValuePair<int, int>> unusableUnits = new Dictionary<fusePushItem, KeyValuePair<int, int>>();
		for (int j = 0; j < statHold.userUnits.Count; j++)
		{
			if (statHold.userUnits[j].id != fuID)
			{
				continue;
			}
			bool usable = true;
			// Skips the unit being boosted, "Hero" class units, units that are promoting or
			// training, and units whose isAlive is 0 or less.
			if (statHold.userUnits[j].id == u1.id || Database.classDB.GetClassInfoByID(statHold.userUnits[j].classID).name == "Hero" || statHold.userUnits[j].isPromoting || statHold.userUnits[j].isTraining || statHold.userUnits[j].isAlive <= 0)
			{
				continue;
			}
			if (statHold.userUnits[j] != default(UnitStruct))
			{
				if (statHold.userUnits[j].fuseLocked)
				{
					continue;
				}
				ClassStruct classInfoByID = Database.classDB.GetClassInfoByID(statHold.userUnits[j].classID);
				int rank = classInfoByID.rank;
				int oVRValue = statHold.userUnits[j].GetOvrValue();
				int selectedRank = Database.classDB.GetClassInfoByID(u1.classID).rank;
				// A sacrifice whose rank is above the boosted unit's rank is still listed, but it
				// is marked unusable.
				if (rank > selectedRank)
				{
					usable = false;
				}
				fusePushItem key = new fusePushItem(statHold.userUnits[j], usable);
				if (usable)
				{
					usableUnits.Add(key, new KeyValuePair<int, int>(rank, oVRValue));
				}
				else
				{
					unusableUnits.Add(key, new KeyValuePair<int, int>(rank, oVRValue));
				}
			}
			foreach (fusePushItem item in Sorter.Dictionary(usableUnits, direction: false))
			{
				loadItemQue.Add(item);
			}
			foreach (fusePushItem unusableItem in Sorter.Dictionary(unusableUnits, direction: true))
			{
				loadItemQue.Add(unusableItem);
			}
			if (loadItemQue.Count > 0)
			{
				InvokeRepeating("LoadItemUpdate", 0f, 0.1f);
			}
		}
	}

	/// <summary>
	/// Rebuilds the list for selected_unit. It cancels any row loading still running and clears old
	/// rows, then runs nothing else if BoostCapCheck blocks boosting. Otherwise it resets the
	/// visuals to the "nothing chosen" state and applies event text. It then filters and ranks
	/// every owned unit and starts LoadItemUpdate.
	/// </summary>
	public void Setup(UnitStruct selected_unit, AllCharMenu par)
	{
		if (loadItemQue != null)
		{
			loadItemQue.Clear();
		}
		loadItemQue = new List<fusePushItem>();
		// If the info panel has not been seen yet and both the tutorial and the event are done, it
		// is only marked as seen. In every other case the panel is hidden.
		if (!hasSeenInfo && PlayerData.GetInt("ShopTut", 0) != 0 && EventManager.GetEventID(7) > 0)
		{
			hasSeenInfo = true;
		}
		else
		{
			fuseInfoGO.SetActive(value: false);
		}
		if (IsInvoking("LoadItemUpdate"))
		{
			CancelInvoke("LoadItemUpdate");
		}
		HexworldMenuManager.Instance.allCharMenu.statPanel.ClearDisplayBonus();
		txtWarn.Text = "Units used in boosting are lost forever";
		if (fuseList.Count > 0)
		{
			fuseList.ClearList(destroy: true);
		}
		if (!BoostCapCheck())
		{
			if (myEffect != null)
			{
				myEffect.gameObject.transform.localPosition = new Vector3(-999f, -999f, 9999f);
			}
			ShowError("Units used in boosting are lost forever");
			if (fuseIcon != null)
			{
				fuseIcon.SetColor(Color.grey);
				buttFuse.SetColor(Color.grey);
				deco.SetActive(value: false);
				topPart.SetActive(value: false);
			}
			holdPar = par;
			u1 = selected_unit;
			bool usable = true;
			if (myEffect != null)
			{
				myEffect.SetParent(this);
			}
			int selectedRank = Database.classDB.GetClassInfoByID(selected_unit.classID).rank;
			Dictionary<fusePushItem, KeyValuePair<int, int>> usableUnits = new Dictionary<fusePushItem, KeyValuePair<int, int>>();
			Dictionary<fusePushItem, KeyValuePair<int, int>> unusableUnits = new Dictionary<fusePushItem, KeyValuePair<int, int>>();
			// Event 7 is the boost event. Its description replaces the warning text and turns it
			// green, and isEvent keeps ShowError from overwriting it later.
			if (EventManager.GetEventID(7) > 0)
			{
				EventManager.EventObject eventInfo = EventManager.GetEventInfo(EventManager.GetEventID(7));
				if (eventInfo != null)
				{
					if (txtWarnHead != null)
					{
						txtWarnHead.Text = string.Empty;
					}
					txtWarn.SetColor(Color.green);
					isEvent = true;
					if (!string.IsNullOrEmpty(eventInfo.description))
					{
						eventDesc = eventInfo.description;
					}
					txtWarn.Text = eventDesc;
				}
			}
			for (int i = 0; i < statHold.userUnits.Count; i++)
			{
				usable = true;
				// Same eligibility filter as FuseLockToggled. It also drops default (empty)
				// entries and units that are locked from fusing.
				if (statHold.userUnits[i] == selected_unit || Database.classDB.GetClassInfoByID(statHold.userUnits[i].classID).name == "Hero" || statHold.userUnits[i].isPromoting || statHold.userUnits[i].isTraining || statHold.userUnits[i].isAlive <= 0 || !(statHold.userUnits[i] != default(UnitStruct)) || statHold.userUnits[i].fuseLocked)
				{
					continue;
				}
				ClassStruct classInfoByID = Database.classDB.GetClassInfoByID(statHold.userUnits[i].classID);
				int rank = classInfoByID.rank;
				int oVRValue = statHold.userUnits[i].GetOvrValue();
				// Rank is compared against the boosted unit's rank. For example, with the boosted
				// unit at rank 2, a rank 3 unit goes to unusableUnits and a rank 1 or 2 unit goes
				// to usableUnits.
				if (rank > selectedRank)
				{
					usable = false;
				}
				fusePushItem key = new fusePushItem(statHold.userUnits[i], usable);
				if (usable)
				{
					usableUnits.Add(key, new KeyValuePair<int, int>(rank, oVRValue));
				}
				else
				{
					unusableUnits.Add(key, new KeyValuePair<int, int>(rank, oVRValue));
				}
			}
			// Each group is ordered by Sorter.Dictionary on its (rank, overall) pair, using
			// opposite direction flags, and the usable group is queued before the unusable one.
			foreach (fusePushItem item in Sorter.Dictionary(usableUnits, direction: false))
			{
				loadItemQue.Add(item);
			}
			foreach (fusePushItem unusableItem in Sorter.Dictionary(unusableUnits, direction: true))
			{
				loadItemQue.Add(unusableItem);
			}
			if (loadItemQue.Count > 0)
			{
				InvokeRepeating("LoadItemUpdate", 0f, 0.1f);
			}
		}
	}

	/// <summary>
	/// Builds one row per call from the head of the queue, using the phone prefab on phone quality
	/// settings. It cancels its own repeating call once the queue is empty.
	/// </summary>
	private void LoadItemUpdate()
	{
		if (loadItemQue.Count > 0)
		{
			GameObject row;
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				row = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("IPhone/FuseListItem_IPhone"));
				row.GetComponentInChildren<FuseListItem_IPhone>().Setup(loadItemQue[0].aUnit, loadItemQue[0].usable, this, isEvent);
			}
			else
			{
				row = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/ListItems/fuseListItem"));
				row.GetComponentInChildren<fuseListItem>().Setup(loadItemQue[0].aUnit, loadItemQue[0].usable, this, isEvent);
			}
			fuseList.AddItem(row);
			loadItemQue.RemoveAt(0);
		}
		else
		{
			CancelInvoke("LoadItemUpdate");
		}
	}

	public void ShowError(string msg)
	{
		if (isEvent && eventDesc != null)
		{
			txtWarn.Text = eventDesc;
		}
		else
		{
			txtWarn.Text = msg;
		}
	}

	/// <summary>
	/// Tutorial helper. The phone branch renames the button in the row at index 5, so the list
	/// needs at least six rows there.
	/// </summary>
	public void tutScroll()
	{
		fuseList.gameObject.SetActive(value: true);
		if (fuseList.Count > 5)
		{
			fuseList.ScrollToItem(4, 0.2f);
		}
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			D.LogWarning("changing name for tutMenu");
			fuseList.GetItem(5).gameObject.GetComponentInChildren<FuseListItem_IPhone>().buttFuse.gameObject.name = "fuse_buttonInner";
		}
	}

	public void InnerYes()
	{
		D.Log("INNEER YES INNER: U SELELCTED: " + u1.id + " U2: " + u2.id);
		// Boosting needs strictly more coins than fuseCost. Otherwise the store popup shows the
		// shortfall; for example, with a cost of 500 and 420 coins it shows 80.
		if (statHold.userCurrency.coin > fuseCost)
		{
			holdPar.statPanel.SetUnit(u1);
			ServerManager.Instance.StartFusion(u1.id, u2.id);
			return;
		}
		int coinsShort = fuseCost - statHold.userCurrency.coin;
		HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Boost!", "You need [#f3aa1e] " + coinsShort + "[#] coins to boost. Visit the vaults?,");
	}

	/// <summary>
	/// Selects aUnit as the sacrifice and returns whether it can be boosted now. It returns false
	/// during the cooldown and, on non-phone layouts, when the row's fuseable1 flag is off.
	/// Otherwise it highlights only that row, then stores the unit and its cost before checking
	/// fusable. The projected stats and overall are stored only when fusable is true.
	/// </summary>
	public bool SetU2(UnitStruct aUnit, bool fusable)
	{
		D.Log("block pressed set u2: " + aUnit + " is fuse: " + fusable + " u1: " + u1.name + " cool: " + buttCooldown);
		ShowError("Units used in boosting are lost forever");
		if (buttCooldown > 0f)
		{
			return false;
		}
		fuseList.gameObject.SetActive(value: true);
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			for (int i = 0; i < fuseList.Count; i++)
			{
				fuseList.GetItem(i).gameObject.SetActive(value: true);
				if (fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].fb1.myUnit.id == aUnit.id)
				{
					fuseList.GetItem(i).gameObject.GetComponentsInChildren<UIListItem>(includeInactive: true)[0].selected = true;
				}
				else
				{
					fuseList.GetItem(i).gameObject.GetComponentsInChildren<UIListItem>(includeInactive: true)[0].selected = false;
					fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].Untarget();
				}
			}
		}
		else
		{
			for (int j = 0; j < fuseList.Count; j++)
			{
				fuseList.GetItem(j).gameObject.SetActive(value: true);
				if (fuseList.GetItem(j).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].block1.myUnit.id == aUnit.id)
				{
					if (!fuseList.GetItem(j).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].fuseable1)
					{
						return false;
					}
					fuseList.GetItem(j).gameObject.GetComponentsInChildren<UIListItem>(includeInactive: true)[0].selected = true;
				}
				else
				{
					fuseList.GetItem(j).gameObject.GetComponentsInChildren<UIListItem>(includeInactive: true)[0].selected = false;
				}
			}
		}
		if (topPart != null)
		{
			topPart.SetActive(value: true);
		}
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_subbutton));
		u2 = aUnit;
		if (deco != null)
		{
			deco.SetActive(value: true);
		}
		StatStruct statsForMyLevel = u1.GetStatsForMyLevel();
		StatStruct fusionBonus = Database.fuseBonusDB.GetFusionBonus(u2.classID);
		fuseCost = Database.fuseBonusDB.GetFusionCost(u2.classID);
		if (!fusable && buttFuse != null)
		{
			buttFuse.SetColor(Color.grey);
			fuseIcon.SetColor(Color.grey);
			holdPar.statPanel.ClearDisplayBonus();
			return false;
		}
		if (buttFuse != null)
		{
			buttFuse.SetColor(Color.white);
			fuseIcon.SetColor(Color.white);
		}
		// The projected stats use the base fusion bonus. The event multiplier below changes only
		// the bonus shown on the stat panel.
		StatStruct a = statsForMyLevel + fusionBonus;
		sendEffectOvr = Database.classDB.GetOvrValue(u1.GetStatsBase(), a, Database.fuseBonusDB.GetMaxBonus(u1.classID), Database.classDB.GetClassInfoByID(u1.classID).rank, statHold.GetCappedLevel(u1.exp, Database.classDB.GetClassInfoByID(u1.classID).rank));
		sendEffectOldOvr = Database.classDB.GetOvrValue(u1, 1);
		sendEffectStats = a;
		holdPar.statPanel.ClearDisplayBonus();
		if (EventManager.GetEventID(7) > 0)
		{
			float result = 0f;
			// text3 holds the event multiplier. If it doesn't parse, result stays 0 and the shown
			// bonus becomes zero; for example, "2" doubles it.
			float.TryParse(EventManager.GetEventInfo(EventManager.GetEventID(7)).text3, out result);
			fusionBonus *= result;
		}
		holdPar.statPanel.DisplayStatBonus(new StatStruct(fusionBonus.maxHP, fusionBonus.att, fusionBonus.def, fusionBonus.jump, fusionBonus.skill, fusionBonus.movement, fusionBonus.range, fusionBonus.mag, fusionBonus.crit, fusionBonus.dodge, fusionBonus.wepHit, fusionBonus.speed));
		return true;
	}

	public void BackPressed()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.hex_ui_subclick_back);
		holdPar.BackPressed();
	}

	/// <summary>
	/// Ignores presses while the button is grey or cooling down. With enough coins and both units
	/// set, it either asks for confirmation, where "Yes" calls SafeFuse, or sends the fusion at
	/// once and starts the cooldown. If coins are short but a sacrifice is chosen, it opens the
	/// store popup.
	/// </summary>
	public void Fuse()
	{
		if (buttFuse != null && (buttFuse.color == Color.grey || buttCooldown > 0f))
		{
			return;
		}
		if (statHold.userCurrency.coin > fuseCost && u1 != default(UnitStruct) && u2 != default(UnitStruct))
		{
			holdPar.statPanel.SetUnit(u1);
			if (PreventAccidentalCheck())
			{
				string text = "[#fdde60]" + u2.name + "[#]";
				HexworldMenuManager.Instance.OpenChoicePopup("Warning", text + " will be lost forever. Are you sure you want to sacrifice " + text + "?", 50f, 50f, "Yes", string.Empty, this, "SafeFuse");
			}
			else
			{
				ServerManager.Instance.StartFusion(u1.id, u2.id);
				buttCooldown = buttCooldownMax;
				if (buttFuse != null)
				{
					buttFuse.SetColor(Color.grey);
					fuseIcon.SetColor(Color.grey);
				}
			}
		}
		else if (u2 != default(UnitStruct))
		{
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot fuse!", "Not enough coins!");
		}
	}

	public void SafeFuse()
	{
		if (u1 != default(UnitStruct) && u2 != default(UnitStruct))
		{
			ServerManager.Instance.StartFusion(u1.id, u2.id);
			buttCooldown = buttCooldownMax;
			if (buttFuse != null)
			{
				buttFuse.SetColor(Color.grey);
				fuseIcon.SetColor(Color.grey);
			}
		}
	}

	/// <summary>
	/// Runs on the server's reply and does nothing unless it succeeded. It shows the effect,
	/// removes the row holding u2 and starts the effect with the values captured in SetU2. u2 is
	/// cleared last because the effect call still reads its class.
	/// </summary>
	public void ServerFuseResult(bool b)
	{
		if (!b)
		{
			return;
		}
		if (deco != null)
		{
			deco.SetActive(value: false);
		}
		if (myEffect != null)
		{
			myEffect.gameObject.SetActive(value: true);
			myEffect.gameObject.transform.localPosition = effectPos;
		}
		buttCooldown = 0.2f;
		fuseList.gameObject.SetActive(value: true);
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			for (int i = 0; i < fuseList.Count; i++)
			{
				fuseList.GetItem(i).gameObject.SetActive(value: true);
				if (fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].ContainsUnit(u2.id) && fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].RemoveUnit(u2.id))
				{
					fuseList.RemoveItem(i);
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < fuseList.Count; j++)
			{
				fuseList.GetItem(j).gameObject.SetActive(value: true);
				if (fuseList.GetItem(j).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].ContainsUnit(u2.id) && fuseList.GetItem(j).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].RemoveUnit(u2.id))
				{
					fuseList.RemoveItem(j);
					break;
				}
			}
		}
		// Only the phone layout reloads the boosted unit here; elsewhere that happens in
		// EffectOver, after the effect ends.
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			int id = u1.id;
			if (HexworldMenuManager.Instance.allCharMenu != null)
			{
				HexworldMenuManager.Instance.allCharMenu.ResetUnit(u1.id);
			}
			u1 = statHold.GetUnitInfoByID(id);
			holdPar.statPanel.UpdateOvrAnimated();
			BoostCapCheck();
			CheckListBonuses();
		}
		HexworldMenuManager.Instance.allCharMenu.UpdateHeroCapText();
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.gen_boost));
		if (myEffect != null)
		{
			myEffect.StartEffect(sendEffectOldOvr, sendEffectOvr, sendEffectStats, holdPar.statPanel.selUnit.classID, Database.classDB.unitAvatars[u2.classID]);
		}
		u2 = default(UnitStruct);
	}

	/// <summary>
	/// Asks every row to recheck its bonus display against the updated boosted unit.
	/// </summary>
	private void CheckListBonuses()
	{
		fuseList.gameObject.SetActive(value: true);
		for (int i = 0; i < fuseList.Count; i++)
		{
			fuseList.GetItem(i).gameObject.SetActive(value: true);
			if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
			{
				fuseList.GetItem(i).gameObject.GetComponentsInChildren<FuseListItem_IPhone>(includeInactive: true)[0].CheckIfGiveBonus();
			}
			else
			{
				fuseList.GetItem(i).gameObject.GetComponentsInChildren<fuseListItem>(includeInactive: true)[0].CheckIfGiveBonus();
			}
		}
	}

	/// <summary>
	/// Called when the effect finishes. It parks the effect off screen, lets the character menu
	/// reset the unit, then reloads u1 by id so later boosts start from the new stats.
	/// </summary>
	public void EffectOver()
	{
		if (myEffect != null)
		{
			myEffect.gameObject.transform.localPosition = new Vector3(-999f, -999f, 9999f);
			myEffect.gameObject.SetActive(value: false);
		}
		int id = u1.id;
		if (HexworldMenuManager.Instance.allCharMenu != null)
		{
			HexworldMenuManager.Instance.allCharMenu.ResetUnit(u1.id);
		}
		u1 = statHold.GetUnitInfoByID(id);
		holdPar.statPanel.UpdateOvrAnimated();
		CheckListBonuses();
		BoostCapCheck();
	}

	/// <summary>
	/// Selects the second-to-last owned unit for the tutorial, so at least two units must exist.
	/// </summary>
	public void TutFuse()
	{
		SetU2(statHold.userUnits[statHold.userUnits.Count - 2], fusable: true);
	}

	/// <summary>
	/// Pairs a unit with its usable flag. It is a class without its own equality, so each instance
	/// is a separate dictionary key even for the same unit.
	/// </summary>
	private class fusePushItem
	{
		public UnitStruct aUnit;

		public bool usable;

		public fusePushItem(UnitStruct un, bool u)
		{
			aUnit = un;
			usable = u;
		}
	}
}
