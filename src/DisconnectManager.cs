using UnityEngine;

/// <summary>
/// Sends the player to the connection-failed scene (connFailButt, which offers a reconnect) or to
/// the kick scene (KickScene), with the reason and error code that those scenes show.
/// </summary>
public static class DisconnectManager
{
	public const string FAIL_CONNECT_SCENE = "connFail";
	public const string KICK_SCENE = "KickScene";

	public static string failConnectReason = string.Empty;
	public static int failConnectCode = 0;

	public static void loadFailConnectScene(string reason)
	{
		loadFailConnectSceneWithCode(reason, 0);
	}

	public static void loadFailConnectSceneWithCode(string reason, int code)
	{
		D.LogWarning("[DisconnectManager] connection failed (" + code + "): " + reason);
		failConnectReason = reason;
		failConnectCode = code;
		Application.LoadLevel(FAIL_CONNECT_SCENE);
	}

	public static void LoadKickScene(string reason, int code)
	{
		D.LogWarning("[DisconnectManager] kicked (" + code + "): " + reason);
		failConnectReason = reason;
		failConnectCode = code;
		Application.LoadLevel(KICK_SCENE);
	}
}
