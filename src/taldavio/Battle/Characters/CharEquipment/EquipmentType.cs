/*
 * Integer constants naming four equipment categories, numbered one through four.
 */
using UnityEngine;


namespace taldavio.Battle.Characters.CharEquipment
{
	public class EquipmentType {
		public const int WEAPON = 1;
		public const int HEAD_GEAR = 2;
		public const int ARMOUR = 3;
		public const int SHIELD = 4;
	}
}
