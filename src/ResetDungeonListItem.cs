/*
 * Fills one floor row of a reset-dungeon progress list: title, floor label and image, difficulty
 * tint, completion mark, reward box, and the summed power of the quest's enemies. The parent
 * ResetDungeonProgress is kept so the row's reward button can forward to its OpenRewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResetDungeonListItem : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtlevel;
    public SpriteText txtOrv;
	public PackedSprite spriteComplete;
	public GameObject spriteRewardbox;
    ResetDungeonProgress par;

    public PackedSprite floorImg;
	
	public void Setup(QuestStruct qs, int difficulty, bool isDone, bool isNext, ResetDungeonProgress apar, string floorString, string aFloorImg)
	{
        par = apar;
		txtName.Text = qs.title;
        // Difficulty 1 gets a light tint and 2 a stronger one; any other value keeps the row's
        // default color.
        if (difficulty == 1)
        {
            Color vgc = new Color(0.9f, 0.7f, 0.7f);
            this.gameObject.GetComponentInChildren<UIListItem>().SetColor(vgc);
        }
        else if (difficulty == 2)
        {
            Color vgc = new Color(0.8f, 0.3f, 0.3f);
            this.gameObject.GetComponentInChildren<UIListItem>().SetColor(vgc);
        }

        txtlevel.Text = floorString;
        this.floorImg.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(aFloorImg))
        {
            floorImg.PlayAnim(aFloorImg);
        }


		// The next floor leaves the completion sprite untouched, finished floors play its
		// animation 1, and all other floors shift it 11 along z.
		if(isNext)
		{
			
		}
		else if(isDone)
		{
			spriteComplete.PlayAnim(1);
		}
		else
		{
			spriteComplete.transform.Translate(new Vector3(0,0,11));
		}
		
		// The reward box is shifted only when the quest id has no entry in ResetDungeonRewards.
		if(!Database.questDB.ResetDungeonRewards.ContainsKey(qs.id))
		{
			this.spriteRewardbox.transform.Translate(new Vector3(0,0,11));
		}


        int sumOfr = 0;
        int sumOfrAll = 0;
        // Only quest ids above 0 are summed. The label shows sumOfrAll, the plain total of every
        // enemy's value; sumOfr, which divides enemies from index 7 on by 3, is not displayed.
        if (qs.id > 0)
        {            
            List<HexEnemyStruct> herolist = Database.enemyHexDB.GetEnemiesForQuest(qs.id);
            for (int i = 0; i < herolist.Count; i++)
            {
                int thisOvr = herolist[i].GetOvrValue();
                sumOfrAll += thisOvr;
                if (i > 6)
                {
                    thisOvr = (int)((float)thisOvr / 3f);
                }
                sumOfr += thisOvr;
            }
        }
        this.txtOrv.Text = sumOfrAll.ToString();




    }

    /// <summary>
    /// Called by the row's reward button; par is null until Setup has run.
    /// </summary>
    public void OpenRewards()
    {
        this.par.OpenRewards();
    }
}
