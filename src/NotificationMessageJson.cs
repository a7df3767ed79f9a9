/// <summary>
/// Describes a notification popup: its title and message, up to two buttons, each with text and a
/// target GameObject, script type and function name, plus visibility flags, position, an external
/// page and per-quality layouts. Global matches EventID and checks DisplayOnLogin.
/// </summary>
public class NotificationMessageJson
{
	public int EventID = -1;

	public int EventType = -1;

	public string Title = string.Empty;

	public string Message = string.Empty;

	public string Button1Text = string.Empty;

	public string Button2Text = string.Empty;

	public string Choice1GameObject = string.Empty;

	public string Choice1ScriptType = string.Empty;

	public string Choice1TargetFunction = string.Empty;

	public string Choice2GameObject = string.Empty;

	public string Choice2ScriptType = string.Empty;

	public string Choice2TargetFunction = string.Empty;

	public bool DisplayOnLogin;

	public bool[] ButtonVisibility;

	public string[] ScriptsToAdd;

	public string[] AddTargets;

	public bool ShowBG;

	public float X;

	public float Y;

	public EventExternalPageJson externalpage;

	public QualityContainerJson[] qualities;

	public NotificationMessageJson()
	{
	}
}
