namespace taldavio.Battle.menus
{
	/// <summary>
	/// Menu groups of the battle's MenuManager for a unit's choices; a unit starting an action
	/// closes both.
	/// </summary>
	public enum MenuIDs
	{
		ACTIONMENU = MenuInfo.LAYER_ACTION_MENU,
		SKILLMENU = MenuInfo.LAYER_ACTION_IMAGE_POPUP,
	}
}
