/// <summary>
/// Pairs a NotificationMessageJson payload with an ID and the ChoicePopup spawned for it.
/// </summary>
public class NotificationMessage
{
	public int ID = -1;

	public NotificationMessageJson Json;

	public ChoicePopup SpawnedPopup;

	public NotificationMessage()
	{
	}
}
