/*
 * Renders one battle report row from the player's side: attack or defense text, coin and trophy
 * change, and an icon, and decides whether the row allows revenge. The button is wired to
 * StartRematch in Awake and hidden; StartRematch acts only when Setup left isRev set, and attacks
 * the other party through the multiplayer menu.
 */
using UnityEngine;

public class newsListItem : MonoBehaviour {

	public PackedSprite buttIcon;
	public SpriteText txtEvent;
	public SpriteText txtCoin;
	public SpriteText txtShield;
	public SpriteText txtUserName;
	public newsStruct aNews;
	public UIButton aButt;

	public bool isRev; //revengeable

	void Awake(){
		aButt.scriptWithMethodToInvoke=this;
		aButt.methodToInvoke="StartRematch";

		aButt.gameObject.SetActive(false);
	}

	public void Setup(newsStruct ns, bool allowRevenge){

		// Revenge is off for every row unless a revenge-enable event id is positive.
		if(EventManager.GetEventID(EventManager.EVENT_TYPE.REVENGE_ENABLE)<=0)
			allowRevenge=false;

		aNews=ns;
		if(aNews.attackerUserID==statHold.userID){ //I am attacker, so this is "attack report"
			txtEvent.Text= "You attacked " + Color.yellow + aNews.defender + Color.white;
			// A lost attack shows the trophy change as negative: trophiesLost 12 gives "-12" in
			// red.
			if(aNews.result==0){ //lost
				txtCoin.SetColor(Color.red);
				txtShield.SetColor(Color.red);
				int tempStolen=ns.stolenCoins;
				int tempScore=0-ns.trophiesLost;

				txtCoin.Text=tempStolen.ToString();
				txtShield.Text=tempScore.ToString();
				buttIcon.transform.Translate(0,0,40);
			}
			else{
				txtCoin.Text="+"+ns.stolenCoins.ToString();
				txtShield.Text="+"+ns.trophiesWon.ToString();
			}
		}
		else{ //i was the attackee, so "defense report"
			txtEvent.Text=Color.yellow+aNews.attacker+Color.white + " attacked you!";
			if(aNews.result==0){ //lost
				int tempStolen=ns.stolenCoins;
				int tempScore=ns.trophiesLost;
	
				txtCoin.Text=tempStolen.ToString();
				txtShield.Text=tempScore.ToString();

				isRev=true;
				buttIcon.PlayAnim("loss");
			}
			else{ //won
				txtCoin.Text=ns.stolenCoins.ToString();
				txtShield.Text=ns.trophiesWon.ToString();
				txtCoin.SetColor(Color.red);
				txtShield.SetColor(Color.red);
				// The values written just above are overwritten: coins show 0 and trophies show
				// the negated trophiesLost, in red.
				int tempStolen=0;
				int tempScore=(0-(ns.trophiesLost));

				txtCoin.Text=tempStolen.ToString();
				txtShield.Text=tempScore.ToString();

				isRev=true;
				buttIcon.PlayAnim("loss");;
			}
		}

		// Disabling revenge overrides both defense outcomes, clearing isRev and swapping the icon
		// animation.
		if(!allowRevenge){
			isRev=false;
			buttIcon.PlayAnim("win");
		}
        // On phone quality levels the event text is cut down to the other player's name.
        if ( statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
            if(aNews.attackerUserID==statHold.userID){
                txtEvent.Text=Color.yellow+aNews.defender;
            } else {
                txtEvent.Text=Color.yellow+aNews.attacker;
            }
        }
        if(EventManager.GetEventID(EventManager.EVENT_TYPE.PVP_EVENT)>0){ //multiplier event
            buttIcon.transform.Translate(0,0,40); //move button off screen
        }
	}



	public void StartRematch(){
		if(isRev==false)
			return;
		if(aNews.attackerUserID!=statHold.userID)
		{
			GameObject.Find ("multiplayer menu").GetComponentInChildren<MultiplayerMenu>().ForceAttack( aNews.attackerUserID, true, false );
		}
		else
		{
			GameObject.Find ("multiplayer menu").GetComponentInChildren<MultiplayerMenu>().ForceAttack( aNews.userID, true, false);
		}
	}

}
