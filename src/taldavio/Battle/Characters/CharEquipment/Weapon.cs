/*
 * Weapon data built on Equipment: the constructor copies its arguments into readonly fields, so a
 * weapon's stats cannot change afterward.
 */
using System.Collections.Generic;
namespace taldavio.Battle.Characters.CharEquipment
{
		public class Weapon: Equipment
		{
				public readonly int rank;
				public readonly int range;
				public readonly int dmg;
				public readonly int type;
				public readonly float hitChance;
				public readonly float critChance;
				public readonly bool isMagic;
				/// <summary>
				/// The constructor stores the caller's list itself, so readonly fixes only the
				/// reference; later edits to that list still show here.
				/// </summary>
				public readonly List<int> properties;

				public Weapon (int rank, int range, int dmg, int element, int type, float hitChance, float critChance, bool isMagic, bool canUseAfterMoving, List<int> properties)
				{
						this.rank = rank;
						this.range = range;
						this.dmg = dmg;
						this.type = type;
						this.hitChance = hitChance;
						this.critChance = critChance;
						this.isMagic = isMagic;
						this.properties = properties;
				}
		}
}
