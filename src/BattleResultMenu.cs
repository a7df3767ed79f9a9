/*
 * On load, resets the menu manager when allowed and immediately switches to the betweenConnect
 * scene.
 */
using UnityEngine;

public class BattleResultMenu : GameMenu {
	#region FIELDS
	public SpriteText txtwinLossResult;
	public UIButton buttContinue;
	public UIScrollList unitList;
	#endregion
	#region METHODS
	void Awake()
	{
		if(HexworldMenuManager.CanReset())
			HexworldMenuManager.Instance.ResetInstance();
		Application.LoadLevel("betweenConnect");
	}
	#endregion
}
