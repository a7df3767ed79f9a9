/*
 * Deploy menu: pressing its button calls deploySelected on MenuManager.Instance.gmc, then destroys
 * the menu object.
 */
using UnityEngine;

using taldavio.Battle.Characters.BattleTeams;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.States;


	public class deployMenu : GameMenu 
	{
		public deployMenu()
		{
		}
		
		public void DeployMenuPressed()
		{
			
			MenuManager.Instance.gmc.deploySelected();

			Destroy(this.gameObject);
		}
}
