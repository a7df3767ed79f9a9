/*
 * Holds hotkey KeyCode constants, with keypad alternates for both skill keys, and removes its own
 * GameObject on its first Update.
 */
using UnityEngine;
using taldavio.Battle.Tile;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle;

public class WebHotkeyManager : MonoBehaviour 
{
	const KeyCode key_useSkill1 = KeyCode.Alpha1;
	const KeyCode key_useSkill1alt = KeyCode.Keypad1;
	const KeyCode key_useSkill2 = KeyCode.Alpha2;
	const KeyCode key_useSkill2alt = KeyCode.Keypad2;
	const KeyCode key_nextChar = KeyCode.Tab;
	const KeyCode key_endTurn = KeyCode.Space;
	const KeyCode key_soundToggle = KeyCode.M;
	const KeyCode key_optionToggle = KeyCode.O;

	// Private vars
	GameObject camObj = null;

	// Removes this object as soon as it updates
	void Update () 
	{
		// Unity defers the destruction until after the current Update loop.
		Destroy (this.gameObject);
	}
}
