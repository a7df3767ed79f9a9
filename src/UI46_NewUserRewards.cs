/*
 * Shows progress through a fixed sequence of seven new-user rewards and grants the next one when
 * the menu closes after its countdown has run out. Awake hides all earned icons, link images and
 * the three hideD objects. Setup then marks each reward the user already holds a key for, stops at
 * the first one not held, and points the gauntlet at that reward. It also shows the countdown.
 * CloseMenu stores the current month and day in the user JSON and buys that limited item when the
 * countdown is at or below zero.
 */
using UnityEngine;
using System;
using Database;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;

public class UI46_NewUserRewards : MonoBehaviour {

    public Text txt_NextTime;

    bool awaitingResponse = false;
    public GameObject go_gauntlet;

    public GameObject hideD4;
    public GameObject hideD5;
    public GameObject hideD6;

    float nextTime = -10f;
    float rewardDelay = 1f;

    /// <summary>
    /// -10 means no unearned reward has been found; Setup and CloseMenu only act on a positive ID.
    /// </summary>
    int nextLIId = -10;

    List<int> rewList = new List<int>() { 260, 261, 262, 263, 264, 265, 266 };
    public List<GameObject> linkImgs;
    public List<GameObject> rewEarnIcon;

    private void Awake()
    {
        foreach (GameObject go in rewEarnIcon)
        {
          go.SetActive(false);
        }

        foreach (GameObject go in linkImgs)
        {
            go.SetActive(false);
        }

        hideD4.SetActive(false);
        hideD5.SetActive(false);
        hideD6.SetActive(false);
    }

    public void Setup()
    {
        if(GameObject.Find("Canvas") != null)
        {
            GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder = 2;
        }

        nextTime = EventManager.GetNextNewFreeItemTime();
        int g = 0; //counter

        // rewEarnIcon needs an entry for every index reached, while linkImgs is bounds-checked and
        // may be shorter.
        for (int i=0; i<rewList.Count; i++)
        {
            if (statHold.UserHasKey(itemDB.GetLimitedItem(rewList[i]).kID)) //user has item
            {
                rewEarnIcon[i].SetActive(true);

                if(i < linkImgs.Count)
                {
                    linkImgs[i].SetActive(true);
                }
            }
            else // this reward has not been given
            {
                nextLIId = rewList[i];
                g = i;
                go_gauntlet.GetComponent<RectTransform>().position = rewEarnIcon[i].GetComponent<RectTransform>().position;
                go_gauntlet.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 35);
                break;
            }
        }

        if(nextLIId>0)
        {
            if (nextTime > 0)
            {
                txt_NextTime.text = "Next reward in: " + statHold.GetTimerString((int)nextTime);
            }
            
        }
        else
        {
            D.LogError("[NEW USER REWARDS] all rewards have been given but menu still opened!");
            CloseMenu();
        }

        // g is the index of the first unearned reward: 0 or 1 shows all three hideD objects, 2
        // shows hideD5 and hideD6, 3 shows only hideD6, and 4 or more shows none.
        if(g<4)
        {
            hideD6.SetActive(true);
        }
        if(g<3)
        {
            hideD5.SetActive(true);
        }
        if(g<2)
        {
            hideD4.SetActive(true);
        }
    }

    void SaveFreeDay()
    {
        string wNewRewStr = string.Empty;
        // The current time is the login epoch time plus seconds since startup; only month and day
        // are stored, joined by two dots.
        DateTime dt = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);

        wNewRewStr += dt.Month + ".." + dt.Day;
        statHold.userJson.newRew = wNewRewStr;
        ServerManager.Instance.SendUserJson();

        nextTime = EventManager.GetNextNewFreeItemTime();
        txt_NextTime.text = "Next reward in: " + statHold.GetTimerString((int)nextTime);
    }
	
	public void CloseMenu()
    {
        D.LogWarning("close menu pressed");
        if (GameObject.Find("Canvas") != null)
        {
            GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder = -1;
        }

        // The reward is claimed on close only when one is pending and the countdown is zero or
        // less.
        if (nextLIId > 0 && nextTime <= 0)
        {
            SaveFreeDay();
            ServerManager.Instance.BuyLimitedItem(nextLIId, null);
        }

        Destroy(this.gameObject);
    }
}
