/*
 * Shows a countdown to a deadline stored in PlayerData, using only the largest whole unit left,
 * and flags the final stretch as "Last Chance!". Awake hides the promo, and Update does nothing
 * while it is hidden.
 */
using UnityEngine;
using System;

public class EventPromo : PlayerPromo {
    // Use this for initialization
    void Awake () {
        this.Hide(true);
    }
	
	// Update is called once per frame
	void Update () {

        if (this.hidden)
            return;
        
        // The stored integer becomes the deadline; ts is negative once the deadline has passed,
        // and then every count label stays empty.
        DateTime then = PlayerData.GetInt("newaccount_promo", 0).ToDateTime();
        TimeSpan ts = then - DateTime.Now;
        m_Hours.Text = string.Empty;
        m_Hours_txt.Text = string.Empty;
        m_Minutes.Text = string.Empty;
        m_Minutes_txt.Text = string.Empty;
        m_Seconds.Text = string.Empty;
        m_Seconds_txt.Text = string.Empty;

        if (ts.TotalHours >= 1)
        {
            m_Hours.Text = ((int)ts.TotalHours).ToString();
            m_Hours_txt.Text = "Hours";
        }
        else if (ts.TotalMinutes >= 1)
        {
            m_Minutes.Text = ((int)ts.TotalMinutes).ToString();
            m_Minutes_txt.Text = "Minutes";
        }
        else if (ts.TotalSeconds >= 1)
        {
            m_Seconds.Text = ((int)ts.TotalSeconds).ToString();
            m_Seconds_txt.Text = "Seconds";
        }

        // This branch runs only once the deadline has passed. With under an hour left, minutes are
        // still shown. The object is destroyed when the last-chance key exists and is not 1.
        if (ts.TotalHours <= 0)
        {
            m_Hours_txt.Text = "Last Chance!";
            if (PlayerData.HasKey("newaccount_promo_lastchance") && PlayerData.GetInt("newaccount_promo_lastchance", 0) != 1)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
        }

    }
    void PointToPromo()
    {
        if (this.hidden)
            return;
    }
}
