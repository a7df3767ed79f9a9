/*
 * A form for founding a guild: name, description, an open or private status kept as the text of
 * txtGStatus, a flag chosen in a submenu, and a minimum division. RankPressed cycles the division
 * up to the player's own. CreatePressed checks the player's trophies and coins, stores the new
 * guild's info in GuildStathold.holdGInfo and sends GuildCreate.
 */
using UnityEngine;

public class Guildmenu_create : GameMenu {

    public UITextField txtfield_GName;
    public UITextField txtfield_GDesc;

    public SpriteText txtGStatus;
    public SpriteText txtGRank;

    private string submenu_FlagPick="menu/Guildmenu_create_flagPick";

    private int currDivSelection = 0;
    /// <summary>
    /// Setup overwrites this value with the player's division ID minus one.
    /// </summary>
    private int maxDivSelection= Database.multiplayerDB.divisions.Length;
    private PackedSprite currFlag;
    public GameObject flagAnchor;

    public PackedSpriteSelector rankIcon;
    public PackedSprite icon_StatusPrivate;
    public PackedSprite icon_StatusPublic;


    public void Setup()
    {
        txtGRank.Text = Database.multiplayerDB.divisions[currDivSelection].name;
        if (rankIcon != null)
        {
            rankIcon.SetSprite(Database.multiplayerDB.divisions[currDivSelection].resource);
        }

        UpdateStatusIcons();

        //load first flag
        GameObject aListObj;
        aListObj = (GameObject)Instantiate(Resources.Load("prefabs/ListItems/GuildFlagListItem"));
        aListObj.transform.parent = flagAnchor.transform;

        aListObj.GetComponentInChildren<UIButton>().scriptWithMethodToInvoke = this;
        aListObj.GetComponentInChildren<UIButton>().methodToInvoke = "SelectFlag";
        currFlag = aListObj.GetComponentInChildren<PackedSprite>();
        // The flag starts on animation 1. Its current animation index is the flag that gets sent.
        aListObj.GetComponentInChildren<PackedSprite>().PlayAnim(1);
        aListObj.transform.localScale = new Vector3(0.7f, 0.7f, 1);

        aListObj.transform.localPosition = Vector3.zero;

        txtfield_GDesc.AddFocusDelegate(statHold.TextfieldClearOnSelect);
        txtfield_GName.AddFocusDelegate(statHold.TextfieldClearOnSelect);

        // The highest index RankPressed can reach is the division ID minus one. A player in
        // division 3 can pick indexes 0 to 2.
        maxDivSelection = Database.multiplayerDB.GetDivision(statHold.userInfo.trophies).ID - 1;

        //tutorial type popups
        if (UserPrefKeys.GetInt("infotut_guildmainOptions", 0)==0)
        {
            D.LogWarning ("opening tip menus");
            UserPrefKeys.SetInt("infotut_guildmainOptions", 1);
            HexworldMenuManager.Instance.OpenMenuInfoPopup(tempInfoPopup.tempPopType.guild_mainOptions);
        }
    }

    void UpdateStatusIcons()
    {
        // Any label text other than "Open" shows the private icon.
        if (txtGStatus.Text == "Open")
        {
            if (icon_StatusPrivate != null)
            {
                icon_StatusPrivate.gameObject.SetActive(false);
            }
            if (icon_StatusPublic != null)
            {
                icon_StatusPublic.gameObject.SetActive(true);
            }
        }
        else
        {
            if (icon_StatusPrivate != null)
            {
                icon_StatusPrivate.gameObject.SetActive(true);
            }
            if (icon_StatusPublic != null)
            {
                icon_StatusPublic.gameObject.SetActive(false);
            }
        }
    }


    public void CloseMenu()
    {
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }
#region flag things

    public void SelectFlag()
    {
        OpenSubmenu(submenu_FlagPick);
        subMenu.GetComponent<Guildmenu_create_flagPick>().Setup(currFlag.CurAnimIndex, this);
        if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
        {
            subMenu.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }
    }

    public void StatusPressed()
    {
        if (txtGStatus.Text == "Open")
        {
            txtGStatus.Text = "Private";
        }
        else
        {
            txtGStatus.Text = "Open";
        }
        UpdateStatusIcons();
    }

    public void FlagUpdated(int i)
    {
        currFlag.PlayAnim(i);
    }

    public void RankPressed()
    {
        // Wraps to the first division after the highest allowed one: with a maximum of 2 the index
        // goes 0, 1, 2, 0.
        currDivSelection += 1;
        if (currDivSelection > maxDivSelection)
            currDivSelection = 0;

        txtGRank.Text = Database.multiplayerDB.divisions[currDivSelection].name;

        if (rankIcon != null)
        {
            rankIcon.SetSprite(Database.multiplayerDB.divisions[currDivSelection].resource);
        }
    }

#endregion

    public void CreatePressed()
    {
        bool isPublic = true;
        if (txtGStatus.Text == "Private")
        {
            isPublic = false;
        }

        //get trop req
        int trophyRequirement = -10;
        trophyRequirement = Database.multiplayerDB.divisions[currDivSelection].minTrophies;

        // The minimum trophies of the chosen division become the guild's entry requirement, and
        // the player must meet it.
        if (statHold.userInfo.trophies < trophyRequirement)
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Cannot create guild!", "Your selected division is higher than yours!", 50, 50, 1);
            
            CloseMenu();
            return;
        }
        if (statHold.userCurrency.coin < GuildStathold.GuildCreateCost)
        {
            // The message states the shortfall. With a cost of 500 and 350 coins, it asks for 150
            // more.
            int diff = GuildStathold.GuildCreateCost - statHold.userCurrency.coin;
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Cannot create guild!", "You need "+diff+" more coins! Visit the store?", "vault", 50, 50);
            
            CloseMenu();
            return;
        }

        bool isPublic2 = true;
        if (txtGStatus.Text == "Private")
        {
            isPublic2 = false;
        }
       
        // The details are stored with a size of 25 before the request is sent. The last argument
        // to GuildCreate is true when the guild is private.
        GuildStathold.holdGInfo = new GuildInfoStruct(0, 0, currFlag.CurAnimIndex, 25, trophyRequirement, 0, txtfield_GDesc.Text, isPublic2, txtfield_GName.Text, 0, 0);

        //send sever the creation info
        ServerManager.Instance.GuildCreate(txtfield_GName.Text, txtfield_GDesc.Text, 25, currFlag.CurAnimIndex, trophyRequirement, !isPublic);

        CloseMenu();
    }
}
