/// <summary>
/// Holds the url of a notification's external page, empty by default.
/// </summary>
public class EventExternalPageJson
{
	public string url = string.Empty;

	public EventExternalPageJson()
	{
	}
}
