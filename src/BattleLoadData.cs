using System.Collections.Generic;
using taldavio.Battle.Interfaces;

/// <summary>
/// What the next battle is: filled by the scene that starts it (hex world, quest, multiplayer) and
/// read when the battle scene starts. Clear puts it back to no battle.
/// </summary>
public static class BattleLoadData
{
	/// <summary>
	/// The fighters of every team; their team decides their side.
	/// </summary>
	public static ICollection<ICharacter> importChars;

	/// <summary>
	/// Units that skills can summon during the battle, one per class.
	/// </summary>
	public static ICollection<ICharacter> importSpawns;

	/// <summary>
	/// Team ids in the order they take their turns; teams not named follow.
	/// </summary>
	public static List<int> turnOrder = new List<int>();

	public static int mapID;
	public static bool battleReady;

	/// <summary>
	/// When set, every imported character is placed on the map at the start, the player's too;
	/// otherwise the player places their units.
	/// </summary>
	public static bool autoPlaceChars;

	/// <summary>
	/// How many units the player must place before the battle can start.
	/// </summary>
	public static int minNumChars = 1;

	/// <summary>
	/// Whether HP changes and deaths in this battle are reported to the server as they happen.
	/// </summary>
	public static bool sendHPToServer;

	public static string battleGUID = string.Empty;

	/// <summary>
	/// The quest's mastery level; negative when the battle has none.
	/// </summary>
	public static int pveMastery = -1;

	/// <summary>
	/// Multiplayer: the battle's id (0 for a single-player battle), the opponent's user id and
	/// power, and the coins and shields a win brings.
	/// </summary>
	public static int mutliplayerBattleID;
	public static int multiOppID;
	public static int multiNmyPower;
	public static int multiCoinReward;
	public static int multiShieldReward;

	public static void Clear()
	{
		importChars = null;
		importSpawns = null;
		turnOrder = new List<int>();
		mapID = 0;
		battleReady = false;
		autoPlaceChars = false;
		minNumChars = 1;
		sendHPToServer = false;
		battleGUID = string.Empty;
		pveMastery = -1;
		mutliplayerBattleID = 0;
		multiOppID = 0;
		multiNmyPower = 0;
		multiCoinReward = 0;
		multiShieldReward = 0;
	}
}
