// Stands in for the ELAN local-notification plugin (ELANManager, ELANNotification, EnumTimeType): there is
// no device here, so a notification is only kept in the pending list and logged; cancelling clears the list.
using System.Collections.Generic;

public enum EnumTimeType
{
	seconds,
	minutes,
	hours,
	days
}

public class ELANNotification
{
	public int ID;
	public string title;
	public string message;
	public bool useSound;
	public bool useVibration;
	public EnumTimeType delayTypeTime;
	public EnumTimeType repetitionTypeTime;
	public long delay;
}

public class ELANManager
{
	/// <summary>The notifications sent and not cancelled, in order.</summary>
	public static readonly List<ELANNotification> pending = new List<ELANNotification>();

	public static void CancelAllNotifications()
	{
		pending.Clear();
		UnityEngine.Debug.Log("[ELAN] all local notifications cancelled");
	}

	public static void sendParametrizedNotification(ELANNotification notification)
	{
		pending.Add(notification);
		UnityEngine.Debug.Log("[ELAN] notification " + notification.ID + " in " + notification.delay + " " + notification.delayTypeTime + ": " + notification.message);
	}
}
