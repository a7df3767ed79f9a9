/*
 * Shows one guild flag as a sprite frame and reports a click back to the flag picker.
 */
using UnityEngine;

public class GuildFlagListItem : MonoBehaviour 
{
	public PackedSprite img;

	Guildmenu_create_flagPick parentRef;

	public void Setup(int index, Guildmenu_create_flagPick par)
	{
		parentRef = par;
		img.PlayAnim(index);
	}

	public void Clicked()
	{
		// Sends the frame currently shown and this object, so the picker knows which flag was
		// chosen.
		if (parentRef != null)
			parentRef.FlagPicked(img.CurAnimIndex, this.gameObject);
	}
}
