/*
 * Times a two-stage fuse effect for a FuseMenu. StartEffect plays both planes, clears the stat
 * panel's bonus, sets the avatar and enters stage 1. Update then shakes the UI after 0.55 seconds
 * and tells the parent the effect is over 0.4 seconds later.
 */
using UnityEngine;

public class fuseEffect : MonoBehaviour {
	
	private const float timeStage1 = .55f;
	private const float timeStage2 = .4f;
	
	
	public FuseMenu par;

	public avatarLoader mainAvatar;
	
	public GameObject objFuser,fuseObj;
	
	/// <summary>
	/// Stages above zero advance the timer; negative values, such as this start value and -10, mean
	/// idle.
	/// </summary>
	int currStage = -19;
	float timePassed;
	
	int totalOvrHold;
	
	private StatStruct sendEffectStats;
	
	
	public Animation planeBlue, planeRed;
	
	
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}	
	

	
	// Update is called once per frame
	void Update () {
		
		if (currStage > 0)
			timePassed += Time.deltaTime;
		
		if (currStage == 1 && timePassed > timeStage1) {
			D.Log("stage 1");
			currStage = 2;	timePassed = 0;
			OvrAnim();
		} else if (currStage == 2 && timePassed > timeStage2) {
			D.Log("stage 2");
			currStage = -10;
			par.EffectOver();
		}
	}
	
	public void SetParent(FuseMenu par){this.par = par;}
	
	public void StartEffect(int oldOvr, int newOvr, StatStruct sendEffectStats, int avitar_class_id, string defFrame){
		
		planeBlue.Play();
		planeRed.Play();
		
		par.holdPar.statPanel.ClearDisplayBonus();
	
		this.sendEffectStats = sendEffectStats;
		totalOvrHold = newOvr;
		mainAvatar.SetSprite(avitar_class_id); 
		currStage = 1;
	}
	

	
	
	
	/// <summary>
	/// Skips straight to idle and notifies the parent.
	/// </summary>
	public void EndEffectPressed(){
		currStage = -10;
		par.EffectOver();		
	}
	
	
	private void OvrAnim(){
		if(this != null){			
			HexWorldMainManager.Instance.UIref.StartShake(.3f, 30);
		}
	}
	
	
}
