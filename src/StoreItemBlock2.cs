/*
 * Shows one real-money store product and starts its Google Play purchase. Setup shows the
 * StoreItem's price, then looks up the Google import record by product ID for the name, crown
 * amount, sprite and badge, stopping early if the item or record is missing. A press moves the
 * button 4000 along z and shows "please wait" for six seconds until Update restores both. It also
 * starts a coroutine that posts the user ID to a verification server, waits up to ten seconds, and
 * on a usable reply passes the reply text with the product ID to GoogleIAB.purchaseProduct.
 * makePurchaseInWebplayer is a separate path that parses the price and starts a purchase through
 * KredPurchaseWrapper.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class StoreItemBlock2 : MonoBehaviour
{
    public SpriteText txtName;
    public SpriteText txtCost;
	public SpriteText txtDesc;
	public SpriteText txtSale;
	
    public UIButton myButt; 

    public PackedSpriteSelector img;
    private StoreItem myStoreItem;
    private float buttDisableTime = 0;
    private Vector3 buttPos;
    private string holdCostTxt;
    
    public PackedSprite imgSale;
    public GameObject kredImg;

    public void Setup(StoreItem si)
    {
        // Both are turned off first, so an early return below leaves them off.
        kredImg.SetActive(false);
        imgSale.gameObject.SetActive(false);
        if (si == null)
        {
            return;
        }

        buttPos = myButt.transform.localPosition;
        this.myStoreItem = si;
        // Price text saved so Update can put it back after the "please wait" period.
        this.holdCostTxt = si.currencySymbol + si.price;
        this.txtCost.Text = si.currencySymbol + si.price;

        Database.itemDB.GoogleIabImport asku = Database.itemDB.GetGoogleStoreImportItem(si.productID);
        if (asku == null)
        {
            return;
        }

        this.txtName.Text = asku.refName;
        // txtDesc is written before its null check; the t12_pack sku gets its own fixed
        // description.
        txtDesc.Text = asku.gold + " Crowns";
		if(txtDesc != null)
		{
			if (asku.sku == "t12_pack")
			{
				txtDesc.Text = "novice wyld mage & 500 crowns.";
				
			}
		}
		
        // The badge is only considered when there is an image and a resource name.
        if (this.img != null && !string.IsNullOrEmpty(asku.resourceName))
        {
            img.SetSprite(asku.resourceName);
            SetBadge(asku.sku);
        }

    }


    private void SetBadge(string sku)
    {
        // An IAP badge override takes precedence over the store badge state; a badge state with an
        // empty anim hides the badge.
        EventManager.IAPbadge useit = EventManager.CheckForIAPBadgeOverwrite(sku);
        if (useit != null)
        {
            D.LogWarning(sku + " setting badge info");
            imgSale.gameObject.SetActive(true);
            imgSale.PlayAnim("store_sale");

            // Same text placement and size as the sale and bonus badges in StoreItemBlock, split
            // by phone quality.
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                this.txtSale.transform.localPosition = new Vector3(133f, 179f, -10f);
                this.txtSale.characterSize = 75f;
            }
            else
            {
                this.txtSale.transform.localPosition = new Vector3(111f, 163f, -25f);
                this.txtSale.characterSize = 75f;
            }

            // The override replaces the crown description with its own amount and shows its
            // percentage.
            this.txtSale.Text = useit.perc + "%";
            this.txtDesc.Text = useit.gold + " crowns";
        }
        else if (Database.storeDB.GetStoreBadgeState(sku) != null)
        {
            Database.storeDB.StoreBadgeState bstate = Database.storeDB.GetStoreBadgeState(sku);
            if (string.IsNullOrEmpty(bstate.anim))
            {
                imgSale.gameObject.SetActive(false);
                return;
            }
            imgSale.gameObject.SetActive(true);
            imgSale.PlayAnim("store_bonus");
            if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA)
            {
                this.txtSale.transform.localPosition = new Vector3(133f, 179f, -10f);
                this.txtSale.characterSize = 75f;
            }
            else
            {
                this.txtSale.transform.localPosition = new Vector3(111f, 163f, -25f);
                this.txtSale.characterSize = 75f;
            }
            this.txtSale.Text = bstate.anim;

        }

    }


    void Update()
    {
        // Counts down from the 6 seconds set by buttPressed; at 0 or below, the button and price
        // text come back.
        if (buttDisableTime > 0)
        {
            buttDisableTime -= Time.deltaTime;
            if (buttDisableTime <= 0)
            {
                myButt.transform.localPosition = buttPos;
                txtCost.Text = holdCostTxt;
            }
        }
    }


    public void buttPressed()
    {
        buttDisableTime = 6f;

        myButt.transform.Translate(0, 0, 4000);

        this.txtCost.Text = "please wait";

        StartCoroutine(GooglePurchaseRoutine(myStoreItem.productID));

    }



    void makePurchaseInWebplayer()
    {
        //playbuttonsound
        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_collect_gold));

        D.Log("product button " + myStoreItem.productID + " clicked");

        // If the price is not a whole number, TryParse leaves calByKred at 0; that is logged, and
        // 0 is still passed on as the cost.
        int calByKred;
        if (!int.TryParse(this.myStoreItem.price, out calByKred))
        {
            D.Log("[k] kred purchase price parse err:" + calByKred);
        }
        
        KredPurchaseWrapper.Instance.current_cost = calByKred;
        KredPurchaseWrapper.Instance.startPurchase(myStoreItem.productID);
    }

    IEnumerator GooglePurchaseRoutine(string productID)
    {
        
        D.LogWarning("[IABTEST] starting buy coroutine");
        string url = "http://lh.store-backend.example/verifyGooglePrepurchase.php";
        WWWForm form = new WWWForm();
        form.AddField("userID", statHold.userID);
        // A dev flag is added to the form only when the local dev settings are on.
        if (taldavio.Local.LocalSettings.devSettings)
        {
            form.AddField("dev", 1);
        }

        WWW query = new WWW(url, form);
        float elapsedTime = 0.0f;

#region my possible duplicate code from the unity site
        // Frame time is added up until the request finishes; at 10 seconds an error popup opens
        // and the loop ends with the request unfinished, so the check below also stops the
        // coroutine.
        while (!query.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 10f)
            {
                //FAIL Time expired
                HexworldMenuManager.Instance.OpenErrorPopup("Error 1", "Failed to contact server, please try again.");
                break;
            }
            // wait until we're finished
            yield return null;
        }

        if ((query.isDone == false) || (string.IsNullOrEmpty(query.error) == false))
        {
            //we have an error with the query
            HexworldMenuManager.Instance.OpenErrorPopup("Error 2", "Failed to contact server, please try again.");
            yield break;
        }

        //Check server response:
        if (query.text == "error")
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Error 3", "Server error, please try again.");
            yield break;
        }

        // If an object named hexworld exists, its HexWorld component's androidPurchaseReChecker is
        // set to 8 before the purchase begins.
        if (GameObject.Find("hexworld") != null) 
        {
            D.LogWarning("[IABTEST] setting android purchase check timer");
            GameObject.Find("hexworld").GetComponent<HexWorld>().androidPurchaseReChecker = 8f;
        }

        D.LogWarning("[IABTEST]  buy coroutine done: " + query.text);
        // The server's reply text is passed as the second argument to the purchase call.
        GoogleIAB.purchaseProduct(productID, query.text);

#endregion 


    }

}
