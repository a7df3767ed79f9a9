/// <summary>
/// Two plain data classes; LeaderInfo carries an array of LeaderUser records alongside its other
/// fields.
/// </summary>
public class LeaderInfo
{
    public int mn;
    public int mx;
    public LeaderUser[] u;
    public string n;
    public string r;
	public int ID;
}
public class LeaderUser
{
    public int id;
    public int t;
    public int gID;
    public string n;
    public string gn;
	public int jc;
}
