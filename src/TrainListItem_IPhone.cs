/*
 * Fills one row of the skill training list. Setup reads the skill group's entry for the current
 * rank, or for rank 1 when untrained, to get the icon and required rank. It forces the lock if the
 * unit's rank is too low, sets the stars, and points the list item at Skill1Selected. Selecting
 * the row sends the stored group, ranks and icon to the Train_IPhone parent. SetTrained places the
 * lock sprite and the icon fill.
 */
using UnityEngine;

public class TrainListItem_IPhone : MonoBehaviour {
	public SpriteText ranks;
	public PassiveGroupClass skillInfo1;
	public UIListItem listItem1;
	private Train_IPhone myPar;
	public SpriteText skTxt1;
	
	public PackedSprite lock1;
	public PackedSpriteSelector icon1;
	public Shader_ProgressUpdater iconUpdater;
	public SkillListItemStars stars;
	
	private int currRank1;
	private int maxRank1;
	public bool tierLocked;
	public string skillIcon;
	
	private Vector3 LockPos;
	
	public void Setup(PassiveGroupClass pg, int currRank, int maxRank, int unitRank, Train_IPhone parent, bool locked){
		// The lock's starting spot is kept so SetTrained can put it back after earlier moves.
		LockPos = lock1.gameObject.transform.localPosition;
		myPar = parent;
		tierLocked = false;
		
		
		if(Database.passiveSkillDB.GetAGroup(pg.skillGroupID).name != null) {
			int c = currRank;
			if(currRank == 0) {
				c = 1;
			}
			PassiveGroupItem pgi = Database.passiveSkillDB.GetPassiveItem(pg.skillGroupID, c);
			int skillID = pgi.skillID;
			int rtReq = pgi.reqRank;

			// For example, reqRank 3 with unitRank 2 forces the row locked, whatever the caller
			// passed.
			if(rtReq > unitRank) {
				locked = true;
			}
			if(skillID > 0 && Database.SkillDB.getData(skillID) != null) {
				skillIcon = Database.SkillDB.getData(skillID).iconName;
				if(string.IsNullOrEmpty(skillIcon) == false) {
					icon1.SetSprite(skillIcon);
				}
			}
		}
		
		
		this.currRank1 = currRank;
		this.maxRank1 = maxRank;
		this.skillInfo1 = pg;		
		
		if(stars != null) {
			stars.Setup(currRank1, maxRank1);
		}
		// The callback is wired only if none is set, so a reused row keeps its existing target.
		if(string.IsNullOrEmpty(listItem1.methodToInvoke)){
			listItem1.scriptWithMethodToInvoke = this;
			listItem1.methodToInvoke = "Skill1Selected";
		}
		// 1 means trained (rank above 0) and 2 means untrained.
		int isLocked = 2;
		if(currRank > 0) {
			isLocked = 1;
		}
		SetTrained(isLocked, locked);
	}
	
	public void Skill1Selected(){
		// Rows whose group has no positive classID ignore the tap.
		if(skillInfo1.classID > 0) {		
			myPar.SkillSelected(this, skillInfo1, 0, currRank1, maxRank1, skillIcon);
		}
	}
	
	/// <summary>
	/// Trained: lock moved away, icon full. Untrained and unlocked: lock moved away, icon empty.
	/// Untrained and locked: lock at its saved spot, icon empty. Translate is relative, so repeated
	/// calls push the lock further.
	/// </summary>
	public void SetTrained(int which, bool locked){
		if(which == 1){
			lock1.transform.Translate(new Vector3(0,0,1000));
			iconUpdater.m_Percentage = 1;
		}else if(which == 2 && locked == false){
			lock1.transform.Translate(new Vector3(0,0,1000));
			iconUpdater.m_Percentage = 0;
		}else if(which == 2){
			iconUpdater.m_Percentage = 0;
			lock1.transform.localPosition = LockPos;
		}
	}
}
