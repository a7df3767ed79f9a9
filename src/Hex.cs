using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of the hex world map (listed in HexWorldMap.hexArray). The map's data (id, node,
/// battle map, zone, event type, dungeon settings) is set on each tile in the scene. A tile shows
/// its flag, a quest mark while one of the player's active quests is on it, and opens its quest's
/// preview (or its dungeon's progress) when tapped.
/// </summary>
public class Hex : MonoBehaviour
{
	/// <summary>
	/// The flags a tile can fly (hexDefaultDB's flag values).
	/// </summary>
	public enum FlagType { none = 0 }

	public int id;
	public int nodeID;
	public int hexMap;					//battle map of the tile
	public int zone;
	public int eventType;				//EventManager.EVENT_TYPE of an event node, 0 for none
	public bool isRepeatableDungeon;
	public int repeatDungeonQUnlock;	//quest that unlocks the dungeon's resets

	public PackedSprite flag;
	public PackedSprite node;

	public FlagType currFlagType = FlagType.none;
	public int isConquered = 0;
	public int revealed = 0;

	public GameObject QuestIndicator;

	/// <summary>
	/// Puts the tile in its starting state: its default flag, no quest mark, shown if its zone is
	/// open.
	/// </summary>
	public void Setup()
	{
		currFlagType = (FlagType)Database.hexDefaultDB.GetDefaultHexFlag(nodeID);
		isConquered = 0;
		if (QuestIndicator != null)
		{
			Destroy(QuestIndicator);
			QuestIndicator = null;
		}
		if (statHold.ZoneIsOpen(zone))
		{
			ZoneReveal();
		}
		ShowFlag();
	}

	private void ShowFlag()
	{
		if (flag != null)
		{
			flag.PlayAnim((int)currFlagType);
		}
	}

	public void SetConqured()
	{
		isConquered = 1;
		ShowFlag();
	}

	/// <summary>
	/// Shows the quest mark for an active quest on this tile; the tile's zone is open to the player.
	/// </summary>
	public void SetQuest(QuestStruct q)
	{
		statHold.AddOpenZone(zone);
		if (QuestIndicator == null)
		{
			QuestIndicator = (GameObject)Instantiate(Resources.Load("prefabs/QuestIndicators"));
			QuestIndicator.transform.parent = transform;
			QuestIndicator.transform.localPosition = Vector3.zero;
		}
		QuestIndicators qi = QuestIndicator.GetComponent<QuestIndicators>();
		if (qi != null)
		{
			qi.Setup(q, transform.position);
		}
	}

	/// <summary>
	/// The conquest effect; the quest mark goes with it.
	/// </summary>
	public void PlayConqureEffect()
	{
		HexWorldFXManager.Instance.CreateHexConquredFX(transform.position);
		if (QuestIndicator != null)
		{
			Destroy(QuestIndicator);
			QuestIndicator = null;
		}
	}

	public void ZoneReveal()
	{
		revealed = 1;
		if (node != null)
		{
			node.Hide(false);
		}
	}

	/// <summary>
	/// Hides the marks of the tiles next to this one while its conquest effect plays; their next
	/// Setup shows them again.
	/// </summary>
	public void tempNeighborHide()
	{
		foreach (Hex h in HexWorldMainManager.Instance.hexArray)
		{
			if (h == this || h.QuestIndicator == null)
			{
				continue;
			}
			if (Vector3.Distance(h.transform.position, transform.position) <= 1.5f)
			{
				h.QuestIndicator.SetActive(false);
			}
		}
	}

	public bool IsEventNode()
	{
		return eventType > 0;
	}

	public bool MyEventIsActive()
	{
		return IsEventNode() && EventManager.GetEventID(eventType) > 0;
	}

	/// <summary>
	/// Moves the map camera over this tile.
	/// </summary>
	public void AttemptSetFocusToThis()
	{
		if (Camera.main == null)
		{
			return;
		}
		CameraScroll cs = Camera.main.GetComponent<CameraScroll>();
		if (cs != null)
		{
			cs.SetFocus(transform.position);
		}
	}

	public void TouchScreenTouched()
	{
		if (revealed == 0 || statHold.TutorialOpen)
		{
			return;
		}
		ClickFromCode();
	}

	/// <summary>
	/// Opens what the tile offers: a repeatable dungeon's progress, or the preview of the player's
	/// active quest on it.
	/// </summary>
	public void ClickFromCode()
	{
		statHold.SetLastClickedHex(this);
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_ui_button));

		if (isRepeatableDungeon)
		{
			HexworldMenuManager.Instance.OpenResetableDungeonProgress(this, 0);
			return;
		}

		foreach (QuestStruct q in statHold.activeQuests)
		{
			if (q.hexID == id)
			{
				HexworldMenuManager.Instance.OpenTilePreview(this, q, true, 50f, 64f, 1);
				return;
			}
		}
		D.Log("[Hex] " + id + ": no active quest here");
	}
}
