using UnityEngine;

using taldavio.Local;

/// <summary>
/// The game's log calls. Menu and general messages go out only while LocalSettings.menuLogging is
/// on, battle messages (bLog) only while LocalSettings.battleLogging is on; errors always go out.
/// </summary>
public static class D
{
	public static void Log(object message, Object context = null)
	{
		if (LocalSettings.menuLogging)
		{
			Debug.Log(message, context);
		}
	}

	public static void LogWarning(object message, Object context = null)
	{
		if (LocalSettings.menuLogging)
		{
			Debug.LogWarning(message, context);
		}
	}

	public static void LogError(object message, Object context = null)
	{
		Debug.LogError(message, context);
	}

	/// <summary>
	/// Battle log.
	/// </summary>
	public static void bLog(object message, Object context = null)
	{
		if (LocalSettings.battleLogging)
		{
			Debug.Log(message, context);
		}
	}
}
