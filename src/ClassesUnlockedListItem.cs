/*
 * Fills one row of the unlocked-classes list with up to two class slots. A null class hides its
 * slot. A class the player has never owned keeps its lock visible and a dimmed avatar. A pressed
 * slot hands its class id to the owning ClassesUnlocked so it can show the unit info.
 */
using UnityEngine;

public class ClassesUnlockedListItem : MonoBehaviour 
{
	public UIListItem item1;
	public UIListItem item2;
	
	public SpriteText txtName1;
	public SpriteText txtName2;

	public avatarLoader avatar1;
	public avatarLoader avatar2;

	public GameObject lock1;
	public GameObject lock2;

	private Database.Unit_Class _class1;
	private Database.Unit_Class _class2;

	private ClassesUnlocked _parent;

	public void Setup( ClassesUnlocked parent, Database.Unit_Class unit1, Database.Unit_Class unit2)
	{
		_class1 = unit1;
		_class2 = unit2;
		_parent = parent;

		if (_class1 != null)
		{
			txtName1.Text = _class1.name;
			avatar1.SetSprite(_class1.id);

			// Ownership decides the look: an owned class hides its lock, and an unowned one is
			// tinted near-black.
			if (Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(_class1.id))
				lock1.SetActive(false);
			else
				avatar1.SetColor(new Color(0.1f, 0.1f, 0.1f));

			// The slot tint comes from the class rarity. The list item is then wired as a UIButton
			// that calls Slot1Pressed by name.
			item1.SetColor(Database.classDB.GetRarityColor(_class1.rarity));

			(item1 as UIButton).scriptWithMethodToInvoke = this;
			(item1 as UIButton).methodToInvoke = "Slot1Pressed";
		}
		else
		{
			item1.gameObject.SetActive(false);
		}

		if (_class2 != null)
		{
			txtName2.Text = _class2.name;
			avatar2.SetSprite(_class2.id);

			if (Unit_ClassDB_Owned.HasPlayerOwnedAnyUnitOfClassWithID(_class2.id))
				lock2.SetActive(false);
			else
				avatar2.SetColor(new Color(0.1f, 0.1f, 0.1f));

			item2.SetColor(Database.classDB.GetRarityColor(_class2.rarity));

			(item2 as UIButton).scriptWithMethodToInvoke = this;
			(item2 as UIButton).methodToInvoke = "Slot2Pressed";
		}
		else
		{
			item2.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{

	}

	public void Slot1Pressed()
	{
		// Both checks matter: a hidden slot has no class, and the row may not have been set up
		// yet.
		if (_parent != null && _class1 != null)
		{
			_parent.DisplayUnitInfo(_class1.id);
		}
	}
	public void Slot2Pressed()
	{
		if (_parent != null && _class2 != null)
		{
			_parent.DisplayUnitInfo(_class2.id);
		}
	}
}
