/*
 * A GameMenu subclass that adds no fields or methods of its own.
 */
using UnityEngine;

public class ArmyMenu : GameMenu 
{
	#region FIELDS
	#endregion
	#region METHODS
	#endregion
}
