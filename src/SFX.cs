/// <summary>
/// The battle's sounds by their place in BattleManager.audioClips.
/// </summary>
public static class SFX
{
	/// <summary>
	/// A unit set down on its starting tile.
	/// </summary>
	public const int placeChar = 2;
}
