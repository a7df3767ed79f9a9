/// <summary>
/// The player's state on the hex world map, held by HexWorldMainManager.
/// </summary>
public class PlayerInfo{
}
