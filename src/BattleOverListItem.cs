/*
 * Shows one unit's name, level and experience bar on a post-battle screen, then animates the
 * gained experience. Setup derives the level and the leftover experience; each frame Update adds
 * one point and rescales the bar, levelling up whenever 100 points are reached.
 */
using UnityEngine;

public class BattleOverListItem : MonoBehaviour 
{
	const float expBarWBase = 1.0f;			// exp bar width
	const float expBarWFull = 152.0f;		// exp bar width    

	private UnitStruct unitInfo;

	// Text Boxes
	public GameObject expBar;
	public SpriteText guyName;
	public SpriteText guyLevel;

	private int currExp;
	private int addedExp;
	private int maxExp;

	private int lvl;

	public void Setup(UnitStruct aUnit, int newExp)
	{
		unitInfo = aUnit;
		guyName.Text = aUnit.name;
		lvl = taldavio.Battle.Characters.CharAttributes.getCalculatedLevel(aUnit.exp, (byte) Database.classDB.GetClassInfoByID(aUnit.classID).rank);
		guyLevel.Text = lvl.ToString();
		// Experience within the current level, using 100 points per level: 250 total exp at level
		// 2 gives 50.
		currExp = (int) aUnit.exp - (lvl * 100);
		addedExp = newExp;
		maxExp = 100;

		StretchExpBar();
	}

	private void StretchExpBar()
	{
		// The bar's x scale follows the fill fraction: 50 of 100 gives 151 × 0.5 = 75.5. A value
		// near zero falls back to expBarWBase, so the bar never collapses.
		float expBarPercent = (float) currExp / (float) maxExp;
		float newX = 151.0f * expBarPercent;
		
		if (newX <= 0.1f)
			newX = expBarWBase;
		
		expBar.transform.localScale = new Vector3(newX, 1.9f, 1.9f);
	}

	private void HasLeveled()
	{
		lvl++;
		currExp = 0;
		maxExp = 100;
		guyLevel.Text = lvl.ToString();
	}

	#region Update loop
	private void Update()
	{
		// Moves one point per frame, so 40 gained exp takes 40 frames to play out.
		if (addedExp > 0)
		{
			currExp += 1;
			addedExp -= 1;
			StretchExpBar();
		}

		if (currExp >= maxExp)
			HasLeveled();
	}
	#endregion

}
