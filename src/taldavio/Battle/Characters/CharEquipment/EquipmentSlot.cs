/*
 * Integer constants naming four equipment slots, numbered one through four.
 */
using UnityEngine;

namespace taldavio.Battle.Characters.CharEquipment
{
	public class EquipmentSlot {
		public const int LEFT_HAND = 1;
		public const int RIGHT_HAND = 2;
		public const int HEAD = 3;
		public const int BODY = 4;

	}
}
