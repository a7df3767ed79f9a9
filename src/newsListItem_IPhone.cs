/*
 * Phone-layout battle report row. Setup picks one of four cases from whether the player is the
 * attacker (attackerUserID) or the defender (userID) and whether result is 0 or 1, then fills
 * coins, trophies and the opponent's name. A record matching none of the four leaves the texts
 * unchanged. StartRematch attacks the other party through the multiplayer menu.
 */
using UnityEngine;

public class newsListItem_IPhone : MonoBehaviour {

    public UIButton buttAction;
    public newsStruct aNews;
    public SpriteText txtCoinReward;
    public SpriteText txtShieldReward;
    public SpriteText txtAttackerName;

    void Awake(){
        buttAction.scriptWithMethodToInvoke=this;
        buttAction.methodToInvoke="StartRematch";

        buttAction.gameObject.SetActive(false);
    }

    void HideAction() {
        // Pushes the button 9000 units back along z rather than deactivating it.
        buttAction.transform.Translate(0,0,-9000);
    }

    public void Setup(newsStruct ns, bool allowRevenge){
        if(EventManager.GetEventID(EventManager.EVENT_TYPE.REVENGE_ENABLE)<=0)
            allowRevenge=false;
        this.aNews = ns;
        // An attack with result 1 shows the coins and trophies won and hides the rematch action.
        if( ns.attackerUserID == statHold.userID && ns.result == 1) {
            txtCoinReward.Text = ns.stolenCoins.ToString();
            txtShieldReward.Text = ns.trophiesWon.ToString();
            txtAttackerName.Text = ns.defender;
            HideAction();
        } else if  ( ns.attackerUserID==statHold.userID && ns.result==0) {
            txtCoinReward.Text = "0";
            txtShieldReward.Text = ns.trophiesLost.ToString();
            txtAttackerName.Text = ns.defender;
        } else if ( ns.userID == statHold.userID && ns.result == 0) {
            txtCoinReward.SetColor(Color.red);
            txtCoinReward.Text = "0";
            txtShieldReward.Text = ns.trophiesLost.ToString();
            txtAttackerName.Text = ns.attacker;
        } else if ( ns.userID == statHold.userID && ns.result == 1) {
            txtCoinReward.Text = "0";
            txtShieldReward.Text = ns.trophiesWon.ToString();
            txtAttackerName.Text = ns.attacker;
            buttAction.PlayAnim(0);
        }
        if(!allowRevenge){
            // With revenge disabled the button is moved 4000 units back along z; the PVP event
            // check below can move it further.
            buttAction.gameObject.transform.Translate(new Vector3(0,0,-4000));
        }
        if ( EventManager.GetEventID(EventManager.EVENT_TYPE.PVP_EVENT) > 0 ) { //multiplier event
            HideAction();
        }
    }

    public void StartRematch(){
        if( this.aNews.attackerUserID != statHold.userID )
        {
            GameObject.Find ("multiplayer menu").GetComponentInChildren<MultiplayerMenu>().ForceAttack( aNews.attackerUserID, true, false );
        } else {
            GameObject.Find ("multiplayer menu").GetComponentInChildren<MultiplayerMenu>().ForceAttack( aNews.userID, true, false);
        }
    }


}
