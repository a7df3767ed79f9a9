/// <summary>
/// The portal login state of this session: which game account (LH user) the portal account is
/// linked to and which portal account was used when the game logged in, so that HexWorld can see a
/// portal account switch and send the player back to login.
/// </summary>
public static class KongLogChecker
{
	public static bool KongIsOn = false;				//the portal login checks are running
	public static bool kongLoggedIn = false;			//logged in through the portal account
	public static bool ignoreSpecial = false;			//logged in with the game's own account
	public static long kongAccountUsedAtStart = 0;		//portal ID at game login
	public static int kongID = 0;						//portal ID that the validation returned
	public static string kongLHUser = string.Empty;		//game user ID linked to the portal account
	public static string kongLHPass = string.Empty;
	public static string kongLHUserName = string.Empty;
	public static string lh_normal_password = string.Empty;

	public static void Reset()
	{
		KongIsOn = false;
		kongLoggedIn = false;
		ignoreSpecial = false;
		kongAccountUsedAtStart = 0;
		kongID = 0;
		kongLHUser = string.Empty;
		kongLHPass = string.Empty;
		kongLHUserName = string.Empty;
		lh_normal_password = string.Empty;
	}
}
