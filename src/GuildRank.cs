/// <summary>
/// Ranks in a guild; a lower number ranks higher (1 is the leader).
/// </summary>
public enum GuildRank{
	Officer = 2,
}
