/*
 * Shows one selected defender in a selection menu: its avatar, its rank letter, its power, and a
 * "Level N ClassName" caption built from its capped level. Its cancel button calls StopUnit, which
 * tells the owning menu to deselect this unit's id.
 */
using UnityEngine;


public class DefenderSelectListItem : MonoBehaviour
{
	public UnitStruct unitInfo;

	public SpriteText txtName;
	public SpriteText txtPower;
	public SpriteText txtLvlClass;
	public PackedSprite rank;

	public PackedSpriteSelector avatar;
	
	public UIButton cancelButt;

	private ICharacterSelectMenu holdPar;
	int  tl;
	public void Setup(UnitStruct us, ICharacterSelectMenu holdPar)
	{
		this.holdPar = holdPar;
		unitInfo = us;
		avatar.SetSprite(Database.classDB.unitAvatarsSmall[us.classID]);
		rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(us.classID).rank));

		cancelButt.scriptWithMethodToInvoke = this;;
		cancelButt.methodToInvoke = "StopUnit";

		txtName.Text = us.name;
		txtPower.Text = us.GetOvrValue().ToString();
		// The level shown is statHold's capped level for the class rank, not the raw experience
		// level.
		txtLvlClass.Text = "Level " + statHold.GetCappedLevel(us.exp, Database.classDB.GetClassInfoByID(us.classID).rank).ToString() + " " + Database.classDB.GetClassInfoByID(us.classID).name;
	}

	public void StopUnit()
	{
		holdPar.UnitDeselected(unitInfo.id);
	}
	#region Update loop
	private void Update()
	{
	}
	#endregion
}
