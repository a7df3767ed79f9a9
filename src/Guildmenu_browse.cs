/*
 * Downloads the guild list as JSON and shows guilds that can be joined, and opens the create,
 * search and invite submenus. Setup starts the download and opens the invite list when there are
 * pending invites. A row calls JoinPressed, which stores the guild's IDs and shows a confirmation
 * box. JoinConfirm then sends the join request, and JoinCancel clears the stored IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using taldavio.Local;

public class Guildmenu_browse : GameMenu
{
    public UIScrollList guildList;
    public PackedSprite top_arrow;
    public PackedSprite bottom_arrow;

    public PackedSprite joinFlagImg;
    public GameObject joinConfirmBox;
    public SpriteText txtJoinDesc;
    public SpriteText txtJoinName;

    private int holdGJoinID = 0;
    private int holdGID = 0;

    void Start()
    {
        joinConfirmBox.SetActive(false);
    }

    public void Setup()
    {
        // The coroutine is started by its name as a string, so this must match the method name.
        StartCoroutine("wwwGetGuildList");
        D.LogWarning("[GUILD BROWSE] setup");

        if (GuildStathold.pendingInvites.Count > 0)
        {
            OpenSubmenu("menu/Guildmenu_browse_invited");
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                // On phone quality settings, submenus are scaled to 0.6. The other submenu openers
                // in this class do the same.
                subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            }
            subMenu.GetComponent<Guildmenu_browse_invited>().Setup();
        }
    }

    IEnumerator wwwGetGuildList()
    {
        WWW wSend;
        if (LocalSettings.devSettings)
        {
            D.LogWarning("dev url");
            wSend = new WWW("http://cdn.example/json/guildList/dev/");
        }
        else  //live
        {
            D.LogWarning("live url");
            wSend = new WWW("http://cdn.example/json/guildList/");
        }
        D.LogWarning(wSend.url);

        yield return wSend;
        D.LogWarning("done" + wSend.text);

        // The text is parsed only when there is no error, so a failed request leaves the list
        // empty.
        if ((wSend.error == null) || (wSend.error == String.Empty))
        {
            GuildListReceived(wSend.text);
        }
    }

    void GuildListReceived(string gString)
    {
        D.LogWarning("[GUILD BROWSE] ginfo: " + gString);

        GuildImport jList = JsonReader.Deserialize<GuildImport>(gString);
        if(jList.guildList == null)
        {
            return;
        }

        foreach (GuildImportItem g in jList.guildList)
        {
            int currMemberCount = 0;
            // memberCount and maxSize arrive as strings. A value that cannot be parsed becomes 0,
            // so such a guild is skipped here.
            int.TryParse(g.memberCount, out currMemberCount);

            if (currMemberCount <= 0)
            {
                continue;
            }

            // Guilds with 25 or more members are left out; 25 is the size Guildmenu_create sends.
            if (currMemberCount >= 25)
            {
                continue;
            }

            GameObject aListObj;
            aListObj = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/GuildBrowseListItem"));

            int maxMems = 0;
            int.TryParse(g.maxSize, out maxMems);

            bool isPublic = true;
            // Only the exact text "Private" marks a guild as private; any other value counts as
            // public.
            if (g.guildType == "Private")
            {
                isPublic = false;
            }
            
            GuildInfoStruct gis = new GuildInfoStruct(g.guildID, g.points, g.iconID, maxMems, g.mintrophies, g.joinCode, g.description, isPublic, g.name, 0, 0);
            aListObj.GetComponentInChildren<GuildBrowseListItem>().Setup(gis, this, g.memberCount);
            guildList.AddItem(aListObj);
        }
    }

    public void ClosePressed()
    {
        HexWorldMainManager.Instance.UIref.SetAllButtonsToDefaultAnim();
        Destroy(this.gameObject);
    }

    public void GuildCreatePressed()
    {
        OpenSubmenu("menu/Guildmenu_create");
        subMenu.name="guildBrowse create menu";
        subMenu.GetComponent<Guildmenu_create>().Setup();
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
    }

    public void GuildSearchPressed()
    {
        OpenSubmenu("menu/Guildmenu_browse_search");
        subMenu.name="guildBrowse search menu";
        subMenu.GetComponent<Guildmenu_browse_search>().Setup(this);
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
    }

    public void OpenInvites()
    {
        OpenSubmenu("menu/Guildmenu_browse_invited");
        subMenu.name="guildBrowse invite menu";
        subMenu.GetComponent<Guildmenu_browse_invited>().Setup();
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
    }

    private void Update()
    {
        Global.UpdateListArrows(guildList, top_arrow, bottom_arrow);
    }

    public void JoinPressed(GuildInfoStruct gis, int jID, int gID)
    {
        D.LogWarning("crashing issue22: "+gis.desc + " name: "+gis.name);
        // Any open submenu is closed, so joining from a search result also closes the search menu.
        if (subMenu != null)
        {
            Destroy(subMenu);
        }
        joinConfirmBox.SetActive(true);
        txtJoinDesc.Text = gis.desc;
        txtJoinName.Text = gis.name;
        joinFlagImg.PlayAnim(gis.iconID);
        holdGJoinID = jID;
        holdGID = gID;
    }

    public void JoinConfirm()
    {
        
        // Both IDs must be nonzero, so after JoinCancel resets them, confirming does nothing.
        if (holdGJoinID == 0 || holdGID == 0)
        {
            return;
        }
        ServerManager.Instance.GuildJoin(holdGJoinID, holdGID);
    }

    public void JoinCancel()
    {
        joinConfirmBox.SetActive(false);
        holdGJoinID = 0;
        holdGID = 0;
    }

    /// <summary>
    /// Matches the shape of the downloaded JSON; JsonReader fills the public fields by their names.
    /// </summary>
    public class GuildImport
    {
        public GuildImportItem[] guildList;
    }

    public class GuildImportItem
    {
        public int guildID;
        public int points;
        public int mintrophies;
        public int iconID;
        public int joinCode;
        public string name;
        public string description;
        public string guildType;
        public string memberCount;
        public string maxSize;
    }
}
