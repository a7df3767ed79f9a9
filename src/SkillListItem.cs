/*
 * Shows one passive skill slot on a character screen: icon, rank stars, lock icon, and a label
 * giving either the rank needed to unlock or MAX!. Awake records the slot's local position and
 * moves it 9000 along z; SetSlot puts it back and fills it from the skill group, the current and
 * max rank and the unit's rank, then calls SetTrained to set icon fill and lock. A click passes
 * the group and ranks to the CharacterInfo parent recorded at the first SetSlot.
 */
using UnityEngine;

public class SkillListItem : MonoBehaviour
{
	public PassiveGroupClass skillInfo1;
	public UIButton listItem1;
	public SpriteText skTxt1;
    public PackedSprite iconLock;
	public SkillListItemStars stars;
	
	public PackedSpriteSelector icon1;
	
	public Shader_ProgressUpdater iconUpdater;
	
	private CharacterInfo parent;
	
	public SpriteText txtName;
	private int currRank1;
	private int maxRank1;
    public bool tierLocked;
    public string skillIcon;
    /// <summary>
    /// Position captured in Awake before the slot is moved away; SetSlot restores it.
    /// </summary>
    Vector3 origPos;
    
	void Awake()
	{
		if(txtName != null)
			txtName.Text = string.Empty;

        origPos = this.gameObject.transform.localPosition;
        this.gameObject.transform.Translate(new Vector3(0, 0, -9000));
    }
	
	/// <summary>
	/// Only clears skTxt1; passing true leaves it unchanged.
	/// </summary>
	public void SetTextActive(bool b)
	{
        if (!b)
		{
			skTxt1.Text = string.Empty;
        }
        else
		{
        }
	}
    
	
	public void SetSlot(PassiveGroupClass pg, int currRank, int maxRank, int unitRank, CharacterInfo parent, bool locked)
	{
	
	 	stars.gameObject.SetActive (true);
		if(iconLock != null)
		{
			iconLock.Hide (true);	
		}
		if(txtName != null)
		{
			txtName.Text = string.Empty;
            txtName.SetColor(Color.white);
		}
       
        this.gameObject.transform.localPosition = origPos;
        
        tierLocked = false;
        // -10 stands for no rank requirement, since SetTrained only shows a requirement when it is
        // above 0.
        int rankLockNeeds = -10;
		
		// The parent is kept from the first call; later calls with a different parent don't
		// replace it.
		if(this.parent == null)
		{
			this.parent = parent;
		}
		
		if(Database.passiveSkillDB.GetAGroup(pg.skillGroupID).name != null)
		{
			//<- this is a hack to show the locked skill as the next rank up
            int showSkillRank = currRank + 1;
            if (currRank >= maxRank) showSkillRank = maxRank;
            PassiveGroupItem pgi = Database.passiveSkillDB.GetPassiveItem(pg.skillGroupID, showSkillRank);
            int skillID = pgi.skillID;
        
            if (pgi.reqRank > unitRank)
            {
                rankLockNeeds = pgi.reqRank;

                locked = true; 
            }
            
            // The icon changes only when skill data and a non-empty icon name exist; otherwise it
            // keeps its previous sprite and active state.
            if(Database.SkillDB.getData(skillID) != null)
			{
                    skillIcon = Database.SkillDB.getData(skillID).iconName;
                    if (!string.IsNullOrEmpty(skillIcon))
                    {
                    this.icon1.gameObject.SetActive(true); 
                    icon1.SetSprite( skillIcon );
                }
            }
		}
		
		this.currRank1 = currRank;
		this.maxRank1 = maxRank;
		//DB needed to show the stars
		
		
		
		if (this.stars != null)
		{
			this.stars.Setup(currRank, maxRank);
		}
		
		skillInfo1 = pg;
		
		// Below max the label stays empty from the reset above; only an exact match with max shows
		// a green MAX!.
		if (currRank < maxRank)
		{
		}
		else if (currRank == maxRank)
        {
            if (this.txtName != null)
            {
                this.txtName.Text = "MAX!";
                this.txtName.SetColor(Color.green);
            }
		}
		
		// The button is wired only once, so a target set earlier is kept.
		if(string.IsNullOrEmpty(listItem1.methodToInvoke))
		{
			this.listItem1.scriptWithMethodToInvoke = this;
			this.listItem1.methodToInvoke = "Skill1Selected";
		}
        // 1 means at least one rank is trained, 2 means none.
        int which = 2;
        if (currRank > 0)
        {
            which = 1;
        }
		SetTrained(which, locked, rankLockNeeds, this.currRank1);	
		SetTextActive(false);
	}

    public void Skill1Selected()
    {
        // Slots whose group has a classID of 0 or less ignore clicks.
        if (skillInfo1.classID <= 0)
        {
            return;
        }
        parent.SkillSelected(this, skillInfo1, 0, this.currRank1, this.maxRank1);
    }
	
	
	/// <summary>
	/// A rank requirement takes precedence and overwrites any MAX! label. Otherwise a trained
	/// skill, or an untrained unlocked one, gets a full icon, and an untrained locked one gets a 0
	/// icon with the stars hidden.
	/// </summary>
	public void SetTrained(int which, bool locked, int rankLockNeeded, int currank)
	{	
		if(rankLockNeeded > 0)
		{
            if (this.txtName != null)
            {
			    // unitRanks is indexed directly by the needed rank, so that rank must be a valid
			    // index.
			    this.txtName.Text = Database.classDB.unitRanks[ rankLockNeeded ];
            }
			
			iconUpdater.m_Percentage = (0f);
			if(iconLock != null)
			{
                //If the skills is locked, but we don't have any ranks in the ski, then simply 
                //do not show the stars 
                if (currank <= 0)
                {
                    this.stars.gameObject.SetActive(false);
                }
				
				iconLock.Hide(false);
			}
			
		}
		else if(which == 1)
		{
			iconUpdater.m_Percentage = (1f);
		}
		else if(which == 2 && !locked)
		{
			iconUpdater.m_Percentage = (1f);	
		}
		else if(which == 2 && locked)
		{
			iconUpdater.m_Percentage = (0f);	
			if(iconLock != null)
			{
                //also here too to "not" show the stars
                this.stars.gameObject.SetActive(false);

			    iconLock.Hide(false);	
		}
		}
	}


}
