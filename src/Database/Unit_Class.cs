/*
 * Plain record of one unit class, with public fields and no behavior.
 */
using UnityEngine;
using taldavio.Skills;

namespace Database{
	public class Unit_Class{
		public int id;
		public string name;
		public int movePriority;
		public int rarity;
		public string missText;
		public int placement;
	}
}
