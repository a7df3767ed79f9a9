/*
 * Shows one pending guild invite as a list row and passes the player's accept or refuse choice
 * back to the invite menu; Setup must run before either button is pressed.
 */
using UnityEngine;

public class GuildPendingInviteListItem : MonoBehaviour {
	GuildInfoStruct myGis;
	private Guildmenu_browse_invited par;
	private int myIndex;
	
	public SpriteText txtName;
	public SpriteText txtLeague;
	public SpriteText txtmembers;
	public PackedSpriteSelector imgRank;
	
	
	// Use this for initialization
	public void Setup(GuildInfoStruct gis, Guildmenu_browse_invited apar, int i) {
		myIndex = i;
		myGis = gis;
		par = apar;
		
		txtName.Text = gis.name;
		txtLeague.Text = Database.multiplayerDB.GetDivision(gis.minTrophies).name;
		txtmembers.Text = "max: " + gis.maxSize;
		
		// The rank icon is set only when the division has a resource name and the selector is
		// assigned.
		if (!string.IsNullOrEmpty(Database.multiplayerDB.GetDivision(gis.minTrophies).resource) && imgRank != null) {
			imgRank.SetSprite(Database.multiplayerDB.GetDivision(gis.minTrophies).resource);
		}
	}
	
	public void CancelInvite() {
		par.InviteRefused(myGis.guildID, myIndex);
	}
	
	public void JoinPressed() {
		par.InviteAccepted(myGis.guildID);
	}
}
