/// <summary>
/// Settings the game takes at start: its own version (PreStart), the game server from the
/// settings file (StartSceneManager), and whether the app has come back from the background
/// (IOSListener). See LocalSettings for what is kept only locally.
/// </summary>
public static class GameSettings
{
	public static string gameVersion;
	public static string sfsHost;
	public static int sfsPort;
	public static bool isFromBackground = false;
}
