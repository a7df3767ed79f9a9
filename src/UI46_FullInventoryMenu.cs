/*
 * Adds no members, so it behaves exactly like UI46_GameMenu.
 */
using UnityEngine;

public class UI46_FullInventoryMenu : UI46_GameMenu {

}
