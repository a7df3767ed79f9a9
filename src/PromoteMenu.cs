using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero menu's promote panel: shows the class the unit would become, how long it takes and
/// the stones it costs. Promote is offered only while the user holds every stone; the server's
/// answer plays the promotion effect, after which the hero menu shows the unit again.
/// </summary>
public class PromoteMenu : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtFrom;
	public SpriteText txtTo;
	public SpriteText txtTime;
	public SpriteText txtWarn;

	public PackedSpriteSelector imgStone1;
	public PackedSpriteSelector imgStone2;
	public PackedSpriteSelector imgStone3;
	public GameObject missing1;
	public GameObject missing2;
	public GameObject missing3;

	public UIButton buttPromote;
	public promoteEffect effect;

	private UnitStruct unit;
	private AllCharMenu par;
	private Database.fuseBonusDB.PromoInfoImport promo;
	private bool waiting;

	public void Setup(UnitStruct u, AllCharMenu par)
	{
		this.par = par;
		buttPromote.scriptWithMethodToInvoke = this;
		buttPromote.methodToInvoke = "PromotePressed";
		SetUnit(u);
	}

	public void SetUnit(UnitStruct u)
	{
		unit = u;
		waiting = false;
		promo = Database.fuseBonusDB.GetPromoInfo(u.classID);

		txtName.Text = u.name;
		txtFrom.Text = Database.classDB.GetClassInfoByID(u.classID).name;
		txtWarn.Text = string.Empty;

		PackedSpriteSelector[] stones = new PackedSpriteSelector[] { imgStone1, imgStone2, imgStone3 };
		GameObject[] missing = new GameObject[] { missing1, missing2, missing3 };

		if (promo == null)
		{
			// The class is at the top of its line.
			txtTo.Text = string.Empty;
			txtTime.Text = string.Empty;
			txtWarn.Text = "This hero cannot be promoted any further.";
			buttPromote.gameObject.SetActive(false);
			for (int i = 0; i < stones.Length; i++)
			{
				stones[i].SetSprite("none");
				missing[i].SetActive(false);
			}
			return;
		}

		txtTo.Text = Database.classDB.GetClassInfoByID(promo.toClassID).name;
		txtTime.Text = statHold.GetTimerString(promo.promotionTime);

		List<int> needed = Database.fuseBonusDB.GetPromoItemsNeeded(u.classID);
		List<bool> has = statHold.UserHasItems(needed);
		bool hasAll = true;
		for (int i = 0; i < has.Count; i++)
		{
			hasAll &= has[i];
		}
		// The panel has room for three stones; the check above covers every one needed.
		for (int i = 0; i < stones.Length; i++)
		{
			if (i < needed.Count)
			{
				stones[i].SetSprite(Database.itemDB.GetItemAvatar(needed[i]));
				missing[i].SetActive(!has[i]);
			}
			else
			{
				stones[i].SetSprite("none");
				missing[i].SetActive(false);
			}
		}

		if (u.isPromoting || u.isTraining || u.isAlive == 0)
		{
			txtWarn.Text = "This hero is busy.";
			hasAll = false;
		}
		else if (!hasAll)
		{
			txtWarn.Text = "You need more promotion stones.";
		}
		buttPromote.gameObject.SetActive(hasAll);
	}

	/// <summary>
	/// Sends the promotion once; ServerResult answers it.
	/// </summary>
	public void PromotePressed()
	{
		if (waiting || promo == null)
		{
			return;
		}
		waiting = true;
		buttPromote.gameObject.SetActive(false);
		if (par != null)
		{
			par.CreatePromoLock(unit.id);
		}
		ServerManager.Instance.StartPromotion(unit.id);
	}

	public void ServerResult(bool success)
	{
		waiting = false;
		if (!success)
		{
			SetUnit(statHold.GetUnitInfoByID(unit.id));
			return;
		}
		if (effect != null)
		{
			effect.StartEffect(this, txtTo.Text, unit.classID);
		}
		else
		{
			EffectOver();
		}
	}

	/// <summary>
	/// The effect has finished: the hero menu reads the unit again, which also takes it back from
	/// this panel to the unit's info.
	/// </summary>
	public void EffectOver()
	{
		if (par != null)
		{
			par.ResetUnit(unit.id);
		}
		else
		{
			SetUnit(statHold.GetUnitInfoByID(unit.id));
		}
	}
}
