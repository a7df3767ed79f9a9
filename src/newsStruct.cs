/// <summary>
/// One multiplayer battle report: who attacked whom (userID is the defender), the result (1 a win,
/// 0 a loss, for the player named by attackerUserID or userID), and the coins and trophies moved.
/// </summary>
public struct newsStruct{
	public string attacker;
	public string defender;
	public int trophiesLost;
	public int trophiesWon;
	public int stolenCoins;
	public int result;
	public int battleID;
	public int userID;
	public int attackerUserID;
	public double elapsedTime;

	public newsStruct(string attacker, string defender, int trophiesLost, int trophiesWon, int stolenCoins, int result, int battleID, int userID, int attackerUserID, double elapsedTime){
		this.attacker = attacker;
		this.defender = defender;
		this.trophiesLost = trophiesLost;
		this.trophiesWon = trophiesWon;
		this.stolenCoins = stolenCoins;
		this.result = result;
		this.battleID = battleID;
		this.userID = userID;
		this.attackerUserID = attackerUserID;
		this.elapsedTime = elapsedTime;
	}
}
