/*
 * Fills one guild member row with name, online state, rank icon, shields, league and defender
 * avatar, then hides the kick and promote buttons unless the local player's guild rank allows
 * acting on this member. Promote hands the member back to the guild menu, while kick goes straight
 * to the server.
 */
using UnityEngine;

public class GuildUserListItem : MonoBehaviour {

	public GuildUserStruct myGus;
	public SpriteText txtName;
	public SpriteText txtShields;
	public SpriteText txtLeague;
	public PackedSprite iconOnline;
	public PackedSprite iconRank;
	
	public GameObject gPromoteObj;
	public GameObject gKickobj;
	private Guildmenu_main parent;
	
	public PackedSpriteSelector gDefenderAvatar;

	public void Setup(Guildmenu_main par, GuildUserStruct gus) {
		D.LogWarning("[G USER TEST]: " + gus.name + " sh: " + gus.shields);
		
		parent = par;
		myGus = gus;
		txtName.Text = gus.name;
		SetOnlineIcon();
		
		// Member rank values map to icon frames: 2 plays frame 2, 1 plays frame 3, 30 plays frame
		// 1, and any other value plays frame 0.
		if (gus.rank == 2) {
			iconRank.PlayAnim(2);
		} else if (gus.rank == 1) {
			iconRank.PlayAnim(3);
		} else if (gus.rank == 30) {
			iconRank.PlayAnim(1);
		} else {
			iconRank.PlayAnim(0);
		}
		
		if (gus.shields > 0) {
			txtShields.Text = gus.shields.ToString();
			txtLeague.Text = Database.multiplayerDB.GetDivision(gus.shields).name;
		}

		// A defender equal to the default struct means none is set, so the avatar is hidden.
		if (gus.gDefender == default(UnitStruct)) {
			gDefenderAvatar.gameObject.SetActive(false);
		} else {			
			// The avatars are keyed by class ID; the key is looked up in unitAvatarsSmall, the table read.
			if (Database.classDB.unitAvatarsSmall != null && Database.classDB.unitAvatarsSmall.ContainsKey(gus.gDefender.classID)) {
				gDefenderAvatar.SetSprite(Database.classDB.unitAvatarsSmall[gus.gDefender.classID]);
			}
		}
		
		// For the local player's own row, name, trophies and league come from local state instead
		// of the guild data, and the row is tinted.
		if (gus.userID == statHold.userID) {
			txtName.Text = statHold.userInfo.displayName;
			GetComponentInChildren<UIListItem>().SetColor(new Color(0.4f, 0.85f, 1f));
			txtShields.Text = statHold.userInfo.trophies.ToString();
			txtLeague.Text = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).name;
		}
		
		//hide buttons if not allowed to act on it
		if (gus.userID == statHold.userID || gus.rank <= 1) {
			gKickobj.SetActive(false);
			gPromoteObj.SetActive(false);
		}
		// These checks only ever hide, so any one matching rule removes the buttons; a viewer of
		// rank 2 loses them on every member ranked 30 or lower.
		if (statHold.userInfo.guildInfo.rank > 2) {
			gKickobj.SetActive(false);
			gPromoteObj.SetActive(false);
		}
		if (statHold.userInfo.guildInfo.rank == 2 && gus.rank <= 30) {
			gKickobj.SetActive(false);
			gPromoteObj.SetActive(false);	
		}
		// During an active guild event only the kick button is hidden.
		if (EventManager.GetEventID((int)EventManager.EVENT_TYPE.GUILD_EVENT) > 0) {
			gKickobj.SetActive(false);
		}
	}
	
	public void PromotePressed() {
		parent.OpenPromoteOption(myGus);
	}
	
	public void KickPressed() {
		ServerManager.Instance.GuildKick(myGus.userID);
	}
	
	private void SetOnlineIcon() {
		iconOnline.gameObject.SetActive(true);
		if (myGus.online) {
			iconOnline.PlayAnim(1);
		} else {
			iconOnline.PlayAnim(0);	
		}
	}
}
