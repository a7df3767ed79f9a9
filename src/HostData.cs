/// <summary>
/// A game server address.
/// </summary>
public class HostData
{
	public string host;
	public int port;

	public HostData(string host, int port)
	{
		this.host = host;
		this.port = port;
	}
}
