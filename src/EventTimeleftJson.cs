/// <summary>
/// Holds the position of a notification's time-left display as a float array.
/// </summary>
public class EventTimeleftJson
{
	public float[] position;

	public EventTimeleftJson()
	{
	}
}
