/// <summary>
/// IDs of the unit classes that the battle tutorials look for.
/// </summary>
public static class ClassIds{
	public const int HERO = 51;
	public const int RANGER = 81;
	public const int DEATH = 39;
}
