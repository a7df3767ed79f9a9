/*
 * A popup whose Setup fills its texts and optional avatar, records its resting position, shifts it
 * up by shiftAmount and bounces it back down. Update counts lifeTime down from three seconds, then
 * slides it up again and destroys it when that slide ends. Pressing it opens the heroes menu on
 * the stored unit unless the action is none, then destroys it at once.
 */
using UnityEngine;

public class statusPopup : MonoBehaviour {
	
	public PackedSpriteSelector avatar;
	public SpriteText txtHead;
	public SpriteText txtDesc;
	public SpriteText txtAction;
	private const float animTime = 1.2f;
	
	private ClickAction currAction = ClickAction.openHeroMenu;
	private Vector3 holdPos;
	
	private int holdClassID = 0;
	private int holdUID = 0;
	private float shiftAmount;

	// how long to leave the status popup on for before automatically animating out
	private float lifeTime = 3.0f;

	private void Awake(){
		// Phone qualities use a smaller offset, so the popup starts 340 units up instead of 400.
		if (statHold.RetinaQuality == statHold.Quality.PHONE || statHold.RetinaQuality == statHold.Quality.PHONE_NON_RETINA) {
			shiftAmount = 340.0f;
		}else {
			shiftAmount = 400.0f;
		}
	}

	public enum ClickAction{
		openHeroMenu,
		unitRevived,
		none
	}
	
	public void Setup(string head, string desc, string action, ClickAction myAction, int classID, int uID){

		holdClassID = classID;
		holdUID = uID;
		currAction = myAction;
		
		txtHead.Text = head;
		txtDesc.Text = desc;
		txtAction.Text = action;
		
		// Class IDs of zero or below keep whatever avatar sprite is already shown.
		if (classID > 0){avatar.SetSprite(Database.classDB.unitAvatarsSmall[classID]);}
				
		holdPos = transform.position;
		transform.Translate(new Vector3(0, shiftAmount, 0));
		
		AnimateIn();
	}
	
	private void AnimateIn(){
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, holdPos, EZAnimation.bounceOut, animTime, 0, null, null);
	}

	private void AnimateOut(){
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0,shiftAmount,0), EZAnimation.expIn, 0.6f, 0, null, AnimOutOver);
	}

	private void AnimOutOver(EZAnimation anim){
		// Unity's overloaded null check catches a component already destroyed before the slide-out
		// finished, for example by ButtPressed.
		if (this == null) {
			return;
		}
		if(gameObject != null) {
			Destroy(gameObject);
		}
	}

	public void ButtPressed(){
		if (currAction == ClickAction.openHeroMenu){
			HexWorldMainManager.Instance.UIref.HeroesPressed();
			HexworldMenuManager.Instance.allCharMenu.LookAtUnit(holdUID);
		}else if (currAction == ClickAction.unitRevived){
			HexWorldMainManager.Instance.UIref.HeroesPressed();
			HexworldMenuManager.Instance.allCharMenu.LookAtUnit(holdUID);
		}
		Destroy(gameObject);
	}

	private void Update(){

		lifeTime -= Time.deltaTime;
		if (lifeTime < 0)
		{
			// A large value keeps AnimateOut from being started again on later frames.
			lifeTime = 9999f;	
			AnimateOut();
		}
	}
	
}
