using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bar of units still to be placed before a battle: one entry per unit, shown as a line of
/// its name, power and HP.
/// </summary>
public class UnitBar : MonoBehaviour
{
	public SpriteText txtUnits;

	private class Entry
	{
		public int id;
		public string name;
		public int power;
		public string avatar;
		public int hp;
		public int maxHP;
	}

	private List<Entry> units = new List<Entry>();

	public int Count
	{
		get { return units.Count; }
	}

	/// <summary>
	/// A unit already in the bar is replaced, so it is never listed twice.
	/// </summary>
	public void AddUnit(int id, string name, int power, string avatar, int hp, int maxHP)
	{
		RemoveUnit(id);
		Entry e = new Entry();
		e.id = id;
		e.name = name;
		e.power = power;
		e.avatar = avatar;
		e.hp = hp;
		e.maxHP = maxHP;
		units.Add(e);
		Refresh();
	}

	public void RemoveUnit(int id)
	{
		units.RemoveAll(e => e.id == id);
		Refresh();
	}

	private void Refresh()
	{
		if (txtUnits == null)
		{
			return;
		}
		string s = string.Empty;
		foreach (Entry e in units)
		{
			s += e.name + "  " + e.power + "  HP " + e.hp + "/" + e.maxHP + "\n";
		}
		txtUnits.Text = s;
	}
}
