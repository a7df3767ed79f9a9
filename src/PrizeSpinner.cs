/*
 * Runs the prize wheel menu. Setup builds a weighted list of prize ids, places prize icons around
 * the wheel, and shows spin counts, the crown cost and a free-spin countdown. A spin runs as a
 * chain: SpinPressed either takes the free spin or sells one spin item; GetReward then picks the
 * prize and buys it from the server; once ServerResponse_RewardReceived arrives, StartSpin runs
 * two chained tweens that end at the won slot, and StopSpin passes the held server response on.
 * The ignoreInput and spinning flags block the buttons while any server request or animation is in
 * flight.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Core;

public class PrizeSpinner : MonoBehaviour {

    private const float spinTime = 7.0f;
    private const float burnTime = 1.5f;

    public GameObject go_spin;
    public GameObject spinButt;
    public GameObject crownButt;
    public GameObject cancelButt;
    public SpriteText txtSpins;
    public SpriteText txtNextSpin;
    public SpriteText txtCrownSpinCost;

    public GameObject wheelObj;
    public GameObject particalObj;
    public GameObject alignerCube;

    /// <summary>
    /// Twelve wedges of 30 degrees make up the wheel; rewDegrees below holds one centre angle per
    /// slot, in slot order.
    /// </summary>
    private const float wheel_wedgeDegree = 30.0f; //30 degrees per wedge
    private const float wheel_Radius = 353.0f; //radius of the wheel to target
    private Vector2 wheel_center = new Vector2(-224f, -115f);
    public List<GameObject> rewObj;

    private float burnSpinSpeed = 15.0f;
    private float currTime = -10.0f; //set default to -10, change to 0 when spinning
    private float rotation_goalZ; //where the wheel will stop
    private float preSpinBurn; //how many spins to do before reward
    private bool spinning; //start/stop spinning
    private bool isTween; //in the tween or not
    private bool ignoreInput; //ignore inputs
    public BaseEvent holdBuyResponse;

    private EventManager.EventObject myEO;
    private List<int> weightedRewardList = new List<int>();
    /// <summary>
    /// Index is slot minus one, so slots run from 1 to 12.
    /// </summary>
    private List<float> rewDegrees = new List<float>() { -15.0f, 15.0f, 45.0f, 75.0f, 105.0f, 135.0f, 165.0f, 195.0f, 225.0f, 255.0f, 285.0f, 315.0f };

    private float nextSpinTick; //seconds until the next free spin

    public void Setup()
    {
        if (EventManager.GetEventID(EventManager.EVENT_TYPE.PRIZEWHEEL) <= 0)
        {
            Destroy(this.gameObject);
            return;
        }

        nextSpinTick = EventManager.GetNextFreeSpinTime();
        myEO = EventManager.GetEventInfo(EventManager.GetEventID(EventManager.EVENT_TYPE.PRIZEWHEEL));

        // Each prize id is added once per point of weight, so a uniform pick over the list gives
        // weighted odds. Weights 3 and 1 give [A, A, A, B], which is a 3/4 chance for A. Prizes
        // with a non-positive id are logged once per weight point and never added.
        for (int i = 0; i < myEO.prizes.Length; i++)
        {
            for (int j = myEO.prizes[i].weight; j > 0; j--)
            {
                if (myEO.prizes[i].LIID > 0)
                {
                    weightedRewardList.Add(myEO.prizes[i].LIID);
                }
                else
                {
                    D.LogWarning(myEO.prizes[i].LIID + " issue...");
                    D.LogWarning("showing up as 0!");
                }
            }
        }

        if (alignerCube.activeInHierarchy)
        {
            alignerCube.SetActive(false);
        }

        // The default centre is replaced by the wheel's actual local position before icons are
        // placed.
        wheel_center = new Vector2(wheelObj.transform.localPosition.x, wheelObj.transform.localPosition.y);

        txtSpins.Text = statHold.GetUserItem(EventManager.prizeSpinItemID).quantity.ToString();

        particalObj.GetComponent<ParticleSystem>().enableEmission = false;

        PlaceRewardObject();

        if (Database.storeDB.GetStoreItem(EventManager.spinStoreID) != null)
        {
            this.txtCrownSpinCost.Text = string.Empty + Database.storeDB.GetStoreItem(EventManager.spinStoreID).goldCost;
        }
    }

    void Update()
    {
        // Counts down by frame time while displaying the remaining time; once at or below zero the
        // label stays "FREE SPIN!", and SpinPressed treats that as a free spin being available.
        if (nextSpinTick > 0.0f)
        {
            txtNextSpin.Text = string.Empty + statHold.GetTimerString((int)nextSpinTick);

            nextSpinTick -= Time.deltaTime;

            if (nextSpinTick <= 0.0f)
            {
                txtNextSpin.Text = "FREE SPIN!";
            }
        }
        else
        {
            if (txtNextSpin.Text != "FREE SPIN!")
            {
                txtNextSpin.Text = "FREE SPIN!";
            }
        }
    }

    void PlaceRewardObject()
    {
        float tX = 0.0f;
        float tY = 0.0f;
        float tTheta = 0.0f;

        // Prizes with no image get no icon. Each slot angle is converted to radians (0.017453292
        // is pi/180) and placed on a circle of radius 353 around the wheel centre. Slot 2 is 15
        // degrees, so its icon sits about (341, 91) from the centre.
        for (int i = 0; i < myEO.prizes.Length; i++)
        {
            if(!string.IsNullOrEmpty(myEO.prizes[i].img))
            {
                tTheta = 0.017453292f * (rewDegrees[myEO.prizes[i].slot - 1]);
                tX = wheel_center.x + wheel_Radius * Mathf.Cos(tTheta);
                tY = wheel_center.y + wheel_Radius * Mathf.Sin(tTheta);

                rewObj[myEO.prizes[i].slot - 1].transform.localPosition = new Vector3(tX, tY, rewObj[myEO.prizes[i].slot - 1].transform.localPosition.z);
    
                rewObj[myEO.prizes[i].slot - 1].transform.GetChild(0).GetComponent<PackedSprite>().PlayAnim(myEO.prizes[i].img);
            }
        }
    }

    //Decide which reward we won and what our wheel landing angle should be
    void GetReward()
    {
        // Random.Range with ints excludes the upper bound, so every index in the weighted list can
        // be drawn.
        int randNum = Random.Range(0, weightedRewardList.Count);
        int iID = weightedRewardList[randNum];

        EventManager.wheelPrize tPrize = null;

        for (int i = 0; i < myEO.prizes.Length; i++)
        {
            if (myEO.prizes[i].LIID == iID)
            {
                tPrize = myEO.prizes[i];
                break;
            }
        }

        // Slot 3 (45 degrees) gives a goal of -45. The purchase is sent at once, and the spin
        // starts only when the server confirms it.
        if (tPrize != null)
        {
            rotation_goalZ = rewDegrees[tPrize.slot - 1];
            rotation_goalZ -= 90.0f; //opposite of the other rotation methods
            ServerManager.Instance.BuyLimitedItem(tPrize.LIID);
            return;
        }

        HexworldMenuManager.Instance.OpenErrorPopup("Error!", "error: " + iID, 50, 50, 0, -500);
    }

    //After server says our reward is purchased
    void ShowReward()
    {
        // Without a held server response nothing is reset, so the buttons stay hidden and input
        // stays blocked.
        if (holdBuyResponse == null) { return; }

        ServerManager.Instance.ExtensionResponse(holdBuyResponse);

        //Reset wheel speed
        spinning = false;
        ignoreInput = false; //let user ineract with menu
        SetButtonsState(true); //turn back on interactable menu buttons
        txtSpins.Text = statHold.GetUserItem(EventManager.prizeSpinItemID).quantity.ToString(); //update text
    }

    //sets button states
    void SetButtonsState(bool b)
    {
        spinButt.SetActive(b);
        cancelButt.SetActive(b);
        crownButt.SetActive(b);
    }

    //setvert response says we finished buying a crown spin
    public void ServerResponse_Buy()
    {
        ignoreInput = false;
        txtSpins.Text = statHold.GetUserItem(EventManager.prizeSpinItemID).quantity.ToString(); //update text
    }

    //setvert response on normal spin press
    public void ServerResponse_SoldSpin()
    {
        ignoreInput = false;
        txtSpins.Text = statHold.GetUserItem(EventManager.prizeSpinItemID).quantity.ToString(); //update text
        GetReward();
    }

    //last step, despite the name, this means that the server also received the reward message 
    public void ServerResponse_RewardReceived(BaseEvent e)
    {
        holdBuyResponse = e;
        StartSpin();
    }

    public void TakeFreeSpin()
    {
        string tDay = string.Empty;

        // Current time is the login epoch time plus seconds since startup. On 7 March the stored
        // day string is "3..7".
        System.DateTime currTime = statHold.ConvertEpochTime(statHold.loginTime + (long)Time.realtimeSinceStartup);

        tDay += currTime.Month + ".." + currTime.Day;

        statHold.userJson.spinday = tDay;

        ServerManager.Instance.SendUserJson();

        // The countdown restarts from the server-side rule, and a local notification is scheduled
        // for the same number of seconds.
        nextSpinTick = EventManager.GetNextFreeSpinTime();
        LocalNotificationHelper.PushLocalForced((int)nextSpinTick, "You have a free spin on the prize wheel waiting for you!", "spin", 2);

        GetReward();
    }

    //back button pressed
    public void BackPressed()
    {
        // Blocked while a server request is pending, so the menu cannot be closed in the middle of
        // a purchase.
        if (ignoreInput) { return; }

        iTween.Stop(this.gameObject);

        Destroy(this.gameObject);
    }

    //press crown icon to buy spin
    public void CrownBuyPressed()
    {
        if (ignoreInput) { return; }

        // The 50-spin cap is only checked when the player has a spin-item entry that differs from
        // the default.
        if (statHold.GetUserItem(EventManager.prizeSpinItemID) != default(InvItemStruct))
        {
            if (statHold.GetUserItem(EventManager.prizeSpinItemID).quantity >= 50)
            {
                HexworldMenuManager.Instance.OpenErrorPopup("Max Spins Reached!", "Use up your spins before buying more!", 50, 50, 1);
                return;
            }
        }

        // Crowns are compared against the store item's goldCost; input stays blocked until
        // ServerResponse_Buy.
        if (statHold.userCurrency.gem >= Database.storeDB.GetStoreItem(EventManager.spinStoreID).goldCost)
        {
            ignoreInput = true;
            ServerManager.Instance.StoreBuyItem(EventManager.spinStoreID, 1, false);
        }
        else
        {
            HexworldMenuManager.Instance.OpenErrorPopupWithStore("Not enough Crowns!", "Visit the store for more?", "vault", 50, 50, 1);
        }
    }

    //Start the spinning by sending message to server of using the item
    public void SpinPressed()
    {
        if (spinning || ignoreInput) { return; }

        // A free spin skips the spin-count and unit-cap checks and goes straight to picking a
        // prize.
        if (nextSpinTick <= 0.0f)
        {
            holdBuyResponse = null;
            ignoreInput = true;
            TakeFreeSpin();
            return;
        }

        if (statHold.GetUserItem(EventManager.prizeSpinItemID).quantity <= 0)
        {
            HexworldMenuManager.Instance.OpenErrorPopup("No Spins!", "Wait for your next free one, or buy a spin with crowns!", 50, 50, 1);
            return;
        }

        // Prizes can add units, so a spin is refused when the unit count is at or above the limit.
        if (statHold.userUnits.Count >= statHold.limitUnits)
        {
            HexworldMenuManager.Instance.OpenErrorPopup("Unit Cap Reached", "Boost some units or buy more space!", 50, 50, 1);
            return;
        }

        holdBuyResponse = null;
        ServerManager.Instance.SellItem(EventManager.prizeSpinItemID, 1);
        ignoreInput = true;
    }

    //emabled wheel spinning, initiate visual/sound effects and let it go for spin
    //this step is after the "winner" is decided on though
    void StartSpin()
    {
        particalObj.GetComponent<ParticleSystem>().enableEmission = true; //emit particals during spin

        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.gen_boost));

        // The first tween spins linearly for burnTime seconds, and its completion callback starts
        // StartEndTween, which chains to StopSpin.
        iTween.RotateBy(go_spin, iTween.Hash("amount", new Vector3(go_spin.transform.eulerAngles.x, go_spin.transform.eulerAngles.y, -5.0f), "time", burnTime, "easetype", iTween.EaseType.linear, "oncomplete", "StartEndTween", "oncompletetarget", this.gameObject));

        currTime = 0.0f;

        preSpinBurn = 3.0f;
        spinning = true; //begin
        isTween = false;

        SetButtonsState(false); //no interactableness while spinning
    }

    //Stops spinning
    public void StopSpin()
    {
        spinning = false;
        particalObj.GetComponent<ParticleSystem>().enableEmission = false;
        currTime = -10.0f;

        ShowReward(); //display reward visual effect
    }

    //Tween to final angle position
    public void StartEndTween()
    {
        // Subtracting 6 * 360 gives the tween a target further along in the same direction, so the
        // wheel makes extra turns while easing out, yet its final angle is still rotation_goalZ
        // modulo 360.
        iTween.RotateTo(go_spin, iTween.Hash("rotation", new Vector3(go_spin.transform.eulerAngles.x, go_spin.transform.eulerAngles.y, rotation_goalZ - (6.0f) * 360.0f), "easetype", iTween.EaseType.easeOutCubic, "time", spinTime, "oncomplete", "StopSpin", "oncompletetarget", this.gameObject));
    }

}
