using taldavio.Battle.Interfaces;

/// <summary>
/// The hex world's default menu caller: a battle started from a hex menu goes to the main manager.
/// </summary>
public class hexMenuCaller : IHexworldMenuCaller
{
	public void StartBattle(int hexID)
	{
		HexWorldMainManager.Instance.StartBattle(hexID);
	}
}
