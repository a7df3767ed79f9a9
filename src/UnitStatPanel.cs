using UnityEngine;

/// <summary>
/// The hero menu's stat panel for the selected unit: name, class, level, power and stats with its
/// items. Under the stats it can show what an item or a boost would add (DisplayItemBonus,
/// DisplayStatBonus), and after a boost it counts the power up to the new value.
/// </summary>
public class UnitStatPanel : MonoBehaviour
{
	public SpriteText txtName;
	public SpriteText txtClass;
	public SpriteText txtLevel;
	public SpriteText txtOvr;
	public SpriteText txtStats;
	public SpriteText txtBonus;
	public GameObject infoPart;

	public UnitStruct selUnit;

	/// <summary>
	/// Seconds the power takes to count up to a new value.
	/// </summary>
	public float ovrAnimTime = 1f;

	private float shownOvr;
	private float ovrFrom;
	private int ovrTarget;
	private float ovrTimer = -1f;

	public void SetUnit(UnitStruct u)
	{
		selUnit = u;
		ovrTimer = -1f;
		ovrTarget = u.GetOvrValue();
		shownOvr = ovrTarget;
		ShowUnit();
		ClearDisplayBonus();
	}

	private void ShowUnit()
	{
		ClassStruct cs = Database.classDB.GetClassInfoByID(selUnit.classID);
		txtName.Text = selUnit.name;
		if (txtClass != null)
		{
			txtClass.Text = cs.name;
		}
		if (txtLevel != null)
		{
			txtLevel.Text = "Lv " + statHold.GetCappedLevel(selUnit.exp, cs.rank);
		}
		txtOvr.Text = ((int)shownOvr).ToString();
		txtStats.Text = StatLines(selUnit.GetStatsWithItems(), false);
	}

	public void ClearDisplayBonus()
	{
		if (txtBonus != null)
		{
			txtBonus.Text = string.Empty;
		}
	}

	/// <summary>
	/// Shows what a boost would add, stat by stat; stats it leaves alone show nothing.
	/// </summary>
	public void DisplayStatBonus(StatStruct bonus)
	{
		txtBonus.Text = StatLines(bonus, true);
	}

	/// <summary>
	/// Shows how the unit's stats would change with the item in place of what it wears in that
	/// slot (category 1 weapon, 2 armour, 6 head, 3 accessory), as gains and losses.
	/// </summary>
	public void DisplayItemBonus(StatStruct itemStats, int category)
	{
		int worn = 0;
		if (category == 1)
		{
			worn = selUnit.itemW;
		}
		else if (category == 2)
		{
			worn = selUnit.itemArm;
		}
		else if (category == 6)
		{
			worn = selUnit.itemA1;
		}
		else if (category == 3)
		{
			worn = selUnit.itemA2;
		}

		StatStruct wornStats = new StatStruct();
		if (worn > 0)
		{
			ItemStruct item = Database.itemDB.GetItemInfoByID(worn);
			wornStats = new StatStruct(0, item.attack, item.defense, 0, item.skill, 0, item.range, item.magRes, item.plusCrit, item.dodge, item.plusHit, 0);
		}
		txtBonus.Text = StatLines(itemStats - wornStats, true);
	}

	/// <summary>
	/// True when a boost with this bonus would add nothing: every stat it raises is already at the
	/// class's boost limit for the unit.
	/// </summary>
	public bool IsFuseMax(StatStruct bonus)
	{
		StatStruct max = Database.fuseBonusDB.GetMaxBonus(selUnit.classID);
		StatStruct have = selUnit.bonusStats;
		if (bonus.maxHP > 0 && have.maxHP < max.maxHP) return false;
		if (bonus.att > 0 && have.att < max.att) return false;
		if (bonus.def > 0 && have.def < max.def) return false;
		if (bonus.jump > 0 && have.jump < max.jump) return false;
		if (bonus.skill > 0 && have.skill < max.skill) return false;
		if (bonus.movement > 0 && have.movement < max.movement) return false;
		if (bonus.range > 0 && have.range < max.range) return false;
		if (bonus.mag > 0 && have.mag < max.mag) return false;
		if (bonus.crit > 0 && have.crit < max.crit) return false;
		if (bonus.dodge > 0 && have.dodge < max.dodge) return false;
		if (bonus.wepHit > 0 && have.wepHit < max.wepHit) return false;
		return true;
	}

	/// <summary>
	/// Reads the unit again (after a boost) and counts the power from the shown value up to its
	/// new one.
	/// </summary>
	public void UpdateOvrAnimated()
	{
		selUnit = statHold.GetUnitInfoByID(selUnit.id);
		ovrFrom = shownOvr;
		ovrTarget = selUnit.GetOvrValue();
		ovrTimer = 0f;
		ShowUnit();
	}

	public void CloseInfo()
	{
		if (infoPart != null)
		{
			infoPart.SetActive(false);
		}
	}

	void Update()
	{
		if (ovrTimer < 0f)
		{
			return;
		}
		ovrTimer += Time.deltaTime;
		float t = ovrAnimTime > 0f ? Mathf.Clamp01(ovrTimer / ovrAnimTime) : 1f;
		shownOvr = Mathf.Lerp(ovrFrom, ovrTarget, t);
		if (t >= 1f)
		{
			shownOvr = ovrTarget;
			ovrTimer = -1f;
		}
		txtOvr.Text = ((int)shownOvr).ToString();
	}

	/// <summary>
	/// One line per stat. With signed, zero stats are left out and the others carry their sign.
	/// </summary>
	private static string StatLines(StatStruct s, bool signed)
	{
		string r = string.Empty;
		r += Line("HP", s.maxHP, signed);
		r += Line("ATT", s.att, signed);
		r += Line("DEF", s.def, signed);
		r += Line("MAG", s.mag, signed);
		r += Line("SKL", s.skill, signed);
		r += Line("CRIT", s.crit, signed);
		r += Line("DODGE", s.dodge, signed);
		r += Line("HIT", s.wepHit, signed);
		r += Line("SPD", s.speed, signed);
		r += Line("MOVE", s.movement, signed);
		r += Line("RANGE", s.range, signed);
		r += Line("JUMP", s.jump, signed);
		return r;
	}

	private static string Line(string name, float val, bool signed)
	{
		if (!signed)
		{
			return name + " " + val + "\n";
		}
		if (val == 0)
		{
			return string.Empty;
		}
		return name + " " + (val > 0 ? "+" : string.Empty) + val + "\n";
	}
}
