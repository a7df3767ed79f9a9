namespace taldavio.Battle.Characters.CPUChars
{
	/// <summary>
	/// Movement searches the AI makes, as the range they pass to the pathfinder.
	/// </summary>
	public static class SelectionMode
	{
		/// <summary>
		/// Far enough to cross any map, for finding the way to the nearest enemy.
		/// </summary>
		public const int MODE_MOVE = 28;
	}
}
