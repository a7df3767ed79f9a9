/// <summary>
/// Holds one guild chat message with its sender's name, ID and rank and its age in minutes; the
/// constructor takes rank before name, which differs from the field order.
/// </summary>
public class GuildMessage
{
    public string message;
    public string displayName;
    public int userID;
    public int rank; 
    public long minsAgo;

    public GuildMessage(string m, int r, string n, int uID, long mins)
    {
        message = m;
        displayName = n;
        userID = uID;
        rank = r;
        minsAgo = mins;
    }
}
