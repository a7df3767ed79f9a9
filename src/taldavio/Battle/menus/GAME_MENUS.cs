namespace taldavio.Battle
{
	/// <summary>
	/// Menu groups of the battle's MenuManager used by the battle tutorial.
	/// </summary>
	public static class GAME_MENUS
	{
		/// <summary>
		/// The tutorial's text boxes and pointers; closing this group clears the current step.
		/// </summary>
		public const int UI_GROUP_GAME_TUTORIAL_TEXT = menus.MenuInfo.LAYER_TUTORIALS;
	}
}
