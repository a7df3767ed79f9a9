/*
 * A SubMenu subclass that adds no members of its own.
 */
using UnityEngine;

public class FuseMenu_IPhone : SubMenu {
	
}
