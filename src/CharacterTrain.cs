/*
 * Declares CharacterTrain as a GameMenu subclass with no members.
 */
using UnityEngine;

public class CharacterTrain : GameMenu
{
}
