/*
 * A single-purpose post box. On start it focuses its text field, and on Return or a newline it
 * sends the text as a guild message and closes.
 */
using UnityEngine;

public class Guildmenu_main_postmessage : GameMenu
{
	
	public UITextField txtPost;
	
	void Start(){
		
		txtPost.AddFocusDelegate(statHold.TextfieldClearOnSelect );
		
		GameObject.Find("UImanager").GetComponent<UIManager>().FocusObject = txtPost;
	}
	
	public void PostMessage()
	{
		// With empty text the box stays open.
		if(!string.IsNullOrEmpty(txtPost.Text))
		{
			ServerManager.Instance.GuildPostMessage(txtPost.Text);
			txtPost.Text = string.Empty;
			Destroy(this.gameObject);
		}
	}
	
	void Update(){
		if(Input.GetKeyDown ( KeyCode.Return ) )
		{
			D.LogWarning("POSTED EVENT!");
			PostMessage();
		}
		if(txtPost.Text.Contains("\n")){
			PostMessage();
		}	
	}
	
}
