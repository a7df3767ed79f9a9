/*
 * Shows one in-game store entry priced in gold, paid from the gem balance, or silver, paid from
 * coins, and buys it through the server. Awake clears the sale and badge text and moves the badge
 * 70 along z. Setup wires the button, fills name, description, avatar and price and, when
 * promotion info is given, brings back the sale strip with the pre-sale price and shows a badge
 * animation whose text is placed by device quality. A press with both balances sufficient moves
 * the button 4000 along z and sends the purchase, and Update puts the button back after half a
 * second; a shortfall opens a popup with the missing amount, crowns checked first.
 */
using UnityEngine;

public class StoreItemBlock : MonoBehaviour
{
    public Database.storeDB.StoreImport storeItem;
    public SpriteText txtName;
    public SpriteText txtDesc;
    public SpriteText txtCostSilv;
    public UIButton myButt;
    public PackedSprite currSprite;
    public PackedSpriteSelector img;
    public PackedSprite badgeGO;
    public SpriteText badgeTxt;
    public SpriteText txtSaleOriginal;
    public GameObject salePart;
    private bool wasPressed = false;
    private Vector3 myButtOrigPos;
    private float pressRefreshCount = 0;

    void Awake()
    {
        txtSaleOriginal.Text = string.Empty;

        badgeTxt.Text = string.Empty;
        badgeGO.transform.Translate(new Vector3(0f, 0f, 70f));
    }

    public void Setup(Database.storeDB.StoreImport anItem, EventManager.StoreItemEvent promoInfo = null)
    {
        myButt.scriptWithMethodToInvoke = this;
        myButt.methodToInvoke = "buttPressed";
        // Starting position saved so Update can return the button after a press.
        myButtOrigPos = myButt.transform.localPosition;
        storeItem = anItem;

        ItemStruct tmp = Database.itemDB.GetItemInfoByID(storeItem.itemID);
        txtName.Text = tmp.name;
        if (!string.IsNullOrEmpty(tmp.desc))
        {
            txtDesc.Text = tmp.desc;
        }

        //load the avatar:
        if (this.img != null)
        {
            string avatarName = Database.itemDB.GetItemAvatar(tmp.id);
            // Store entry 967 uses a fixed avatar name in place of the item's own.
            if (anItem.ID == 967)
            {
                avatarName = "shop-christmaspack";
            }

            // A null avatar name falls back to the "none" sprite; an empty string is passed on as
            // is.
            if (avatarName != null)
            {
            img.SetSprite(avatarName);
            }
            else
            {
                img.SetSprite("none");
            }
        }

        // A gold cost above 0 is shown in gold; otherwise the currency sprite switches to
        // animation 1 and the silver cost is shown.
        if (storeItem.goldCost > 0)
        {
            this.txtCostSilv.Text = storeItem.goldCost.ToString();
        }
        else
        {
            this.currSprite.PlayAnim(1);
            this.txtCostSilv.Text = storeItem.silverCost.ToString();
        }

        // The sale strip is shifted 100 along z here and shifted back only when a promotion has a
        // pre-sale price above 0.
        this.salePart.transform.Translate(new Vector3(0f, 0f, 100f));
  
        if ((this.badgeGO != null) && (this.badgeTxt != null) && (promoInfo != null))
        {
            if ((promoInfo.origPrice > 0) && (salePart != null) && (txtSaleOriginal != null))
            {
      
                salePart.transform.Translate(new Vector3(0f, 0f, -100f));
                txtSaleOriginal.Text = promoInfo.origPrice.ToString();
            }

            if (!string.IsNullOrEmpty(promoInfo.bIcon))
            {
                this.badgeGO.transform.Translate(new Vector3(0, 0, -70));
                this.badgeGO.PlayAnim(promoInfo.bIcon);

                //specail adjustment for vault text:
                if (promoInfo.bIcon == "store_2xdrops" || promoInfo.bIcon == "store_3xdrops" || promoInfo.bIcon == "event_extraitems2" || promoInfo.bIcon == "event-newhero-shop")
                {
                    if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                    {
                        this.badgeTxt.transform.localPosition = new Vector3( 69, 190);
                        this.badgeTxt.characterSize = 33f;
                    }
                    else
                    {
                        this.badgeTxt.transform.localPosition = new Vector3(6.7f, 177f, -25f);
                        this.badgeTxt.characterSize = 43f;
                    }

                }
                else if (promoInfo.bIcon == "store_bonus" || promoInfo.bIcon == "store_sale")
                {
                    if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
                    {
                        this.badgeTxt.transform.localPosition = new Vector3(133f, 179f, -10f);
                        this.badgeTxt.characterSize = 75f;
                    }
                    else
                    {
                        this.badgeTxt.transform.localPosition = new Vector3(111f, 163f, -25f);
                        this.badgeTxt.characterSize = 75f;
                    }
                }

               

			    // After placement the text is shifted 12 along negative z, and the promotion's
			    // text is shown.
			    this.badgeTxt.transform.Translate(new Vector3(0, 0, -12));
                this.badgeTxt.Text = promoInfo.tx;
            }
        }
    }

    void Update()
    {
        if (wasPressed)
        {
            pressRefreshCount += Time.deltaTime;
            // 0.5 seconds after a press the button returns to its saved position.
            if (pressRefreshCount > 0.5f)
            {
                wasPressed = false;
                pressRefreshCount = 0;
                this.myButt.transform.localPosition = myButtOrigPos;
            }
        }
       
    }

    public void buttPressed()
    {
        bool canAffordWithCoin = false;
        bool canAffordWithCrown = false;

        // Each balance is checked against its full cost, so a zero cost passes whenever that
        // balance is not negative.
        canAffordWithCoin = (statHold.userCurrency.coin >= this.storeItem.silverCost);
        canAffordWithCrown = (statHold.userCurrency.gem >= this.storeItem.goldCost);

        // The shortfall shown in the popup; silverCost 500 with 320 coins gives 180.
        int costToAdd1 = (this.storeItem.silverCost - statHold.userCurrency.coin);
        int costToAdd2 = (this.storeItem.goldCost - statHold.userCurrency.gem);

        // A purchase needs both checks to pass; the popup branches below run separately, and only
        // one popup opens because crowns are checked first.
        if (canAffordWithCoin && canAffordWithCrown)
        {
            wasPressed = true;
            // The button is moved 4000 along z until Update restores it.
            this.myButt.transform.Translate(new Vector3(0, 0, 4000));
            ServerManager.Instance.StoreBuyItem(storeItem.ID, storeItem.category, false);
        }

        if (!canAffordWithCrown)
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("You need more Crowns!", "You need [#6dddfd] " + costToAdd2 + "[#] crowns, Visit the vaults for more?", "vault");
        }
        else if (!canAffordWithCoin)
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("You need more Coins!", "You need [#f3aa1e] " + costToAdd1 + "[#] coins. Visit the vaults for more?", "vault");
        }
    }
}
