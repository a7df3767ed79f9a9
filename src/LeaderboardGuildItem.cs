/*
 * Fills a guild leaderboard row and decides whether its join button works. Regular rows show the
 * guild's rank as points and may join; event rows show event points and open the guild's event
 * members instead.
 */
using UnityEngine;

public class LeaderboardGuildItem : MonoBehaviour {

	public SpriteText txtName;
	public SpriteText txtPosition;
	public SpriteText txtPoints;
	public SpriteText txtMemberCount;
	public SpriteText txtJoin;
	public PackedSpriteSelector divIcon;

	private GuildInfoStruct myGus;
	public PackedSprite flagImg;
	public PackedSprite joinImg;
	public PackedSprite pointIcon;
	public PackedSprite fg;
	public GameObject objMembercount;

	private LeaderboardMenu myParent;
	private bool isEv;
	
	private bool isJoinable = true;

	// Use this for initialization
	public void Setup(int pos, GuildInfoStruct gus, int memberCount, LeaderboardMenu par, bool isEvent = false) {
		if (isEvent) {
			pointIcon.PlayAnim("skull");
		}
		myParent = par;
		isEv = isEvent;
		myGus = gus;
		if (memberCount > 0) {
			txtMemberCount.Text = memberCount.ToString() + "/" + gus.maxSize;
		} else {
			txtMemberCount.Text = string.Empty;
		}
		
		txtName.Text = gus.name;
		txtPosition.Text = "#" + pos;
		txtPoints.Text = gus.rank.ToString();
		
		// Icon IDs are one-based, so iconID 3 plays animation 2; IDs above the animation count are
		// skipped.
		if (gus.iconID <= flagImg.animations.Length) {
			flagImg.PlayAnim(gus.iconID-1);
		}
		
		divIcon.SetSprite(Database.multiplayerDB.GetDivision(gus.minTrophies).resource);

		// Each later failing check overwrites txtJoin, so the last one wins: a private guild the
		// player lacks trophies for shows 'low rank'.
		if(statHold.userInfo.guildInfo.guildID > 0 && !isEvent) {
			isJoinable = false;
			txtJoin.Text = "In a guild";
			joinImg.gameObject.SetActive(false);			
		}

		if (gus.maxSize <= memberCount) {
			isJoinable = false;
			txtJoin.Text = "full";
		}
		
		if (!gus.isPublic) {
			isJoinable = false;
			txtJoin.Text = "private";
		}

		if(gus.minTrophies > statHold.userInfo.trophies) {
			isJoinable = false;
			txtJoin.Text = "low rank";		
		}
		
		if (memberCount <= 0) {
			objMembercount.SetActive(false);
			isJoinable = false;
			txtJoin.Text = string.Empty;
			joinImg.gameObject.SetActive(false);		
		}
		
		if (statHold.userInfo.guildInfo.guildID == myGus.guildID) {
			fg.SetColor(Color.green);
		}

		D.Log("SETUP GUID ICON: WAS EVENT: " + isEvent + " ev points; " + gus.eventPoints);		
		// Event rows show the join image again even if earlier checks hid it.
		if(isEvent)  {
			joinImg.gameObject.SetActive(true);
			joinImg.PlayAnim("members");		
			txtPoints.Text = gus.eventPoints.ToString();
		} else if(!isJoinable) {
			joinImg.PlayAnim("locked");		
		}
	}
	
	public void JoinPressed()
	{
		D.Log("pressed: " + isEv + " curr: " + joinImg.CurAnimIndex + " st: " + statHold.userInfo.guildInfo.guildID);
		// Animation index 1 on the join image blocks the press before any other check.
		if (joinImg.CurAnimIndex == 1)
			return;
		
		if (isEv) {
			myParent.OpenGuildEventMembers(myGus);			
			return ;
		}
		
		if (!isJoinable) return;
		
		// Joining sends the guild's join code and ID, and only when the player has no guild.
		if (statHold.userInfo.guildInfo.guildID <= 0) {
			ServerManager.Instance.GuildJoin(myGus.joinCode, myGus.guildID);
		}
	}
}
