/*
 * Takes a numeric user ID typed into a field and sends a guild invite for it through the server
 * manager.
 */
using UnityEngine;

public class Guildmenu_main_invite : GameMenu
{
	public UITextField txtEntry;
	
	public void Setup()
	{
	}
	
	void Start(){
		
		txtEntry.AddFocusDelegate(statHold.TextfieldClearOnSelect );
	}
	
	public void SearchPressed(){
		
		int userIDentry = 0;
		// Text that is not a number leaves the ID at 0. Only positive IDs are sent, and the field
		// and its label are cleared in every case.
		int.TryParse(txtEntry.Text , out userIDentry );
		
		txtEntry.Text = string.Empty;
		txtEntry.GetComponentInChildren<SpriteText>().Text = string.Empty;
		
		if(userIDentry > 0)
		{
			ServerManager.Instance.GuildSendInvite(userIDentry);
		}
	}
	
	public void CloseMenu(){
		
		Destroy(this.gameObject);	
	}
		
	
}
