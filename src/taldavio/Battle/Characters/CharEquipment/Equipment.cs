/*
 * Abstract base for equipment; the protected constructor permits only subclass construction.
 */
using UnityEngine;


namespace taldavio.Battle.Characters.CharEquipment
{
	public abstract class Equipment {
		protected Equipment() {
		}
	}
}
