/*
 * Player info menu holding text fields for a name and HP.
 */
using UnityEngine;

public class PlayerInfoMenu : GameMenu 
	{
	public SpriteText playerName;
	public SpriteText hp;
	}
