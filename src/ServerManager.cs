/*
 * Connects the game client to a SmartFox server, sending player actions as extension requests and
 * applying each reply to shared static game state and to whichever menus are open. Instance lazily
 * creates a GameObject holding this component and calls Setup, which finds or spawns the
 * SFSManager object, takes its SmartFox client and registers ExtensionResponse and
 * PublicMessageResponse as listeners. Most public methods put their arguments into an SFSObject
 * and send a named ExtensionRequest; many first call SetupResponseBlocker, which clears
 * statHold.serverHasResponded and opens a blocking overlay until a reply arrives.
 * ExtensionResponse is one long chain of tests on the reply's "cmd" string that reads the "params"
 * object and updates statHold, currency in the UI, analytics and menus. Static fields carry
 * purchase state from a send method to the matching reply handler.
 */
using System;
using System.Collections.Generic;
using Database;
using JsonFx.Json;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// Unity component reached through the static Instance property rather than placed by hand; state
/// shared with the rest of the game lives mostly in static classes such as statHold, BattleOverData
/// and EventManager, not in this object.
/// </summary>
public class ServerManager : MonoBehaviour
{
	/// <summary>
	/// Lazy singleton accessor: the first access creates a GameObject named "serverManager" and
	/// adds this component, and any access while sf is still null runs Setup. Unity's overloaded ==
	/// treats a destroyed component as null, so a destroyed instance is replaced on the next
	/// access.
	/// </summary>
	public static ServerManager Instance
	{
		get
		{
			if (ServerManager.instance == null)
			{
				ServerManager.instance = new GameObject { name = "serverManager" }.AddComponent<ServerManager>();
			}
			if (ServerManager.instance.sf == null)
			{
				ServerManager.instance.Setup();
			}
			return ServerManager.instance;
		}
	}

	/// <summary>
	/// Forwards the flag to the SFSManager found or created in Setup, so Setup must have run first
	/// or SFSmanager is null here.
	/// </summary>
	public void SetManagedDisconnect(bool b)
	{
		this.SFSmanager.SetManagedDisconnect(b);
	}

	private void DumpSFSObjectInfo(string head, SFSObject ob)
	{
	}

	/// <summary>
	/// Reuses an existing scene object named "SFSManager" if it carries the SFSManager component;
	/// otherwise instantiates the prefab from Resources, then takes the SmartFox client from it and
	/// subscribes this object to extension replies and public chat messages.
	/// </summary>
	public void Setup()
	{
		GameObject managerObject = GameObject.Find("SFSManager");
		this.SFSmanager = (managerObject != null) ? managerObject.GetComponent<SFSManager>() : null;
		if (this.SFSmanager == null)
		{
			// Resources.Load returns null if the prefab path is missing, and Instantiate then
			// throws, so the prefab must exist under a Resources folder at "prefabs/SFSManager".
			GameObject newManager = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefabs/SFSManager"));
			this.SFSmanager = newManager.GetComponent<SFSManager>();
			// Instantiate names the copy with a "(Clone)" suffix; renaming it makes the
			// GameObject.Find call above locate it on any later Setup.
			newManager.name = "SFSManager";
		}
		// Every send method in this class goes through sf, so sf must be assigned here before any
		// request is made; Instance uses sf being null as its sign that Setup has not run.
		this.sf = this.SFSmanager.getSmartfox();
		this.sf.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(this.ExtensionResponse));
		this.sf.AddEventListener(SFSEvent.PUBLIC_MESSAGE, new EventListenerDelegate(this.PublicMessageResponse));
	}

	private void ShowServerError(int errcode)
	{
	}

	/// <summary>
	/// Central reply handler: tests "cmd" against known command names in a nested if/else chain and
	/// handles one command per event. The first group of guild notifications and the invite reply
	/// exit before statHold.serverHasResponded is set; nearly every other command passes that
	/// assignment first. Most branches end in return, so code after a branch is not reached for
	/// that command.
	/// </summary>
	public void ExtensionResponse(BaseEvent e)
	{
		// The "as" cast yields null if "cmd" is not a string, in which case no comparison below
		// matches.
		string cmd = e.Params["cmd"] as string;
		// Another guild member came online: shows a guild popup and marks that member online in
		// the local guild list.
		if (cmd == "users.userOnline")
		{
			SFSObject data = (SFSObject)e.Params["params"];
			string userName = data.GetUtfString("name");
			int userID = data.GetInt("userID");
			HexworldMenuManager.Instance.CreateStatusPopup("Guild News!", userName + " is online.", string.Empty, statusPopup.ClickAction.none, 70, -10);
			statHold.userInfo.guildInfo.SetUserOnlineStatus(userID, true);
			return;
		}
		// A guild member went offline: updates the member's online flag only, with no popup.
		if (cmd == "users.userOffline")
		{
			SFSObject data = (SFSObject)e.Params["params"];
			int userID = data.GetInt("userID");
			statHold.userInfo.guildInfo.SetUserOnlineStatus(userID, false);
			return;
		}
		// A new member joined: the popup shows the name, and the member is added to the local
		// guild list as online with the shield count sent by the server.
		if (cmd == "users.userJoined")
		{
			SFSObject data = (SFSObject)e.Params["params"];
			string userName = data.GetUtfString("name");
			int userID = data.GetInt("userID");
			int shields = data.GetInt("shields");
			HexworldMenuManager.Instance.CreateStatusPopup("Guild News!", userName + " has joined the guild.", string.Empty, statusPopup.ClickAction.none, 70, -10);
			statHold.userInfo.guildInfo.UserJoinedGuild(userID, 50, userName, true, shields);
			return;
		}
		// A member left or was removed. The member is always taken out of the local list; when the
		// ID is the local player's own, every menu is closed and the guild data cleared.
		if (cmd == "users.userLeft")
		{
			SFSObject data = (SFSObject)e.Params["params"];
			string userName = data.GetUtfString("name");
			int userID = data.GetInt("userID");
			HexworldMenuManager.Instance.CreateStatusPopup("Guild News!", userName + " has left the guild.", string.Empty, statusPopup.ClickAction.none, 70, -10);
			statHold.userInfo.guildInfo.UserLeftGuild(userID);
			if (statHold.userID == userID)
			{
				HexworldMenuManager.Instance.CloseAllMenus();
				// The popup text reads guildInfo.name before Clear runs on the next line; putting
				// Clear first would show an empty guild name.
				HexworldMenuManager.Instance.OpenErrorPopup("Left guild", "You have been kicked from " + statHold.userInfo.guildInfo.name, 50f, 50f, 1, 0, true);
				statHold.userInfo.guildInfo.Clear();
				return;
			}
		}
		else
		{
			// Reply to GuildSendInvite: the "success" flag picks one of two popups, and nothing
			// else changes.
			if (cmd == "hexworld.sendInviteResponse")
			{
				SFSObject data = (SFSObject)e.Params["params"];
				if (data.GetBool("success"))
				{
					HexworldMenuManager.Instance.OpenErrorPopup(null, "Invite sent!", "The player will be able to view the invite the next time they log-in", 50f, 50f, 1, true, -270);
					return;
				}
				HexworldMenuManager.Instance.OpenErrorPopup(null, "Invite failed", "User not found", 50f, 50f, 1, true, -270);
				return;
			}
			else
			{
				// Reply to getGuildDef: each entry in "def" is a defender unit owned by a guild
				// member. It is rebuilt as a local UnitStruct and stored as gDefender on the guild
				// user whose userID matches the entry's "userID". BattleResult later reads these
				// gDefender IDs to report a borrowed unit.
				if (cmd == "hexworld.getGuildDefResponse")
				{
					SFSObject data = (SFSObject)e.Params["params"];
					SFSArray defenders = (SFSArray)data.GetSFSArray("def");
					if (defenders != null)
					{
						for (int i = 0; i < defenders.Size(); i++)
						{
							SFSObject defender = (SFSObject)defenders.GetSFSObject(i);
							if (defender != null)
							{
								int unitID = defender.GetInt("ID");
								int exp = defender.GetInt("exp");
								string unitName = defender.GetUtfString("name");
								int classID = defender.GetInt("classID");
								int level = defender.GetInt("level");
								int alive = defender.GetInt("alive");
								int weapon = defender.GetInt("w");
								int armour = defender.GetInt("arm");
								int accessory1 = defender.GetInt("a1");
								int accessory2 = defender.GetInt("a2");
								// Negative experience from the server is clamped to 0 before it
								// reaches the UnitStruct constructor.
								if (exp < 0)
								{
									exp = 0;
								}
								// Skills arrive as a comma-separated string of IDs. Parts that
								// fail int.TryParse become 0 but are still added, so "12,x,7"
								// gives [12, 0, 7]; a null or empty string gives an empty list and
								// no passives are unlocked.
								string skillString = defender.GetUtfString("skills");
								List<int> skills = new List<int>();
								if (!string.IsNullOrEmpty(skillString))
								{
									char separator = ',';
									string[] skillParts = skillString.Split(new char[] { separator });
									foreach (string part in skillParts)
									{
										int skillID = 0;
										int.TryParse(part, out skillID);
										skills.Add(skillID);
									}
								}
								int attack = 0;
								int maxHP = 0;
								int skill = 0;
								int defence = 0;
								int range = 0;
								double magic = 0.0;
								double dodge = 0.0;
								double crit = 0.0;
								double weaponHit = 0.0;
								// Bonus stat keys are optional; any key the server omits leaves
								// that stat at 0 in the StatStruct built below.
								if (defender.ContainsKey("att"))
								{
									attack = defender.GetInt("att");
								}
								if (defender.ContainsKey("maxHP"))
								{
									maxHP = defender.GetInt("maxHP");
								}
								if (defender.ContainsKey("def"))
								{
									defence = defender.GetInt("def");
								}
								if (defender.ContainsKey("skill"))
								{
									skill = defender.GetInt("skill");
								}
								if (defender.ContainsKey("range"))
								{
									range = defender.GetInt("range");
								}
								if (defender.ContainsKey("wepHit"))
								{
									weaponHit = defender.GetDouble("wepHit");
								}
								if (defender.ContainsKey("crit"))
								{
									crit = defender.GetDouble("crit");
								}
								if (defender.ContainsKey("dodge"))
								{
									dodge = defender.GetDouble("dodge");
								}
								if (defender.ContainsKey("mag"))
								{
									magic = defender.GetDouble("mag");
								}
								// The bonus stats are attached to the unit after construction
								// rather than passed to the UnitStruct constructor.
								StatStruct bonusStats = new StatStruct(maxHP, attack, defence, 0, skill, 0, range, (float)magic, (float)crit, (float)dodge, (float)weaponHit, 0f);
								UnitStruct unit = new UnitStruct(unitID, unitName, classID, level, exp, weapon, armour, accessory1, accessory2, alive, false);
								unit.bonusStats = bonusStats;
								if (skills != null && skills.Count > 0)
								{
									unit.UnlockPassiveForced(skills);
								}
								// Guild defenders are forced to a healthy, ready state whatever
								// "alive" the server sent: HP is set to 99999, isAlive to 1, and
								// the training and promotion flags are cleared.
								unit.SetHP(99999, 0);
								unit.isAlive = 1;
								unit.isTraining = false;
								unit.isPromoting = false;
								// No break follows a match, so every guild user entry with that
								// userID receives the defender. The entry is read into a local,
								// changed and written back, which is needed when the list holds
								// value-type entries, since the list indexer returns a copy.
								if (statHold.userInfo.guildInfo.users != null)
								{
									for (int k = 0; k < statHold.userInfo.guildInfo.users.Count; k++)
									{
										if (statHold.userInfo.guildInfo.users[k].userID == defender.GetInt("userID"))
										{
											GuildUserStruct guildUser = statHold.userInfo.guildInfo.users[k];
											guildUser.gDefender = unit;
											statHold.userInfo.guildInfo.users[k] = guildUser;
										}
									}
								}
							}
						}
					}
				}
				// Marks the reply that SetupResponseBlocker waits for. It runs for every command
				// that reaches this point, including ones with no branch below, but not for the
				// guild notifications or the invite reply above.
				statHold.serverHasResponded = true;
				// "resources.InProgress" needs nothing beyond the serverHasResponded flag set just
				// above.
				if (cmd == "resources.InProgress")
				{
					return;
				}
				// Reply to UnlockSkillComplete: on success it reports what was spent, applies the
				// new currency totals and finishes the unit's training. On failure the error code
				// goes to ShowServerError.
				if (cmd == "skill.completeSkillResponse")
				{
					SFSObject data = (SFSObject)e.Params["params"];
					SFSObject cur = (SFSObject)data.GetSFSObject("cur");
					if (data.GetBool("success"))
					{
						int silver = 0;
						int gold = 0;
						// A missing key leaves the new total at 0, and the spend for that currency
						// then stays 0. Example: coin 500 and "silver" 300 gives silverSpent 200;
						// without "silver" silverSpent is 0.
						if (cur.ContainsKey("silver"))
						{
							silver = cur.GetInt("silver");
						}
						if (cur.ContainsKey("gold"))
						{
							gold = cur.GetInt("gold");
						}
						int silverSpent = 0;
						int goldSpent = 0;
						if (silver > 0)
						{
							silverSpent = statHold.userCurrency.coin - silver;
						}
						if (gold > 0)
						{
							goldSpent = statHold.userCurrency.gem - gold;
						}
						// Only the gold spend is clamped at 0; a silver total above the local coin
						// count would give a negative silverSpent.
						if (goldSpent < 0)
						{
							goldSpent = 0;
						}
						// The spend is measured against statHold.userCurrency before
						// UpdateCurrency applies the new totals on the next line, so this call has
						// to stay first.
						AnalyticHelper.SendGameEconomyOffer("training", "training_speedup", goldSpent, silverSpent, null, 0, 0, null, true, "train screen", false, null);
						HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
						// FinishTraining receives the unit and the skill-group item ID from the
						// reply; the menus below are then told about the changed unit if they are
						// open.
						statHold.FinishTraining(data.GetInt("unitID"), data.GetInt("sgItemID"));
						// The pre-battle menu is updated two ways, UnitAltered on its root
						// component and ResetList on a child component; each runs only if the
						// object is found by name.
						if (GameObject.Find("prebattleselect menu") != null)
						{
							GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>().UnitAltered(data.GetInt("unitID"), true);
						}
						if (HexworldMenuManager.Instance.allCharMenu != null)
						{
							HexworldMenuManager.Instance.allCharMenu.ResetUnit(data.GetInt("unitID"));
						}
						GameObject menuObject = GameObject.Find("prebattleselect menu");
						if (menuObject != null)
						{
							menuObject.GetComponentInChildren<PreBattleSelectMenu>().ResetList(data.GetInt("unitID"));
						}
						UnitStruct unit = statHold.GetUnitInfoByID(data.GetInt("unitID"));
						HexworldMenuManager.Instance.CreateStatusPopup("Training Complete", string.Concat(new object[]
						{
							Color.yellow,
							unit.name,
							Color.white,
							" has learned a skill"
						}), "tap to view", statusPopup.ClickAction.openHeroMenu, unit.classID, unit.id);
						return;
					}
					this.ShowServerError(data.GetInt("errCode"));
					return;
				}
				else if (cmd == "hexworld.getUnitInfoResponse")
				{
					SFSObject data = (SFSObject)e.Params["params"];
					if (statHold.userUnits != null && statHold.userUnits.Count > 0)
					{
						ISFSArray units = data.GetSFSArray("units");
						for (int k = 0; k < units.Size(); k++)
						{
							ISFSObject unitData = (ISFSObject)units.GetElementAt(k);
							// 999999 is only a placeholder; HP is applied below only when the
							// server actually sent "hp" and the value is positive.
							int hp = 999999;
							bool hasHP = false;
							if (unitData.ContainsKey("hp"))
							{
								hp = unitData.GetInt("hp");
								hasHP = true;
							}
							for (int i = 0; i < statHold.userUnits.Count; i++)
							{
								if (unitData.GetInt("ID") == statHold.userUnits[i].id)
								{
									if (hasHP && hp > 0)
									{
										if (unitData.ContainsKey("hpTime"))
										{
											long healTime = unitData.GetLong("hpTime");
											if (healTime > 0L)
											{
												// HP regained while offline is the unit's heal rate
												// per second times the seconds in "hpTime". Example:
												// rate 2, hpTime 30, hp 40 gives 100. The long is
												// cast to int before multiplying and the product is
												// truncated to int.
												int healed = (int)(formulaHold.GetHPHealPerSec(statHold.userUnits[i]) * (int)healTime);
												hp += healed;
											}
										}
										statHold.SetUnitHP(statHold.userUnits[i].id, hp, 0);
										if (HexworldMenuManager.Instance.allCharMenu != null)
										{
											HexworldMenuManager.Instance.allCharMenu.ResetUnit(statHold.userUnits[i].id);
										}
									}
									// The alive flag changes only when the local and server flags
									// disagree, and the character menu is refreshed only then.
									// Units already in agreement keep their state.
									if (statHold.userUnits[i].isAlive == 1 && unitData.GetInt("alive") == 0)
									{
										statHold.SetUnitAlive(statHold.userUnits[i].id, 0);
										if (HexworldMenuManager.Instance.allCharMenu != null)
										{
											HexworldMenuManager.Instance.allCharMenu.ResetUnit(statHold.userUnits[i].id);
										}
									}
									else if (statHold.userUnits[i].isAlive == 0 && unitData.GetInt("alive") == 1)
									{
										statHold.SetUnitAlive(statHold.userUnits[i].id, 1);
										if (HexworldMenuManager.Instance.allCharMenu != null)
										{
											HexworldMenuManager.Instance.allCharMenu.ResetUnit(statHold.userUnits[i].id);
										}
									}
									// Unit IDs are treated as unique, so the search stops at the
									// first local match.
									break;
								}
							}
						}
						return;
					}
					return;
				}
				else if (cmd == "hexworld.getLatestEventsResponse")
				{
					SFSObject data = (SFSObject)e.Params["params"];
					List<newsStruct> news = new List<newsStruct>();
					SFSArray events = (SFSArray)data.GetSFSArray("userEvents");
					int newBattles = 0;
					for (int j = 0; j < events.Size(); j++)
					{
						string attacker = events.GetSFSObject(j).GetUtfString("attacker");
						string defender = events.GetSFSObject(j).GetUtfString("defender");
						int attackerUserID = events.GetSFSObject(j).GetInt("attackerUserID");
						int userID = events.GetSFSObject(j).GetInt("userID");
						int result = events.GetSFSObject(j).GetInt("result");
						int battleID = events.GetSFSObject(j).GetInt("battleID");
						int stolenCoins = events.GetSFSObject(j).GetInt("stolenCoins");
						int trophiesWon = events.GetSFSObject(j).GetInt("trophiesWon");
						int trophiesLost = events.GetSFSObject(j).GetInt("trophiesLost");
						double elapsedTime = events.GetSFSObject(j).GetLong("elapsedTime");
						if (userID == statHold.userID)
						{
							// The stored ID is raised inside the loop, so a battle counts as new
							// only if it is higher than every earlier one in the list. Example:
							// stored 9 and IDs 10, 12, 11 count 10 and 12 but not 11.
							if (battleID > PlayerData.GetInt("LatestBattleID", 0))
							{
								newBattles++;
								PlayerData.SetInt("LatestBattleID", battleID);
							}
						}
						news.Add(new newsStruct(attacker, defender, trophiesLost, trophiesWon, stolenCoins, result, battleID, userID, attackerUserID, elapsedTime));
					}
					// The news list is delivered only if the multiplayer menu is open; otherwise
					// it is dropped.
					GameObject menuObject = GameObject.Find("multiplayer menu");
					if (menuObject != null)
					{
						menuObject.GetComponent<MultiplayerMenu>().UpdateWithNews(news);
						return;
					}
				}
				else
				{
					// Reply to HealUnitSpeedup: logs the spend, applies the new totals and sets
					// the unit's HP to 999999.
					if (cmd == "hexworld.healUnitSpeedupResponse")
					{
						SFSObject data = (SFSObject)e.Params["params"];
						SFSObject cur = (SFSObject)data.GetSFSObject("cur");
						if (data.GetBool("success"))
						{
							int silverSpent = statHold.userCurrency.coin - cur.GetInt("silver");
							int goldSpent = statHold.userCurrency.gem - cur.GetInt("gold");
							AnalyticHelper.SendGameEconomyOffer("healing", "healing_speedup", goldSpent, silverSpent, null, 0, 0, null, true, "unit screen", false, null);
							int unitID = data.GetInt("unitID");
							HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
							statHold.SetUnitHP(unitID, 999999, 0);
							HexworldMenuManager.Instance.allCharMenu.ResetUnit(unitID);
							return;
						}
					}
					else
					{
						// Reply to the connection check: if a BattleOverHelper object exists it is
						// told the connection is verified. The implicit bool test on a GameObject
						// is Unity's null check.
						if (cmd == "vcr")
						{
							D.Log("VCR received", null);
							if (GameObject.Find("BattleOverHelper"))
							{
								GameObject.Find("BattleOverHelper").GetComponent<BattleOverHelper>().ConnectionVerified();
								return;
							}
						}
						else
						{
							// The server's answers to name changes need no handling, because
							// ChangeAccountName has already updated the UI.
							if (cmd == "hexworld.changeNameResponse" || cmd == "hexworld.changeAccountNameResponse")
							{
								return;
							}
							// Reply to UnlockSkill: on success it sets the "MapTut_002" preference
							// once, logs the spend, applies the new totals and starts the unit's
							// training timer with "collectTime".
							if (cmd == "skill.unlockSkillResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								if (data.GetBool("success"))
								{
									if (UserPrefKeys.GetInt("MapTut_002", 0) == 0)
									{
										UserPrefKeys.SetInt("MapTut_002", 1);
									}
									int skillUpgradeID = data.GetInt("skillUpgradeID");
									int silverSpent = statHold.userCurrency.coin - cur.GetInt("silver");
									int goldSpent = statHold.userCurrency.gem - cur.GetInt("gold");
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									AnalyticHelper.SendGameEconomyOffer("training", "training_start", goldSpent, silverSpent, null, 0, 0, null, true, "character screen", false, null);
									statHold.StartUnitTraining(data.GetInt("unitID"), skillUpgradeID, data.GetInt("collectTime"));
									if (HexworldMenuManager.Instance.allCharMenu != null)
									{
										HexworldMenuManager.Instance.allCharMenu.ResetUnit(data.GetInt("unitID"));
										return;
									}
								}
								else
								{
									this.ShowServerError(data.GetInt("errCode"));
								}
								return;
							}
							// Reply to the hex map load. It restores revive timers, then training
							// timers, then conquered tiles, and calls FinishSetup last so setup
							// completes only after all timers and tiles are in place.
							if (cmd == "hexworld.loadHexMapResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSArray tiles = (SFSArray)data.GetSFSArray("tiles");
								SFSArray churchInProgress = (SFSArray)data.GetSFSArray("churchInProgress");
								SFSArray skillsInProgress = (SFSArray)data.GetSFSArray("skillsInProgress");
								for (int k = 0; k < churchInProgress.Size(); k++)
								{
									// Entries whose "timeLeft" is null are skipped, so those units
									// get neither a timer nor a completed revive.
									if (churchInProgress.GetSFSObject(k).IsNull("timeLeft"))
									{
										continue;
									}
									ISFSObject rezData = (ISFSObject)churchInProgress.GetElementAt(k);
									int timeLeft = (int)rezData.GetLong("timeLeft");
									int unitID = rezData.GetInt("unitID");
									// A negative time means the revive finished while the player
									// was away. ChurchCompleteReviveUnit sends the completion
									// request without a speedup and shows the "Revived" popup, and
									// the unit is marked alive locally at once. Zero or more
									// starts a countdown instead.
									if (timeLeft < 0)
									{
										this.ChurchCompleteReviveUnit(unitID, false);
										statHold.SetUnitAlive(unitID, 1);
									}
									else
									{
										statHold.CreateRezTimer(timeLeft, unitID);
										Dictionary<string, object> revivedInfo = new Dictionary<string, object>();
										revivedInfo.Add("revived", timeLeft);
									}
								}
								for (int k = 0; k < skillsInProgress.Size(); k++)
								{
									if (skillsInProgress.GetSFSObject(k).IsNull("timeLeft"))
									{
										continue;
									}
									ISFSObject trainingData = (ISFSObject)skillsInProgress.GetElementAt(k);
									int skillUpgradeID = trainingData.GetInt("skillUpgradeID");
									int timeLeft = (int)trainingData.GetLong("timeLeft");
									int unitID = trainingData.GetInt("unitID");
									statHold.StartUnitTraining(unitID, skillUpgradeID, timeLeft);
								}
								// Any "isConquered" value above 0 marks the tile; tiles with 0 are
								// left in their current state.
								for (int k = 0; k < tiles.Size(); k++)
								{
									if (tiles.GetSFSObject(k).GetInt("isConquered") > 0)
									{
										Hex hex = HexWorldMainManager.Instance.GetHexByID(tiles.GetSFSObject(k).GetInt("hexID"));
										hex.SetConqured();
									}
								}
								HexWorldMainManager.Instance.FinishSetup();
								return;
							}
							// Reply to BuyLimitedItem. If a PrizeSpinner is open and holds no
							// pending buy reply, the whole event is handed to it and nothing else
							// happens. Otherwise the code grants the key, currency, units and
							// items here and ends with prize-wheel analytics.
							if (cmd == "hexworld.getFItemResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								Dictionary<string, object>[] rewardDicts = new Dictionary<string, object>[1];
								this.DumpSFSObjectInfo("GETFITEMRESPONSE: ", data);
								if (GameObject.Find("PrizeSpinner") != null)
								{
									PrizeSpinner spinner = GameObject.Find("PrizeSpinner").GetComponent<PrizeSpinner>();
									if (spinner.holdBuyResponse == null)
									{
										spinner.ServerResponse_RewardReceived(e);
										return;
									}
								}
								KeyStruct[] newKeys = new KeyStruct[1];
								// Grants one of the key named by "k"; the quantity is always 1.
								newKeys[0] = new KeyStruct(data.GetInt("k"), 1);
								statHold.AddToUserKeys(newKeys);
								int limitedItemID = data.GetInt("id");
								ItemStruct limitedItem = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(limitedItemID).iID);
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								if (cur != null)
								{
									int coinsGained = 0;
									int gemsGained = 0;
									if (cur.ContainsKey("silver"))
									{
										// Gains are new totals minus the local totals. Coins take
										// precedence over gems, so at most one pack popup appears;
										// a pack that raises both shows only the coin popup.
										coinsGained = cur.GetInt("silver") - statHold.userCurrency.coin;
									}
									if (cur.ContainsKey("gold"))
									{
										gemsGained = cur.GetInt("gold") - statHold.userCurrency.gem;
									}
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									if (coinsGained > 0)
									{
										HexworldMenuManager.Instance.OpenErrorPopup(null, "Coin Pack!", "You got " + coinsGained + " coins.", 50f, 50f, 1, true, -900);
									}
									else if (gemsGained > 0)
									{
										HexworldMenuManager.Instance.OpenErrorPopup(null, "Crown Pack!", "You got " + gemsGained + " crowns.", 50f, 50f, 1, true, -900);
									}
								}
								if ((SFSArray)data.GetSFSArray("giveUnits") != null)
								{
									SFSArray giveUnits = (SFSArray)data.GetSFSArray("giveUnits");
									rewardDicts = new Dictionary<string, object>[giveUnits.Size()];
									for (int i = 0; i < giveUnits.Size(); i++)
									{
										ItemStruct unitItem = Database.itemDB.GetItemInfoByID(giveUnits.GetSFSObject(i).GetInt("itemID"));
										int rarity = unitItem.rarity;
										TavernUnitStruct tavernUnit = statHold.GetFromTavID(unitItem.val1);
										if (rarity >= 4)
										{
											string className = Database.classDB.GetClassInfoByID(tavernUnit.classID).name;
											ChatData.SendFoundItemMessage(className);
										}
										if (tavernUnit.weapon > 0)
										{
											statHold.AddToUserInventory(new InvItemStruct(tavernUnit.weapon, 1));
										}
										if (tavernUnit.armour > 0)
										{
											statHold.AddToUserInventory(new InvItemStruct(tavernUnit.armour, 1));
										}
										if (tavernUnit.accessory1 > 0)
										{
											statHold.AddToUserInventory(new InvItemStruct(tavernUnit.accessory1, 1));
										}
										if (tavernUnit.accessory2 > 0)
										{
											statHold.AddToUserInventory(new InvItemStruct(tavernUnit.accessory2, 1));
										}
										UnitStruct newUnit = new UnitStruct(giveUnits.GetSFSObject(i).GetInt("dbid"), tavernUnit.name, tavernUnit.classID, tavernUnit.unitLevel, tavernUnit.exp, tavernUnit.weapon, tavernUnit.armour, tavernUnit.accessory1, tavernUnit.accessory2, 1, false);
										statHold.AddToUserUnits(newUnit);
										HexworldMenuManager.Instance.allCharMenu.AddNewUnit(newUnit.id);
										string unitName = newUnit.name;
										int unitID = newUnit.id;
										int classID = newUnit.classID;
										ClassStruct classInfo = Database.classDB.GetClassInfoByID(newUnit.classID);
										kongPackResource unitResource = new kongPackResource();
										unitResource.resource_subtype = Database.classDB.unitRanks[classInfo.rank] + " " + classInfo.name + " lv" + statHold.GetCappedLevel(newUnit.exp, classInfo.rank);
										unitResource.resource_type = "unit";
										unitResource.resource_quantity = 1;
										unitResource.delay_seconds = 0;
										rewardDicts[i] = unitResource.toDict();
										HexworldMenuManager.Instance.OpenStoreRewardPopup(-10, unitID, unitName, classID, rarity, 50f, 50f, 1, true);
										return;
									}
								}
								SFSObject giveItems = (SFSObject)data.GetSFSObject("giveItems");
								if (giveItems != null)
								{
									// The keys of "giveItems" are item IDs written as strings and
									// each value holds a quantity "q". int.Parse throws a
									// FormatException on a key that is not numeric.
									string[] itemKeys = giveItems.GetKeys();
									List<ItemStruct> rewardItems = new List<ItemStruct>();
									rewardDicts = new Dictionary<string, object>[itemKeys.Length];
									for (int l = 0; l < itemKeys.Length; l++)
									{
										int itemID = int.Parse(itemKeys[l]);
										int quantity = ((SFSObject)giveItems.GetSFSObject(itemKeys[l])).GetInt("q");
										InvItemStruct invItem = new InvItemStruct(itemID, quantity);
										statHold.AddToUserInventory(invItem);
										ItemStruct item = invItem.item;
										kongPackResource itemResource = new kongPackResource();
										itemResource.resource_subtype = string.Concat(new object[]
										{
											"lv: ",
											item.level,
											" ",
											item.name,
											" rarity:",
											item.rarity
										});
										itemResource.resource_type = "item";
										itemResource.resource_quantity = invItem.quantity;
										itemResource.delay_seconds = 0;
										rewardDicts[l] = itemResource.toDict();
										if (itemID == 4)
										{
											ChatData.SendFoundItemMessage("M. King stone");
										}
										if (itemID == 5)
										{
											ChatData.SendFoundItemMessage("C. King stone");
										}
										// The reward popup lists one entry per unit of quantity,
										// so item 7 with "q" 3 appears three times.
										for (int m = 0; m < quantity; m++)
										{
											rewardItems.Add(Database.itemDB.GetItemInfoByID(itemID));
										}
									}
									HexworldMenuManager.Instance.OpenStoreRewardItemPopup(rewardItems, -10, true, limitedItem.name);
								}
								// Analytics are sent only if event 26 is active and one of its
								// wheel prizes has this limited item's ID; the loop stops at the
								// first match.
								if (EventManager.GetEventID(26) > 0)
								{
									EventManager.EventObject eventInfo = EventManager.GetEventInfo(EventManager.GetEventID(26));
									if (eventInfo.prizes.Length > 0)
									{
										EventManager.wheelPrize[] prizes = eventInfo.prizes;
										for (int i = 0; i < prizes.Length; i++)
										{
											if (prizes[i].LIID == limitedItemID)
											{
												string analyticName = "limited item received";
												ItemStruct prizeItem = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(limitedItemID).iID);
												AnalyticHelper.SendGameEconomyOffer(analyticName, prizeItem.name, 0, 0, null, 0, 0, null, true, "Prize Wheel", false, rewardDicts);
												return;
											}
										}
										return;
									}
								}
							}
							else if (cmd == "hexworld.battleOverResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								this.DumpSFSObjectInfo("battleOverResponse:", data);
								// Clearing "UnsentBattleData" records that the server has accepted
								// the result.
								PlayerPrefs.SetString("UnsentBattleData", string.Empty);
								// Currency is written straight into statHold only on a victory; a
								// loss leaves the local totals as they were.
								if (BattleOverData.wasVictory == 1)
								{
									statHold.userCurrency.coin = cur.GetInt("silver");
									statHold.userCurrency.gem = cur.GetInt("gold");
								}
								// Every dead unit on team 0 gets a church revive request.
								// ChurchStartReviveUnit itself skips a unit that is alive and has
								// no revive in progress.
								foreach (BattleOverCharResult charResult in BattleOverData.charResults)
								{
									if (charResult.isAlive == 0 && charResult.teamID == 0)
									{
										ServerManager.Instance.ChurchStartReviveUnit(charResult.id);
									}
								}
								// Quest reward items are added only if the server reports success,
								// the battle was won and a quest ID is set.
								if (data.GetBool("success") && BattleOverData.wasVictory == 1 && BattleOverData.completedQuestID > 0)
								{
									QuestRewardStructs questRewards = questDB.GetQuestRewards(BattleOverData.completedQuestID);
									if (questRewards.rewardItems != null && questRewards.rewardItems.Count > 0)
									{
										foreach (InvItemStruct rewardItem in questRewards.rewardItems)
										{
											statHold.AddToUserInventory(rewardItem);
										}
									}
								}
								SFSObject mpData = (SFSObject)data.GetSFSObject("mp");
								int coinReward = 0;
								int newTrophies = 0;
								// Trophy math for a multiplayer battle. A win adds
								// "winnerTrophies" to "oldTrophyCount" and a loss subtracts
								// "losingTrophies"; without "oldTrophyCount" the base is 0.
								// Example: old 120, win 15 gives 135; loss 10 gives 110.
								if (BattleOverData.mutliplayerBattleID > 0 && mpData != null)
								{
									int oldTrophies = 0;
									if (mpData.GetSFSObject("reward").ContainsKey("oldTrophyCount"))
									{
										oldTrophies = mpData.GetSFSObject("reward").GetInt("oldTrophyCount");
									}
									newTrophies = oldTrophies;
									if (BattleOverData.wasVictory == 1)
									{
										// The coin figure for analytics is the multiplayer reward
										// plus any coins picked up in battle, which is the same
										// sum BattleResult sent to the server before its cap.
										coinReward = BattleLoadData.multiCoinReward;
										if (BattleOverData.numCoinsEarned > 0 && BattleOverData.wasVictory == 1)
										{
											coinReward += BattleOverData.numCoinsEarned;
										}
										newTrophies = oldTrophies + mpData.GetSFSObject("reward").GetInt("winnerTrophies");
									}
									else
									{
										newTrophies = oldTrophies - mpData.GetSFSObject("reward").GetInt("losingTrophies");
									}
									BattleOverData.battleCoins = cur.GetInt("silver");
									BattleOverData.battleGold = cur.GetInt("gold");
									statHold.SetUserShield(newTrophies);
									Notifications.push(BattleLoadData.multiOppID, statHold.userID, 1);
									statHold.userJson.pvpRef = 0;
									statHold.ForceAllUnitOvrRecalc();
									// The rating is taken from statHold.userInfo.trophies and read
									// back from PlayerData. A zero or negative rating is reported
									// as null instead of a number.
									PlayerData.SetInt("leaderboard_rating", statHold.userInfo.trophies);
									int rating = PlayerData.GetInt("leaderboard_rating", 0);
									if (rating <= 0)
									{
										A.addCommonData("leaderboard_rating", null);
									}
									else
									{
										A.addCommonData("leaderboard_rating", rating);
									}
								}
								// Battle length in milliseconds from timeStarted to now; 95
								// seconds gives 95000.
								DateTime now = DateTime.Now;
								TimeSpan elapsed = now - BattleOverData.timeStarted;
								double totalSeconds = elapsed.TotalSeconds;
								double elapsedMs = totalSeconds * 1000.0;
								int enemyHP = 0;
								int allyHP = 0;
								int allyDeaths = 0;
								// HP left is totalled per team (team 1 enemies, team 0 allies),
								// and dead allies are counted, for the analytics calls below.
								if (BattleOverData.charResults != null)
								{
									foreach (BattleOverCharResult result in BattleOverData.charResults)
									{
										if (result.teamID == 1)
										{
											enemyHP += result.corehp;
										}
										else if (result.teamID == 0)
										{
											allyHP += result.corehp;
											if (result.isAlive <= 0)
											{
												allyDeaths++;
											}
										}
									}
								}
								// A multiplayerBattleID of 0 or less marks a quest battle,
								// reported as "pve" with the quest's coin reward. Otherwise the
								// battle is reported as "pvp" with the opponent ID and the trophy
								// position change.
								if (BattleOverData.mutliplayerBattleID <= 0)
								{
									bool isVictory = false;
									if (BattleOverData.wasVictory == 1)
									{
										isVictory = true;
									}
									AnalyticHelper.SendBattleOver(BattleLoadData.battleGUID, "pve", null, isVictory, hexBattleInfoDB.GetMapName(BattleLoadData.mapID), BattleOverData.completedQuestID, BattleLoadData.pveMastery, false, false, elapsedMs, "normal", 0, 0, 0f, questDB.GetQuestByID(BattleOverData.completedQuestID).rewardCoin, BattleOverData.numCoinsEarned, null, 0f, 0, null, BattleOverData.battleTurns, statHold.teamOvr, statHold.attacker_num_heroes, allyDeaths, statHold.attacker_begin_total_health, allyHP, statHold.defender_team_overall, statHold.defenders_num_heroes, statHold.defenders_num_deaths, statHold.defender_start_total_health, enemyHP);
								}
								else
								{
									// Position change runs from the trophies held before the
									// battle to the current count, within the division of the
									// current count.
									int positionChange = multiplayerDB.GetPositionChange(statHold.holdPreTrophies, statHold.userInfo.trophies, multiplayerDB.GetDivision(statHold.userInfo.trophies).ID);
									bool isVictory = false;
									if (BattleOverData.wasVictory == 1)
									{
										isVictory = true;
									}
									AnalyticHelper.SendBattleOver(BattleLoadData.battleGUID, "pvp", BattleLoadData.multiOppID.ToString(), isVictory, hexBattleInfoDB.GetMapName(BattleLoadData.mapID), 0, 0, statHold.lastBattWasRevenge, true, elapsedMs, "normal", 0, 0, positionChange, coinReward, BattleOverData.numCoinsEarned, null, 0f, 0, null, BattleOverData.battleTurns, statHold.teamOvr, statHold.attacker_num_heroes, allyDeaths, statHold.attacker_begin_total_health, allyHP, statHold.defender_team_overall, statHold.defenders_num_heroes, statHold.defenders_num_deaths, statHold.defender_start_total_health, enemyHP);
									if (BattleOverData.wasVictory == 1)
									{
										PlayerData.SetInt("num_pvp_won", PlayerData.GetInt("num_pvp_won", 0) + 1);
										A.addCommonData("num_pvp_won", PlayerData.GetInt("num_pvp_won", 0));
										int pvpWon = PlayerData.GetInt("num_pvp_won", 0);
										// Achievement progress is a whole percentage of 5, 50 and
										// 250 wins, not capped at 100. Example: 3 wins give 60, 6
										// and 1; 10 wins give 200 for the first.
										int percent = (int)((float)pvpWon / 5f * 100f);
										achievementHelper.CheckAchs(18, percent);
										percent = (int)((float)pvpWon / 50f * 100f);
										achievementHelper.CheckAchs(19, percent);
										percent = (int)((float)pvpWon / 250f * 100f);
										achievementHelper.CheckAchs(20, percent);
									}
								}
								// A won quest battle is not finished yet: battleResponseGiven
								// stays false and CompleteQuest is sent, and the
								// completeQuestResponse branch sets it true. Any other battle is
								// marked answered here.
								if (BattleOverData.wasVictory == 1 && BattleOverData.completedQuestID > 0)
								{
									PlayerData.SetInt("num_pve_won", PlayerData.GetInt("num_pve_won", 0) + 1);
									A.addCommonData("num_pve_won", PlayerData.GetInt("num_pve_won", 0));
									statHold.battleResponseGiven = false;
									this.CompleteQuest(BattleOverData.completedQuestID);
									return;
								}
								statHold.battleResponseGiven = true;
								return;
							}
							else if (cmd == "hexworld.speedUpResponse")
							{
								// This reply is only logged; the game state is not changed.
								D.LogWarning("HEX WORLD SPEED RESPONSE..              SHOULD   NOT   BE  CALLLED", null);
							}
							else if (cmd == "church.completeReviveResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								if (data.GetBool("success"))
								{
									int goldSpent = statHold.userCurrency.gem - cur.GetInt("gold");
									Notifications.cancelAllLocalNotifications();
									AnalyticHelper.SendGameEconomyOffer("revive", "revive_speedup", goldSpent, 0, null, 0, 0, null, true, "rez tab", false, null);
									statHold.SetUnitAlive(data.GetInt("unitID"), 1);
									if (GameObject.Find("prebattleselect menu") != null)
									{
										GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>().UnitAltered(data.GetInt("unitID"), true);
									}
									if (HexworldMenuManager.Instance.allCharMenu != null)
									{
										HexworldMenuManager.Instance.allCharMenu.ResetUnit(data.GetInt("unitID"));
									}
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									return;
								}
								this.ShowServerError(data.GetInt("errCode"));
								return;
							}
							else if (cmd == "church.reviveResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								if (data.GetBool("success"))
								{
									if (cur != null)
									{
										HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									}
									statHold.CreateRezTimer(-10, data.GetInt("unitID"));
									if (HexworldMenuManager.Instance.allCharMenu != null)
									{
										HexworldMenuManager.Instance.allCharMenu.ResetUnit(data.GetInt("unitID"));
										return;
									}
								}
							}
							else if (cmd == "crafting.startResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								this.DumpSFSObjectInfo("crafting.startResponse", data);
								if (data.GetBool("success"))
								{
									SFSObject cur = (SFSObject)data.GetSFSObject("cur");
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									SFSObject completeResponse = (SFSObject)data.GetSFSObject("completeResponse");
									if (completeResponse.GetBool("success"))
									{
										statHold.AddToUserInventory(new InvItemStruct(completeResponse.GetInt("itemID"), 1));
										// At most three inputs are removed, one call per list
										// entry, so a recipe needing [11, 11, 30] removes item 11
										// twice and item 30 once.
										List<int> needItems = gemrecipeDB.GetRecipeNeedItems(data.GetInt("rID"));
										if (needItems.Count >= 1)
										{
											statHold.RemoveFromInventory(needItems[0]);
										}
										if (needItems.Count >= 2)
										{
											statHold.RemoveFromInventory(needItems[1]);
										}
										if (needItems.Count >= 3)
										{
											statHold.RemoveFromInventory(needItems[2]);
										}
										List<ItemStruct> craftedItems = new List<ItemStruct>();
										craftedItems.Add(itemDB.GetItemInfoByID(completeResponse.GetInt("itemID")));
										HexworldMenuManager.Instance.OpenStoreRewardItemPopup(craftedItems, -10, false, "Crafting Success!");
										if (GameObject.Find("UI46_CraftingMenu") != null)
										{
											GameObject.Find("UI46_CraftingMenu").GetComponent<UI46_CraftingMenu>().Setup();
											return;
										}
									}
								}
								else
								{
									this.ShowServerError(data.GetInt("errCode"));
								}
							}
							else if (cmd == "hexworld.buyItemResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								this.DumpSFSObjectInfo("hexworld.buyItemResponse: ", data);
								bool newPlayerPack = false;
								if (data.GetBool("success"))
								{
									int itemID = 0;
									int storeItemID = data.GetInt("storeItemID");
									itemID = storeDB.GetItemID(storeItemID);
									storeDB.StoreImport storeItem = storeDB.GetStoreItem(storeItemID);
									// Store item 876 sets the newPlayerPack flag and both stored
									// flags; the flag suppresses the unit popup and the item popup
									// and shows a fixed pack popup instead.
									if (storeItemID == 876)
									{
										newPlayerPack = true;
										UserPrefKeys.SetInt("newplayerPackBought", 1);
										statHold.newPlayPackBought = true;
									}
									ItemStruct boughtItem = itemDB.GetItemInfoByID(itemID);
									// Items of category 9 with a positive val1 are logged as coin
									// packs, with val1 in the offer name.
									if (boughtItem.val1 > 0 && boughtItem.category == 9)
									{
										kongPackResource coinPackResource = new kongPackResource();
										coinPackResource.resource_subtype = "Coin Pack_" + boughtItem.val1;
										coinPackResource.resource_type = "Coin Pack";
										coinPackResource.resource_quantity = 1;
										coinPackResource.delay_seconds = 0;
										Dictionary<string, object>[] coinPackDicts = new Dictionary<string, object>[1];
										coinPackDicts[0] = coinPackResource.toDict();
										AnalyticHelper.SendGameEconomyOffer("store item bought", "Coin Pack_" + boughtItem.val1, storeItem.goldCost, storeItem.silverCost, null, 0, boughtItem.val1, null, true, "store menu", ServerManager.lastItemWasGachaItem, coinPackDicts);
									}
									string unitName = string.Empty;
									int unitClassID = 0;
									int unitID = 0;
									int rarity = 0;
									// Rarity starts at 1 when no unit is granted. With several
									// units, the name, ID, class and rarity used by the popup are
									// those of the last unit in the list.
									rarity = 1;
									Dictionary<string, object>[] rewardDicts;
									if ((SFSArray)data.GetSFSArray("giveUnits") != null)
									{
										SFSArray giveUnits = (SFSArray)data.GetSFSArray("giveUnits");
										rewardDicts = new Dictionary<string, object>[giveUnits.Size()];
										for (int i = 0; i < giveUnits.Size(); i++)
										{
											ItemStruct unitItem = itemDB.GetItemInfoByID(giveUnits.GetSFSObject(i).GetInt("itemID"));
											rarity = unitItem.rarity;
											TavernUnitStruct tavernUnit = statHold.GetFromTavID(unitItem.val1);
											if (rarity >= 4)
											{
												string className = Database.classDB.GetClassInfoByID(tavernUnit.classID).name;
												ChatData.SendFoundItemMessage(className);
											}
											// A granted unit's equipment goes into the inventory
											// as separate items before the unit itself is added,
											// for each slot with an ID above 0.
											if (tavernUnit.weapon > 0)
											{
												statHold.AddToUserInventory(new InvItemStruct(tavernUnit.weapon, 1));
											}
											if (tavernUnit.armour > 0)
											{
												statHold.AddToUserInventory(new InvItemStruct(tavernUnit.armour, 1));
											}
											if (tavernUnit.accessory1 > 0)
											{
												statHold.AddToUserInventory(new InvItemStruct(tavernUnit.accessory1, 1));
											}
											if (tavernUnit.accessory2 > 0)
											{
												statHold.AddToUserInventory(new InvItemStruct(tavernUnit.accessory2, 1));
											}
											UnitStruct newUnit = new UnitStruct(giveUnits.GetSFSObject(i).GetInt("dbid"), tavernUnit.name, tavernUnit.classID, tavernUnit.unitLevel, tavernUnit.exp, tavernUnit.weapon, tavernUnit.armour, tavernUnit.accessory1, tavernUnit.accessory2, 1, false);
											statHold.AddToUserUnits(newUnit);
											HexworldMenuManager.Instance.allCharMenu.AddNewUnit(newUnit.id);
											unitName = newUnit.name;
											unitID = newUnit.id;
											unitClassID = newUnit.classID;
											ClassStruct classInfo = Database.classDB.GetClassInfoByID(newUnit.classID);
											kongPackResource unitResource = new kongPackResource();
											unitResource.resource_subtype = Database.classDB.unitRanks[classInfo.rank] + " " + classInfo.name + " lv" + statHold.GetCappedLevel(newUnit.exp, classInfo.rank);
											unitResource.resource_type = "unit";
											unitResource.resource_quantity = 1;
											unitResource.delay_seconds = 0;
											rewardDicts[i] = unitResource.toDict();
										}
										string analyticName = "store item bought";
										ItemStruct storeItemInfo = itemDB.GetItemInfoByID(storeDB.GetStoreItem(storeItemID).itemID);
										AnalyticHelper.SendGameEconomyOffer(analyticName, storeItemInfo.name, storeDB.GetStoreItem(storeItemID).goldCost, storeDB.GetStoreItem(storeItemID).silverCost, null, 0, 0, null, true, "store menu", ServerManager.lastItemWasGachaItem, rewardDicts);
									}
									if (!string.IsNullOrEmpty(unitName) && !newPlayerPack)
									{
										bool useGachaPopup = false;
										// The gacha style of reward popup is chosen if the store
										// ID is one of the event-controlled SKUs or the purchase
										// was started as a gacha buy.
										if (storeDB.eventControlledSkus.ContainsValue(storeItemID) || ServerManager.lastItemWasGachaItem)
										{
											useGachaPopup = true;
										}
										HexworldMenuManager.Instance.OpenStoreRewardPopup(storeItemID, unitID, unitName, unitClassID, rarity, 50f, 50f, 1, useGachaPopup);
									}
									SFSObject giveItems = (SFSObject)data.GetSFSObject("giveItems");
									bool unitCapBought = false;
									if (giveItems != null)
									{
										string[] itemKeys = giveItems.GetKeys();
										List<ItemStruct> rewardItems = new List<ItemStruct>();
										rewardDicts = new Dictionary<string, object>[itemKeys.Length];
										for (int i = 0; i < itemKeys.Length; i++)
										{
											int invItemID = int.Parse(itemKeys[i]);
											int quantity = ((SFSObject)giveItems.GetSFSObject(itemKeys[i])).GetInt("q");
											InvItemStruct invItem = new InvItemStruct(invItemID, quantity);
											statHold.AddToUserInventory(invItem);
											ItemStruct item = invItem.item;
											kongPackResource itemResource = new kongPackResource();
											itemResource.resource_subtype = string.Concat(new object[]
											{
												"lv: ",
												item.level,
												" ",
												item.name,
												" rarity:",
												item.rarity
											});
											itemResource.resource_type = "item";
											itemResource.resource_quantity = invItem.quantity;
											itemResource.delay_seconds = 0;
											rewardDicts[i] = itemResource.toDict();
											// A category 12 item among the rewards sets
											// unitCapBought. That switches the ending from the
											// item popup to the hero cap refresh handled further
											// down.
											for (int m = 0; m < quantity; m++)
											{
												ItemStruct rewardItemInfo = itemDB.GetItemInfoByID(invItemID);
												if (rewardItemInfo.category == 12)
												{
													unitCapBought = true;
												}
												rewardItems.Add(itemDB.GetItemInfoByID(invItemID));
											}
											if (invItemID == 4)
											{
												ChatData.SendFoundItemMessage("M. King stone");
											}
											if (invItemID == 5)
											{
												ChatData.SendFoundItemMessage("C. King stone");
											}
										}
										if (!unitCapBought)
										{
											string offerName = string.Empty;
											ItemStruct offerItem = itemDB.GetItemInfoByID(storeDB.GetStoreItem(storeItemID).itemID);
											if (offerItem.category == 9)
											{
												offerName = "Coin_Pack";
											}
											else
											{
												ItemStruct namedItem = itemDB.GetItemInfoByID(storeDB.GetStoreItem(storeItemID).itemID);
												offerName = namedItem.name;
											}
											AnalyticHelper.SendGameEconomyOffer("store item bought", offerName, storeDB.GetStoreItem(storeItemID).goldCost, storeDB.GetStoreItem(storeItemID).silverCost, null, 0, 0, null, true, "store menu", ServerManager.lastItemWasGachaItem, rewardDicts);
											// Only one receiver handles the item rewards: the
											// prize spinner for the spin store ID, else the full
											// inventory menu for category 15 items, else the
											// reward popup.
											if (GameObject.Find("PrizeSpinner") != null && storeItemID == EventManager.spinStoreID)
											{
												GameObject.Find("PrizeSpinner").GetComponent<PrizeSpinner>().ServerResponse_Buy();
											}
											else if (GameObject.Find("full inventory menu") != null && boughtItem.category == 15)
											{
												GameObject.Find("full inventory menu").GetComponent<FullInventoryMenu>().TestUpgradeItemResponse();
											}
											else if (!newPlayerPack && !unitCapBought)
											{
												HexworldMenuManager.Instance.OpenStoreRewardItemPopup(rewardItems, storeItemID, ServerManager.lastItemWasGachaItem, string.Empty);
											}
										}
									}
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									if (newPlayerPack)
									{
										HexworldMenuManager.Instance.OpenErrorPopup("New Pack Purchased!", " -Level 15 Paladin Recruit \n -750 Crowns \n -3000 Coins", 50f, 50f, 1, 0, true);
									}
									if (unitCapBought)
									{
										statHold.CalculateNewHeroCap();
										string capName = "unitCap boost bought";
										ItemStruct capItem = itemDB.GetItemInfoByID(storeDB.GetStoreItem(storeItemID).itemID);
										AnalyticHelper.SendGameEconomyOffer(capName, capItem.name, storeDB.GetStoreItem(storeItemID).goldCost, storeDB.GetStoreItem(storeItemID).silverCost, null, 0, 0, null, true, "unitCap boost menu", ServerManager.lastItemWasGachaItem, null);
										HexworldMenuManager.Instance.allCharMenu.ReOpen();
										if (GameObject.Find("addUnitCap menu") != null)
										{
											GameObject.Find("addUnitCap menu").GetComponent<AddUnitCapMenu>().Setup();
										}
									}
								}
								else
								{
									this.ShowServerError(data.GetInt("errCode"));
								}
								// Cleared on every buy reply, so the gacha flag set by
								// StoreBuyItem applies to one purchase only.
								ServerManager.lastItemWasGachaItem = false;
								if (GameObject.Find("ChristmasBuyMenu") != null)
								{
									GameObject.Find("ChristmasBuyMenu").GetComponentInChildren<ChristmasBuyMenu>().UpdateTokenText();
								}
							}
							else if (cmd == "hexworld.sellItemResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								SFSObject cur = (SFSObject)data.GetSFSObject("cur");
								if (data.GetBool("success"))
								{
									int itemID = data.GetInt("storeItemID");
									int remaining = 1;
									int quantity = 1;
									if (data.ContainsKey("q"))
									{
										remaining = data.GetInt("q");
										quantity = data.GetInt("q");
									}
									if (itemID > 0)
									{
										itemID = storeDB.GetItemID(itemID);
										while (0 < remaining)
										{
											statHold.RemoveFromInventory(itemID);
											remaining--;
										}
									}
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
									if (HexworldMenuManager.Instance.allCharMenu != null && HexworldMenuManager.Instance.allCharMenu.subMenu.GetComponentInChildren<AllItem>() != null)
									{
										HexworldMenuManager.Instance.allCharMenu.subMenu.GetComponentInChildren<AllItem>().LoopAroundReset();
									}
									if (GameObject.Find("full inventory menu") != null)
									{
										// SellSuccess receives the mapped item ID when the store
										// ID was positive and the raw value otherwise.
										GameObject.Find("full inventory menu").GetComponentInChildren<FullInventoryMenu>().SellSuccess(itemID, quantity);
									}
									if (GameObject.Find("HalloweenBuyMenu") != null)
									{
										GameObject.Find("HalloweenBuyMenu").GetComponentInChildren<HalloweenBuy>().UpdateTokenText();
									}
									if (GameObject.Find("ChristmasBuyMenu") != null)
									{
										GameObject.Find("ChristmasBuyMenu").GetComponentInChildren<ChristmasBuyMenu>().UpdateTokenText();
									}
									// The spin check compares the original store item ID from the
									// reply, not the mapped item ID.
									if (data.GetInt("storeItemID") == EventManager.spinStoreID && GameObject.Find("PrizeSpinner") != null)
									{
										GameObject.Find("PrizeSpinner").GetComponent<PrizeSpinner>().ServerResponse_SoldSpin();
									}
								}
							}
							else if (cmd == "hexworld.buyAttackShieldResponse")
							{
								SFSObject data = (SFSObject)e.Params["params"];
								if (data.GetBool("success"))
								{
									HexworldMenuManager.Instance.OpenErrorPopup("Fortified!", "Safe for " + data.GetInt("shieldHours") + " hours!", 50f, 50f, 1, 0, true);
									SFSObject cur = (SFSObject)data.GetSFSObject("cur");
									HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
								}
							}
							else
							{
								if (cmd == "hexworld.saveUnitEquipmentResponse")
								{
									return;
								}
								// Reply to CompleteQuest: records tutorial progress for quests 1
								// to 3, stores the new currency, sends a quest analytics event,
								// and may add a reward unit. It then refreshes active quests and
								// finally marks the battle reply as handled.
								if (cmd == "hexworld.completeQuestResponse")
								{
									SFSObject data = (SFSObject)e.Params["params"];
									if (data.GetBool("success"))
									{
										// Each tutorial flag is written only if it is not already
										// set, so repeated completions leave it at 1.
										if (BattleOverData.completedQuestID == 1 && UserPrefKeys.GetInt("tutorial_batt_001", 0) <= 0)
										{
											UserPrefKeys.SetInt("tutorial_batt_001", 1);
										}
										if (BattleOverData.completedQuestID == 2 && UserPrefKeys.GetInt("tutorial_batt_002", 0) <= 0)
										{
											UserPrefKeys.SetInt("tutorial_batt_002", 1);
										}
										if (BattleOverData.completedQuestID == 3 && UserPrefKeys.GetInt("tutorial_batt_003", 0) <= 0)
										{
											UserPrefKeys.SetInt("tutorial_batt_003", 1);
										}
										SFSObject cur = (SFSObject)data.GetSFSObject("cur");
										int newUnitID = data.GetInt("newUnitID");
										int questID = data.GetInt("questID");
										statHold.userCurrency.coin = cur.GetInt("silver");
										statHold.userCurrency.gem = cur.GetInt("gold");
										QuestStruct quest = Database.questDB.GetQuestByID(questID);
										Dictionary<string, object> questEvent = new Dictionary<string, object>();
										questEvent.Add("quest_id", questID);
										questEvent.Add("quest_name", quest.title);
										questEvent.Add("did_complete", true);
										questEvent.Add("soft_currency_won", quest.rewardCoin);
										questEvent.Add("hard_currency_won", quest.rewardGem);
										questEvent.Add("resource_won_set_id", null);
										A.addEvent("quest_state", questEvent);
										// Reward units are added only when the server assigned a
										// unit ID. That ID replaces the template's own, the level
										// argument is 0, and the template's equipment is added to
										// the inventory first.
										if (newUnitID > 0)
										{
											QuestRewardStructs questRewards = Database.questDB.GetQuestRewards(questID);
											if (questRewards.rewardUnit != null && questRewards.rewardUnit.Count > 0)
											{
												foreach (UnitStruct rewardUnit in questRewards.rewardUnit)
												{
													if (rewardUnit.itemW > 0)
													{
														statHold.AddToUserInventory(new InvItemStruct(rewardUnit.itemW, 1));
													}
													if (rewardUnit.itemArm > 0)
													{
														statHold.AddToUserInventory(new InvItemStruct(rewardUnit.itemArm, 1));
													}
													if (rewardUnit.itemA1 > 0)
													{
														statHold.AddToUserInventory(new InvItemStruct(rewardUnit.itemA1, 1));
													}
													if (rewardUnit.itemA2 > 0)
													{
														statHold.AddToUserInventory(new InvItemStruct(rewardUnit.itemA2, 1));
													}
													UnitStruct newUnit = new UnitStruct(newUnitID, rewardUnit.name, rewardUnit.classID, 0, rewardUnit.exp, rewardUnit.itemW, rewardUnit.itemArm, rewardUnit.itemA1, rewardUnit.itemA2, rewardUnit.isAlive, false);
													statHold.AddToUserUnits(newUnit);
												}
											}
										}
										statHold.UpdateActiveQuests();
										// Pairs with battleOverResponse, which left this flag
										// false when it sent CompleteQuest.
										statHold.battleResponseGiven = true;
										return;
									}
								}
								else if (cmd == "hexworld.startFusionResponse")
								{
									SFSObject data = (SFSObject)e.Params["params"];
									if (data.GetBool("success"))
									{
										SFSObject cur = (SFSObject)data.GetSFSObject("cur");
										int silverSpent = statHold.userCurrency.coin - cur.GetInt("silver");
										int goldSpent = statHold.userCurrency.gem - cur.GetInt("gold");
										HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
										// Without "mod" the fusion time multiplier stays 1.
										float timeMod = 1f;
										if (data.ContainsKey("mod"))
										{
											timeMod = data.GetFloat("mod");
										}
										statHold.FuseStarted(data.GetInt("unitID"), data.GetInt("unitID2"), data.GetInt("time"), timeMod);
										GameObject.Find("fuse menu").GetComponent<FuseMenu>().ServerFuseResult(true);
										statHold.ProgressionComplete(data.GetInt("unitID"), true);
										string secondUnit = string.Empty + data.GetInt("unitID2");
										AnalyticHelper.SendGameEconomyOffer("fuse", "fuse_start", goldSpent, silverSpent, secondUnit, 0, 0, null, true, "fuse menu", false, null);
										return;
									}
									this.ShowServerError(data.GetInt("errCode"));
									return;
								}
								else
								{
									// Reply to a completed crown purchase; either "success" or
									// "successful" counts as success. Crowns gained are the new
									// gold minus local gems, floored at 0, and are logged only
									// when positive.
									if (cmd == "hexworld.goldPurchasedResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										SFSObject cur = (SFSObject)data.GetSFSObject("cur");
										if (data.GetBool("success") || data.GetBool("successful"))
										{
											int goldGained = 0;
											goldGained = cur.GetInt("gold") - statHold.userCurrency.gem;
											if (goldGained < 0)
											{
												goldGained = 0;
											}
											if (goldGained > 0)
											{
												AnalyticHelper.SendGameEconomyOffer("Gold bought", "gold", 0, 0, null, goldGained, 0, null, true, "IAP", false, null);
											}
											HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
											// Google purchases: GoldPurchaseGoogle stored the
											// attempt ID and the catalogue item before sending.
											// Here the transaction is logged, the item's USD price
											// is added to the stored running total, and both
											// fields are cleared. Example: 4.99 on top of 9.99
											// stores 14.98.
											if (ServerManager.currPurchaseID != null && ServerManager.currGooPurchaseItem != null)
											{
												Dictionary<string, object> iapEvent = new Dictionary<string, object>();
												iapEvent.Add("iap_attempt_id", ServerManager.currPurchaseID);
												iapEvent.Add("hard_currency_change", ServerManager.currGooPurchaseItem.gold);
												iapEvent.Add("soft_currency_change", 0);
												iapEvent.Add("other_resources_change", null);
												iapEvent.Add("type", "Crown Pack");
												iapEvent.Add("real_currency_type", "USD");
												iapEvent.Add("real_currency_cost", ServerManager.currGooPurchaseItem.usd);
												iapEvent.Add("sku", ServerManager.currGooPurchaseItem.sku);
												iapEvent.Add("discount_percent", null);
												iapEvent.Add("context_of_offer", null);
												float previousSpent = PlayerData.GetFloat("total_spent_in_usd", 0f);
												float totalSpent = previousSpent + ServerManager.currGooPurchaseItem.usd;
												PlayerData.SetFloat("total_spent_in_usd", totalSpent);
												A.addCommonData("total_spent_in_usd", PlayerData.GetFloat("total_spent_in_usd", 0f));
												A.addEvent("iap_transactions", iapEvent);
												KongManager.Instance.trackPurchase(ServerManager.currGooPurchaseItem.sku, 1);
												HexworldMenuManager.Instance.OpenErrorPopup("Purchase Success!", "You bought: " + ServerManager.currGooPurchaseItem.gold + " crowns.", 50f, 50f, 1, 0, true);
												ServerManager.currGooPurchaseItem = null;
												ServerManager.currPurchaseID = null;
											}
											else
											{
												// Without a stored Google item, a failure event is
												// logged with whatever attempt ID is stored, and
												// both Google fields are cleared.
												Dictionary<string, object> failEvent = new Dictionary<string, object>();
												failEvent.Add("iap_attempt_id", ServerManager.currPurchaseID);
												failEvent.Add("fail_reason", "goldPurchasedResponse failed");
												A.addEvent("iap_fails", failEvent);
												ServerManager.currGooPurchaseItem = null;
												ServerManager.currPurchaseID = null;
											}
											if (ServerManager.currPurchaseID != null && ServerManager.currApplePurchase != null && IAP.Instance != null && Application.platform != RuntimePlatform.Android)
											{
												Dictionary<string, object> appleEvent = new Dictionary<string, object>();
												appleEvent.Add("iap_attempt_id", ServerManager.currPurchaseID);
												appleEvent.Add("hard_currency_change", ServerManager.currApplePurchase.gold);
												appleEvent.Add("soft_currency_change", 0);
												appleEvent.Add("other_resources_change", null);
												appleEvent.Add("type", "Crown Pack");
												appleEvent.Add("real_currency_type", "USD");
												appleEvent.Add("real_currency_cost", ServerManager.currApplePurchase.usd);
												appleEvent.Add("sku", ServerManager.currApplePurchase.sku);
												appleEvent.Add("discount_percent", null);
												appleEvent.Add("context_of_offer", null);
												float previousAppleSpent = PlayerData.GetFloat("total_spent_in_usd", 0f);
												float appleTotal = previousAppleSpent + ServerManager.currApplePurchase.usd;
												PlayerData.SetFloat("total_spent_in_usd", appleTotal);
												A.addCommonData("total_spent_in_usd", PlayerData.GetFloat("total_spent_in_usd", 0f));
												A.addEvent("iap_transactions", appleEvent);
												KongManager.Instance.trackPurchase(ServerManager.currApplePurchase.sku, 1);
												HexworldMenuManager.Instance.OpenErrorPopup("Purchase Success!", "You bought: " + ServerManager.currApplePurchase.gold + " crowns.", 50f, 50f, 1, 0, true);
												ServerManager.currPurchaseID = null;
												ServerManager.currApplePurchase = null;
												return;
											}
										}
										else
										{
											// A failed purchase logs the failure and clears the
											// Apple item and the attempt ID, so a later reply
											// cannot reuse them.
											Dictionary<string, object> failEvent = new Dictionary<string, object>();
											failEvent.Add("iap_attempt_id", ServerManager.currPurchaseID);
											failEvent.Add("fail_reason", "goldPurchasedResponse failed");
											A.addEvent("iap_fails", failEvent);
											ServerManager.currApplePurchase = null;
											ServerManager.currPurchaseID = null;
											return;
										}
									}
									else if (cmd == "hexworld.updateCurResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										SFSObject cur = (SFSObject)data.GetSFSObject("cur");
										int goldGained = 0;
										goldGained = cur.GetInt("gold") - statHold.userCurrency.gem;
										if (goldGained < 0)
										{
											goldGained = 0;
										}
										if (goldGained > 0)
										{
											AnalyticHelper.SendGameEconomyOffer("Gold bought", "gold", 0, 0, null, goldGained, 0, null, true, "IAP", false, null);
										}
										HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
										return;
									}
									else if (cmd == "hexworld.startPromotionResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										if (data.GetBool("success"))
										{
											int classID = statHold.GetUnitInfoByID(data.GetInt("unitID")).classID;
											int rank = classDB.GetClassInfoByID(classID).rank;
											if (rank == 2)
											{
												achievementHelper.CheckAchs(7, -10);
											}
											if (rank == 3)
											{
												achievementHelper.CheckAchs(8, -10);
											}
											if (rank == 4)
											{
												achievementHelper.CheckAchs(9, -10);
											}
											if (rank == 5)
											{
												achievementHelper.CheckAchs(10, -10);
											}
											statHold.PromotionStarted(data.GetInt("unitID"), data.GetInt("classID"), data.GetInt("time"));
											GameObject.Find("Promote menu").GetComponent<PromoteMenu>().ServerResult(true);
											return;
										}
										this.ShowServerError(data.GetInt("errCode"));
										return;
									}
									else if (cmd == "hexworld.completeProgressionResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										if (data.GetBool("success"))
										{
											UserPrefKeys.SetInt("promoteTutorial", 1);
											PlayerData.SetInt("promoteTutorial", 1);
											SFSObject cur = (SFSObject)data.GetSFSObject("cur");
											HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
											statHold.ProgressionComplete(data.GetInt("unitID"), false);
											Notifications.cancelAllLocalNotifications();
											// The unit and its rank name are read after
											// ProgressionComplete has run, so the popup uses the
											// unit's data as it is after completion.
											UnitStruct unit = statHold.GetUnitInfoByID(data.GetInt("unitID"));
											string rankName = classDB.unitRanks[classDB.GetClassInfoByID(unit.classID).rank];
											HexworldMenuManager.Instance.CreateStatusPopup("Promoted", string.Concat(new object[]
											{
												Color.yellow,
												unit.name,
												Color.white,
												" has reached ",
												rankName,
												" rank!"
											}), "tap to view", statusPopup.ClickAction.openHeroMenu, unit.classID, unit.id);
											if (GameObject.Find("prebattleselect menu") != null)
											{
												GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>().UnitAltered(data.GetInt("unitID"), true);
											}
											return;
										}
										this.ShowServerError(data.GetInt("errCode"));
										return;
									}
									else if (cmd == "hexworld.attackPlayerResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										if (data.GetBool("success"))
										{
											if (HexworldMenuManager.Instance.currentMenu == "prebattleselect menu")
											{
												GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>().StartMultiFight(data.GetInt("battleID"));
												return;
											}
										}
										else if (data.GetInt("errCode") == 1)
										{
											HexworldMenuManager.Instance.OpenErrorPopup("Cannot fight!", "This user is under protection.", 50f, 50f, 1, 0, true);
											return;
										}
										else
										{
											this.ShowServerError(data.GetInt("errCode"));
											return;
										}
									}
									else if (cmd == "hexworld.getMatchMakingOpponentResponse")
									{
										SFSObject data = (SFSObject)e.Params["params"];
										if (data.GetBool("success"))
										{
											SFSObject cur = (SFSObject)data.GetSFSObject("cur");
											HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
											int opponentID = data.GetInt("opponentID");
											// While event 19 is active, an opponent whose ID
											// equals valentineForcePVPID is not stored as the last
											// opponent and is left out of the history. With the
											// event inactive, both are always updated.
											if (EventManager.GetEventID(19) > 0 && EventManager.valentineForcePVPID != opponentID)
											{
												statHold.userJson.pvpLUID = opponentID;
											}
											else if (EventManager.GetEventID(19) <= 0)
											{
												statHold.userJson.pvpLUID = opponentID;
											}
											SFSArray units = (SFSArray)data.GetSFSArray("units");
											SFSArray defaultUnits = null;
											if (data.ContainsKey("defaultUnits"))
											{
												defaultUnits = (SFSArray)data.GetSFSArray("defaultUnits");
											}
											List<int> defaultIDs = new List<int>();
											if (defaultUnits != null)
											{
												for (int i = 0; i < defaultUnits.Size(); i++)
												{
													defaultIDs.Add(defaultUnits.GetSFSObject(i).GetInt("userUnitID"));
												}
											}
											if (EventManager.valentineForcePVPID != opponentID && EventManager.GetEventID(19) > 0)
											{
												statHold.AddMultiHistory(opponentID);
											}
											else if (EventManager.GetEventID(19) <= 0)
											{
												statHold.AddMultiHistory(opponentID);
											}
											List<UnitStruct> opponentUnits = new List<UnitStruct>();
											for (int j = 0; j < units.Size(); j++)
											{
												int unitID = units.GetSFSObject(j).GetInt("ID");
												int exp = units.GetSFSObject(j).GetInt("exp");
												if (exp < 0)
												{
													exp = 0;
												}
												string unitName = units.GetSFSObject(j).GetUtfString("name");
												int classID = units.GetSFSObject(j).GetInt("classID");
												int level = units.GetSFSObject(j).GetInt("level");
												// Only negative levels are raised to 1, and levels
												// above 20 become 20. Example: -3 becomes 1, 0 stays
												// 0, and 25 becomes 20.
												if (level < 0)
												{
													level = 1;
												}
												if (level > 20)
												{
													level = 20;
												}
												int alive = units.GetSFSObject(j).GetInt("alive");
												int weapon = units.GetSFSObject(j).GetInt("w");
												int armour = units.GetSFSObject(j).GetInt("arm");
												int accessory1 = units.GetSFSObject(j).GetInt("a1");
												int accessory2 = units.GetSFSObject(j).GetInt("a2");
												// Negative equipment IDs become 0, the value the
												// save code treats as an empty slot.
												if (weapon < 0)
												{
													weapon = 0;
												}
												if (armour < 0)
												{
													armour = 0;
												}
												if (accessory1 < 0)
												{
													accessory1 = 0;
												}
												if (accessory2 < 0)
												{
													accessory2 = 0;
												}
												string skillString = units.GetSFSObject(j).GetUtfString("skills");
												List<int> skills = new List<int>();
												if (!string.IsNullOrEmpty(skillString))
												{
													char separator = ',';
													string[] skillParts = skillString.Split(new char[] { separator });
													foreach (string part in skillParts)
													{
														int skillID = 0;
														int.TryParse(part, out skillID);
														skills.Add(skillID);
													}
												}
												int attack = 0;
												int maxHP = 0;
												int skill = 0;
												int defence = 0;
												int range = 0;
												double magic = 0.0;
												double dodge = 0.0;
												double crit = 0.0;
												double weaponHit = 0.0;
												if (units.GetSFSObject(j).ContainsKey("att"))
												{
													attack = units.GetSFSObject(j).GetInt("att");
												}
												if (units.GetSFSObject(j).ContainsKey("maxHP"))
												{
													maxHP = units.GetSFSObject(j).GetInt("maxHP");
												}
												if (units.GetSFSObject(j).ContainsKey("def"))
												{
													defence = units.GetSFSObject(j).GetInt("def");
												}
												if (units.GetSFSObject(j).ContainsKey("skill"))
												{
													skill = units.GetSFSObject(j).GetInt("skill");
												}
												if (units.GetSFSObject(j).ContainsKey("range"))
												{
													range = units.GetSFSObject(j).GetInt("range");
												}
												if (units.GetSFSObject(j).ContainsKey("wepHit"))
												{
													weaponHit = units.GetSFSObject(j).GetDouble("wepHit");
												}
												if (units.GetSFSObject(j).ContainsKey("crit"))
												{
													crit = units.GetSFSObject(j).GetDouble("crit");
												}
												if (units.GetSFSObject(j).ContainsKey("dodge"))
												{
													dodge = units.GetSFSObject(j).GetDouble("dodge");
												}
												if (units.GetSFSObject(j).ContainsKey("mag"))
												{
													magic = units.GetSFSObject(j).GetDouble("mag");
												}
												// Every bonus stat is clamped to be non-negative,
												// unlike the guild defender parsing, which keeps
												// negative values.
												if (attack < 0)
												{
													attack = 0;
												}
												if (maxHP < 0)
												{
													maxHP = 0;
												}
												if (defence < 0)
												{
													defence = 0;
												}
												if (skill < 0)
												{
													skill = 0;
												}
												if (range < 0)
												{
													range = 0;
												}
												if (weaponHit < 0.0)
												{
													weaponHit = 0.0;
												}
												if (crit < 0.0)
												{
													crit = 0.0;
												}
												if (dodge < 0.0)
												{
													dodge = 0.0;
												}
												if (magic < 0.0)
												{
													magic = 0.0;
												}
												StatStruct bonusStats = new StatStruct(maxHP, attack, defence, 0, skill, 0, range, (float)magic, (float)crit, (float)dodge, (float)weaponHit, 0f);
												UnitStruct unit = new UnitStruct(unitID, unitName, classID, level, exp, weapon, armour, accessory1, accessory2, alive, false);
												unit.bonusStats = bonusStats;
												if (skills != null && skills.Count > 0)
												{
													unit.UnlockPassiveForced(skills);
												}
												opponentUnits.Add(unit);
											}
											// Team selection: units flagged as defaults come
											// first, in server order. Only if fewer than six were
											// picked and the opponent owns at least six units are
											// non-defaults added to fill up to six. Example: 8
											// units, 2 defaults gives those 2 plus the first 4
											// others; 5 units with 2 defaults gives a team of 2.
											List<UnitStruct> team = new List<UnitStruct>();
											foreach (UnitStruct opponentUnit in opponentUnits)
											{
												if (team.Count >= 6)
												{
													break;
												}
												if (defaultIDs.Contains(opponentUnit.id))
												{
													// The unit is copied into a local before SetName, so
													// the filtered name is kept on the team's entry.
													UnitStruct chosen = opponentUnit;
													chosen.SetName(BadwordsFilter.CheckForBadWords(opponentUnit.name));
													team.Add(chosen);
												}
											}
											if (team.Count < 6 && opponentUnits.Count >= 6)
											{
												for (int j = 0; j < opponentUnits.Count; j++)
												{
													if (team.Count >= 6)
													{
														break;
													}
													if (!defaultIDs.Contains(opponentUnits[j].id))
													{
														UnitStruct filler = opponentUnits[j];
														filler.SetName(BadwordsFilter.CheckForBadWords(filler.name));
														team.Add(filler);
													}
												}
											}
											string displayName = data.GetSFSObject("userInfo").GetUtfString("displayname");
											int trophies = data.GetSFSObject("userInfo").GetInt("numTrophies");
											int silver = data.GetSFSObject("oppCur").GetInt("silver");
											SFSArray gaeaStones = (SFSArray)data.GetSFSArray("gaeaStones");
											// The opponent's displayed stone count is the length
											// of the "gaeaStones" array.
											UserInfo opponentInfo = new UserInfo(displayName, silver, trophies, gaeaStones.Size(), default(GuildInfoStruct));
											if (HexworldMenuManager.Instance.currentMenu == "multiBattle")
											{
												GameObject.Find("multiBattle").GetComponent<MultiplayerBattle>().MatchFound(opponentID, team, opponentInfo);
											}
											// Saving the user JSON after every match sends the
											// pvpLUID just stored to the server.
											ServerManager.Instance.SendUserJson();
											return;
										}
									}
									else
									{
										if (cmd == "hexworld.changeGuildRankResponse")
										{
											return;
										}
										// Reply to GuildCreate: on success the guild settings held
										// in GuildStathold.holdGInfo become the player's guild,
										// with the server's ID and join code. The player is the
										// only member at rank 1; holdGInfo is cleared only after
										// its values have been taken.
										if (cmd == "hexworld.createGuildResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success"))
											{
												ISFSObject cur = data.GetSFSObject("cur");
												HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
												statHold.userInfo.guildInfo = GuildStathold.holdGInfo;
												statHold.userInfo.guildInfo.guildID = data.GetInt("guildID");
												statHold.userInfo.guildInfo.joinCode = data.GetInt("joinCode");
												statHold.userInfo.guildInfo.users = new List<GuildUserStruct>();
												statHold.userInfo.guildInfo.users.Add(new GuildUserStruct(statHold.userID, statHold.userInfo.displayName, 1, true, statHold.userInfo.trophies, 0));
												GuildStathold.holdGInfo.Clear();
												HexworldMenuManager.Instance.OpenGuildmenu_main();
												return;
											}
											// The error codes from 1 to 6 each get their own popup
											// text; any other code shows nothing.
											if (data.GetInt("errCode") == 1)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Cannot create!", "You're already in a guild!", 50f, 50f, 1, 0, true);
												return;
											}
											if (data.GetInt("errCode") == 2)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Cannot create!", "Invalid Guild name", 50f, 50f, 1, 0, true);
												return;
											}
											if (data.GetInt("errCode") == 3)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Cannot create!", "Minimum trophies is invalid", 50f, 50f, 1, 0, true);
												return;
											}
											if (data.GetInt("errCode") == 4)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Cannot create!", "Max guild size is invalid", 50f, 50f, 1, 0, true);
												return;
											}
											if (data.GetInt("errCode") == 5)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Cannot create!", "Error 6000", 50f, 50f, 1, 0, true);
												return;
											}
											if (data.GetInt("errCode") == 6)
											{
												HexworldMenuManager.Instance.OpenErrorPopup("Error after creation!", "Error 6001", 50f, 50f, 1, 0, true);
												return;
											}
										}
										else if (cmd == "hexworld.setDefaultUnitsResponse")
										{
											if (!statHold.UserHasKey(2043))
											{
												this.addClientKey(2043, 1);
												return;
											}
										}
										else if (cmd == "hexworld.getGuildInfoResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success"))
											{
												if (data.GetSFSObject("guildInfo") == null || data.GetSFSObject("guildInfo").GetUtfString("guildName") == null)
												{
													HexworldMenuManager.Instance.OpenErrorPopup(null, "Search failed!", "Guild not found!", 50f, 50f, 1, true, 0);
													return;
												}
												if (statHold.userInfo.guildInfo.guildID > 0)
												{
													GuildInfoStruct guildInfo = default(GuildInfoStruct);
													guildInfo.name = data.GetSFSObject("guildInfo").GetUtfString("guildName");
													guildInfo.guildID = data.GetSFSObject("guildInfo").GetInt("guildID");
													guildInfo.joinCode = data.GetSFSObject("guildInfo").GetInt("joinCode");
													guildInfo.maxSize = data.GetSFSObject("guildInfo").GetInt("maxSize");
													guildInfo.isPublic = data.GetSFSObject("guildInfo").GetBool("public");
													guildInfo.iconID = data.GetSFSObject("guildInfo").GetInt("icon");
													guildInfo.minTrophies = data.GetSFSObject("guildInfo").GetInt("minT");
													guildInfo.desc = data.GetSFSObject("guildInfo").GetUtfString("desc");
													// Event kills and points are kept from the stored
													// guild only when the reply has the same guild ID;
													// otherwise they start at their defaults.
													if (guildInfo.guildID == statHold.userInfo.guildInfo.guildID)
													{
														guildInfo.eventKills = statHold.userInfo.guildInfo.eventKills;
														guildInfo.eventPoints = statHold.userInfo.guildInfo.eventPoints;
													}
													statHold.userInfo.guildInfo = guildInfo;
													statHold.userInfo.guildInfo.users = new List<GuildUserStruct>();
													if (data.GetSFSObject("guildInfo").GetSFSArray("members") != null)
													{
														SFSArray members = (SFSArray)data.GetSFSObject("guildInfo").GetSFSArray("members");
														for (int i = 0; i < members.Size(); i++)
														{
															SFSObject member = (SFSObject)members.GetSFSObject(i);
															GuildUserStruct guildUser = new GuildUserStruct();
															guildUser.name = member.GetUtfString("name");
															guildUser.rank = member.GetInt("rank");
															guildUser.userID = member.GetInt("userID");
															guildUser.online = member.GetBool("online");
															guildUser.shields = member.GetInt("shields");
															guildUser.power = member.GetInt("power");
															// The local player's entry is always shown as
															// online, and its rank is copied to the guild-level
															// rank field.
															if (guildUser.userID == statHold.userID)
															{
																guildUser.online = true;
																statHold.userInfo.guildInfo.rank = guildUser.rank;
															}
															statHold.userInfo.guildInfo.users.Add(guildUser);
														}
														return;
													}
												}
												else if (GameObject.Find("guildBrowse search menu") != null)
												{
													GuildInfoStruct searchedGuild = default(GuildInfoStruct);
													searchedGuild.name = data.GetSFSObject("guildInfo").GetUtfString("guildName");
													searchedGuild.guildID = data.GetSFSObject("guildInfo").GetInt("guildID");
													searchedGuild.joinCode = data.GetSFSObject("guildInfo").GetInt("joinCode");
													searchedGuild.maxSize = data.GetSFSObject("guildInfo").GetInt("maxSize");
													searchedGuild.isPublic = data.GetSFSObject("guildInfo").GetBool("public");
													searchedGuild.iconID = data.GetSFSObject("guildInfo").GetInt("icon");
													searchedGuild.minTrophies = data.GetSFSObject("guildInfo").GetInt("minT");
													searchedGuild.desc = data.GetSFSObject("guildInfo").GetUtfString("desc");
													int memberCount = 0;
													if (data.GetSFSObject("guildInfo").GetSFSArray("members") != null)
													{
														memberCount = data.GetSFSObject("guildInfo").GetSFSArray("members").Size();
													}
													GameObject.Find("guildBrowse search menu").GetComponent<Guildmenu_browse_search>().SearchGuildResponse(searchedGuild, memberCount);
													return;
												}
											}
										}
										else if (cmd == "hexworld.acceptInviteResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success"))
											{
												HexworldMenuManager.Instance.CloseAllMenus();
												statHold.userInfo.guildInfo.guildID = data.GetInt("guildID");
												if (data.GetSFSObject("guildInfo") != null)
												{
													SFSObject guildData = (SFSObject)data.GetSFSObject("guildInfo");
													if (guildData != null)
													{
														GuildInfoStruct guildInfo = new GuildInfoStruct(guildData.GetInt("guildID"), 0, guildData.GetInt("icon"), guildData.GetInt("maxSize"), guildData.GetInt("minT"), guildData.GetInt("joinCode"), guildData.GetUtfString("desc"), guildData.GetBool("public"), guildData.GetUtfString("guildName"), 0, 0);
														statHold.userInfo.guildInfo = guildInfo;
														if (guildData.GetSFSArray("members") != null)
														{
															SFSArray members = (SFSArray)guildData.GetSFSArray("members");
															for (int i = 0; i < members.Size(); i++)
															{
																SFSObject member = (SFSObject)members.GetSFSObject(i);
																GuildUserStruct guildUser = new GuildUserStruct();
																guildUser.name = member.GetUtfString("name");
																guildUser.rank = member.GetInt("rank");
																guildUser.userID = member.GetInt("userID");
																guildUser.online = member.GetBool("online");
																if (guildUser.userID == statHold.userID)
																{
																	guildUser.online = true;
																	statHold.userInfo.guildInfo.rank = guildUser.rank;
																}
																statHold.userInfo.guildInfo.users.Add(guildUser);
															}
														}
														HexworldMenuManager.Instance.OpenGuildmenu_main();
														return;
													}
												}
											}
											else
											{
												if (data.GetInt("errCode") == 3)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "You don't have enough trophies!", 50f, 50f, 1, 0, true);
													return;
												}
												if (data.GetInt("errCode") == 2)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "Guild is full", 50f, 50f, 1, 0, true);
													return;
												}
												if (data.GetInt("errCode") == 1 || data.GetInt("errCode") == 6)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "Already in a guild", 50f, 50f, 1, 0, true);
													return;
												}
											}
										}
										else if (cmd == "hexworld.joinGuildResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success"))
											{
												HexworldMenuManager.Instance.CloseAllMenus();
												statHold.userInfo.guildInfo.guildID = data.GetInt("guildID");
												if (data.GetSFSObject("guildInfo") != null)
												{
													SFSObject guildData = (SFSObject)data.GetSFSObject("guildInfo");
													if (guildData != null)
													{
														GuildInfoStruct guildInfo = new GuildInfoStruct(guildData.GetInt("guildID"), 0, guildData.GetInt("icon"), guildData.GetInt("maxSize"), guildData.GetInt("minT"), guildData.GetInt("joinCode"), guildData.GetUtfString("desc"), guildData.GetBool("public"), guildData.GetUtfString("guildName"), 0, 0);
														statHold.userInfo.guildInfo = guildInfo;
														if (guildData.GetSFSArray("members") != null)
														{
															SFSArray members = (SFSArray)guildData.GetSFSArray("members");
															for (int i = 0; i < members.Size(); i++)
															{
																SFSObject member = (SFSObject)members.GetSFSObject(i);
																GuildUserStruct guildUser = new GuildUserStruct();
																guildUser.name = member.GetUtfString("name");
																guildUser.rank = member.GetInt("rank");
																guildUser.userID = member.GetInt("userID");
																guildUser.online = member.GetBool("online");
																guildUser.shields = member.GetInt("shields");
																guildUser.power = member.GetInt("power");
																if (guildUser.userID == statHold.userID)
																{
																	guildUser.online = true;
																	statHold.userInfo.guildInfo.rank = guildUser.rank;
																}
																statHold.userInfo.guildInfo.users.Add(guildUser);
															}
														}
														HexworldMenuManager.Instance.OpenGuildmenu_main();
														return;
													}
												}
											}
											else
											{
												if (data.GetInt("errCode") == 3)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "You don't have enough trophies!", 50f, 50f, 1, 0, true);
													return;
												}
												if (data.GetInt("errCode") == 2)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "Guild is full", 50f, 50f, 1, 0, true);
													return;
												}
												if (data.GetInt("errCode") == 1 || data.GetInt("errCode") == 6)
												{
													HexworldMenuManager.Instance.OpenErrorPopup("Cannot Join!", "Already in a guild", 50f, 50f, 1, 0, true);
													return;
												}
											}
										}
										else if (cmd == "hexworld.leaveGuildResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success"))
											{
												statHold.userInfo.guildInfo.guildID = -10;
												statHold.userInfo.guildInfo.name = string.Empty;
												statHold.userInfo.guildInfo.Clear();
												HexworldMenuManager.Instance.CloseAllMenus();
												HexworldMenuManager.Instance.OpenErrorPopup("Success", "You have left the guild", 50f, 50f, 1, 0, true);
												return;
											}
										}
										else if (cmd == "hexworld.updateGuildSettingsResponse")
										{
											if (HexworldMenuManager.Instance.currentMenu == "guildmain menu")
											{
												HexworldMenuManager.Instance.OpenGuildmenu_main();
												return;
											}
										}
										else if (cmd == "hexworld.postGuildMessageResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success") && HexworldMenuManager.Instance.currentMenu == "guildmain menu")
											{
												HexworldMenuManager.Instance.OpenGuildmenu_main();
												return;
											}
										}
										else if (cmd == "hexworld.getGuildMessagesResponse")
										{
											SFSObject data = (SFSObject)e.Params["params"];
											if (data.GetBool("success") && HexworldMenuManager.Instance.currentMenu == "guildmain menu" && data.GetSFSArray("msgData") != null)
											{
												SFSArray messageData = (SFSArray)data.GetSFSArray("msgData");
												List<GuildMessage> messages = new List<GuildMessage>();
												for (int i = 0; i < messageData.Size(); i++)
												{
													SFSObject messageObject = (SFSObject)messageData.GetSFSObject(i);
													GuildMessage message = new GuildMessage(messageObject.GetUtfString("message"), messageObject.GetInt("rank"), messageObject.GetUtfString("displayName"), messageObject.GetInt("userID"), messageObject.GetLong("minsAgo"));
													messages.Add(message);
												}
												if (GameObject.Find("guildmain menu") != null)
												{
													GameObject.Find("guildmain menu").GetComponent<Guildmenu_main>().GuildMessagesReceied(messages);
													return;
												}
											}
										}
										else
										{
											// Reply to CollectCastleGold. It logs the collected
											// coins and, if the coin total rose, plays a floating
											// number, a sound and particle effects on the collect
											// button. Then it applies the new currency and stamps
											// the collect time.
											if (cmd == "hexworld.collectFreeCoinsResponse")
											{
												ISFSObject data = (ISFSObject)e.Params["params"];
												if (data != null)
												{
													ISFSObject cur = data.GetSFSObject("cur");
													if (cur != null)
													{
														int silver = cur.GetInt("silver");
														int gold = cur.GetInt("gold");
														int freeCoins = data.GetInt("freeCoins");
														AnalyticHelper.SendGameEconomyOffer("castle collect", "castle gold", 0, 0, null, 0, freeCoins, null, false, "castle collect screen", false, null);
														if (silver > 0)
														{
															int coinsGained = silver - statHold.userCurrency.coin;
															if (coinsGained > 0)
															{
																// The particle burst is capped at 100, so 250 coins
																// emit 100 particles and 40 coins emit 40.
																int emitCount = coinsGained;
																if (emitCount > 100)
																{
																	emitCount = 100;
																}
																GameObject collectButton = GameObject.Find("CastleCollectButton");
																if (collectButton != null)
																{
																	HexworldMenuManager.Instance.CreateScrollingTextMenu(collectButton.transform.position, 0f, 0f, coinsGained.ToString(), 6f, Color.yellow, 0.5f, 75f, "none");
																	ParticleSystem[] particles = collectButton.GetComponentsInChildren<ParticleSystem>();
																	if (particles != null)
																	{
																		// Integer division by 4 sets the threshold above
																		// which the extra star and sparkle effects play.
																		int bigCollect = CastleCollectPopup.MaxCoins(370f, 25f, 0.81f) / 4;
																		for (int i = 0; i < particles.Length; i++)
																		{
																			if (particles[i] != null)
																			{
																				// The collect sound is played once for each non-null
																				// particle system on the button.
																				BattleSFXManager.Instance.playClip(hexSoundsDB.GetClip(hexSoundsDB.SoundNames.hex_collect_gold));
																				string particleName = particles[i].gameObject.name;
																				if (particleName != null)
																				{
																					// In this switch, continue moves the for loop to the
																					// next particle system. So "coin_effect" only
																					// bursts, and "basicStars" only schedules the
																					// delayed emit; other systems fall through to the
																					// big-collect check.
																					switch (particleName)
																					{
																					case "coin_effect":
																						particles[i].enableEmission = true;
																						particles[i].emissionRate = 0f;
																						particles[i].playbackSpeed = 3f;
																						particles[i].Emit(emitCount);
																						continue;
																					case "basicStars":
																						if (coinsGained >= bigCollect)
																						{
																							// Invoke finds the method by its name string, so
																							// renaming DelayedCoinEmit makes this call silently
																							// do nothing.
																							base.Invoke("DelayedCoinEmit", 0.2f);
																						}
																						continue;
																					}
																				}
																				if (coinsGained >= bigCollect)
																				{
																					particles[i].enableEmission = true;
																					particles[i].Play();
																				}
																			}
																		}
																	}
																}
															}
														}
														HexWorldMainManager.Instance.UIref.UpdateCurrency(silver, gold);
														CastleCollect.LastCollect = DateTime.Now.ToTimeStamp();
													}
												}
											}
											else if (cmd == "hexworld.buyGachaResponse")
											{
												SFSObject data = (SFSObject)e.Params["params"];
												this.DumpSFSObjectInfo("gacha response", data);
												if (data.GetBool("success"))
												{
													ISFSObject cur = data.GetSFSObject("cur");
													if (cur != null)
													{
														HexWorldMainManager.Instance.UIref.UpdateCurrency(cur.GetInt("silver"), cur.GetInt("gold"));
													}
													int keyID = data.GetInt("giveKey");
													if (keyID != 0)
													{
														if (!statHold.UserHasKey(keyID))
														{
															statHold.AddToUserKey(new KeyStruct(keyID, 1));
														}
														else
														{
															KeyStruct userKey = statHold.GetUserKey(keyID);
															userKey.quantity++;
															statHold.AddToUserKey(userKey);
														}
													}
													if (GameObject.Find("TrueGacha") != null)
													{
														GameObject.Find("TrueGacha").GetComponentInChildren<TrueGatcha>().Success(keyID, data);
													}
													else
													{
														// If the gacha view is not open it is opened first
														// and searched for again; if it still cannot be
														// found, the result is not shown.
														HexworldMenuManager.Instance.OpenTrueGacha();
														if (GameObject.Find("TrueGacha") != null)
														{
															GameObject.Find("TrueGacha").GetComponentInChildren<TrueGatcha>().Success(keyID, data);
														}
													}
												}
												else
												{
													this.ShowServerError(data.GetInt("errCode"));
												}
											}
											else if (cmd == "hexworld.consumeItemResponse")
											{
												SFSObject data = (SFSObject)e.Params["params"];
												if (data != null && data.GetBool("success"))
												{
													int itemID = data.GetInt("itemID");
													// Item 2944 restores HP to 999999 for every unit
													// that is alive and neither promoting nor training,
													// refreshing open menus for each one.
													if (itemID == 2944)
													{
														PreBattleSelectMenu preBattleMenu = null;
														if (GameObject.Find("prebattleselect menu") != null)
														{
															preBattleMenu = GameObject.Find("prebattleselect menu").GetComponent<PreBattleSelectMenu>();
														}
														for (int i = 0; i < statHold.userUnits.Count; i++)
														{
															if (statHold.userUnits[i].isAlive == 1)
															{
																if (!statHold.userUnits[i].isPromoting)
																{
																	if (!statHold.userUnits[i].isTraining)
																	{
																		statHold.SetUnitHP(statHold.userUnits[i].id, 999999, 0);
																		if (preBattleMenu != null)
																		{
																			preBattleMenu.UnitAltered(statHold.userUnits[i].id, true);
																		}
																		if (HexworldMenuManager.Instance.allCharMenu != null)
																		{
																			HexworldMenuManager.Instance.allCharMenu.ResetUnit(statHold.userUnits[i].id);
																		}
																	}
																}
															}
														}
													}
													// One copy of the consumed item is removed whatever
													// its ID. The full inventory menu is reopened only
													// if it was open, to show the change.
													statHold.RemoveFromInventory(itemID);
													if (GameObject.Find("full inventory menu") != null)
													{
														HexworldMenuManager.Instance.OpenFullInvMenu();
													}
													HexworldMenuManager.Instance.RefreshMenus();
												}
											}
											else if (cmd == "hexworld.guildIMReceived")
											{
												SFSObject data = (SFSObject)e.Params["params"];
												if (data != null && ChatData.currentChatMenu != null)
												{
													int senderID = data.GetInt("userID");
													// Guild messages carrying the local player's own
													// userID are dropped.
													if (senderID != statHold.userID)
													{
														ChatData.currentChatMenu.ReceiveGuildMessage(data.GetUtfString("n"), data.GetUtfString("msg"), senderID);
													}
												}
											}
											else if (cmd == "hexworld.joinChatRoomResponse")
											{
												SFSObject data = (SFSObject)e.Params["params"];
												this.DumpSFSObjectInfo(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> JOIN CHAT ROOM: ", data);
												if (data != null)
												{
													bool success = data.GetBool("success");
													if (success)
													{
														int roomID = data.GetInt("roomID");
														statHold.chatRoom = roomID;
														if (ChatData.currentChatMenu != null)
														{
															ChatData.currentChatMenu.EnablePublicChat();
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Public chat listener registered in Setup. Messages are dropped when the sender is missing,
	/// is the local user or no chat menu is open.
	/// </summary>
	public void PublicMessageResponse(BaseEvent e)
	{
		if (e != null)
		{
			SFSUser sender = (SFSUser)e.Params["sender"];
			if (sender != null && !sender.IsItMe && ChatData.currentChatMenu != null)
			{
				string message = e.Params["message"] as string;
				ChatData.currentChatMenu.ReceivePublicMessage(sender.Name, message, sender.Id);
			}
		}
	}

	/// <summary>
	/// Run by name through Invoke from the castle collect reply. It plays only the "basicStars"
	/// particle systems on the collect button, 0.2 seconds after the coin burst.
	/// </summary>
	private void DelayedCoinEmit()
	{
		GameObject collectButton = GameObject.Find("CastleCollectButton");
		if (collectButton != null)
		{
			ParticleSystem[] particles = collectButton.GetComponentsInChildren<ParticleSystem>();
			if (particles != null)
			{
				for (int i = 0; i < particles.Length; i++)
				{
					if (particles[i] != null)
					{
						string particleName = particles[i].gameObject.name;
						if (particleName != null)
						{
							if (particleName == "basicStars")
							{
								particles[i].enableEmission = true;
								particles[i].Play();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the connection check "hexworld.vc" with an empty payload.
	/// </summary>
	public void VerifyConnection()
	{
		SFSObject data = new SFSObject();
		this.sf.Send(new ExtensionRequest("hexworld.vc", data));
	}

	/// <summary>
	/// Asks the server for a multiplayer opponent. Opponents already in the history are sent as
	/// "invalidUserIDs". A positive forcedID asks for that opponent by "oID" and costs nothing.
	/// </summary>
	public void GetMatchMakingOpponent(int forcedID)
	{
		SFSObject data = new SFSObject();
		if (statHold.multiOpponentHistory.Count > 0)
		{
			int[] invalidIDs = new int[statHold.multiOpponentHistory.Count];
			int index = 0;
			foreach (int previousID in statHold.multiOpponentHistory)
			{
				D.LogWarning("[[[[[[[[[[[[[[ PREV MATCHED IDS: " + previousID, null);
				invalidIDs[index] = previousID;
				index++;
			}
			data.PutIntArray("invalidUserIDs", invalidIDs);
		}
		int cost = 0;
		// A refresh is charged only when no opponent is forced and a last opponent exists. The
		// refresh counter pvpRef is raised before the coin check, and a player short of coins gets
		// a store popup and no request is sent.
		if (forcedID <= 0)
		{
			int lastOpponent = statHold.userJson.pvpLUID;
			if (lastOpponent > 0)
			{
				if (forcedID <= 0)
				{
					cost = Database.multiplayerDB.GetRefreshCost();
					statHold.userJson.pvpRef++;
				}
				if (statHold.userCurrency.coin < cost)
				{
					int missing = cost - statHold.userCurrency.coin;
					HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Refresh!", "You need " + missing + " more gold! Face the last challenger, or visit the shop?", "vault", 50f, 50f, 1, false);
					return;
				}
			}
		}
		if (cost > 0)
		{
			AnalyticHelper.SendGameEconomyOffer("pvp refresh", "refresh opponent", 0, cost, null, 0, 0, null, true, "multiplayer screen", false, null);
		}
		if (forcedID > 0)
		{
			data.PutInt("oID", forcedID);
		}
		// "cost" is always sent, 0 when nothing is charged.
		data.PutInt("cost", cost);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.getMatchMakingOpponent", data));
	}

	/// <summary>
	/// Buys a one-hour shield with a fixed goldCost of 10. Unlike most purchases here, there is no
	/// local funds check and no response blocker.
	/// </summary>
	public void BuyAttackShield()
	{
		SFSObject data = new SFSObject();
		data.PutInt("goldCost", 10);
		data.PutInt("shieldHours", 1);
		this.sf.Send(new ExtensionRequest("hexworld.buyAttackShield", data));
	}

	/// <summary>
	/// Sends a prepared key array. Setup runs first if needed, and a null or empty array sends
	/// nothing.
	/// </summary>
	public void addClientKey(SFSArray sendArr)
	{
		if (this.sf == null)
		{
			this.Setup();
		}
		if (sendArr == null)
		{
			return;
		}
		if (sendArr.Size() <= 0)
		{
			return;
		}
		SFSObject data = new SFSObject();
		data.PutSFSArray("keys", sendArr);
		this.sf.Send(new ExtensionRequest("hexworld.addClientKey", data));
	}

	/// <summary>
	/// Wraps one key and quantity in the same "keys" array format as the overload above and sends
	/// it.
	/// </summary>
	public void addClientKey(int keyID, int q)
	{
		SFSArray keys = new SFSArray();
		SFSObject key = new SFSObject();
		key.PutInt("keyID", keyID);
		key.PutInt("q", q);
		keys.AddSFSObject(key);
		SFSObject data = new SFSObject();
		data.PutSFSArray("keys", keys);
		if (this.sf == null)
		{
			this.Setup();
		}
		this.sf.Send(new ExtensionRequest("hexworld.addClientKey", data));
	}

	/// <summary>
	/// Requests the guild's defender units; the reply fills gDefender on each matching guild user.
	/// </summary>
	public void getGuildDef()
	{
		SFSObject data = new SFSObject();
		this.sf.Send(new ExtensionRequest("hexworld.getGuildDef", data));
	}

	/// <summary>
	/// Sent by battleOverResponse after a won quest battle; its reply finishes the quest and sets
	/// battleResponseGiven.
	/// </summary>
	public void CompleteQuest(int questID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("questID", questID);
		this.sf.Send(new ExtensionRequest("hexworld.completeQuest", data));
	}

	/// <summary>
	/// Saves the default team along with the player's strongest unit. The strongest unit is
	/// searched over all units the player owns, not only the listed ones. Ties keep the first
	/// found; ovr values [40, 55, 55] pick the second unit, and "def" is omitted if no unit's value
	/// is above 0.
	/// </summary>
	public void SetDefaultUnits(List<int> unitIDs, int totalPower)
	{
		SFSObject data = new SFSObject();
		SFSArray unitList = new SFSArray();
		foreach (int unitID in unitIDs)
		{
			unitList.AddInt(unitID);
		}
		int bestOvr = 0;
		int bestUnitID = 0;
		foreach (UnitStruct unit in statHold.userUnits)
		{
			if (unit.GetOvrValue() > bestOvr)
			{
				bestOvr = unit.GetOvrValue();
				bestUnitID = unit.id;
			}
		}
		if (bestUnitID > 0)
		{
			data.PutInt("def", bestUnitID);
		}
		data.PutSFSArray("unitList", unitList);
		data.PutInt("totalPower", totalPower);
		this.sf.Send(new ExtensionRequest("hexworld.setDefaultUnits", data));
	}

	/// <summary>
	/// Saves equipment for the given units. Units with ID 0 are skipped, and slots with IDs of 0 or
	/// less are left out of the entry. Each unit is refreshed in the character menu before the
	/// request is sent.
	/// </summary>
	public void SaveUnitEquipmentNEW(List<UnitStruct> uList)
	{
		SFSArray units = new SFSArray();
		for (int i = 0; i < uList.Count; i++)
		{
			if (uList[i].id != 0)
			{
				SFSObject unitData = new SFSObject();
				unitData.PutInt("unitID", uList[i].id);
				if (uList[i].itemW > 0)
				{
					unitData.PutInt("w", uList[i].itemW);
				}
				if (uList[i].itemArm > 0)
				{
					unitData.PutInt("arm", uList[i].itemArm);
				}
				if (uList[i].itemA1 > 0)
				{
					unitData.PutInt("a1", uList[i].itemA1);
				}
				if (uList[i].itemA2 > 0)
				{
					unitData.PutInt("a2", uList[i].itemA2);
				}
				units.AddSFSObject(unitData);
				HexworldMenuManager.Instance.allCharMenu.ResetUnit(uList[i].id);
			}
		}
		SFSObject data = new SFSObject();
		data.PutSFSArray("units", units);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.saveUnitEquipment", data));
	}

	/// <summary>
	/// Same equipment save, built from every unit in statHold.userUnits. The character list is
	/// rebuilt only when resetList is true and the menu exists.
	/// </summary>
	public void SaveUnitEquipment(bool resetList)
	{
		SFSArray units = new SFSArray();
		for (int i = 0; i < statHold.userUnits.Count; i++)
		{
			if (statHold.userUnits[i].id != 0)
			{
				SFSObject unitData = new SFSObject();
				unitData.PutInt("unitID", statHold.userUnits[i].id);
				if (statHold.userUnits[i].itemW > 0)
				{
					unitData.PutInt("w", statHold.userUnits[i].itemW);
				}
				if (statHold.userUnits[i].itemArm > 0)
				{
					unitData.PutInt("arm", statHold.userUnits[i].itemArm);
				}
				if (statHold.userUnits[i].itemA1 > 0)
				{
					unitData.PutInt("a1", statHold.userUnits[i].itemA1);
				}
				if (statHold.userUnits[i].itemA2 > 0)
				{
					unitData.PutInt("a2", statHold.userUnits[i].itemA2);
				}
				units.AddSFSObject(unitData);
			}
		}
		if (HexworldMenuManager.Instance.allCharMenu != null && resetList)
		{
			HexworldMenuManager.Instance.allCharMenu.resetUnitList(AllCharMenu.subCharMenuType.none, -10);
		}
		SFSObject data = new SFSObject();
		data.PutSFSArray("units", units);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.saveUnitEquipment", data));
	}

	/// <summary>
	/// Finishes a unit's revive. With speedup, the crown cost is taken from the unit's remaining
	/// time and a shortfall shows a store popup and stops. The "Revived" popup is shown before the
	/// request is sent, not after the server replies.
	/// </summary>
	public void ChurchCompleteReviveUnit(int unitID, bool speedup = false)
	{
		SFSObject data = new SFSObject();
		data.PutInt("unitID", unitID);
		data.PutBool("speedup", speedup);
		if (speedup)
		{
			int cost = formulaHold.GetTimeCost((int)HexworldMenuManager.Instance.allCharMenu.GetUnitInfo(unitID).calcTime);
			if (cost > statHold.userCurrency.gem)
			{
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot Revive!", "You need more crowns. Visit the store?", "vault", 50f, 50f, 1, false);
				return;
			}
		}
		HexworldMenuManager.Instance.CreateStatusPopup("Revived", string.Concat(new object[]
		{
			Color.yellow,
			statHold.GetUnitInfoByID(unitID).name,
			Color.white,
			" has been revived"
		}), "tap to view", statusPopup.ClickAction.unitRevived, statHold.GetUnitInfoByID(unitID).classID, unitID);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("church.completeRevive", data));
	}

	/// <summary>
	/// Starts a church revive. A unit that is alive and has no revive in progress is skipped. An ID
	/// not found among the player's units is still sent.
	/// </summary>
	public void ChurchStartReviveUnit(int unitID)
	{
		SFSObject data = new SFSObject();
		foreach (UnitStruct unit in statHold.userUnits)
		{
			if (unit.id == unitID)
			{
				if (unit.isAlive != 0 && !unit.rezInProgress)
				{
					return;
				}
				break;
			}
		}
		data.PutInt("unitID", unitID);
		this.sf.Send(new ExtensionRequest("church.revive", data));
	}

	/// <summary>
	/// Finishes a training skill, optionally with a paid speedup. A cost of 0 always passes the
	/// crown check. Local notifications are cancelled before the request goes out.
	/// </summary>
	public void UnlockSkillComplete(int skillUpgradeID, int cost = 0, bool speedUp = false)
	{
		SFSObject data = new SFSObject();
		data.PutBool("speedUp", speedUp);
		data.PutInt("skillUpgradeID", skillUpgradeID);
		data.PutInt("cost", cost);
		if (statHold.userCurrency.gem < cost)
		{
			int missing = cost - statHold.userCurrency.gem;
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't Finish!", "You need " + missing + " more crowns. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			return;
		}
		Notifications.cancelAllLocalNotifications();
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("skill.completeSkill", data));
	}

	/// <summary>
	/// Starts training a skill. silvCost is used only for the local coin check and is not sent to
	/// the server.
	/// </summary>
	public void UnlockSkill(int sgItemID, int unitID, int silvCost)
	{
		SFSObject data = new SFSObject();
		data.PutInt("sgItemID", sgItemID);
		data.PutInt("unitID", unitID);
		if (statHold.userCurrency.coin < silvCost)
		{
			int missing = silvCost - statHold.userCurrency.coin;
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't Train!", "You need " + missing + " more coins. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			return;
		}
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("skill.unlockSkill", data));
	}

	/// <summary>
	/// Stores the attempt ID and catalogue item in static fields for goldPurchasedResponse, then
	/// notifies the server with an empty payload.
	/// </summary>
	public void GoldPurchaseGoogle(string aPurch, itemDB.GoogleIabImport anItem)
	{
		ServerManager.currPurchaseID = aPurch;
		ServerManager.currGooPurchaseItem = anItem;
		this.sf.Send(new ExtensionRequest("hexworld.goldPurchasedGoogle", new SFSObject()));
	}

	/// <summary>
	/// Sends the purchase's transaction data, converted to an SFSObject, under "td".
	/// </summary>
	public void GoldPurchased(TransactionData td)
	{
		SFSObject data = new SFSObject();
		data.PutSFSObject("td", td.getSFSObj());
		this.sf.Send(new ExtensionRequest("hexworld.goldPurchased", data));
	}

	/// <summary>
	/// Sends the transaction data under the "hexworld.updateCur" command instead.
	/// </summary>
	public void GoldPurchasedWebPlayer(TransactionData td)
	{
		SFSObject data = new SFSObject();
		data.PutSFSObject("td", td.getSFSObj());
		this.sf.Send(new ExtensionRequest("hexworld.updateCur", data));
	}

	/// <summary>
	/// Pays crowns to fully heal a unit. A shortfall shows a store popup with the number of missing
	/// crowns, and no request is sent.
	/// </summary>
	public void HealUnitSpeedup(int unitID, int cost)
	{
		SFSObject data = new SFSObject();
		data.PutInt("unitID", unitID);
		data.PutInt("cost", cost);
		if (statHold.userCurrency.gem < cost)
		{
			int missing = cost - statHold.userCurrency.gem;
			HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't heal!", "You need " + missing + " crowns to heal, visit the vaults?", "vault", 50f, 50f, 1, false);
			return;
		}
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.healUnitSpeedup", data));
	}

	/// <summary>
	/// Starts a recipe by ID. No response blocker is opened; the reply is handled under
	/// "crafting.startResponse".
	/// </summary>
	public void StartCrafting(int rID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("rID", rID);
		D.Log("sending crafting.start call...", null);
		this.sf.Send(new ExtensionRequest("crafting.start", data));
	}

	/// <summary>
	/// Reads the tavern unit catalogue from a bundled JSON file and replaces statHold.tavernUnits
	/// with one TavernUnitStruct per JSON entry, in file order.
	/// </summary>
	public void GetTavernUnits()
	{
		DownloadManager.loadResourceFile("jsons/tavernUnit.json", "tavernUnit");
		JsonTavernUnits[] jsonUnits = JsonReader.Deserialize<JsonTavernUnits[]>(DownloadManager.getTextFromFile("tavernUnit"));
		TavernUnitStruct[] tavernUnits = new TavernUnitStruct[jsonUnits.Length];
		for (int i = 0; i < jsonUnits.Length; i++)
		{
			tavernUnits[i] = new TavernUnitStruct(jsonUnits[i].ID, jsonUnits[i].classID, jsonUnits[i].level, jsonUnits[i].exp, jsonUnits[i].weapon, jsonUnits[i].armour, jsonUnits[i].accessory1, jsonUnits[i].accessory2, jsonUnits[i].name);
		}
		statHold.tavernUnits = tavernUnits;
	}

	public void GetLatestEvents()
	{
		SFSObject data = new SFSObject();
		this.sf.Send(new ExtensionRequest("hexworld.getLatestEvents", data));
	}

	/// <summary>
	/// Requests hex map data for hex world 1 behind a response blocker.
	/// </summary>
	public void GetConquredTileData()
	{
		SFSObject data = new SFSObject();
		data.PutInt("hexWorldID", 1);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.getHexMapData", data));
	}

	/// <summary>
	/// Requests current unit HP and alive data; the reply syncs local units by ID.
	/// </summary>
	public void SyncUnitInfo()
	{
		SFSObject data = new SFSObject();
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.getUnitInfo", data));
	}

	/// <summary>
	/// Buys a limited item by ID, optionally sending keys; the reply is handled under
	/// "hexworld.getFItemResponse".
	/// </summary>
	public void BuyLimitedItem(int liID, SFSArray sendArr = null)
	{
		SFSObject data = new SFSObject();
		if (sendArr != null)
		{
			data.PutSFSArray("keys", sendArr);
		}
		D.LogWarning("buying L item: " + liID, null);
		data.PutInt("id", liID);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.getFItem", data));
	}

	/// <summary>
	/// Builds and sends the battle result from BattleOverData and applies the same unit changes
	/// locally. Along the way it grants event tokens and quest keys and counts multiplayer kills.
	/// Nothing is sent if charResults is null.
	/// </summary>
	public void BattleResult()
	{
		SFSObject data = new SFSObject();
		SFSArray unitData = new SFSArray();
		SFSArray keys = new SFSArray();
		D.Log("================================== BATTLE OVER ==================================", null);
		// A won multiplayer battle resets the stored last opponent, refresh day and refresh count,
		// and saves them to the server at once.
		if (BattleOverData.mutliplayerBattleID > 0 && BattleOverData.wasVictory == 1)
		{
			statHold.userJson.pvpLUID = -10;
			statHold.userJson.pvpRDay = 0;
			statHold.userJson.pvpRef = 0;
			this.SendUserJson();
			achievementHelper.CheckAchs(3, -10);
		}
		if (BattleOverData.charResults != null)
		{
			List<int> guildDefenderIDs = new List<int>();
			// IDs of guild defenders borrowed from other members are collected so they can be told
			// apart from the player's own units below.
			if (statHold.userInfo.guildInfo.guildID > 0)
			{
				foreach (GuildUserStruct guildUser in statHold.userInfo.guildInfo.users)
				{
					if (guildUser.gDefender != default(UnitStruct) && guildUser.userID != statHold.userID)
					{
						guildDefenderIDs.Add(guildUser.gDefender.id);
					}
				}
			}
			foreach (BattleOverCharResult result in BattleOverData.charResults)
			{
				if (result.teamID == 0)
				{
					if (guildDefenderIDs.Count > 0 && guildDefenderIDs.Contains(result.id))
					{
						// A borrowed defender is reported as "guildUnitUsed" and not as one of the
						// player's units; if several appear, each PutInt overwrites the last.
						data.PutInt("guildUnitUsed", result.id);
					}
					else if (statHold.UserHasUnit(result.id))
					{
						SFSObject resultData = new SFSObject();
						resultData.PutInt("dbid", result.id);
						// Experience is clamped to 0 through 20000, and is sent only for a living
						// unit below the level cap. Example: 25000 gained at level 10 sends 20000;
						// a dead unit sends 0.
						int exp = result.expGained;
						if (exp > 20000)
						{
							exp = 20000;
						}
						if (exp < 0)
						{
							exp = 0;
						}
						if (result.isAlive >= 1 && exp > 0 && result.level < statHold.maxLevel)
						{
							resultData.PutInt("exp", exp);
						}
						else
						{
							resultData.PutInt("exp", 0);
						}
						resultData.PutInt("isAlive", result.isAlive);
						int hp = result.corehp;
						if (hp < 0)
						{
							hp = 0;
						}
						resultData.PutInt("hp", hp);
						if (result.isAlive == 0)
						{
							statHold.SetUnitAlive(result.id, 0);
						}
						// Locally, experience is added to any living unit with a positive gain;
						// the level cap is not checked here.
						if (exp > 0 && result.isAlive >= 1)
						{
							statHold.AddUnitExp(result.id, exp);
						}
						// HP is lowered only: the battle value is applied only when it does not
						// exceed the unit's current HP and the unit survived.
						if (result.corehp <= statHold.GetUnitInfoByID(result.id).GetCurrHP())
						{
							if (result.isAlive != 0)
							{
								statHold.SetUnitHP(result.id, result.corehp, 0);
							}
						}
						if (result.isAlive == 0)
						{
							statHold.KillUserUnit(result.id);
						}
						unitData.AddSFSObject(resultData);
					}
				}
			}
			bool isMultiplayer = false;
			int conqueredHexID = BattleOverData.hexID;
			if (BattleOverData.wasVictory == 1 && BattleOverData.wasEventBattle && EventManager.GetEventID(19) > 0)
			{
				EventManager.valentineTokens++;
				EventManager.valVic = 1;
				this.SendUserJson();
			}
			// Event 23 tokens: a roll from 0 to 99 is checked against the gold chance first and
			// then the normal chance. Example: gold 5 and normal 30 give a gold token for roll 3,
			// a normal token for 20 and nothing for 50.
			if (BattleOverData.wasVictory == 1 && EventManager.GetEventID(23) > 0 && (BattleOverData.mutliplayerBattleID > 0 || BattleOverData.completedQuestID >= 5))
			{
				int normalChance = 0;
				int goldChance = 0;
				int roll = UnityEngine.Random.Range(0, 100);
				if (BattleOverData.mutliplayerBattleID > 0)
				{
					normalChance = EventManager.easterChance_PVP_normal;
					goldChance = EventManager.easterChance_PVP_gold;
				}
				else
				{
					normalChance = EventManager.easterChance_PVE_normal;
					goldChance = EventManager.easterChance_PVE_gold;
				}
				if (roll <= goldChance)
				{
					EventManager.easterGoldTokens++;
				}
				else if (roll <= normalChance)
				{
					EventManager.easterTokens++;
				}
				this.SendUserJson();
			}
			data.PutInt("r", BattleOverData.wasVictory);
			data.PutSFSArray("unitData", unitData);
			int coins = 0;
			if (BattleOverData.mutliplayerBattleID > 0)
			{
				isMultiplayer = true;
			}
			// A multiplayer win earns the preset coin reward and conquers no hex. Coins picked up
			// in battle are added on any victory. The sum is capped at thiefStealMax and floored
			// at 0: 200 plus 50 with a cap of 300 sends 250.
			if (BattleOverData.mutliplayerBattleID > 0 && BattleOverData.wasVictory == 1)
			{
				coins = BattleLoadData.multiCoinReward;
				conqueredHexID = 0;
			}
			if (BattleOverData.numCoinsEarned > 0 && BattleOverData.wasVictory == 1)
			{
				coins += BattleOverData.numCoinsEarned;
			}
			if (coins >= statHold.thiefStealMax)
			{
				coins = statHold.thiefStealMax;
			}
			if (coins < 0)
			{
				coins = 0;
			}
			data.PutInt("giveCoins", coins);
			// A won quest grants its keys locally and in the request. The hex is reported as
			// conquered only if the quest's conquerHex is 1.
			if (BattleOverData.completedQuestID > 0 && BattleOverData.wasVictory == 1)
			{
				QuestStruct quest = Database.questDB.GetQuestByID(BattleOverData.completedQuestID);
				if (quest.conquerHex != 1)
				{
					conqueredHexID = 0;
				}
				List<int> questKeys = Database.questDB.GetQuestKeys(quest.id);
				foreach (int keyID in questKeys)
				{
					statHold.userKeys.Add(new KeyStruct(keyID, 1));
					keys.AddInt(keyID);
				}
			}
			// In multiplayer, each enemy not alive adds its class ID to the kill list and counts
			// one event kill. While event 12 is active and the player is in a guild, guild event
			// points rise by 3 plus the kills.
			if (BattleOverData.enemyResults != null && BattleOverData.enemyResults.Count > 0 && BattleOverData.mutliplayerBattleID > 0)
			{
				SFSArray killedClassIDs = new SFSArray();
				int kills = 0;
				foreach (BattleOverCharResult enemy in BattleOverData.enemyResults)
				{
					if (enemy.isAlive != 1)
					{
						killedClassIDs.AddInt(enemy.classID);
						kills++;
						EventManager.addEventKills(1);
					}
				}
				if (kills > 0)
				{
					KongManager.Instance.submitStat("enemies_killed", kills);
				}
				if (EventManager.GetEventID(12) > 0 && statHold.userInfo.guildInfo.guildID > 0)
				{
					statHold.userInfo.guildInfo.eventPoints += 3 + kills;
				}
				data.PutSFSArray("killedEnemyClassIDs", killedClassIDs);
			}
			data.PutSFSArray("keys", keys);
			if (BattleOverData.completedQuestID == 1)
			{
				UserPrefKeys.SetInt("tutorial_batt_001", 1);
			}
			else if (BattleOverData.completedQuestID == 2)
			{
				UserPrefKeys.SetInt("tutorial_batt_002", 1);
			}
			else if (BattleOverData.completedQuestID == 3)
			{
				UserPrefKeys.SetInt("tutorial_batt_003", 1);
			}
			data.PutInt("hexID", conqueredHexID);
			data.PutBool("mp", isMultiplayer);
			data.PutInt("battleID", BattleOverData.mutliplayerBattleID);
			this.sf.Send(new ExtensionRequest("hexworld.battleOver", data));
		}
		else
		{
			D.Log(">>>>>>>>>>>>>>>>>>>>>>>> ERROR. QUEST BATTLE NOT FOUND! <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<", null);
		}
	}

	/// <summary>
	/// The new name is shown in the UI right after sending, without waiting; the server's reply is
	/// ignored.
	/// </summary>
	public void ChangeAccountName(string newName)
	{
		SFSObject data = new SFSObject();
		data.PutUtfString("newName", newName);
		this.sf.Send(new ExtensionRequest("hexworld.changeAccountName", data));
		HexWorldMainManager.Instance.UIref.UpdateName(newName);
	}

	/// <summary>
	/// Reserved tags are stripped from the name before it is sent.
	/// </summary>
	public void ChangeUnitName(int uID, string newName)
	{
		SFSObject data = new SFSObject();
		newName = ChatData.StripReservedTags(newName);
		data.PutInt("unitID", uID);
		data.PutUtfString("newName", newName);
		this.sf.Send(new ExtensionRequest("hexworld.changeName", data));
	}

	public void AttackPlayer(int uID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("userIDToAttack", uID);
		this.sf.Send(new ExtensionRequest("hexworld.attackPlayer", data));
	}

	public void StartFusion(int uID1, int uID2)
	{
		SFSObject data = new SFSObject();
		data.PutInt("unitID", uID1);
		data.PutInt("unitID2", uID2);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.startFusion", data));
	}

	/// <summary>
	/// A unit already promoting is not sent again; the payload is built before this check but then
	/// discarded.
	/// </summary>
	public void StartPromotion(int uID1)
	{
		SFSObject data = new SFSObject();
		data.PutInt("unitID", uID1);
		if (statHold.GetUnitInfoByID(uID1).isPromoting)
		{
			return;
		}
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.startPromotion", data));
	}

	/// <summary>
	/// The speedup flag tells the server whether this is a paid early finish.
	/// </summary>
	public void CompleteProgression(int uID, bool speedup = false)
	{
		SFSObject data = new SFSObject();
		data.PutInt("unitID", uID);
		data.PutBool("speedup", speedup);
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.completeProgression", data));
	}

	/// <summary>
	/// -10 works as a "not set" marker: minT and iconID are sent only when above -10, so the
	/// default minT of 10 is sent and the default iconID is not. desc is sent only when non-empty.
	/// </summary>
	public void GuildSaveOptions(bool priv, int minT = 10, int iconID = -10, string desc = null)
	{
		SFSObject data = new SFSObject();
		if (minT > -10)
		{
			data.PutInt("minTrophies", minT);
		}
		if (iconID > -10)
		{
			data.PutInt("iconID", iconID);
		}
		data.PutBool("priv", priv);
		if (!string.IsNullOrEmpty(desc))
		{
			data.PutUtfString("desc", desc);
		}
		this.sf.Send(new ExtensionRequest("hexworld.updateGuildSettings", data));
	}

	/// <summary>
	/// The rank is changed in the local guild list and the guild menu reopened before the request
	/// is sent; the server's reply is ignored.
	/// </summary>
	public void GuildSetUserRank(int uID, int newRank)
	{
		SFSObject data = new SFSObject();
		data.PutInt("userID", uID);
		data.PutInt("newRank", newRank);
		for (int i = 0; i < statHold.userInfo.guildInfo.users.Count; i++)
		{
			if (statHold.userInfo.guildInfo.users[i].userID == uID)
			{
				GuildUserStruct guildUser = statHold.userInfo.guildInfo.users[i];
				guildUser.rank = newRank;
				statHold.userInfo.guildInfo.users[i] = guildUser;
				break;
			}
		}
		HexworldMenuManager.Instance.OpenGuildmenu_main();
		this.sf.Send(new ExtensionRequest("hexworld.changeGuildRank", data));
	}

	public void GuildAcceptInvite(int gID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("guildID", gID);
		HexworldMenuManager.Instance.CloseAllMenus();
		this.sf.Send(new ExtensionRequest("hexworld.acceptInvite", data));
	}

	/// <summary>
	/// The argument is sent under the key "guildID".
	/// </summary>
	public void GuildRefuseInvite(int uID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("guildID", uID);
		this.sf.Send(new ExtensionRequest("hexworld.declineInvite", data));
	}

	public void GuildRefuseAll()
	{
		this.sf.Send(new ExtensionRequest("hexworld.declineAllInvites", new SFSObject()));
	}

	/// <summary>
	/// Invites are sent only if the player is in a guild; a full guild shows a popup instead.
	/// </summary>
	public void GuildSendInvite(int uID)
	{
		if (statHold.userInfo.guildInfo.guildID <= 0)
		{
			return;
		}
		if (statHold.userInfo.guildInfo.users.Count >= statHold.userInfo.guildInfo.maxSize)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Cannot Invite", "Guild is full!", 50f, 50f, 1, -270, true);
			return;
		}
		SFSObject data = new SFSObject();
		data.PutInt("userID", uID);
		this.sf.Send(new ExtensionRequest("hexworld.sendInvite", data));
	}

	/// <summary>
	/// The guild name is written to the local guild info before the request; the rest of the guild
	/// data is filled in by the create reply.
	/// </summary>
	public void GuildCreate(string gName, string desc, int maxSize, int iconID, int minTrophies, bool isPrivate)
	{
		statHold.userInfo.guildInfo.name = gName;
		SFSObject data = new SFSObject();
		data.PutUtfString("guildName", gName);
		data.PutInt("maxSize", maxSize);
		data.PutInt("iconID", iconID);
		data.PutInt("minTrophiesToJoin", minTrophies);
		data.PutBool("private", isPrivate);
		data.PutUtfString("desc", desc);
		this.sf.Send(new ExtensionRequest("hexworld.createGuild", data));
	}

	public void GetGuildInfo(int gID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("guildID", gID);
		this.sf.Send(new ExtensionRequest("hexworld.getGuildInfo", data));
	}

	public void GuildJoin(int joinCode, int gID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("guildID", gID);
		data.PutInt("joinCode", joinCode);
		this.sf.Send(new ExtensionRequest("hexworld.joinGuild", data));
	}

	public void GuildKick(int uID)
	{
		SFSObject data = new SFSObject();
		data.PutInt("userID", uID);
		this.sf.Send(new ExtensionRequest("hexworld.kickUserFromGuild", data));
	}

	public void GuildLeave()
	{
		this.sf.Send(new ExtensionRequest("hexworld.leaveGuild", new SFSObject()));
	}

	public void GuildPostMessage(string msg)
	{
		SFSObject data = new SFSObject();
		data.PutUtfString("msg", msg);
		this.sf.Send(new ExtensionRequest("hexworld.postGuildMessage", data));
	}

	/// <summary>
	/// Checks space and funds before buying from the store. For category 2 purchases, a gacha buy
	/// may exceed the hero cap by one: with limitUnits 20, 20 units blocks a normal buy but allows
	/// a gacha buy, and 21 blocks both. Category 7 items are refused once the inventory holds 200
	/// entries. Item 876 is exempt from every check.
	/// </summary>
	public void StoreBuyItem(int storeItemID, int cata, bool isGacha = false)
	{
		if (cata == 2 && storeItemID != 876)
		{
			if (!ServerManager.lastItemWasGachaItem && statHold.userUnits.Count >= statHold.limitUnits)
			{
				HexworldMenuManager.Instance.OpenErrorPopupWithUnitCapBoost("Cannot recruit!", "Get more space?", 50f, 50f, 1);
				return;
			}
			if (ServerManager.lastItemWasGachaItem && statHold.userUnits.Count >= statHold.limitUnits + 1)
			{
				HexworldMenuManager.Instance.OpenErrorPopupWithUnitCapBoost("Cannot Buy!", "Get more space?", 50f, 50f, 1);
				return;
			}
		}
		else if (itemDB.GetItemInfoByID(storeDB.GetItemID(storeItemID)).category == 7 && storeItemID != 876 && statHold.userInventory.Count >= 200)
		{
			HexworldMenuManager.Instance.OpenErrorPopup("Cannot buy!", "Your inventory is full! Sell some stuff first.", 50f, 50f, 1, 0, true);
			return;
		}
		storeDB.StoreImport storeItem = storeDB.GetStoreItem(storeItemID);
		// When funds fall short, a crown shortfall is reported in preference to a coin shortfall,
		// and nothing is sent.
		if (storeItemID != 876 && (statHold.userCurrency.coin < storeItem.silverCost || statHold.userCurrency.gem < storeItem.goldCost))
		{
			if (storeItem.goldCost > 0)
			{
				int missing = storeItem.goldCost - statHold.userCurrency.gem;
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot buy!", "You need " + missing + " more crowns. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			}
			else if (storeItem.silverCost > 0)
			{
				int missing = storeItem.silverCost - statHold.userCurrency.coin;
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot buy!", "You need " + missing + " more coins. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			}
		}
		else
		{
			BattleSFXManager.Instance.playClip(hexSoundsDB.GetClip(hexSoundsDB.SoundNames.hex_collect_gold));
			SFSObject data = new SFSObject();
			data.PutInt("storeItemID", storeItemID);
			this.SetupResponseBlocker(string.Empty);
			if (isGacha)
			{
				// Marks the purchase as gacha for buyItemResponse, which clears the flag again.
				ServerManager.lastItemWasGachaItem = true;
			}
			this.sf.Send(new ExtensionRequest("hexworld.buyItem", data));
		}
	}

	/// <summary>
	/// Collects session, event, spending and PvP counters into one JSON document and saves it on
	/// the server. Optional fields are filled only when their source returns data or a positive
	/// count, so unset fields keep their defaults.
	/// </summary>
	public void SendUserJson()
	{
		SFSObject data = new SFSObject();
		initDataUserJson userJson = new initDataUserJson();
		userJson.lastSessTime = statHold.loginTime;
		userJson.OwnedUnits = Unit_ClassDB_Owned.GetUnitsPlayerHasOwnedAsIntArray();
		if (GuildStathold.GenerateBorrowedInfo() != null)
		{
			userJson.borrowedUnits = GuildStathold.GenerateBorrowedInfo();
		}
		if (DungeonInfo.GenerateNextResetInfoJSON() != null)
		{
			userJson.resetDungs = DungeonInfo.GenerateNextResetInfoJSON();
		}
		if (DungeonInfo.GenerateEventDungeonResets() != null)
		{
			initDataUserJson.EDungReset[] eventResets = DungeonInfo.GenerateEventDungeonResets();
			if (eventResets.Length > 0)
			{
				userJson.eDungRests = eventResets;
			}
		}
		if (EventManager.GetEventID(19) > 0)
		{
			if (EventManager.valentineForcePVPID > 0)
			{
				userJson.valPVP = EventManager.valentineForcePVPID;
			}
			if (EventManager.valentineTokens > 0)
			{
				userJson.valTokens = EventManager.valentineTokens;
			}
			userJson.valBlock = EventManager.GetValentineTimeBlock();
			userJson.valVic = EventManager.valVic;
		}
		if (EventManager.GetEventID(23) > 0)
		{
			userJson.eastToken = EventManager.easterTokens;
			userJson.eastGToken = EventManager.easterGoldTokens;
		}
		if (PlayerData.GetInt("num_pvp_won", 0) > 0)
		{
			userJson.pvpwon = PlayerData.GetInt("num_pvp_won", 0);
		}
		if (PlayerData.GetInt("soft_currency_spent", 0) > 0)
		{
			userJson.currSspent = PlayerData.GetInt("soft_currency_spent", 0);
		}
		if (PlayerData.GetInt("soft_currency_bought", 0) > 0)
		{
			userJson.currSbought = PlayerData.GetInt("soft_currency_bought", 0);
		}
		if (PlayerData.GetInt("hard_currency_spent", 0) > 0)
		{
			userJson.currHspent = PlayerData.GetInt("hard_currency_spent", 0);
		}
		if (PlayerData.GetInt("hard_currency_bought", 0) > 0)
		{
			userJson.currHbought = PlayerData.GetInt("hard_currency_bought", 0);
		}
		if (UnityEngine.PlayerPrefs.GetInt("total_spent_in_usd", 0) > 0)
		{
			userJson.totUSDspent = UnityEngine.PlayerPrefs.GetInt("total_spent_in_usd", 0);
		}
		userJson.pvpRef = statHold.userJson.pvpRef;
		userJson.pvpRDay = statHold.userJson.pvpRDay;
		userJson.pvpLUID = statHold.userJson.pvpLUID;
		userJson.spinday = statHold.userJson.spinday;
		userJson.newRew = statHold.userJson.newRew;
		// JsonFx serialises the object's fields into the JSON string sent under "json".
		string json = JsonWriter.Serialize(userJson);
		data.PutUtfString("json", json);
		this.sf.Send(new ExtensionRequest("hexworld.saveUserJSON", data));
	}

	/// <summary>
	/// Buys a gacha draw. If a GameObject named "ServResponseBlock" exists, the call is ignored so
	/// a draw cannot be sent twice; a shortfall of crowns or coins shows a store popup.
	/// </summary>
	public void BuyGacha(int gID)
	{
		if (GameObject.Find("ServResponseBlock") != null)
		{
			return;
		}
		int goldCost = GatchaDB.GetGoldCost(gID);
		int silverCost = GatchaDB.GetSilverCost(gID);
		if (statHold.userCurrency.coin < silverCost || statHold.userCurrency.gem < goldCost)
		{
			if (goldCost > 0)
			{
				int missing = goldCost - statHold.userCurrency.gem;
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot buy!", "You need " + missing + " more crowns. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			}
			else if (silverCost > 0)
			{
				int missing = silverCost - statHold.userCurrency.coin;
				HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot buy!", "You need " + missing + " more coins. Would you like to visit the vault?", "vault", 50f, 50f, 1, false);
			}
		}
		else
		{
			BattleSFXManager.Instance.playClip(hexSoundsDB.GetClip(hexSoundsDB.SoundNames.hex_collect_gold));
			this.SetupResponseBlocker(string.Empty);
			D.LogWarning("[BuyGacha] trying to buy gacha: " + gID, null);
			SFSObject data = new SFSObject();
			data.PutInt("gID", gID);
			this.sf.Send(new ExtensionRequest("hexworld.buyGacha", data));
		}
	}

	/// <summary>
	/// Consumes an inventory item behind a response blocker; the reply removes one copy and handles
	/// special items.
	/// </summary>
	public void ConsumeItem(int ID)
	{
		this.SetupResponseBlocker(string.Empty);
		SFSObject data = new SFSObject();
		data.PutInt("itemID", ID);
		this.sf.Send(new ExtensionRequest("hexworld.consumeItem", data));
	}

	/// <summary>
	/// Clears statHold.serverHasResponded and opens the blocking overlay; ExtensionResponse sets
	/// the flag back to true when a reply reaches its shared assignment.
	/// </summary>
	private void SetupResponseBlocker(string optionalMessage = "")
	{
		statHold.serverHasResponded = false;
		HexworldMenuManager.Instance.OpenServerBlocker(optionalMessage);
	}

	public void GetGuildMessages()
	{
		SFSObject data = new SFSObject();
		this.sf.Send(new ExtensionRequest("hexworld.getGuildMessages", data));
	}

	/// <summary>
	/// Sells an item through its sell store entry (type 2). "q" is sent only when above 0, and the
	/// reply then treats the quantity as 1. A negative store ID sends nothing.
	/// </summary>
	public void SellItem(int itemID, int q = 0)
	{
		int storeItemID = storeDB.GetStoreItemID(itemID, 2);
		SFSObject data = new SFSObject();
		data.PutInt("storeItemID", storeItemID);
		if (q > 0)
		{
			data.PutInt("q", q);
		}
		if (storeItemID < 0)
		{
			return;
		}
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.sellItem", data));
	}

	/// <summary>
	/// Collects free castle coins behind a response blocker; the reply plays the collect effects.
	/// </summary>
	public void CollectCastleGold()
	{
		this.SetupResponseBlocker(string.Empty);
		this.sf.Send(new ExtensionRequest("hexworld.collectFreeCoins", new SFSObject()));
	}

	/// <summary>
	/// Public chat needs a room ID above 0 from the join reply. If sending throws, the room ID is
	/// set to -10, so later messages are dropped until the room is joined again.
	/// </summary>
	public void SendPublicChatMessage(string message)
	{
		if (ChatData.ChatIsDisabled() || statHold.chatRoom <= 0)
		{
			return;
		}
		try
		{
			this.sf.Send(new PublicMessageRequest(message));
		}
		catch (Exception)
		{
			D.LogWarning("CHAT ROOM DISCONNECT", null);
			statHold.chatRoom = -10;
		}
	}

	/// <summary>
	/// Guild chat is sent only when chat is enabled and the player is in a guild.
	/// </summary>
	public void SendGuildChatMessage(string message)
	{
		if (ChatData.ChatIsDisabled())
		{
			return;
		}
		if (statHold.userInfo.guildInfo.guildID <= 0)
		{
			return;
		}
		SFSObject data = new SFSObject();
		data.PutUtfString("msg", message);
		this.sf.Send(new ExtensionRequest("hexworld.sendGuildIM", data));
	}

	/// <summary>
	/// Joins the public chat room behind a blocker with its own message; the reply stores the room
	/// ID.
	/// </summary>
	public void RequestChatRoom()
	{
		if (ChatData.ChatIsDisabled())
		{
			return;
		}
		this.SetupResponseBlocker("Requesting Chat Room...");
		this.sf.Send(new ExtensionRequest("hexworld.joinChatRoom", new SFSObject()));
	}

	public void LeaveChatRoom()
	{
		this.SetupResponseBlocker("Leaving Chat Room...");
		this.sf.Send(new ExtensionRequest("hexworld.leaveChatRoom", new SFSObject()));
	}

	/// <summary>
	/// Found or created by Setup; SetManagedDisconnect depends on it.
	/// </summary>
	public SFSManager SFSmanager;

	/// <summary>
	/// SmartFox client from SFSmanager; Instance runs Setup while it is null.
	/// </summary>
	public SmartFox sf;

	private SFSObject currObject;

	/// <summary>
	/// Set by StoreBuyItem for gacha purchases, read by buyItemResponse to pick the reward popup
	/// and for analytics, and cleared at the end of each buy reply.
	/// </summary>
	private static bool lastItemWasGachaItem;

	/// <summary>
	/// Purchase attempt ID stored by GoldPurchaseGoogle and cleared by goldPurchasedResponse.
	/// </summary>
	public static string currPurchaseID;

	/// <summary>
	/// Catalogue entry of the pending Google purchase; goldPurchasedResponse reads its crowns,
	/// price and SKU, then clears it.
	/// </summary>
	public static itemDB.GoogleIabImport currGooPurchaseItem;

	public static AppleIAPItem currApplePurchase;

	public int last_purchase_category = -1;

	/// <summary>
	/// Backing field for Instance.
	/// </summary>
	private static ServerManager instance;
}
