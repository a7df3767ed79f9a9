/*
 * Sets a chosen guild member's rank through the server to 50, 30 or 2, depending on the button,
 * and closes after each request. Setup stores the member, shows the name and hides the rank-2
 * button unless it is allowed.
 */
using UnityEngine;

public class Guildmenu_main_promotion : GameMenu
{
	private GuildUserStruct mygus;
	
	public SpriteText txtName;
	public GameObject buttLoo;

	public void Setup(GuildUserStruct gus, bool allowL)
	{
		mygus = gus;
		
		txtName.Text = gus.name + "'s ";
		
		if(!allowL){
			buttLoo.SetActive(false);
		}
	}
	
	public void CloseMenu(){
		Destroy(this.gameObject);	
	}
	
	public void SetRecruit(){
		ServerManager.Instance.GuildSetUserRank(mygus.userID, 50);
		
		CloseMenu();
	}
	public void SetNormal(){
		ServerManager.Instance.GuildSetUserRank(mygus.userID, 30);
		
		CloseMenu();
	}
	public void SetLoo(){
		ServerManager.Instance.GuildSetUserRank(mygus.userID, 2);
		
		CloseMenu();
	}
}
