/*
 * Fills one row of the guild browser with a guild's name, open or private status, member count
 * against capacity, rank, flag, and minimum-division icon. JoinPressed passes the guild and its
 * join code to the browse menu.
 */
using UnityEngine;

public class GuildBrowseListItem : MonoBehaviour 
{
	private GuildInfoStruct myGs;
	public SpriteText txtName;
	public SpriteText txtLeague;
	public SpriteText txtSize;
	public SpriteText txtPoints;
	public PackedSpriteSelector imgMinRank;
	public Guildmenu_browse myparent;
	public PackedSprite guildFlag;

	public void Setup(GuildInfoStruct gs, Guildmenu_browse gParent, string memberCount)
	{
		myGs = gs;
		txtName.Text = gs.name;
		if (gs.isPublic)
			txtLeague.Text = "Open";
		else
			txtLeague.Text = "Private";
		txtSize.Text = memberCount + "/" + gs.maxSize.ToString();

		txtPoints.Text = gs.rank.ToString();

		myparent = gParent;

		// The flag sprite frame index is the guild's iconID.
		guildFlag.PlayAnim(gs.iconID);

		// The division for the guild's minimum trophies supplies the rank icon. It is set only
		// when that division has a resource name.
		Database.multiplayerDB.Divisions currDivInfo = Database.multiplayerDB.GetDivision(gs.minTrophies);
		if (!string.IsNullOrEmpty(currDivInfo.resource) && imgMinRank != null) imgMinRank.SetSprite(currDivInfo.resource);
	}

	public void JoinPressed()
	{
		myparent.JoinPressed(myGs, myGs.joinCode, myGs.guildID);
	}
}
