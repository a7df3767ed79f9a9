using System;

/// <summary>
/// The game server to connect to, read from the settings file (keys sfsHost and sfsPort) once
/// common.Settings has loaded it. Until init has run there is none.
/// </summary>
public static class HostInfo
{
	private static HostData hostData = null;

	public static void init()
	{
		string host = common.Settings.getSettingsValue("sfsHost");
		int port = 0;
		int.TryParse(common.Settings.getSettingsValue("sfsPort"), out port);
		if (string.IsNullOrEmpty(host))
		{
			D.LogError("[HostInfo] no sfsHost in the settings");
			hostData = null;
			return;
		}
		hostData = new HostData(host, port);
	}

	public static HostData getHostData()
	{
		return hostData;
	}
}
