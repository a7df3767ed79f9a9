/*
 * Lets the player edit their display name in a text field capped at twelve characters, then
 * filters it and saves it both locally and to the server. Save and cancel both close the menu.
 * Cancel reopens the multiplayer menu, and save refreshes that menu's name label if it is open.
 */
using UnityEngine;

public class KongNameMenu : GameMenu {

    public UITextField txtname;

    public void Setup()
    {
        txtname.Text = statHold.userInfo.displayName;
    }

    public void CancelPressed()
    {
        D.Log("hurrr", null);
        HexworldMenuManager.Instance.OpenMultiplayerMenu(-10, false, 50f, 50f, 1, null);
        CloseMenuSafe(this);
    }

    private void Update()
    {
        // Truncates the typed text to 12 characters every frame; a 15-character entry keeps only
        // its first 12.
        if (!string.IsNullOrEmpty(txtname.Text) && txtname.Text.Length > 12)
        {
            string newString = txtname.Text;
            newString = newString.Remove(12);
            txtname.Text = newString;
        }
    }

    public void SavePressed()
    {
        D.Log("name menu save is presssed", null);
        // An empty field saves nothing, but the menu still closes.
        if (!string.IsNullOrEmpty(txtname.Text))
        {
            D.Log("name menu save is presssed 2", null);
            if(txtname.Text.Length > 12)
            {
                string newString = txtname.Text;
                newString = newString.Remove(12);
                txtname.Text = newString;
            }
            string getter = txtname.Text;
            // Reserved chat tags are stripped before the bad-word filter runs, and the filtered
            // result is both stored locally and sent to the server.
            getter = ChatData.StripReservedTags(getter);
            getter = BadwordsFilter.CheckForBadWords(getter);
            statHold.userInfo.displayName = getter;
            D.Log("name menu save is presssed SEND", null);
            ServerManager.Instance.ChangeAccountName(getter);

			GameObject go = GameObject.Find("multiplayer menu");
			if(go != null)
			{
				MultiplayerMenu multiMenu = go.GetComponentInChildren<MultiplayerMenu>();
				if(multiMenu != null)
				{
					if(multiMenu.txtName != null)
					{
						multiMenu.txtName.Text = getter;
					}
					
				}
			}
        }
        CloseMenuSafe(this);
    }
}
