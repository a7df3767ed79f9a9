/*
 * Runs a promotion animation as a timed state machine driven by Update. StartEffect shows the
 * object, fills the avatar, rank text and stone sprites from the PromoteMenu, and enters stage 1,
 * where three stones pop out in turn. Stage 2 moves each stone to movetoPos with a sound and then
 * animates the banner in, whose callback sets stage 5. Stage 5 waits 0.8 seconds, calls EffectOver
 * and destroys this object.
 */
using UnityEngine;

public class promoteEffect : MonoBehaviour 
{
	public PromoteMenu			par;
	public GameObject			banner;
	public GameObject 			stonego1;
	public GameObject 			stonego2;
	public GameObject 			stonego3;
	public SpriteText			txtNewRank;
	public PackedSpriteSelector	stone1;
	public PackedSpriteSelector	stone2;
	public PackedSpriteSelector	stone3;
	public avatarLoader			avatar;

	/// <summary>
	/// Phase of the sequence: 1 pops the stones, 2 moves them and brings in the banner, 5 waits
	/// before finishing.
	/// </summary>
	int 	stage;
	float 	timePassed = 0.0f;
	/// <summary>
	/// Counts the steps already fired in the current stage, so each timed step runs once even
	/// though Update checks the time every frame.
	/// </summary>
	int 	lockr = 0;
	Vector3 movetoPos		= new Vector3(1821.0f, -1902.0f, -500f);
	float 	timeBetweenPop 	= 0.28f;
	float 	timeBetweenMove = 0.22f;
	float 	bounceTime 		= 0.18f;
	float 	moveTime 		= 0.6f;
	float 	stage2wait 		= 0.3f;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void StartEffect(PromoteMenu par, string newUnit, int oldClass)
	{
		this.par = par;
		gameObject.SetActive(true);

		avatar.SetSprite(oldClass);
		txtNewRank.Text = newUnit;

		stage = 1;

		stone1.SetSprite(par.imgStone1.CurrentSprite);
		stone2.SetSprite(par.imgStone2.CurrentSprite);
		stone3.SetSprite(par.imgStone3.CurrentSprite);

	}
    
    void Update()
	{
		timePassed += Time.deltaTime;
        
		// Stage 5 is set only by txtInDone, which also zeroes the clock, so this fires 0.8 seconds
		// after the banner lands.
		if(stage == 5 && timePassed > 0.8f)
		{
            lockr = 6;
            timePassed = 0;
            stage = 6;
			par.EffectOver();
			Destroy(gameObject);
			return;
		}


		// The latest step is tested first; with timeBetweenPop 0.28 the stones pop after 0.28,
		// 0.56 and 0.84 seconds, and stage 2 starts after 1.14 seconds with the clock reset.
		if(stage == 1 && timePassed > (timeBetweenPop*3)+stage2wait && lockr == 3)
		{
			lockr = 4;
			timePassed = 0.0f;
			Stage2Start();
			return;
		}
		else if(stage == 1 && timePassed > (timeBetweenPop*3) && lockr == 2)
		{
			lockr = 3;
			Stage1Anim(stonego3);
			return;
		}
		else if(stage == 1 && timePassed > (timeBetweenPop*2) && lockr == 1)
		{
			lockr = 2;
			Stage1Anim(stonego2);
			return;
		}
        else if (stage == 1 && timePassed > timeBetweenPop && lockr == 0)
        {
            lockr = 1;
            Stage1Anim(stonego1);
            return;
        }
        

        // With timeBetweenMove 0.22, stones move after 0.22, 0.528 and 0.924 seconds, and the
        // banner comes in after 1.4 seconds.
        if (stage == 2 && timePassed > ((timeBetweenMove*5)+stage2wait) && lockr == 3)
        {
        	lockr = 4;
			AnimateTextIn();
			return;
        }
		else if (stage == 2 && timePassed >= timeBetweenMove*4.2f && lockr == 2)
		{
			lockr = 3;
			BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.wep_staff_crit_imp_02));
			Stage2AnimFinal(stonego3);
			return;
		}
		else if (stage == 2 && timePassed > timeBetweenMove*2.4f && lockr == 1)
		{
			lockr = 2;
            BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.wep_staff_crit_imp_02));
			Stage2Anim(stonego2);
			return;
		}
        else if (stage == 2 && timePassed > timeBetweenMove && lockr == 0)
        {
        	lockr = 1;
        	BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.wep_staff_crit_imp_02));
			Stage2Anim(stonego1);
			return;
        }

	}
	
	void Stage1Anim(GameObject anObj)
	{
		AnimateScale.Do(anObj, EZAnimation.ANIM_MODE.To, new Vector3(1.2f, 1.2f, 1.0f), EZAnimation.bounceIn, bounceTime, 0, popoutStart, null);
	}

	void Stage2Anim(GameObject anObj)
	{
		D.Log("sending " + anObj.name + " to: " + movetoPos, null);
		AnimatePosition.Do(anObj, EZAnimation.ANIM_MODE.To, movetoPos, EZAnimation.expOut, moveTime, 0, null, animDone);
	}
	
	void Stage2AnimFinal(GameObject anObj)
	{
		AnimatePosition.Do(anObj, EZAnimation.ANIM_MODE.To, movetoPos, EZAnimation.expOut, moveTime, 0, null, biganimDone);
	}



	void AnimateTextIn()
	{
		AnimateScale.Do(banner, EZAnimation.ANIM_MODE.To, new Vector3(1.0f, 1.0f, 1.0f), EZAnimation.bounceOut, 1.0f, 0, null, null);
		AnimatePosition.Do(banner, EZAnimation.ANIM_MODE.To, new Vector3(1853.0f, -2219.0f, -641.0f), EZAnimation.bounceOut, 1.0f, 0, null, txtInDone);
	}

	void Stage2Start()
	{
		lockr = 0;
		stage = 2;
	}


	//ANIM CALLBACKS-----
	void popoutStart(EZAnimation anim)
	{
		HexWorldMainManager.Instance.UIref.StartShake(0.1f,1);
	}
	
	void animDone(EZAnimation anim)
	{
		HexWorldMainManager.Instance.UIref.StartShake(0.2f,3);
	}
	
	void biganimDone(EZAnimation anim)
	{
		HexWorldMainManager.Instance.UIref.StartShake(0.3f,12);
	}

	void txtInDone(EZAnimation anim)
	{
		// Restarts the clock so the stage 5 wait in Update is measured from here.
		timePassed = 0;
		stage = 5;
	}


}
