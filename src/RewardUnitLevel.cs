using UnityEngine;
using taldavio.Battle.Characters;

/// <summary>
/// Post-battle row that fills the exp bar over about timeSplitFactor frames and plays level-ups as
/// it passes thresholds.
/// </summary>
public class RewardUnitLevel : MonoBehaviour {

    public SpriteText txtLevel;
    public SpriteText txtName;

	public avatarLoader avatar;

	public PackedSprite rank;
    public PackedSprite imgLvlup;   //Attached to the edge of the exp bar - "guildUnit", "newUnit" or "dead"
    public UIProgressBar exp;

    float currExp = 0;
    float addedExp = 0;
    int maxExp = 0;
    int lvl = 0;
    int myClassID;

    float incSpeed = 0;
    float timeSplitFactor = 120;

    /// <summary>
    /// Setup the specified classID, name, lvl, currExpp, addedExp, isQuestReward and isAlive.
    /// </summary>
    /// <param name='classID'>
    /// Class ID.
    /// </param>
    /// <param name='name'>
    /// Name.
    /// </param>
    /// <param name='lvl'>
    /// Lvl.
    /// </param>
    /// <param name='currExpp'>
    /// Curr exp.
    /// </param>
    /// <param name='addedExp'>
    /// Added exp.
    /// </param>
    /// <param name='isQuestReward'>
    /// Is quest reward.
    /// </param>
    /// <param name='isAlive'>
    /// Is alive.
    /// 1 Normal, anything else shows the dead banner
    /// </param>
	public void Setup(int classID, string name, int lvl, int currExpp, int addedExp, bool isQuestReward, int isAlive, bool useBanner, bool gBorrowed = false){
		myClassID = classID;
        txtLevel.Text = "Level " + lvl.ToString();

        this.lvl = lvl;

        this.currExp = currExpp;
        this.addedExp = addedExp;
        // Spreads the gain over timeSplitFactor frames. Example: 240 exp fills at 2 per frame.
        incSpeed = addedExp / timeSplitFactor;

        if (gBorrowed && useBanner)
        {
            if (imgLvlup != null){
                imgLvlup.PlayAnim("guildUnit");
                LevelAnimate();
            }
        }
        else if (isQuestReward && useBanner)
        {
           
            if (imgLvlup != null)
            {
                imgLvlup.PlayAnim("newUnit");
                LevelAnimate();
            }	//show if used to win
       
		}
		else if (isAlive != 1 && useBanner){
			if (imgLvlup != null){
                imgLvlup.PlayAnim("dead");
                LevelAnimate();
            }
		}else{
            // Here imgLvlup is used without the null check the branches above make.
            imgLvlup.gameObject.SetActive(false);
		}
		
        // Turns total exp into progress within the current level. Example: thresholds 100 for
        // level 1 and 250 for level 2 with 130 exp at level 2 gives 30 of 150.
        int needed = (int)CharAttributes.GetExpNeededForNext(lvl, Database.classDB.GetClassInfoByID(myClassID).rank);
		float hold = 0;
		if (lvl > 1)
		{
            hold = currExp - (int)CharAttributes.GetExpNeededForNext(lvl - 1, Database.classDB.GetClassInfoByID(myClassID).rank);
			needed -= (int)CharAttributes.GetExpNeededForNext(lvl-1, Database.classDB.GetClassInfoByID(myClassID).rank);
		}else{
			hold = currExp;
		}
		
		maxExp = needed;
		this.currExp = hold;
		
		txtName.Text = name;
		
        if (rank != null)
        {
            rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(classID).rank));
        }
		
		if (isQuestReward){
			// Moving the bar far along z puts it out of view for a quest reward.
			exp.gameObject.transform.Translate(new Vector3(0,0,-9000));
		}
		
		avatar.SetSprite(classID);
	}
	
	private void StretchExpBar(){
		
		// maxExp of zero divides by zero here.
		float val = currExp / maxExp;
		exp.Value = val;
		
	}

	
	private void HasLeveled(int extraXp){
        // At max level no level-up happens, so the bar stays full.
        if (lvl >= statHold.maxLevel)
        {
            return;
        }

        BattleSFXManager.Instance.playClip(Database.hexSoundsDB.GetClip(Database.hexSoundsDB.SoundNames.gen_levelup));
		lvl ++;
		
		// The overflow carries into the next level, and the size of the new level is worked out
		// again from the thresholds.
		currExp = extraXp;
        maxExp = (int)CharAttributes.GetExpNeededForNext(lvl, Database.classDB.GetClassInfoByID(myClassID).rank);
        maxExp -= (int)CharAttributes.GetExpNeededForNext(lvl - 1, Database.classDB.GetClassInfoByID(myClassID).rank);
		txtLevel.Text = "Level " + lvl.ToString();
		
		LevelAnimate();
	}
	
	private void LevelAnimate(){
		if (!imgLvlup.gameObject.activeInHierarchy){
			imgLvlup.gameObject.SetActive(true);
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
		// Gain is added in fixed steps. The last step can overshoot addedExp by a fraction, since
		// the check is only > 0.
		if (addedExp > 0 && lvl < statHold.maxLevel){
			currExp += incSpeed;
			addedExp -= incSpeed;
			StretchExpBar();
		}
		// Checked on every frame, so a single step can still trigger more than one level-up across
		// frames.
		if(currExp >= maxExp){
			int extraXp = (int)currExp - maxExp;
			HasLeveled(extraXp);
		}
		
	}
	
	private void OnEnable(){
	}
}
