/*
 * Gives a MonoBehaviour parameterless handlers that open the hero or gacha menu through
 * HexworldMenuManager. The hero menu is blocked during the tutorial, and NextPVEBattle does
 * nothing.
 */
using UnityEngine;

public class GlobMessListener : MonoBehaviour
{
	public GlobMessListener()
	{
	}

	public void NextPVEBattle()
	{
	}

	public void OpenHeroMenu()
	{
		if (statHold.TutorialOpen)
		{
			return;
		}
		HexworldMenuManager.Instance.OpenAllCharMenu(50f, 50f, 1, AllCharMenu.subCharMenuType.info);
	}

	public void OpenTrueGacha()
	{
		HexworldMenuManager.Instance.OpenTrueGacha();
	}
}
