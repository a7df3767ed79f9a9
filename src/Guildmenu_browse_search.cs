/*
 * Takes a typed guild code, reads its leading number as a guild ID and asks the server for that
 * guild. SearchGuildResponse then shows one result row wired to the parent browse menu, so joining
 * goes through Guildmenu_browse.
 */
using UnityEngine;

public class Guildmenu_browse_search : GameMenu
{
    public UITextField txtEntry;
    public UIScrollList gList;

    public Guildmenu_browse par;

    public void ClosePressed()
    {
        Destroy(this.gameObject);
    }

    public void Setup(Guildmenu_browse gmb)
    {
        par = gmb;
    }

    public void SearchGuilds()
    {
        if (string.IsNullOrEmpty(txtEntry.Text))
        {
            return;
        }
        string currentString = txtEntry.Text;
        int gID = 0;
        txtEntry.AddFocusDelegate(statHold.TextfieldClearOnSelect);

        //check for bad chars
        string StringToCheck = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // Any ASCII letter shows an error and closes the menu. Other characters pass this check
        // and make TryParse leave gID at 0.
        char[] charsToCheck = StringToCheck.ToCharArray();
        foreach (char c in charsToCheck)
        {
            if (currentString.Contains(c.ToString()) == true)
            {
                HexworldMenuManager.Instance.OpenErrorPopup("Cannot Search!", "Only numbers and '-' characters are valid!", 50, 50, 1);
                
                Destroy(this.gameObject);
                return;
            }
        }

        // Only the part before the first '-' is used. "123-456" gives 123, while "-5" leaves gID
        // at 0.
        if (currentString.Contains("-"))
        {
            string[] tempStringList = currentString.Split('-');
            if (!string.IsNullOrEmpty(tempStringList[0]))
            {
                int.TryParse(tempStringList[0], out gID);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(currentString))
            {
                int.TryParse(currentString, out gID);
            }
        }

        // An ID of 0 or less sends no request and shows nothing.
        if (gID <= 0)
        {
            return;
        }

        ServerManager.Instance.GetGuildInfo(gID);
        return;
    }

    public void SearchGuildResponse(GuildInfoStruct gis, int memberCount)
    {
        if (gList.Count > 0)
        {
            gList.ClearList(true);
        }

        GameObject aListObj;
        aListObj = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/GuildBrowseListItem"));
        // The row is linked to par, the browse menu, rather than to this menu.
        aListObj.GetComponentInChildren<GuildBrowseListItem>().Setup(gis, par, memberCount.ToString());
        aListObj.GetComponentInChildren<UIListItem>().gameObject.transform.localScale = new Vector3(0.74f, 0.74f, 1);
        gList.AddItem(aListObj);
    }
}
