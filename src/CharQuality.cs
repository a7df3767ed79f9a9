/// <summary>
/// Which character and map art is used: 1 is the base art, FULL_QUALITY the "V2" art.
/// </summary>
public static class CharQuality
{
	public const int FULL_QUALITY = 2;

	public static int quality = 1;
}
