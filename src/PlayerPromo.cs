/*
 * Shows a countdown for a new-account promotion whose end time is stored as an integer under the
 * "newaccount_promo" PlayerData key. Awake hides the item when the key is absent and destroys it
 * once the new-player pack is bought. Update reveals it when the key appears, shows only the
 * largest whole unit left, and removes it from its scroll list after purchase or under the
 * last-chance rule. Setup must supply that list and index before any removal.
 */
using UnityEngine;
using System;
using System.Collections;//allows the use of ienumerator
using System.Collections.Generic;//allows the use of lists
using JsonFx.Json;//allows to turn JSON string into JSON objects

public class PlayerPromo : MonoBehaviour {
	
    public SpriteText m_Hours;
    public SpriteText m_Hours_txt;

    public SpriteText m_Minutes;
    public SpriteText m_Minutes_txt;

    public SpriteText m_Seconds;
    public SpriteText m_Seconds_txt;

    protected bool hidden;

    public UIScrollList myList;
    public int myIndex;

    public void Setup(UIScrollList alist, int mIndex) {
        myList = alist;
        myIndex = mIndex;
    }

    void Awake ()
    {
        //Check if countdown expired. If so, hide it
        if (!PlayerData.HasKey("newaccount_promo")) { //countdown completely expired. no more to hide
            Hide(true);
        }
            
        if (statHold.newPlayPackBought) {
	        DestroyImmediate(gameObject);
	        return;
        }
    }

    protected void Hide(bool value) {

        // Only a UIButton triggers hiding of the labels, so without one they stay visible although
        // hidden is still set.
        var spriteBase = GetComponent<UIButton>();
        if (spriteBase != null) {

            spriteBase.Hide(value);
            m_Hours.Hide(value);
            m_Hours_txt.Hide(value);
            m_Minutes.Hide(value);
            m_Minutes_txt.Hide(value);
            m_Seconds.Hide(value);
            m_Seconds_txt.Hide(value);
        }
        hidden = value;
    }

	void Update () {

        if (hidden) {
            if (PlayerData.HasKey("newaccount_promo")) {
                Hide(false);
            }
        }
        else {
            

            if (statHold.newPlayPackBought) {
                RemoveMe();
                return;
            }
            var enddate = PlayerData.GetInt("newaccount_promo", 0).ToDateTime();
            var ts = enddate - DateTime.Now;

            // Labels are cleared each frame so a larger unit does not linger once the countdown
            // drops below it.
            m_Hours.Text = string.Empty;
            m_Hours_txt.Text = string.Empty;
            m_Minutes.Text = string.Empty;
            m_Minutes_txt.Text = string.Empty;
            m_Seconds.Text = string.Empty;
            m_Seconds_txt.Text = string.Empty;

            // For example, 2 h 30 min left shows "2 Hours", 45 min shows "45 Minutes", and 30 s
            // shows "30 Seconds".
            if (ts.TotalHours >= 1) {
                m_Hours.Text = ((int)ts.TotalHours).ToString();
                m_Hours_txt.Text = "Hours";
            }
            else if (ts.TotalMinutes >= 1) {
                m_Minutes.Text = ((int)ts.TotalMinutes).ToString();
                m_Minutes_txt.Text = "Minutes";
            }
            else if (ts.TotalSeconds >= 1) {
                m_Seconds.Text = ((int)ts.TotalSeconds).ToString();
                m_Seconds_txt.Text = "Seconds";
            }

            // This holds only once the end time has passed. An expired promo then shows "Last
            // Chance!" and is removed when the last-chance key exists with any value other than 1.
            if (ts.TotalHours <= 0) {
                m_Hours_txt.Text = "Last Chance!";

                if (PlayerData.HasKey("newaccount_promo_lastchance") && PlayerData.GetInt("newaccount_promo_lastchance", 0) != 1) {
                    RemoveMe();
                    return;
                }
            }
        }
    }

    void RemoveMe() {
        myList.RemoveItem(myIndex, true);
    }

    void PointToPromo() {
        // Taps do nothing while the item is hidden.
        if (!hidden) {
            D.Log("Sending to Promotion Page");
            HexworldMenuManager.Instance.OpenStoreMenu("vault", 50, 50, 1);
        }
    }
}
