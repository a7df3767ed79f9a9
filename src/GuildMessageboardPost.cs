/*
 * Shows one guild message board post: who posted it, the quoted text, how long ago it was posted,
 * and a rank badge.
 */
using UnityEngine;

public class GuildMessageboardPost : MonoBehaviour 
{
	public SpriteText txtHeader;
	public SpriteText txtInner;
	public SpriteText txtTime;
	public PackedSprite rankImg;

	public void Setup(GuildMessage gm)
	{
		if (gm.userID == statHold.userID)
		{
			txtHeader.Text = "you said:";
		}
		else	
			txtHeader.Text = gm.displayName + " says:";

		txtInner.Text = "\"" + gm.message + "\"";

		string retStr = null;
		// minsAgo of 1 or less shows "< 60s". Larger values are turned into seconds for the timer
		// string: 5 minutes becomes 300 seconds.
		if (gm.minsAgo <= 1)
		{
			txtTime.Text = "< 60s";
		}
		else if (gm.minsAgo >= 60)
		{

			retStr = statHold.GetTimerString((int)(gm.minsAgo*60), false);
			txtTime.Text = retStr + " ago";
		}
		else if (gm.minsAgo >= 1)
		{

			retStr = statHold.GetTimerString((int)(gm.minsAgo*60), false);
			txtTime.Text = retStr + " ago";
		}

		if (string.IsNullOrEmpty(retStr) && gm.minsAgo > 1)
		{
			txtTime.Text = string.Empty;
		}
		// Only ranks 1, 2 and 30 pick a badge animation; any other rank leaves the sprite
		// unchanged.
		if (gm.rank == 1)
		{
			rankImg.PlayAnim("leader");
		}
		else if (gm.rank == 2)
		{
			rankImg.PlayAnim("lieutenant");
		}
		else if (gm.rank == 30)
		{
			rankImg.PlayAnim("normal");
		}
	}
}
