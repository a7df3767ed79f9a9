/*
 * Shows the reward for a finished PvE dungeon battle and lets the player claim it. Setup reads the
 * dungeon node's quest title and the item behind its limited-item id. CollectPressed sends an
 * analytics event, asks the server to buy that limited item, and closes the menu.
 */
using UnityEngine;

public class PVECollectRewardMenu : MonoBehaviour
{
    public SpriteText txtNodeName;
    public SpriteText txtBattleNumber;
    public SpriteText txtItemName;
    public SpriteText txtDesc;
    public PackedSpriteSelector avatar;

    private int myLID;
    private EventManager.DungeonNode myreward;

    /// <summary>
    /// The item name and avatar are reached in two steps: the node's limited-item id gives a
    /// limited item, whose iID is then looked up in the item database.
    /// </summary>
    public void Setup(EventManager.DungeonNode pveR, Hex ahex, string batts, string dname)
    {
        myreward = pveR;

        txtNodeName.Text = Database.questDB.GetQuestByID(pveR.qID).title;
        txtBattleNumber.Text = pveR.i + "/" + pveR.i;
        txtItemName.Text = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(pveR.liID).iID).name;
        myLID = pveR.liID;
        avatar.SetSprite(Database.itemDB.GetItemAvatar(Database.itemDB.GetLimitedItem(pveR.liID).iID));
        txtDesc.Text = "Battle Complete! \nCollect your rewards!";
    }

	public void CollectPressed()
    {
        // val1 is read as a returned count: only positive values are reported, otherwise 0. For
        // val1 = 3, the analytics call gets 3.
        ItemStruct iStruct = Database.itemDB.GetItemInfoByID(Database.itemDB.GetLimitedItem(myreward.liID).iID);

        int numReturned = 0;

        if (iStruct.val1 > 0)
        {
            numReturned = iStruct.val1;
        }

        AnalyticHelper.SendGameEconomyOffer("PVEEventReward", iStruct.name, 0, 0, null, 0, numReturned, null, true, "PVEEventReward Collect Menu");

        // The server purchase and the menu's removal happen in the same call, without waiting for
        // a reply.
        ServerManager.Instance.BuyLimitedItem(myLID);
        Destroy(this.gameObject);
    }
}
