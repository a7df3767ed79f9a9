/// <summary>
/// Layout for one quality level of a notification popup: an image URL, button positions and scales
/// as float arrays, and a time-left position.
/// </summary>
public class QualityContainerJson
{
	public string Quality = string.Empty;

	public string ImageURL = string.Empty;

	public float[] Button1Pos;

	public float[] Button2Pos;

	public float[] Button1Sca;

	public float[] Button2Sca;

	public float[] ButtonFontSca;

	public EventTimeleftJson timeleft;

	public QualityContainerJson()
	{
	}
}
