/*
 * Opens an informational popup that explains a guild's Top Units when pressed.
 */
using UnityEngine;

public class GuildBreakInfo : MonoBehaviour 
{
	public void InfoPressed()
	{
		D.Log("asdf");
		HexworldMenuManager.Instance.OpenErrorPopup(null, "Top Unit", "This is the player's Hero with the highest power. You can use your Guild's Top Units to do Dungeon battles once every 48 hours.", 50, 50, 1, true, -197);
	}
}
