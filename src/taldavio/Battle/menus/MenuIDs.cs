namespace taldavio.Battle.menus
{
	/// <summary>
	/// The battle menu groups a unit's action menus open in.
	/// </summary>
	public enum MenuIDs
	{
		ACTIONMENU = 1,
		SKILLMENU = 4,
	}
}
