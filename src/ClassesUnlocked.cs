/*
 * Lists ownable unit classes whose class rank is 5, optionally filtered by rarity and sorted by
 * rarity, two per row, with owned and total counts. DisplayUnitInfo fills the detail panel with
 * the name, rarity, descriptions, two passive skills and a tint per rank showing which of the
 * class's six units the player owns. On phone layouts Awake moves the detail section off screen,
 * DisplayUnitInfo restores it and CloseBottom shifts it away again. Filter buttons change
 * rarity_filter and rebuild through Setup only when the value changes.
 */
using System;
using System.Collections.Generic;
using Database;
using taldavio.Skills;
using UnityEngine;

public class ClassesUnlocked : GameMenu
{
	public UIScrollList unitList;

	public avatarLoader unitAvatar;

	public PackedSpriteSelector skillAvatar1;

	public PackedSpriteSelector skillAvatar2;

	public SpriteText classesOwned;

	public SpriteText classesTotal;

	public SpriteText unitClass;

	public SpriteText unitRarity;

	public SpriteText unitSummary;

	public SpriteText unitQuickSummary;

	public SpriteText skill1_Name;

	public SpriteText skill2_Name;

	public SpriteText skill1_Desc;

	public SpriteText skill2_Desc;

	public PackedSprite frame;

	public PackedSprite rank_recruit;

	public PackedSprite rank_novice;

	public PackedSprite rank_master;

	public PackedSprite rank_elite;

	public PackedSprite rank_champion;

	public PackedSprite rank_legendary;
	
	public GameObject lock_blocker;
	
	public GameObject IPH_section;

	private UnityEngine.Object unitPrefab;

	private Vector3 originalIPHSection;

	private List<Unit_Class> units;
	
	/// <summary>
	/// -1 means no filter; any other value is compared with Unit_Class.rarity.
	/// </summary>
	private int rarity_filter = -1;

	private void Awake()
	{
		// The row prefab is loaded once and instantiated per row in Setup.
		unitPrefab = Resources.Load("prefabs/ListItems/ownedClassUnitListItem");
		
		if (IPH_section != null && (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA))
		{
			// Saves the phone panel's local position for DisplayUnitInfo to restore, then moves it
			// 9000 units down and back along its local axes to hide it.
			originalIPHSection = this.IPH_section.transform.localPosition;
			this.IPH_section.transform.Translate(new Vector3(0f, -9000f, -9000f));
		}
	}

	public void Setup()
	{
		// The source list is fetched on the first call and reused by later rebuilds.
		if (this.units == null)
		{
			this.units = Unit_ClassDB_Ownable.Data;
		}
		List<Unit_Class> champions = new List<Unit_Class>();
		// Old rows are removed first so a filter change does not duplicate entries.
		this.unitList.ClearList(true);
		bool infoShown = false;
		if (this.units != null && this.units.Count > 0)
		{
			for (int i = 0; i < this.units.Count; i++)
			{
				ClassStruct classInfoByID = Database.classDB.GetClassInfoByID(this.units[i].id);
				Unit_Class unitClass = Unit_ClassDB_Ownable.GetUnitClass(this.units[i].id);
				if (classInfoByID.rank == 5)
				{
					// Rarity for the filter comes from the ownable DB's entry for the same id.
					if(rarity_filter == -1 || unitClass.rarity == rarity_filter)
					{
						champions.Add(this.units[i]);
					}
				}
			}
			// Insertion sort by ascending rarity. Swaps happen only on strictly greater values, so
			// equal rarities keep their source order. Example: rarities 4, 2, 3 end as 2, 3, 4.
			for (int j = 0; j < champions.Count; j++)
			{
				for (int k = j; k > 0; k--)
				{
					if (champions[k - 1].rarity > champions[k].rarity)
					{
						Unit_Class swap = champions[k - 1];
						champions[k - 1] = champions[k];
						champions[k] = swap;
					}
				}
			}
			// The total counts every class that passed the filter, owned or not.
			this.classesTotal.Text = "/" + champions.Count;
			int ownedCount = 0;
			// Each row holds two classes. With an odd count the last row gets null as its second.
			// Example: 5 classes give rows (0,1), (2,3), (4,null).
			for (int l = 0; l < champions.Count; l += 2)
			{
				GameObject row = UnityEngine.Object.Instantiate(this.unitPrefab) as GameObject;
				if (row != null)
				{
					ClassesUnlockedListItem rowItem = row.GetComponentInChildren<ClassesUnlockedListItem>();
					if (rowItem != null)
					{
						if (l + 1 < champions.Count)
						{
							rowItem.Setup(this, champions[l], champions[l + 1]);
							// A class is counted as owned only when its row and list item were
							// created.
							if (Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(champions[l + 1].id))
							{
								ownedCount++;
							}
						}
						else
						{
							rowItem.Setup(this, champions[l], null);
						}
						if (Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(champions[l].id))
						{
							ownedCount++;
						}
						EzListSaver.AddToList(this.unitList, row);
						// On non-phone layouts the first class listed is shown in the detail panel
						// at once. Phones wait for a selection because their panel starts hidden.
						if (!infoShown && statHold.RetinaQuality != statHold.Quality.PHONE && statHold.RetinaQuality != statHold.Quality.PHONE_NON_RETINA)
						{
							this.DisplayUnitInfo(champions[l].id);
							infoShown = true;
						}
					}
				}
			}
			this.classesOwned.Text = string.Empty + ownedCount;
		}
	}

	public void CancelPressed()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void CloseBottom()
	{
		if(this.IPH_section != null) {
			// The move is relative, so after DisplayUnitInfo restored the panel this pushes it
			// 9000 units away on local y and z. Each further call adds another 9000.
			this.IPH_section.transform.Translate(new Vector3(0f, 9000f, 9000f));
		}
	}

	public void DisplayUnitInfo(int id)
	{
		if(this.IPH_section != null && (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA))
		{
			this.IPH_section.transform.localPosition = originalIPHSection;
		}
		// Unowned classes get the lock overlay and an almost black avatar.
		if(Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(id))
		{
			this.lock_blocker.SetActive(false);
			this.unitAvatar.SetColor(UnityEngine.Color.white);
		}
		else
		{
			this.lock_blocker.SetActive(true);
			this.unitAvatar.SetColor(new Color(0.1f, 0.1f, 0.1f));
		}
		ClassStruct classInfoByID = Database.classDB.GetClassInfoByID(id);
		Unit_Class unitClass = Unit_ClassDB_Ownable.GetUnitClass(id);
		List<PassiveGroupClass> passivesForClass = Database.passiveSkillDB.GetPassivesForClass(id);
		List<Skill> list = new List<Skill>();
		PassiveGroupItem passiveGroupItem = default(PassiveGroupItem);
		PassiveGroupItem passiveGroupItem2 = default(PassiveGroupItem);
		// Among the class's passive groups, the last with skillType 0 supplies skill 1 and the
		// last with skillType 2 supplies skill 2, each using its item fetched with argument 1. A
		// missing type leaves the default struct's skillID.
		foreach (PassiveGroupClass current in passivesForClass)
		{
			if (Database.passiveSkillDB.GetAGroup(current.skillGroupID).skillType == 0)
			{
				passiveGroupItem = Database.passiveSkillDB.GetPassiveItem(current.skillGroupID, 1);
			}
			else if (Database.passiveSkillDB.GetAGroup(current.skillGroupID).skillType == 2)
			{
				passiveGroupItem2 = Database.passiveSkillDB.GetPassiveItem(current.skillGroupID, 1);
			}
		}
		Skill data = SkillDB.getData(passiveGroupItem.skillID);
		Skill data2 = SkillDB.getData(passiveGroupItem2.skillID);
		this.unitClass.Text = classInfoByID.name;
		this.unitRarity.Text = Database.classDB.GetRarityString(unitClass.rarity);
		this.unitAvatar.SetSprite(id);
		this.unitSummary.Text = classInfoByID.desc;
		this.unitQuickSummary.Text = classInfoByID.quickDesc;
		this.skill1_Name.Text = data.skillName;
		this.skillAvatar1.SetSprite(data.iconName);
		this.skill1_Desc.Text = data.description;
		this.skill2_Name.Text = data2.skillName;
		this.skillAvatar2.SetSprite(data2.iconName);
		this.skill2_Desc.Text = data2.description;
		List<Unit_Class> unitsOfSameClass = Unit_ClassDB_Ownable.GetUnitsOfSameClass(id);
		// Needs at least six units; with fewer, the rank tints keep their previous colours.
		// Indices 0–5 map to recruit, novice, elite, master, champion and legendary in that order.
		// Owned units show white and others grey.
		if (unitsOfSameClass != null && unitsOfSameClass.Count >= 6)
		{
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[0].id))
			{
				this.rank_recruit.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_recruit.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[1].id))
			{
				this.rank_novice.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_novice.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[2].id))
			{
				this.rank_elite.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_elite.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[3].id))
			{
				this.rank_master.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_master.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[4].id))
			{
				this.rank_champion.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_champion.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
			if (Unit_ClassDB_Owned.HasPlayerOwnedUnit(unitsOfSameClass[5].id))
			{
				this.rank_legendary.SetColor(UnityEngine.Color.white);
			}
			else
			{
				this.rank_legendary.SetColor(new Color(0.3f, 0.3f, 0.3f));
			}
		}
	}
	
	public void AllPressed()
	{
		// The filter values are -1 here, 4 for MythicPressed, 5 for LimitedPressed, 3 for
		// RarePressed and 2 for UnCommonPressed. Pressing the current filter again does nothing.
		if(this.rarity_filter != -1)
		{
			this.rarity_filter = -1;
			this.Setup();
		}
	}
	
	public void MythicPressed()
	{
		if(this.rarity_filter != 4)
		{
			this.rarity_filter = 4;
			this.Setup();
		}
	}
	
	public void LimitedPressed()
	{
		if(this.rarity_filter != 5)
		{
			this.rarity_filter = 5;
			this.Setup();
		}
	}
	
	public void RarePressed()
	{
		if(this.rarity_filter != 3)
		{
			this.rarity_filter = 3;
			this.Setup();
		}
	}

	public void UnCommonPressed()
	{
		if(this.rarity_filter != 2)
		{
			this.rarity_filter = 2;
			this.Setup();
		}
	}
	
	public PackedSprite left_arrow;
	public PackedSprite right_arrow;

	private void Update()
	{
		// Refreshes the scroll arrows every frame from the list's state.
		Global.UpdateListArrows(this.unitList, this.left_arrow, this.right_arrow);
	}
}
