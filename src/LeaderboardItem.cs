/*
 * Fills a player leaderboard row with a filtered name, trophies, division icon and guild name, and
 * sets a guild action on the top image. GuildJoinPressed acts on that setup: a player in a guild
 * invites guildless rows, and a guildless player joins the row's guild using its join code.
 */
using UnityEngine;

public class LeaderboardItem : MonoBehaviour {
	public SpriteText txtName;
	public SpriteText txtTrophies;
	public SpriteText txtRank;
	public SpriteText txtGuildName;
	public GameObject shieldIcon;
	public UIListItem myItem;
	public PackedSpriteSelector divIcon;
	public PackedSprite imgTop;
	public int userID;
	
	private LeaderUser myUser;

	public GameObject guildJoinButt;

	public void Setup(LeaderUser lu, int rank, bool showShield, bool showRank) {
		myUser = lu;
		userID = lu.id;

		txtRank.Text = "#" + rank;

		if (!showRank && divIcon != null)
			divIcon.gameObject.transform.Translate(new Vector3(0, 0, 50));

		string checkedName = BadwordsFilter.CheckForBadWords(lu.n);
		txtName.Text = checkedName;

		txtTrophies.Text = lu.t.ToString();

		if (lu.id == statHold.userID) {
			guildJoinButt.SetActive(false);
			myItem.SetColor(new Color(68f / 255f, 185f / 255f, 255));
			txtName.SetColor(Color.green);
			
			if(!string.IsNullOrEmpty(statHold.userInfo.guildInfo.name)) {
				txtGuildName.Text = statHold.userInfo.guildInfo.name;
			}
		}

		Database.multiplayerDB.Divisions div = Database.multiplayerDB.GetDivision(lu.t);

		if (!string.IsNullOrEmpty(div.resource) && divIcon != null) {
			divIcon.SetSprite(div.resource);
		}

		if (!showShield && shieldIcon != null) {
			PackedSprite ps = shieldIcon.GetComponentInChildren<PackedSprite>();

			if (ps != null)
				ps.SetFrame(1, 0);
		}
		
		//-- guild info
		bool abort = false;
		if(!string.IsNullOrEmpty(myUser.gn) && txtGuildName != null) {
			txtGuildName.Text = myUser.gn;		
		} 
		
		// Guild members whose rank value is at most Officer see an invite on guildless players,
		// and a guildless player sees join on players with a guild; otherwise the top 3 and top 25
		// ranks get badges, e.g. rank 12 plays top25.
		if(imgTop != null && string.IsNullOrEmpty(myUser.gn) && statHold.userInfo.guildInfo.guildID > 0 && statHold.userInfo.guildInfo.rank <= (int)GuildRank.Officer)
		{			
			abort = true;
		
			imgTop.gameObject.SetActive(true);
			imgTop.PlayAnim("gInvite");
		} else if(imgTop != null && !string.IsNullOrEmpty(myUser.gn) && statHold.userInfo.guildInfo.guildID <= 0) {	
			abort = true;
		
			imgTop.gameObject.SetActive(true);
			imgTop.PlayAnim("gJoin");		 				
		} else if (rank <= 3) {
			guildJoinButt.SetActive(true);
			imgTop.PlayAnim("top3");
		}
        else if (rank <= 25)
        {
            guildJoinButt.SetActive(true);
            imgTop.PlayAnim("top25");
        }
        else if (!abort) { 
			guildJoinButt.SetActive(false);
		}
	}
	
	public void GuildJoinPressed() {
		
		// Animation indices 0 and 1 on the top image return early, as does an inactive image.
		if (imgTop.CurAnimIndex == 0 || imgTop.CurAnimIndex == 1)
			return;
		
		if (!imgTop.gameObject.activeInHierarchy)
			return;
		
		// The invite is only sent to players whose row shows no guild name.
		if (statHold.userInfo.guildInfo.guildID > 0) {
			if(string.IsNullOrEmpty(myUser.gn)) {
				ServerManager.Instance.GuildSendInvite(userID);			
			}
		} else if(statHold.userInfo.guildInfo.guildID <= 0) {
			ServerManager.Instance.GuildJoin(myUser.jc, myUser.gID);
		}
	}
}
