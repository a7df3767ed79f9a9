/*
 * Shows a unit's passive skill groups as a scrolling training list. Setup closes any open training
 * popup and clears the list, then builds one TrainListItem_IPhone per class passive and sums
 * current and maximum ranks for the progress text. A row that is tapped calls SkillSelected, which
 * opens the training popup through HexworldMenuManager for the unit kept from Setup. Update keeps
 * the scroll arrows in step every frame.
 */
using System;
using taldavio.Skills;
using System.Collections.Generic;
using UnityEngine;

public class Train_IPhone : SubMenu {
	
	public int totalSkills;
	public int currSkills;
	
	public UIScrollList skillList;
	
	public SpriteText txtTotalSkillProgress;
	public SpriteText txtCurrSkillProgress;
	
	public PackedSprite left_arrow;
	public PackedSprite right_arrow;
	
	private UnitStruct myChar;
	
	// Update is called once per frame
	void Update () {
		Global.UpdateListArrows(skillList, left_arrow, right_arrow);
	}
	
	public void Setup(UnitStruct uInfo){
		// A training popup left open from an earlier selection is destroyed before the list is
		// rebuilt.
		if(GameObject.Find("popupTrain menu") != null) {
			Destroy(GameObject.Find("popupTrain menu"));
		}
		if(skillList.Count > 0) {
			skillList.ClearList(true);
		}
		this.myChar = uInfo;
		List<PassiveGroupClass> class_passives = Database.passiveSkillDB.GetPassivesForClass(uInfo.classID);
		
		int max_tier = Database.passiveSkillDB.GetMaxTier(uInfo.classID);
		int currSkill = 0;
		int maxSkill = 0;
		// A class with no tiers gets no rows, and the text reads 0 and "/0 Trained!".
		if(max_tier < 1) {
		}else{
			
			
			List<int> tierDones = new List<int>();
			for(int quick = 0; quick < class_passives.Count; quick++) {
				if(uInfo.SkillIsUnlocked(class_passives[quick].skillGroupID)) {
					if(!tierDones.Contains(class_passives[quick].tier)) {
						tierDones.Add(class_passives[quick].tier);
					}
				}
			}
			
			for(int quick = 0; quick < class_passives.Count; quick++) {
				int currRank = 0;
				int maxRank = Database.passiveSkillDB.GetMaxRank(class_passives[quick].skillGroupID);
				// Every group adds to the maximum, but only unlocked groups add to the current
				// count. For example, groups with max ranks 3 and 5, with only the first unlocked
				// at rank 2, give "2" and "/8 Trained!".
				maxSkill +=maxRank;
				if(uInfo.SkillIsUnlocked(class_passives[quick].skillGroupID)) {
					
					currRank = uInfo.getSkillRank(class_passives[quick].skillGroupID);
					currSkill += currRank;
				}
				GameObject skillListItem = (GameObject) Instantiate(Resources.Load ("IPhone/SkillListItem_IPhone"));
				
				int unitRank = Database.classDB.GetClassInfoByID(uInfo.classID).rank;
				skillListItem.name = "SkillListItem_IPhone";
				// Rows are created unlocked. Each row still locks itself when its rank requirement
				// exceeds the class rank.
				skillListItem.GetComponentInChildren<TrainListItem_IPhone>().Setup(class_passives[quick],currRank,maxRank, unitRank, this, false);
				skillList.AddItem(skillListItem);
				
			}
		}
		
		
		txtCurrSkillProgress.Text = currSkill.ToString();
		txtTotalSkillProgress.Text = "/"+maxSkill.ToString() + " Trained!";
	}
	
	public void CancelPressed(){
        HexworldMenuManager.Instance.allCharMenu.BackPressed();
	}
	
	public void SkillSelected(TrainListItem_IPhone aref, PassiveGroupClass aSkill, int tierSlot, int currRank, int maxRank, string ava){
		D.LogWarning("Skill Selected");
		HexworldMenuManager.Instance.OpenTrainPopup_IPhone(myChar, aref, aSkill, tierSlot, currRank, maxRank, ava, 78, 59, 1);
		
	}
}
