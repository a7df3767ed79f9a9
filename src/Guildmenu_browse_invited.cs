/*
 * Lists the guild invites held in GuildStathold.pendingInvites, giving each row its position in
 * the list. Refusing one or all invites tells the server and removes the invites from that shared
 * list. Accepting tells the server and closes the menu.
 */
using UnityEngine;

public class Guildmenu_browse_invited : GameMenu {
    public UIScrollList inviteList;
    public PackedSprite top_arrow;
    public PackedSprite bottom_arrow;
	
	
	public void Setup()
	{
        int i = 0;
        foreach (GuildInfoStruct gis in GuildStathold.pendingInvites)
        {
            GameObject aListObj;
            aListObj = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/GuildPendingInviteListItem"));

            aListObj.GetComponent<GuildPendingInviteListItem>().Setup(gis, this, i);
            inviteList.AddItem(aListObj);
            i++;
        }
	}

    /// <summary>
    /// Removes from the end so that the indexes still to be visited do not shift.
    /// </summary>
    public void RefuseAll()
    {
        ServerManager.Instance.GuildRefuseAll();

        for (int i = GuildStathold.pendingInvites.Count - 1; i >= 0; i--)
        {
            GuildStathold.pendingInvites.RemoveAt(i);
        }

        inviteList.ClearList(true);
    }

    public void InviteRefused(int gID, int myindex)
    {
        ServerManager.Instance.GuildRefuseInvite(gID);

        for (int i = 0; i < GuildStathold.pendingInvites.Count; i++)
        {
            if (GuildStathold.pendingInvites[i].guildID == gID)
            {
                GuildStathold.pendingInvites.RemoveAt(i);
            }
        }

        // Rows are rebuilt so each one gets its current index, since removals shift rows.
        inviteList.ClearList(true);
        Setup();
    }
	
	/// <summary>
	/// The accepted invite stays in pendingInvites; only the rows are cleared before the menu
	/// closes.
	/// </summary>
	public void InviteAccepted(int gID)
	{
        ServerManager.Instance.GuildAcceptInvite(gID);
        inviteList.ClearList(true);
        ClosePressed();
	}
	
	public void ClosePressed()
	{
		Destroy (this.gameObject);
	}

    private void Update()
    {
        Global.UpdateListArrows(inviteList, top_arrow, bottom_arrow);
    }
}
