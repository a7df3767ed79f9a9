/*
 * Fills a popup's title and body text for one of several info topics. When the popup is dismissed
 * through Done, it either advances to the next page of a multi-page topic, opens the multiplayer
 * name change, or destroys the popup object. Setup must run before Done, since the shown type is
 * stored only there.
 */
using UnityEngine;

public class tempInfoPopup : MonoBehaviour {

    public enum tempPopType {
        /// <summary>
        /// Numbering starts at 1, so the field's default of 0 matches no member, and Done called
        /// before Setup falls to the destroy branch.
        /// </summary>
        fuse = 1,
        promo,
        train,
        equip,
        store,
        multi,
        subMulti_1,
        guild_main,
        guild_main_2,
        guild_main_3,
        guild_mainOptions
    }

    /// <summary>
    /// The current page, read by Done to choose what follows.
    /// </summary>
    tempPopType myType;

    public SpriteText txtHead;
    public SpriteText txtBody;


    /// <summary>
    /// Requires txtHead and txtBody to be assigned; a value matching no branch stores the type but
    /// leaves both texts as they were.
    /// </summary>
    public void Setup(tempPopType aType) {

        myType = aType;

        //pupup type details
        if (aType == tempPopType.promo) {
            txtHead.Text = "Promote";
            // Bracketed sequences such as [#66AADD] and [#FFFFFF] switch the text colour inside
            // the string, so they must stay intact when editing the wording.
            txtBody.Text = "Collect all [#66AADD] three stones [#FFFFFF] to upgrade your hero's class! Uncover new stones in battle or the store.";
        } else if (aType == tempPopType.fuse) {
            txtHead.Text = "Boost";
            txtBody.Text = "Use extra troops to [#66AADD] boost [#FFFFFF] your hero's attributes so they can reach their [#66AADD] max potential!";
        } else if (aType == tempPopType.train) {
            txtHead.Text = "Train Skills";
            txtBody.Text = "Unlock [#66AADD] new skills [#FFFFFF] to aid your heroes in combat. Heroes can't battle while learning skills.";
        } else if (aType == tempPopType.equip) {
            txtHead.Text = "Equipment";
            txtBody.Text = "Collect [#66AADD] weapons [#FFFFFF] and [#66AADD] armour [#FFFFFF] to raise your hero's power. Buy new items in the store or find them in battle.";
        } else if (aType == tempPopType.store) {
            txtHead.Text = "Store";
            txtBody.Text = "Spend your [#66AADD] coins [#FFFFFF] and [#66AADD] crowns [#FFFFFF] to recruit stronger heroes, new equipment, or stones to promote them.";
        } else if (aType == tempPopType.multi) {
            txtHead.Text = "Multiplayer";
            txtBody.Text = "Challenge other player's Heroes in ranked matches to earn [#66AADD] coins [#FFFFFF] and [#66AADD] shields [#FFFFFF]  as you rise up the [#66AADD] leagues.";
        } else if (aType == tempPopType.subMulti_1) {
            txtHead.Text = "Multiplayer";
            txtBody.Text = "Now [#66AADD] choose the name [#FFFFFF] you'll be known as, and conquer your enemies!";
        } else if (aType == tempPopType.guild_main) {             txtHead.Text = "Guilds";             txtBody.Text = "Welcome to your first guild! You start as a [#66AADD]Recruit[#FFFFFF], but [#66AADD]Lieutenants[#FFFFFF] can promote you!";
        } else if (aType == tempPopType.guild_main_2) {
            txtHead.Text = "Guild Chat";             txtBody.Text = "[#66AADD]Chat[#FFFFFF] with your guild on the left, and check back to see what your friends are saying.";
        } else if (aType == tempPopType.guild_main_3) {
            txtHead.Text = "Guild Rank";             txtBody.Text = "[#66AADD]Recruits[#FFFFFF] can be promoted to [#66AADD]normal[#FFFFFF] to post messages. [#66AADD]Lieutenants[#FFFFFF] can invite new members, promote and kick recruits.";
        } else if (aType == tempPopType.guild_mainOptions) {
            txtHead.Text = "Guild Options";
            txtBody.Text = "Pick a flag, allow others to see your guild in their browse menu, and set a minimum rank required to join.";
        }

    }

    /// <summary>
    /// Chains pages: multi goes to subMulti_1, and guild_main goes to guild_main_2 and then
    /// guild_main_3; the popup stays alive on those steps.
    /// </summary>
    public void Done() {

        if (myType == tempPopType.multi) {
            Setup(tempPopType.subMulti_1);

        } else if (myType == tempPopType.subMulti_1) {

            //call multiplayer function to auto show name change
            GameObject multiplayerMenu = GameObject.Find("multiplayer menu");
            // The popup is not destroyed on this branch, so from subMulti_1 it stays open after
            // asking the object named multiplayer menu to start a name change.
            if (multiplayerMenu != null) {
                multiplayerMenu.GetComponent<MultiplayerMenu>().ChangeName();
            }

        } else if (myType == tempPopType.guild_main) {
            Setup(tempPopType.guild_main_2);

        } else if (myType == tempPopType.guild_main_2) {
            Setup(tempPopType.guild_main_3);

        } else {

            // Reached for every other page, including guild_main_3 and guild_mainOptions, and ends
            // the popup by destroying its whole game object.
            Destroy(this.gameObject);

        }

    }
}
