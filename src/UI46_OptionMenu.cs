using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options screen on the uGUI canvas: shows the version and the user id, and turns the sound
/// on and off. The sound choice is kept in the user's data under "musicOn" (1 on, 0 off), as the
/// older options screen keeps it.
/// </summary>
public class UI46_OptionMenu : UI46_GameMenu
{
	public Text txtMusic;
	public Text txtUser;
	public Text txtVersion;

	public void Setup()
	{
		txtVersion.text = "ver: " + statHold.versionNumb;
		txtUser.text = statHold.userID.ToString();
		ShowMusicState();
	}

	private void ShowMusicState()
	{
		// Music counts as on when the key was never saved.
		txtMusic.text = PlayerData.GetInt("musicOn", 1) == 0 ? "SOUND OFF" : "SOUND ON";
	}

	public void ToggleMusic()
	{
		if (PlayerData.GetInt("musicOn", 1) == 0)
		{
			PlayerData.SetInt("musicOn", 1);
			MusicManager.Instance.unMuteAll();
			MusicManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_music), true);
		}
		else
		{
			PlayerData.SetInt("musicOn", 0);
			MusicManager.Instance.muteAll();
		}
		ShowMusicState();
	}

	public void CancelPressed()
	{
		HexworldMenuManager.Instance.menuLocker = false;
		CloseMenu();
	}
}
