/// <summary>
/// A player's public profile: name, coins, trophies, gaea stones and guild.
/// </summary>
public struct UserInfo{
	public string displayName;
	public int coins;
	public int trophies;
	public int gaeaStones;
	public GuildInfoStruct guildInfo;

	public UserInfo(string displayName, int coins, int trophies, int gaeaStones, GuildInfoStruct guildInfo){
		this.displayName = displayName;
		this.coins = coins;
		this.trophies = trophies;
		this.gaeaStones = gaeaStones;
		this.guildInfo = guildInfo;
	}
}
