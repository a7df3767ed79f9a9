/*
 * Shows one time-limited store offer with its price and a live countdown, and starts its purchase.
 * Setup must run before Update. It removes the object when the pack is already bought, when no
 * store item is found, or when the offer has expired and its last-chance showing no longer
 * applies. The first time it runs it stores the offer's end time in PlayerData under
 * "newaccount_promo" and reuses that value afterwards, and Update reads the same key every frame
 * to fill the hour, minute and second texts. BuyPressed fetches a purchase payload from a server
 * in a coroutine before handing it to GoogleIAB, and shows a wait state for up to ten seconds
 * meanwhile.
 */
using System;
using System.Collections;
using UnityEngine;
using taldavio.Local;								// TALDAVIO directive
using System.Collections.Generic;				// directive to obtain use of "List" to store chars in
using Database;

public class StoreListItemSpecial : MonoBehaviour
{
	/// <summary>
	/// Only replaced when Setup gets a non-null argument, so calling Setup() with no argument keeps
	/// the record set earlier.
	/// </summary>
	public storeDB.StoreImport myItem;
	public StoreItem myStoreItem;
	public SpriteText m_Hours, m_Hours_txt;
	public SpriteText m_Minutes, m_Minutes_txt;
	public SpriteText m_Seconds, m_Seconds_txt;
	
	public GameObject buyButt;
	public SpriteText txt;
	public SpriteText txtPrice;
	/// <summary>
	/// Currency symbol and price joined as text, e.g. "$" and "4.99" give "$4.99". It is shown in
	/// txtPrice and written back to txt when the purchase wait ends.
	/// </summary>
	String holdPrice = String.Empty;
	
	public GameObject kredImg;
	
	/// <summary>
	/// A negative value means no purchase wait is running. SetBuyWait(true) sets it to 0, and
	/// Update then adds elapsed seconds until it passes 10.
	/// </summary>
	float waitBuy = -10;
	
	public float m_PromoDurationInHours = 72;	// How long the offer exists from the moment it's activated
	
	public void Setup(storeDB.StoreImport anItem = null)
	{
		if (anItem != null)
			myItem = anItem;

		// Checked before any lookup, so a bought pack never reaches the price or timer logic.
		if(statHold.newPlayPackBought)
		{
			D.Log("[k] if already purchased, early out");
			DestroyImmediate( this.gameObject );return;
		}
		
		myStoreItem = itemDB.GetDROIDSTOREItem( "com.sollenex.mobile.lionhearttactics.google.t07_nbp" );
		if(myStoreItem != null)
			holdPrice = myStoreItem.currencySymbol + myStoreItem.price;

		if(kredImg != null)
			kredImg.SetActive(false);
		
		// This check comes after kredImg is hidden, so a missing store item still leaves kredImg
		// inactive before the object is destroyed.
		if (myStoreItem == null)
		{
			D.Log("[k] myStoreItem null");
			DestroyImmediate( this.gameObject );return;
		}
		
		txtPrice.Text = holdPrice;
		
		// The expiry check runs only when all three value texts are assigned. If any is missing,
		// the offer is kept with no expiry check and a warning is logged.
		if(m_Hours != null && m_Minutes != null && m_Seconds != null)
		{
			
			// The end time is written only once per save, so reopening the store does not restart
			// the window. With the default 72 hours, an offer first shown at noon ends at noon
			// three days later.
			if( PlayerData.HasKey( "newaccount_promo" ) == false )
			{// if key doesnt exit, set it to 72 hours later
				D.Log("[k] resetting newaccount_promo");
				PlayerData.SetInt( "newaccount_promo", ( DateTime.Now.AddHours(m_PromoDurationInHours) ).ToTimeStamp() );
			}
			else
			{
				D.Log("[k] not resetting newaccount_promo");
			}
		
			DateTime targetTime = PlayerData.GetInt( "newaccount_promo", 0 ).ToDateTime();
			TimeSpan subtractedTimeSpan = targetTime - DateTime.Now;

			bool isValid = false;
			// With both dev flags set, the offer stays valid whatever the stored times are.
			if (LocalSettings.forcePaladinPack && LocalSettings.devSettings)
			{
				isValid = true;
			}
			D.Log("[k] TotalHours: " + subtractedTimeSpan.TotalHours);
			
			if(subtractedTimeSpan.TotalHours > 0)
			{// If there is time remaining
				isValid = true;
			}
			else
			{
				// After expiry, the first look stores 1 in the last-chance key and keeps the
				// offer. Later looks keep it only while that key still reads 1.
				if( PlayerData.HasKey( "newaccount_promo_lastchance" ) == false )
				{	// if first time being expired
					D.Log("[k] newaccount_promo_lastchance HasKey");
					isValid = true;
					PlayerData.SetInt( "newaccount_promo_lastchance", 1 );
				}
				else
				{
					if(PlayerData.GetInt( "newaccount_promo_lastchance", 0 ) == 1)
					{
						D.Log("[k] newaccount_promo_lastchance GetInt");
						isValid = true;
					}
					
					D.Log("[k] newaccount_promo_lastchance GetInt:" + PlayerData.GetInt( "newaccount_promo_lastchance", 0 ));
				}
			}
			
			D.Log("[k] is valid: " + isValid + " key_lastChance: " + PlayerData.GetInt( "newaccount_promo_lastchance", 0 ) + " key_promo:" + PlayerData.GetInt( "newaccount_promo", 0 ));
			if(isValid == false)
			{
				// The method returns straight after destroying, because nothing on this object
				// should be touched after that.
				DestroyImmediate( this.gameObject );return;
			}
		}
		else
			D.LogWarning("Missing SpriteText in StoreListItemSpecial!: [" + this.gameObject.name + "]");
		
		if(m_Hours_txt == null || m_Minutes_txt == null || m_Seconds_txt == null)
			D.LogWarning("Missing SpriteText in StoreListItemSpecial!: [" + this.gameObject.name + "]");
	}
	
	/// <summary>
	/// Re-checks the purchase flag every frame, so a purchase made elsewhere removes the item. The
	/// countdown branches write to the text fields without null checks, so they rely on all six
	/// being assigned.
	/// </summary>
	void Update()
	{
		if(statHold.newPlayPackBought)
		{
			D.Log("[k] if already purchased, early out");
			DestroyImmediate( this.gameObject );return;
		}

		// Counts the purchase wait only while it is active. Ten seconds after BuyPressed the
		// button and price text are restored even if no purchase result has arrived.
		if(waitBuy >= 0)
		{
			waitBuy += Time.deltaTime;
			if(waitBuy > 10)
			{
				SetBuyWait(false);
			}
		}
		
        DateTime targetTime = PlayerData.GetInt( "newaccount_promo", 0 ).ToDateTime();
        TimeSpan subtractedTimeSpan = targetTime - DateTime.Now;
        
        // At 24 hours or more, shows whole hours and the leftover minutes, with no seconds. For
        // example, 30.5 hours left gives "30" Hours and "30" M.
        if(subtractedTimeSpan.TotalHours >= 24)
        {//24h
          m_Hours.Text = ((int)subtractedTimeSpan.TotalHours).ToString();
          m_Minutes.Text = ((int)((subtractedTimeSpan.TotalHours - (int)subtractedTimeSpan.TotalHours) * 60)).ToString();
          m_Seconds.Text = String.Empty;
          m_Hours_txt.Text = "Hours";
          m_Minutes_txt.Text = "M";
          m_Seconds_txt.Text = String.Empty;
        }
        else if(subtractedTimeSpan.TotalSeconds <= 0)
        {//expired
          m_Hours.Text = String.Empty;
          m_Hours_txt.Text = "Last Chance!";
          m_Minutes.Text = String.Empty;
          m_Minutes_txt.Text = String.Empty;;
          m_Seconds.Text = String.Empty;
          m_Seconds_txt.Text = String.Empty;
        }
        else
        {//timer active
          if(m_Hours != null && subtractedTimeSpan.Hours > 0)
          {
            m_Hours.Text = ((int)subtractedTimeSpan.TotalHours).ToString();
            m_Hours_txt.Text = "H";
          }else
          {
              m_Hours.Text = String.Empty;
              m_Hours_txt.Text = String.Empty;
          }
          
          if(m_Minutes != null && subtractedTimeSpan.Minutes > 0)
          {
            m_Minutes.Text = subtractedTimeSpan.Minutes.ToString();
          }else
          {
              m_Minutes.Text = String.Empty;
              m_Minutes_txt.Text = String.Empty;
          }
          
          if(m_Seconds != null && subtractedTimeSpan.Seconds > 0)
          {
            m_Seconds.Text = subtractedTimeSpan.Seconds.ToString();
          }else
          {
              m_Seconds.Text = String.Empty;
              m_Seconds_txt.Text = String.Empty;
          }
        }
	}

    /// <summary>
    /// Passing true pushes the buy button 100 units along z and shows the wait text. Any other call
    /// pulls it back by 100 and restores the price. Both do nothing unless buyButt and txt are
    /// assigned.
    /// </summary>
    private void SetBuyWait(bool b)
	{
		if(b == true && buyButt != null && txt != null)
		{
			buyButt.transform.Translate( new Vector3(0,0,100) );
			txt.Text = "Please Wait..";
			waitBuy = 0;
		}
		else if(buyButt != null && txt != null)
		{
			buyButt.transform.Translate( new Vector3(0,0,-100) );
			txt.Text = holdPrice;
			waitBuy = -10;
		}
	}
	
	/// <summary>
	/// Uses myStoreItem, which Setup sets. The wait state starts at once, while the request is
	/// still in flight.
	/// </summary>
	public void BuyPressed()
	{
		StartCoroutine( GooglePurchaseRoutine( myStoreItem.productID ) );
		SetBuyWait(true);
		
	}
	
	/// <summary>
	/// If the price text does not parse as an integer, TryParse leaves price at 0, and that 0 is
	/// passed on as the purchase cost.
	/// </summary>
	private void makePurchaseInWebplayer()
	{
		BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.hex_collect_gold));
		
		 D.Log("special product button " + myStoreItem.productID + " clicked");
		
		int price;
		if(!int.TryParse(myStoreItem.price, out price)) D.Log("[k] kred purchase price parse err:" + price);
		KredPurchaseWrapper.Instance.current_cost = price;
		KredPurchaseWrapper.Instance.startPurchase(myStoreItem.productID);
	}
	

	/// <summary>
	/// Posts the user ID, plus a dev flag in dev builds, and waits for the reply. A reply body of
	/// "error" shows a popup, and any other body is passed to GoogleIAB as the second argument with
	/// the product ID.
	/// </summary>
	IEnumerator GooglePurchaseRoutine(string productID)
	{
		string uri_string = "http://store.example/verifyGooglePrepurchase.php";
		WWWForm form = new WWWForm();
		form.AddField( "userID", statHold.userID);
		if (LocalSettings.devSettings)
			form.AddField( "dev", 1);
        WWW www = new WWW(uri_string, form);

        // Counts frame time up to 10 seconds. On timeout it shows "Error 1" and leaves the loop,
        // and the check below then also shows "Error 2" because the request is still not done.
        float elapsedTime = 0.0f;
        // Wait for download to complete
        while( !www.isDone )
        {
            elapsedTime += Time.deltaTime;
            if ( elapsedTime >= 10f )
            {
				HexworldMenuManager.Instance.OpenErrorPopup("Error 1", "Failed to contact server, please try again.");
				break;
            }       
            yield return null;
        }	

		//Decided not to pay attention to error code (w/ defined timeout) since connection times weren't straightforward 
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			D.LogError("[ChoicePopup]: " + www.error);
			HexworldMenuManager.Instance.OpenErrorPopup("Error 2", "Failed to contact server, please try again.");
			yield break;
		}
		else
		{
			if(www.text == "error")
				HexworldMenuManager.Instance.OpenErrorPopup("Error 3", "Server error, please try again.");
			else
			{
				D.Log(www.text);
				GoogleIAB.purchaseProduct( productID, www.text );
			}
		}
		
		yield break;
	}
}
