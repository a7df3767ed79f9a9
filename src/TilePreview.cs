/*
 * A detail menu for one map hex and its quest. Setup fills in the zone and map names, the rewards
 * and one list row per reward unit, then sets a difficulty rating by comparing the player's unit
 * power with the enemies' weighted power. Item rows are handed this menu so they can call
 * SpawnInfoBox, which keeps at most one popup open. Setup must run before FightPressed, which
 * passes on the hex, quest and flag that Setup stored.
 */
using System.Collections.Generic;
using Database;
using UnityEngine;

public class TilePreview : GameMenu
{
	/// <summary>
	/// Set only by Setup and read later by CalculateProgression and FightPressed; they hold
	/// defaults until Setup runs.
	/// </summary>
	private Hex ahex;

	private QuestStruct qs;

	private bool showPlay;

	public SpriteText txtMap;

	public SpriteText txtDiff;

	public SpriteText txtZone;

	public SpriteText txtCoin;

	public SpriteText txtCrown;

	public SpriteText txtDesc;

	public SpriteText txtProgression;

	public SpriteText txtNmyRealOvr;

	public UIScrollList itemList;

	public AutoSpriteControlBase buttFight;

	/// <summary>
	/// SpawnInfoBox destroys this before making a new one, so at most one popup exists.
	/// </summary>
	private GameObject infoPop;

	public GameObject eventGo;

	public void closeFull()
	{
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The popup is placed relative to pos with offsets that depend on quality. On non-phone
	/// quality, a pos of (100, 400, 0) gives (100, 150, -20); phone quality places it 190 above.
	/// Parenting it to this menu means closeFull's Destroy also removes it.
	/// </summary>
	public void SpawnInfoBox(ItemStruct anitem, Vector3 pos)
	{
		if (infoPop != null)
		{
			Object.Destroy(infoPop);
		}
		infoPop = (GameObject)Object.Instantiate(Resources.Load("prefabs/Menus/DirectionalInfoPopup"));
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
		{
			infoPop.GetComponentInChildren<DirectionalInfoPopup>().Setup(pos - new Vector3(0f, -190f, 20f), pos, new Vector2(350f, 50f), anitem.name, anitem.name, anitem.desc, string.Empty);
		}
		else
		{
			infoPop.GetComponentInChildren<DirectionalInfoPopup>().Setup(pos - new Vector3(0f, 250f, 20f), pos, new Vector2(450f, 180f), anitem.name, anitem.name, anitem.desc, string.Empty);
		}
		infoPop.transform.parent = base.transform;
	}
	

	private void SetupEventStuff()
	{
		if(eventGo != null)
		{
			eventGo.SetActive(true);
		}
	}
	
	public void Setup(Hex aHex, QuestStruct qs, bool showPlay)
	{
		// Hidden first so that only event nodes show it; SetupEventStuff turns it back on at the
		// end.
		if(eventGo != null)
		{
			eventGo.SetActive(false);
		}
		ahex = aHex;
		this.qs = qs;
		this.showPlay = showPlay;
		ahex.AttemptSetFocusToThis();
		// In zone 2, nodes 52 to 59 and nodes 100 and 101 get a fixed zone name instead of the
		// database lookup.
		if (ahex.zone == 2 && ahex.nodeID >= 52 && ahex.nodeID <= 59)
		{
			txtZone.Text = "Stormfur Bay";
		}
		else if (ahex.zone == 2 && (ahex.nodeID == 100 || ahex.nodeID == 101))
		{
			txtZone.Text = "Stormfur Bay";
		}
		else
		{
			txtZone.Text = hexBattleInfoDB.GetZoneName(ahex.zone);
		}
		// An id of 0 or less means there is no quest, so the map name comes from the hex. The
		// enemy loop below is then skipped, which leaves the enemy power at 0.
		if (qs.id <= 0)
		{
			txtMap.Text = hexBattleInfoDB.GetMapName(aHex.hexMap);
		}
		else
		{
			txtMap.Text = qs.title;
		}
		txtCoin.Text = qs.rewardCoin.ToString();
		txtCrown.Text = qs.rewardGem.ToString();
		txtDesc.Text = qs.longText;
		QuestRewardStructs questRewards = questDB.GetQuestRewards(qs.id);
		for (int i = 0; i < questRewards.rewardItems.Count; i++)
		{
			// One row is made per unit of quantity, so a reward of 3 of one item adds 3 identical
			// rows.
			for (int j = 0; j < questRewards.rewardItems[i].quantity; j++)
			{
				GameObject row = (GameObject)Object.Instantiate(Resources.Load("prefabs/ListItems/simpleItemListItem"));
				SimpleItemListItem rowItem = row.GetComponentInChildren<SimpleItemListItem>();
				InvItemStruct invItemStruct = questRewards.rewardItems[i];
				rowItem.Setup(invItemStruct.item.id, this);
				itemList.AddItem(row);
			}
		}
		if (itemList.Count > 0)
		{
			itemList.ScrollListTo(-1f);
		}
		// nmyPower is the weighted enemy strength used for difficulty, nmyOvrTotal the raw total
		// that is displayed, and nmyCount the enemy count.
		int nmyPower = 0;
		int nmyOvrTotal = 0;
		int nmyCount = 0;

		if (qs.id > 0)
		{
			List<HexEnemyStruct> enemiesForQuest = enemyHexDB.GetEnemiesForQuest(qs.id);
			nmyCount = enemiesForQuest.Count;
			for (int k = 0; k < enemiesForQuest.Count; k++)
			{
				int ovrValue = enemiesForQuest[k].GetOvrValue();
				nmyOvrTotal += ovrValue;
				// Enemies from the eighth onward count for a third in the weighted total only;
				// with nine enemies of 300 each, nmyOvrTotal is 2700 and nmyPower is 2100.
				if (k > 6)
				{
					ovrValue /= 3;
				}
				nmyPower += ovrValue;
			}
		}
		if (txtNmyRealOvr != null)
		{
			txtNmyRealOvr.Text = nmyOvrTotal.ToString();
		}
		// Sums the power of the first qs.maxUnits user units in list order. With maxUnits 3 and 5
		// units, units 0 to 2 count. Because the check comes after the add, the first unit is
		// counted even when maxUnits is 0.
		int numberOfUnitsForEnemy = qs.maxUnits;
		int myPower = 0;
		int unitsCounted = 0;
		for (int l = 0; l < statHold.userUnits.Count; l++)
		{
			myPower += statHold.userUnits[l].GetOvrValue();
			unitsCounted++;
			if (unitsCounted >= numberOfUnitsForEnemy)
			{
				break;
			}
		}
		txtDiff.Text = questDB.GetDifficultyRating(myPower, nmyPower);
		CalculateProgression();

		if (aHex.IsEventNode())
		{
			SetupEventStuff();
		}
	}

	/// <summary>
	/// With a result whose Key is 2 and whose Value is 5, the text reads "(3/5)". Nothing happens
	/// if the text field is not assigned.
	/// </summary>
	private void CalculateProgression()
	{
		if (!(txtProgression == null))
		{
			KeyValuePair<int, int> progress = questDB.GetRemainingHexQuests(ahex.id);
			int shownIndex = progress.Key + 1;
			txtProgression.Text = string.Concat(new object[]
			{
				"(",
				shownIndex,
				"/",
				progress.Value,
				")"
			});
		}
	}

	/// <summary>
	/// Forwards the state stored by Setup to the pre-battle menu.
	/// </summary>
	public void FightPressed()
	{
		HexworldMenuManager.Instance.OpenPreBattleSelectMenu(ahex, qs, showPlay, 75f, 85f, 1);
	}
}
