/*
 * Swap menu: its button tells MenuManager.Instance.gmc that swapping is done, then destroys the
 * menu object.
 */
using UnityEngine;

using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.States;

	public class SwapMenu : GameMenu 
	{
		public SwapMenu()
		{
		}
		
		public void SwapMenuPressed()
		{
			MenuManager.Instance.gmc.swappingDone();

			Destroy(this.gameObject);
		}
}
