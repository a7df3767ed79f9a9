/*
 * Popup showing the hero a purchase produced: class, rank, rarity, overall value, description and
 * stat bars, plus the repeat cost. Setup reads the unit by uID and its class by the class ID. The
 * buttons then view that hero, return to the hero store, or buy the pack again. A gacha result
 * hides the buy button, and leaving it just closes the popup.
 */
using UnityEngine;

public class StoreRewardPopup : GameMenu
{
	public PackedSprite rank;
	public PackedSprite costIcon; //cost icon
	public avatarLoader avatar;
	public SpriteText txtName;
	public SpriteText txtClass;
	public SpriteText txtDesc;
	public SpriteText txtOvr;
	public SpriteText txtCostAgain;
	public SpriteText txtRaceClass;
	public SpriteText txtRarity;
	string rname1;
	int c1;
	int thisPack;
	int uID;

	public WhiteFlashControlled flashEffect;
	public GameObject buyButt;

	public SpriteText txtAtt;
	public SpriteText txtDef;
	public SpriteText txtSkill;
	public SpriteText txtMag;
	public SpriteText txtHp;
	public UIProgressBar barHp, barAtt, barDef, barSkill, barMagic;

	bool wasGacha;
	
	public void Setup(int uID, string arname1, int cc1, int thisPack, int myrare, bool wasGacha = false)
	{
		this.wasGacha = wasGacha;
		this.uID = uID;
		this.thisPack = thisPack;
		rname1 = arname1;
		c1 = cc1;
		int goldCost = 0;
		
		Database.storeDB.StoreImport thisItem = null;
		if(thisPack > 0)
		{
			thisItem = Database.storeDB.GetStoreItem(thisPack);
		}
		
		// Gold cost wins. Silver is shown only when gold is zero, with the icon on frame 1;
		// otherwise 0 is shown.
		if (thisItem != null)
		{
			if(thisItem.goldCost > 0)
			{
				goldCost = thisItem.goldCost;
			}
			else if(thisItem.silverCost > 0)
			{
				goldCost = thisItem.silverCost;
				costIcon.PlayAnim(1);
			}
		}

		ClassStruct cStruct = Database.classDB.GetClassInfoByID(c1);

		if(myrare > 0 && txtRarity != null)
			txtRarity.Text = Database.classDB.GetRarityString(myrare);

			txtClass.Text = Database.classDB.unitRanks[cStruct.rank] + " " + cStruct.name;
			rank.PlayAnim(Database.classDB.GetRankLetter(Database.classDB.GetClassInfoByID(c1).rank));
			txtOvr.Text = statHold.GetUnitInfoByID(uID).GetOvrValue().ToString();
			avatar.SetSprite(c1);
		txtRaceClass.Text = Database.classDB.GetRaceName(cStruct.race) + " " + cStruct.name;
			txtName.Text = rname1;


		if (cStruct.desc != null)
			txtDesc.Text = cStruct.desc;

		txtCostAgain.Text = goldCost.ToString();

		// Stat texts and bars are filled only when the popup has an HP bar assigned.
		if (barHp != null)
		{
			UnitStruct thisUnit = statHold.GetUnitInfoByID(uID);
			StatStruct displayStats = thisUnit.GetStatsWithItems();
			StatStruct maxStats = Database.fuseBonusDB.GetMaxBonus(thisUnit.classID);

			txtAtt.Text = "" + displayStats.att;
			txtHp.Text = "" + displayStats.maxHP;
			txtDef.Text = "" + displayStats.def;
			txtMag.Text = "" + displayStats.mag;
			txtSkill.Text = "" + displayStats.skill;

			// Each bar is the stat as a share of the class's maximum fuse bonus; for example,
			// attack 40 against a maximum of 80 gives 0.5.
			float barVal1  = (float)displayStats.maxHP/(float)maxStats.maxHP;
			float barVal2  = (float)displayStats.att/(float)maxStats.att;
			float barVal3  = (float)displayStats.def/(float)maxStats.def;
			float barVal4  = (float)displayStats.skill/(float)maxStats.skill;
			float barVal5  = (float)displayStats.mag/(float)maxStats.mag;

			barHp.Value = barVal1;
			barAtt.Value = barVal2;
			barDef.Value = barVal3;
			barSkill.Value = barVal4;
			barMagic.Value = barVal5;
		}


		if(wasGacha)
		{
			buyButt.SetActive(false);
		}

		flashEffect.StartFlash(0.035f);
	}
	
	public void ViewPressed()
	{
		HexWorldMainManager.Instance.UIref.HeroesPressed();
		// Opens the hero list, then focuses it on the unit this popup shows.
		HexworldMenuManager.Instance.allCharMenu.LookAtUnit(uID);
	}
	
	public void LeavePressed()
	{
		D.Log("leave is pressed");
		if(wasGacha)
		{
			Destroy(gameObject);
			return;
		}

		HexworldMenuManager.Instance.OpenStoreMenu("hero");
	
		Destroy(gameObject);
	}
	
	public void AgainPressed()
	{
		buyButt.SetActive(false);
		// Buys the same pack again with 2 as the second argument, then closes.
		ServerManager.Instance.StoreBuyItem(thisPack, 2);
		Destroy(gameObject);
	}
	
}
