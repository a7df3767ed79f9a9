/*
 * Runs a Halloween pack shop with two scrollable reward previews, one for the standard pack and
 * one for the gold pack. Each pack costs three of its matching token item. Setup fills both lists
 * and the token labels. A purchase checks the token count, sends the buy and the token sale to the
 * server, then hides the buy buttons. Update brings the buttons back after a short lockout and
 * keeps the list arrows current.
 */
using UnityEngine;

public class HalloweenBuy : MonoBehaviour {

    public SpriteText txtToken;
    public SpriteText txtTokenGold;
    int toks;
    int goldToks;

    public UIScrollList rewardList;
    public UIScrollList rewardListGold;
    public GameObject buyStandardButt;
    public GameObject buyGoldButt;



	public PackedSprite top_arrowL;
    public PackedSprite bottom_arrowL;
    public PackedSprite top_arrowR;
    public PackedSprite bottom_arrowR;
    
    /// <summary>
    /// Seconds left before the hidden buy buttons reappear; zero or below means no lockout is
    /// running.
    /// </summary>
    float buttHideWait = 0f;
    public void Setup()
    {
        UpdateTokenText();

        // Each pack entry is an item ID handed to a newly instantiated list item, and the same
        // prefab serves both lists.
        foreach (int itemStr in Database.itemDB.hallonormalPack)
        {
            GameObject gObj = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/ListItems/HalloweenPackListItem"));
            gObj.GetComponentInChildren<HalloweenPackListItem>().Setup(itemStr);
            rewardList.AddItem(gObj);
        }

        foreach (int itemStr in Database.itemDB.hallogoldPack)
        {
            GameObject gObj = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/ListItems/HalloweenPackListItem"));
            gObj.GetComponentInChildren<HalloweenPackListItem>().Setup(itemStr);
            rewardListGold.AddItem(gObj);
        }
    }

    void Update()
    {
        if (buttHideWait > 0f)
        {
            // Counts down only while positive, so the buttons are switched back on once, on the
            // frame the timer crosses zero.
            buttHideWait -= Time.deltaTime;
            if (buttHideWait <= 0f)
            {
                buyStandardButt.SetActive(true);
                buyGoldButt.SetActive(true);
            }
        }
        Global.UpdateListArrows(rewardList, top_arrowL, bottom_arrowL);
        Global.UpdateListArrows(rewardListGold, top_arrowR, bottom_arrowR);
    }

    private void DisableBuyButts()
    {
        buyStandardButt.SetActive(false);
        buyGoldButt.SetActive(false);
        // A half-second lockout during which both buttons stay hidden, so no second purchase can
        // be pressed until Update runs the timer out.
        buttHideWait = .5f;
    }

    public void UpdateTokenText()
    {
        toks = 0;
        goldToks = 0;
        InvItemStruct usItem = statHold.GetUserItem(3254);
        InvItemStruct usItem2 = statHold.GetUserItem(3255);
        // A missing item comes back as the default struct, and the count then stays 0 instead of
        // reading its quantity.
        if (usItem != default(InvItemStruct))
            toks = usItem.quantity;
        if (usItem2 != default(InvItemStruct))
            goldToks = usItem2.quantity;
        txtToken.Text = "Token: " + toks;
        txtTokenGold.Text = "gold Tokens: " + goldToks;
    }

    public void StorePressed()
    {
        HexworldMenuManager.Instance.OpenStoreMenu("vault", 50f, 50f, 1);
        CloseMenu();
    }

    public void TestBuyPack()
    {
        // With 3 or more of item 3254, the buy request for limited item 93 and the sale of three
        // tokens are both sent. With fewer, the error popup offering the store opens instead.
        if (statHold.GetUserItem(3254).quantity >= 3)
        {
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add("type", 1);
            A.addEvent("halloweenTokenUsed", param);
            ServerManager.Instance.BuyLimitedItem(93, null);
            ServerManager.Instance.SellItem(3254, 3);
            DisableBuyButts();
            // Refreshes the labels from the local inventory straight after the server calls are
            // sent.
            UpdateTokenText();
        }
        else
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't buy!", "You need 3 tokens to buy a halloween pack. Visit the store?", "vault", 50f,50f,1,false);
        }
    }

    public void TestBuyPackGold()
    {
        // The gold pack follows the same flow, using item 3255 and limited item 94.
        if (statHold.GetUserItem(3255).quantity >= 3)
        {
            System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add("type", 2);
            A.addEvent("halloweenTokenUsed", param);
            ServerManager.Instance.BuyLimitedItem(94, null);
            ServerManager.Instance.SellItem(3255, 3);
            DisableBuyButts();
            UpdateTokenText();
        }
        else
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Can't buy!", "You need 3 tokens to buy a halloween pack. Visit the store?", "vault", 50f, 50f, 1, false);
        }
    }

    public void CloseMenu()
    {
        // Destroys the menu's GameObject; StorePressed calls this to close the shop after opening
        // the store.
        Object.Destroy(gameObject);
    }
}
